/*
 * Lets the player press a configurable key to open a short parry window during which damage to the
 * local player is cancelled. Awake binds the settings and applies the Harmony patches, Update
 * turns key presses into parry attempts, and OnGUI draws the parry state each frame. The Hurt
 * prefix reads IsParrying and, while a window is open, calls OnParried and blocks the hit.
 * OnParried closes the window, can reset the cooldown, and shoves nearby enemies away from the
 * camera. All timing state is compared against Time.time on the single Instance.
 */
using System.Collections.Generic;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;
using UnityEngine.InputSystem;

namespace RepoParry
{
    [BepInPlugin("local.repo.parry", "REPO Parry", "1.0.0")]
    public class ParryPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Set in Awake; IsParrying and the Hurt prefix reach the running plugin through it.
        /// </summary>
        internal static ParryPlugin Instance;

        internal static ConfigEntry<Key> ParryKey;
        internal static ConfigEntry<float> ParryWindow;
        internal static ConfigEntry<float> Cooldown;
        internal static ConfigEntry<bool> ResetCooldownOnSuccess;
        internal static ConfigEntry<float> PushRadius;
        internal static ConfigEntry<float> PushForce;
        internal static ConfigEntry<bool> ShowTimer;
        internal static ConfigEntry<float> TimerOffsetY;
        internal static ConfigEntry<int> TimerFontSize;

        /// <summary>
        /// Hits are absorbed while Time.time is below this value; zero closes the window.
        /// </summary>
        private float parryEndTime;
        /// <summary>
        /// TryParry ignores presses until Time.time reaches this value.
        /// </summary>
        private float nextReadyTime;

        private GUIStyle style;

        private void Awake()
        {
            Instance = this;

            ParryKey = Config.Bind("General", "ParryKey", Key.F, "Кнопка парирования.");
            ParryWindow = Config.Bind("General", "ParryWindow", 0.15f, new ConfigDescription("Сколько секунд длится окно парирования.", new AcceptableValueRange<float>(0.05f, 1f)));
            Cooldown = Config.Bind("General", "Cooldown", 1.0f, new ConfigDescription("Кулдаун парирования, секунды.", new AcceptableValueRange<float>(0f, 10f)));
            ResetCooldownOnSuccess = Config.Bind("General", "ResetCooldownOnSuccess", true, "Сбрасывать кулдаун после успешного парирования.");

            PushRadius = Config.Bind("Effect", "PushRadius", 4f, new ConfigDescription("Радиус, в котором враги отбрасываются при успешном парировании.", new AcceptableValueRange<float>(1f, 15f)));
            PushForce = Config.Bind("Effect", "PushForce", 20f, new ConfigDescription("Сила отбрасывания врагов (0 = выключить).", new AcceptableValueRange<float>(0f, 100f)));

            ShowTimer = Config.Bind("UI", "ShowTimer", true, "Показывать текст с таймером кулдауна.");
            TimerOffsetY = Config.Bind("UI", "TimerOffsetY", 80f, new ConfigDescription("Отступ текста от низа экрана, пиксели.", new AcceptableValueRange<float>(0f, 600f)));
            TimerFontSize = Config.Bind("UI", "TimerFontSize", 22, new ConfigDescription("Размер шрифта таймера.", new AcceptableValueRange<int>(10, 60)));

            // Applies every Harmony patch class in this assembly, including the Hurt prefix.
            new Harmony("local.repo.parry").PatchAll();
            Logger.LogInfo("REPO Parry loaded");
        }

        private void Update()
        {
            // Keyboard.current is null when no keyboard is present.
            if (Keyboard.current == null) return;
            if (Keyboard.current[ParryKey.Value].wasPressedThisFrame)
            {
                TryParry();
            }
        }

        private void TryParry()
        {
            // A press at t=10 with window 0.15 and cooldown 1.0 parries until 10.15; the next
            // press is accepted from 11.0, because the cooldown counts from the press.
            if (Time.time < nextReadyTime) return;
            parryEndTime = Time.time + ParryWindow.Value;
            nextReadyTime = Time.time + Cooldown.Value;
        }

        internal static bool IsParrying => Instance != null && Time.time < Instance.parryEndTime;


        internal void OnParried()
        {
            // Zeroing the end time means one parry absorbs only one hit.
            parryEndTime = 0f;
            // A zero ready time is always in the past, so the next press works at once.
            if (ResetCooldownOnSuccess.Value) nextReadyTime = 0f;

            if (PushForce.Value <= 0f || Camera.main == null) return;

            Vector3 point = Camera.main.transform.position;
            HashSet<Enemy> hit = new HashSet<Enemy>();
            // One enemy can own several colliders in the sphere; the set makes sure each enemy is
            // pushed only once.
            foreach (var col in Physics.OverlapSphere(point, PushRadius.Value))
            {
                Enemy e = col.GetComponentInParent<Enemy>();
                if (e == null || !hit.Add(e)) continue;
                Rigidbody rb = e.GetComponentInChildren<Rigidbody>();
                if (rb == null) continue;
                // A unit direction from the camera keeps the impulse size equal to PushForce.
                Vector3 dir = (rb.position - point).normalized;
                rb.AddForce(dir * PushForce.Value, ForceMode.Impulse);
            }
        }

        private void OnGUI()
        {
            if (!ShowTimer.Value) return;
            // GUI.skin can only be read inside OnGUI, so the style is built here on first use.
            if (style == null)
            {
                style = new GUIStyle(GUI.skin.label) { alignment = TextAnchor.MiddleCenter, fontStyle = FontStyle.Bold };
            }
            style.fontSize = TimerFontSize.Value;

            string text;
            Color color;
            if (IsParrying)
            {
                text = "PARRY!";
                color = Color.yellow;
            }
            else if (Time.time < nextReadyTime)
            {
                text = "Parry: " + (nextReadyTime - Time.time).ToString("0.0") + "s";
                color = Color.red;
            }
            else
            {
                text = "Parry: ready";
                color = Color.green;
            }
            style.normal.textColor = color;
            // The label spans the full screen width; on a 1080-pixel screen with offset 80, its
            // 40-pixel box starts at y=1000.
            GUI.Label(new Rect(0, Screen.height - TimerOffsetY.Value, Screen.width, 40), text, style);
        }
    }

    [HarmonyPatch(typeof(PlayerHealth), nameof(PlayerHealth.Hurt))]
    internal static class HurtPatch
    {
        /// <summary>
        /// Returning false skips the original Hurt; returning true lets the damage through.
        /// </summary>
        private static bool Prefix(PlayerHealth __instance)
        {
            if (!ParryPlugin.IsParrying) return true;
            // Only damage to the local player's own health is parried.
            if (PlayerAvatar.instance == null || PlayerAvatar.instance.playerHealth != __instance) return true;
            ParryPlugin.Instance.OnParried();
            return false;
        }
    }
}
