// Stand-in for Unity UI, UI Toolkit and TextMeshPro, not the real ones: a button whose click
// calls its listeners, and a text that holds its string. Nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            Action listeners;

            public void AddListener(Action call) { listeners += call; }

            public void Invoke()
            {
                if (listeners != null) { listeners(); }
            }
        }
    }
}

namespace UnityEngine.UIElements
{
    /// <summary>
    /// Empty, unlike UI Toolkit's clickable Button.
    /// </summary>
    public class Button
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}
