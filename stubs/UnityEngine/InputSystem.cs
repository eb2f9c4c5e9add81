// Stand-in for Unity's Input System, not the real one: actions bound to keys of one shared
// keyboard, whose keys the host holds down frame by frame.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public static class Keyboard
    {
        internal static HashSet<string> down = new HashSet<string>();
        internal static HashSet<string> downBefore = new HashSet<string>();

        internal static void Hold(IEnumerable<string> keys)
        {
            downBefore = down;
            down = new HashSet<string>(keys);
        }
    }

    public class InputAction
    {
        readonly string key;
        bool enabled;

        // binding as "<Keyboard>/space": the key is the control name after the slash
        public InputAction(string binding)
        {
            // The device before the slash is ignored here, unlike Unity's binding paths.
            key = binding.Substring(binding.LastIndexOf('/') + 1);
        }

        public void Enable() { enabled = true; }

        // pressed this frame
        public bool triggered
        {
            get { return IsPressed() && !Keyboard.downBefore.Contains(key); }
        }

        public bool IsPressed()
        {
            return enabled && Keyboard.down.Contains(key);
        }

        public bool WasReleasedThisFrame()
        {
            return enabled && !Keyboard.down.Contains(key) && Keyboard.downBefore.Contains(key);
        }
    }
}
