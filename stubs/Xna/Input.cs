// Stand-in for the XNA Framework 3.1 input classes. There is no Xbox pad or keyboard here:
// GamePad.GetState returns what GamePad.SetState (a stand-in member for tests) last set for that
// pad, and a pad never set reads as disconnected with nothing pressed. Vibration is accepted and
// ignored; no key is ever down. There is no D-pad reading, no dead zone and no Mouse class.
using System;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState { Released, Pressed }

    [Flags]
    public enum Buttons
    {
        A = 1,
        B = 2,
        X = 4,
        Y = 8,
        Start = 16,
        Back = 32
    }

    public enum Keys { A, D, P, Q, S, Z, Up, Down, Left, Right, Enter, Escape, LeftAlt, RightAlt, LeftControl }

    public struct GamePadThumbSticks
    {
        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
        {
            Left = leftThumbstick;
            Right = rightThumbstick;
        }

        public Vector2 Left { get; private set; }
        public Vector2 Right { get; private set; }
    }

    public struct GamePadTriggers
    {
        public GamePadTriggers(float leftTrigger, float rightTrigger)
        {
            Left = leftTrigger;
            Right = rightTrigger;
        }

        public float Left { get; private set; }
        public float Right { get; private set; }
    }

    public struct GamePadButtons
    {
        private readonly Buttons m_Pressed;

        public GamePadButtons(Buttons buttons)
        {
            m_Pressed = buttons;
        }

        public ButtonState A { get { return Get(Buttons.A); } }
        public ButtonState B { get { return Get(Buttons.B); } }
        public ButtonState X { get { return Get(Buttons.X); } }
        public ButtonState Y { get { return Get(Buttons.Y); } }
        public ButtonState Start { get { return Get(Buttons.Start); } }
        public ButtonState Back { get { return Get(Buttons.Back); } }

        private ButtonState Get(Buttons button)
        {
            return (m_Pressed & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    public struct GamePadDPad
    {
    }

    public struct GamePadState
    {
        /// <summary>A state built from its parts is that of a connected pad.</summary>
        public GamePadState(GamePadThumbSticks thumbSticks, GamePadTriggers triggers, GamePadButtons buttons, GamePadDPad dPad)
        {
            ThumbSticks = thumbSticks;
            Triggers = triggers;
            Buttons = buttons;
            IsConnected = true;
        }

        public bool IsConnected { get; private set; }
        public GamePadThumbSticks ThumbSticks { get; private set; }
        public GamePadTriggers Triggers { get; private set; }
        public GamePadButtons Buttons { get; private set; }
    }

    public static class GamePad
    {
        private static readonly GamePadState[] s_States = new GamePadState[4];

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            int i = (int)playerIndex;
            return i >= 0 && i < s_States.Length ? s_States[i] : new GamePadState();
        }

        /// <summary>Stand-in member: what the pad at that index reads from now on.</summary>
        public static void SetState(PlayerIndex playerIndex, GamePadState state)
        {
            s_States[(int)playerIndex] = state;
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            return GetState(playerIndex).IsConnected;
        }
    }

    public struct KeyboardState
    {
        public bool IsKeyDown(Keys key)
        {
            return false;
        }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            return new KeyboardState();
        }
    }
}
