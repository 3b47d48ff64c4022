/*
 * Carries the line of text submitted when Enter raises TextEntered.
 */
using System;

namespace Talnetec.Video.Widgets {
    public class TextEnteredEventArgs : EventArgs {
        public string Text;

        public TextEnteredEventArgs( string text ) {
            Text = text;
        }
    }
}
