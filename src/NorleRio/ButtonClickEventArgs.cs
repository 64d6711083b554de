/*
 * Carries the KeyButton behind a click to ButtonClickEventHandler subscribers; the button is set
 * once in the constructor and only read through Button.
 */
using System;
namespace NorleRio
{
    public delegate void ButtonClickEventHandler(object sender, ButtonClickEventArgs e);

    public class ButtonClickEventArgs : EventArgs
    {
        private KeyButton button;

        /// <summary>
        /// Constructor
        /// </summary>
        public ButtonClickEventArgs(KeyButton button)
        {
            this.button = button;
        }

        public KeyButton Button
        {
            get { return button; }
        }
    }
}
