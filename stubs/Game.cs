// Stand-ins for the game's classes that ParryPlugin names.
using System.Runtime.CompilerServices;
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    public int health = 100;

    // Not inlined, so that the Harmony prefix runs at every call.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Hurt(int damage) => health -= damage;
}

public class PlayerAvatar : MonoBehaviour
{
    public static PlayerAvatar instance;
    public PlayerHealth playerHealth;
}

public class Enemy : MonoBehaviour { }
