using UnityInput = UnityEngine.Input;

namespace Plugins.Spaghetti.GalreVik.Util.Hardware
{
    /// <summary>
    /// The mouse buttons, read from Input: Mouse.Button.Get while held, Mouse.Button.GetUp on release.
    /// </summary>
    public static class Mouse
    {
        public static readonly Buttons Button = new Buttons();

        public class Buttons
        {
            public readonly State Get = new State(UnityInput.GetMouseButton);
            public readonly State GetUp = new State(UnityInput.GetMouseButtonUp);
        }

        public class State
        {
            private readonly System.Func<int, bool> read;

            public State(System.Func<int, bool> read)
            {
                this.read = read;
            }

            public bool Left => read(0);
            public bool Right => read(1);
        }
    }
}
