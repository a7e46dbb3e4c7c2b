// Stand-in for XNA 4.0: the keys held in the game window; Keys values are the Windows key codes.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// Keys defines only a few of XNA's key codes; GetState copies the held set, so later key
    /// events leave it unchanged.
    /// </summary>
    public enum Keys
    {
        Tab = 9,
        Enter = 13,
        Escape = 27,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        Delete = 46,
        A = 65,
        D = 68,
        E = 69,
        L = 76,
        Q = 81,
        R = 82,
        S = 83,
        T = 84,
        W = 87,
        Y = 89,
        F5 = 116,
        F6 = 117
    }

    public struct KeyboardState
    {
        private HashSet<Keys> keys;

        public KeyboardState(params Keys[] keys)
        {
            this.keys = new HashSet<Keys>(keys);
        }

        public bool IsKeyDown(Keys key)
        {
            return keys != null && keys.Contains(key);
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }
    }

    public static class Keyboard
    {
        internal static HashSet<Keys> held = new HashSet<Keys>();

        public static KeyboardState GetState()
        {
            Keys[] keys = new Keys[held.Count];
            held.CopyTo(keys);
            return new KeyboardState(keys);
        }
    }
}
