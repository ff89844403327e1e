using System;
using System.Windows;
using System.Windows.Media;
using JTool.Computers;

namespace ScreenIdentifier.DataClasses
{
    /// <summary>
    /// Wraps a Screen with its position in the list and a background colour; all geometry is read
    /// through from the wrapped screen on each access.
    /// </summary>
    public class ExtendScreen
    {
        private readonly Screen S;

        public ExtendScreen(Screen screen, int sequence, Color color)
        {
            S = screen;
            Background = new SolidColorBrush(color);
            Sequence = sequence;
        }

        public SolidColorBrush Background { get; }
        /// <summary>
        /// Shown without the leading \\.\ part of the device path.
        /// </summary>
        public string DeviceName => S.DeviceName.TrimStart(@"\\.\");
        public bool IsSelected { get; set; }

        public int Sequence { get; }

        public int BitsPerPixel => S.BitsPerPixel;
        public Rect Bounds => S.Bounds;
        public int Dpi => S.Dpi;
        public bool IsPrimary => S.IsPrimary;
        public double Scale => S.Scale;
        public Rect WorkingArea => S.WorkingArea;
    }
}
