/*
 * Wraps a Screen with a display sequence number, a background brush built from the given color and
 * a selection flag. Every geometry and DPI property reads through to the wrapped Screen on each
 * access.
 */
using System;
using System.Windows;
using System.Windows.Media;
using JTool.Computers;

namespace ScreenIdentifier.DataClasses
{
    public class ExtendScreen
    {
        private readonly Screen SCREEN;

        public ExtendScreen(Screen screen, int sequence, Color color)
        {
            SCREEN = screen;
            Background = new SolidColorBrush(color);
            Sequence = sequence;
        }

        public SolidColorBrush Background { get; }
        /// <summary>
        /// Strips the leading device path prefix from the name before it is shown.
        /// </summary>
        public string DeviceName => SCREEN.DeviceName.TrimStart(@"\\.\");
        public bool IsSelected { get; set; }

        public int Sequence { get; }

        public int BitsPerPixel => SCREEN.BitsPerPixel;
        public Rect Bounds => SCREEN.Bounds;
        public int Dpi => SCREEN.Dpi;
        public bool IsPrimary => SCREEN.IsPrimary;
        public double Scale => SCREEN.Scale;
        public Rect WorkingArea => SCREEN.WorkingArea;
    }
}
