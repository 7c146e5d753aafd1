// Plain headless stand-in for XNA Framework 3.1: keyboard and mouse driven by the input lines.
using System;

namespace Microsoft.Xna.Framework.Input {
    public enum Keys {
        None = 0, Back = 8, Tab = 9, Enter = 13, Escape = 27, Space = 32,
        Left = 37, Up = 38, Right = 39, Down = 40,
        D0 = 48, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        OemPeriod = 190
    }

    public enum ButtonState { Released, Pressed }

    public struct KeyboardState {
        readonly Keys[] keys;
        public KeyboardState(params Keys[] keys) { this.keys = (Keys[])keys.Clone(); }
        public Keys[] GetPressedKeys() => keys == null ? new Keys[0] : (Keys[])keys.Clone();
        public bool IsKeyDown(Keys key) => keys != null && Array.IndexOf(keys, key) >= 0;
        public bool IsKeyUp(Keys key) => !IsKeyDown(key);
    }

    public struct MouseState {
        public int X, Y;
        public ButtonState LeftButton;
    }

    public static class Keyboard {
        public static KeyboardState GetState() => new KeyboardState(InputState.Keys);
    }

    public static class Mouse {
        public static MouseState GetState() {
            // XNA reads the real cursor. Here X is the last SetPosition value plus the input
            // line's MouseX offset, which a game that recentres the mouse reads as movement every
            // frame.
            return new MouseState { X = InputState.X + InputState.OffsetX, Y = InputState.Y,
                LeftButton = InputState.Click ? ButtonState.Pressed : ButtonState.Released };
        }
        public static void SetPosition(int x, int y) { InputState.X = x; InputState.Y = y; }
    }

    internal static class InputState {
        internal static Keys[] Keys = new Keys[0];
        internal static bool Click;
        internal static int X = 400, Y = 300, OffsetX;

        internal static void Reset() {
            Keys = new Keys[0];
            Click = false;
            X = 400;
            Y = 300;
            OffsetX = 0;
        }
    }
}
