// The host's part: a scene, the plug-in added as the mod loader adds it, then frames of 0.1 s.
using System;
using RepoParry;
using UnityEngine;
using UnityEngine.InputSystem;

// Every later step needs Load first: it gives Player its health, sets PlayerAvatar.instance and
// Camera.main, and adds the plug-in.
Host.Load();
Rigidbody near = Host.AddEnemy(new Vector3(0, 0, 3)), far = Host.AddEnemy(new Vector3(0, 0, 10));
PlayerHealth health = Host.Player.playerHealth;
for (int frame = 0; frame < 8; frame++)
{
    // Frame n ends at t = 0.1(n+1). F is pressed at 0.2 s and 0.6 s. Hits come at 0.3 s, inside
    // the default 0.15 s window of the first press, and at 0.5 s, after it.
    Host.Frame(0.1f, frame == 1 || frame == 5 ? Key.F : null);
    if (frame == 2 || frame == 4) health.Hurt(10);
    // Frame sends only Update, so the host sends OnGUI itself to print the timer label.
    Host.Plugin.SendMessage("OnGUI");
    Console.WriteLine($"t={Time.time:0.0}s health {health.health}, near enemy velocity {near.velocity}, far {far.velocity}");
}

public static class Host
{
    public static readonly PlayerAvatar Player = new GameObject().AddComponent<PlayerAvatar>();
    public static readonly GameObject Plugin = new();

    public static void Load()
    {
        Player.playerHealth = Player.gameObject.AddComponent<PlayerHealth>();
        PlayerAvatar.instance = Player;
        Camera.main = new GameObject().AddComponent<Camera>();
        // Added last because AddComponent calls Awake at once, so the player, its health and the
        // camera already exist when the plug-in's Awake runs.
        Plugin.AddComponent<ParryPlugin>();
    }

    public static void Frame(float seconds, Key? press = null)
    {
        Time.time += seconds;
        foreach (var key in Enum.GetValues<Key>()) Keyboard.current[key].wasPressedThisFrame = key == press;
        Plugin.SendMessage("Update");
    }

    public static Rigidbody AddEnemy(Vector3 position)
    {
        var enemy = new GameObject();
        enemy.transform.position = position;
        enemy.AddComponent<Enemy>();
        enemy.AddComponent<Collider>();
        return enemy.AddComponent<Rigidbody>();
    }
}
