/*
 * Holds a named page's settings: whether it shows in the timeline, whether its effects render, and
 * a display color. Each new page takes the next color from a shared static palette and wraps
 * around after the last entry.
 */
using System;
using System.Drawing;
using System.ComponentModel;

namespace Talnetec.Core
{
    public class EffectPage
    {
        public String Name;
        private bool visibleInTimeline = true;
        private bool renderEffects = true;
        private Color color;
        /// <summary>
        /// Counts every page constructed so far, across all instances, and is never reset.
        /// </summary>
        private static int nextColorIndex = 0;
        private static Color[] Colors = new Color[]
		       {
			    Color.FromArgb(255, 254, 000, 000),
			    Color.FromArgb(255, 003, 174, 003),
			    Color.FromArgb(255, 000, 001, 239),
			    Color.FromArgb(255, 251, 002, 244),
			    Color.FromArgb(255, 122, 076, 000),
			    Color.FromArgb(255, 009, 112, 056),
			    Color.FromArgb(255, 183, 183, 183),
		       };
        [Parameter]
        [Category("Common")]
        public bool VisibleInTimeline
        {
            get { return visibleInTimeline; }
            set { visibleInTimeline = value; }
        }

        [Parameter]
        [Category("Common")]
        public bool RenderEffects
        {
            get { return renderEffects; }
            set { renderEffects = value; }
        }

        [Parameter]
        [Category("Common")]
        [Description("Change the color for this session only.")]
        public Color PageColor
        {
            get { return color; }
            set { color = value; }
        }



        public EffectPage()
        {
            // Modulo wraps the index, so the eighth page (index 7) gets 7 % 7 = 0, the palette's
            // first entry again.
            color = Colors[nextColorIndex % Colors.Length];
            nextColorIndex++;
        }
    }
}
