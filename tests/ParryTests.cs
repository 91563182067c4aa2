// The jobs of shared/jobs.md and their rules, one at a time through the example's host and one plug-in.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static Host;
using static RepoParry.ParryPlugin;

public class ParryTests
{
    static readonly string LoadLog;
    static PlayerHealth Own => Player.playerHealth;

    /// <summary>
    /// Load runs once for the whole class, because Plugin is shared and a second call would add
    /// another plug-in; its console output is kept for the load test.
    /// </summary>
    static ParryTests() => LoadLog = Print(Load);
    /// <summary>
    /// xUnit builds one instance per test, so each test starts 100 s later, past any window or
    /// cooldown an earlier test left open.
    /// </summary>
    public ParryTests() => Time.time += 100f;

    static string Print(Action act)
    {
        var text = new StringWriter();
        Console.SetOut(text);
        act();
        return text.ToString();
    }

    static string Hud() => Print(() => Plugin.SendMessage("OnGUI"));

    static bool HitLands(PlayerHealth health)
    {
        int before = health.health;
        health.Hurt(10);
        return health.health < before;
    }

    [Fact]
    public void Load_BindsDefaultsAndLogs()
    {
        Assert.Equal((Key.F, 0.15f, 1f, true), (ParryKey.Value, ParryWindow.Value, Cooldown.Value, ResetCooldownOnSuccess.Value));
        Assert.Equal((4f, 20f, true, 80f, 22), (PushRadius.Value, PushForce.Value, ShowTimer.Value, TimerOffsetY.Value, TimerFontSize.Value));
        // The bracketed prefix is the log source name, taken from the plug-in's BepInPlugin
        // attribute.
        Assert.Contains("REPO Parry] REPO Parry loaded", LoadLog);
    }

    [Fact]
    public void ParryKey_OpensWindowAndIgnoresPressesDuringCooldown()
    {
        // With a 0.15 s window and a 1 s cooldown, pressing at T: the window is shut at T+0.16,
        // the press at T+0.66 is ignored, and the G press at T+1.46 opens it.
        Frame(0.1f, Key.F);
        Assert.True(IsParrying);
        Frame(0.16f);
        Assert.False(IsParrying);
        Frame(0.5f, Key.F);
        Assert.False(IsParrying);
        Frame(0.6f);
        Assert.False(IsParrying);
        ParryKey.Value = Key.G;
        Frame(0.1f, Key.F);
        Assert.False(IsParrying);
        Frame(0.1f, Key.G);
        // Restored before the assert, so a failing assert still leaves F bound for later tests.
        ParryKey.Value = Key.F;
        Assert.True(IsParrying);
    }

    [Fact]
    public void ParriedHit_DropsOneOwnHitAndResetsCooldownOnlyWhenOn()
    {
        var other = new GameObject().AddComponent<PlayerHealth>();
        Frame(0.1f, Key.F);
        Assert.True(HitLands(other));
        Assert.False(HitLands(Own));
        Assert.True(HitLands(Own));
        // Only 0.1 s after the previous press, so the window can open only because the parried hit
        // reset the cooldown.
        Frame(0.1f, Key.F);
        Assert.True(IsParrying);
        Frame(0.2f);
        Assert.True(HitLands(Own));
        ResetCooldownOnSuccess.Value = false;
        Frame(1f, Key.F);
        Assert.False(HitLands(Own));
        Frame(0.1f, Key.F);
        ResetCooldownOnSuccess.Value = true;
        Assert.False(IsParrying);
        Frame(1f, Key.F);
        Assert.True(IsParrying);
    }

    [Fact]
    public void Push_EachNearEnemyOnceAwayFromCameraAndNoneWithoutForceOrCamera()
    {
        // AddEnemy gives near one collider and the next line a second, so a velocity of 20 rather
        // than 40 shows one push per enemy. From the camera at (0,0,3), near is 3 away and far is
        // 5, past the default radius of 4. (0,20,0) is the direction (0,1,0) times PushForce 20.
        Rigidbody near = AddEnemy(new Vector3(0, 3, 3)), far = AddEnemy(new Vector3(0, 0, -2));
        near.gameObject.AddComponent<Collider>();
        Camera.main.transform.position = new Vector3(0, 0, 3);
        Frame(0.1f, Key.F);
        Own.Hurt(10);
        Assert.Equal(new Vector3(0, 20, 0), near.velocity);
        Assert.Equal(default, far.velocity);
        PushForce.Value = 0f;
        Frame(0.1f, Key.F);
        Assert.False(HitLands(Own));
        PushForce.Value = 20f;
        Camera.main = null;
        Frame(0.1f, Key.F);
        Assert.False(HitLands(Own));
        Assert.Equal(new Vector3(0, 20, 0), near.velocity);
    }

    [Fact]
    public void NoKeyboard_UpdateNeitherThrowsNorOpensWindow()
    {
        Keyboard.current = null;
        Plugin.SendMessage("Update");
        Assert.False(IsParrying);
        Keyboard.current = new();
    }

    [Fact]
    public void Hud_ShowsParryCooldownAndReadyOrNothingWhenOff()
    {
        Frame(0.1f, Key.F);
        // y 1000 is Screen.height 1080 less TimerOffsetY 80.
        Assert.Contains("\"PARRY!\" yellow size 22 Bold MiddleCenter at Rect { x = 0, y = 1000, width = 1920, height = 40 }", Hud());
        // 0.57 s after the press, the 1 s cooldown has 0.43 s left, shown as 0.4s.
        Frame(0.57f);
        Assert.Contains("\"Parry: 0.4s\" red", Hud());
        Frame(0.5f);
        Assert.Contains("\"Parry: ready\" green", Hud());
        ShowTimer.Value = false;
        string hud = Hud();
        ShowTimer.Value = true;
        Assert.Empty(hud);
    }
}
