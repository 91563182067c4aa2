// Stand-in for Unity's Input System: one keyboard whose keys the host presses for a frame.
namespace UnityEngine.InputSystem
{
    public enum Key { F, G }

    public class KeyControl { public bool wasPressedThisFrame; }

    public class Keyboard
    {
        // Null means no keyboard device.
        public static Keyboard current = new();
        readonly KeyControl[] keys = { new(), new() };
        public KeyControl this[Key key] => keys[(int)key];
    }
}
