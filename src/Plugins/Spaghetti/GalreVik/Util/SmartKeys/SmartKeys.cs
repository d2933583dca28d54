using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Util.SmartKeys
{
    /// <summary>
    /// The program's key bindings, read from Input: GetUp fires on the frame the key is released,
    /// GetDown on the frame it is pressed, Modifier while it is held.
    /// </summary>
    public static class SmartKeys
    {
        public static readonly KeyUp GetUp = new KeyUp();
        public static readonly KeyDown GetDown = new KeyDown();
        public static readonly Modifiers Modifier = new Modifiers();

        private static bool Ctrl => Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
        private static bool Shift => Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        private static bool Alt => Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);

        public class KeyUp
        {
            public bool Undo => Ctrl && Input.GetKeyUp(KeyCode.Z);
            public bool Redo => Ctrl && Input.GetKeyUp(KeyCode.Y);
            public bool Save => Ctrl && Input.GetKeyUp(KeyCode.S);
            public bool NewProject => Ctrl && Input.GetKeyUp(KeyCode.N);
            public bool OpenProject => Ctrl && Input.GetKeyUp(KeyCode.O);
            public bool Copy => Ctrl && Input.GetKeyUp(KeyCode.C);
            public bool Paste => Ctrl && Input.GetKeyUp(KeyCode.V);
            public bool SVGPlan => Ctrl && Input.GetKeyUp(KeyCode.P);
            public bool CancelPlace => Input.GetKeyUp(KeyCode.Escape);
            public bool ExitMouseMode => Input.GetKeyUp(KeyCode.Escape);
            public bool Delete => Input.GetKeyUp(KeyCode.Delete);
            public bool Screenshot => Input.GetKeyUp(KeyCode.F12);
            public bool Help => Input.GetKeyUp(KeyCode.F1);

            public bool Key(KeyCode key)
            {
                return Input.GetKeyUp(key);
            }
        }

        public class KeyDown
        {
            public bool Group => Ctrl && !Shift && Input.GetKeyDown(KeyCode.G);
            public bool Ungroup => Ctrl && Shift && Input.GetKeyDown(KeyCode.G);
        }

        public class Modifiers
        {
            public bool Rotation => Ctrl;
            public bool Zoom => !Ctrl;
            public bool Union => Shift;
            public bool DisableCollision => Alt;
            public bool Teleport => Ctrl;
            public bool DragCamera => Input.GetKey(KeyCode.Space) || Input.GetMouseButton(2);
        }
    }
}
