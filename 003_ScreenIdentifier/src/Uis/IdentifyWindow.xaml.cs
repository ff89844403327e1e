/*
 * Shows a window that covers one screen and displays its number and name. The window closes itself
 * when any mouse button is released or after ten seconds.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ScreenIdentifier.Uis
{
    public partial class IdentifyWindow : Window
    {
        #region Fields

        /// <summary>
        /// The timer is enabled at construction, so the ten-second countdown starts when the window
        /// is created rather than when it is shown.
        /// </summary>
        private readonly DispatcherTimer TIMER = new(){Interval = TimeSpan.FromSeconds(10), IsEnabled = true };

        #endregion

        #region Construction

        public IdentifyWindow(int number, string name, Rect rect, double scale)
        {
            InitializeComponent();

            // Dividing by the scale turns the bounds into WPF units; for example, a screen 3840
            // wide at scale 2 gives a width of 1920.
            Left = rect.Left / scale;
            Top = rect.Top / scale;
            Width = rect.Width / scale;
            Height = rect.Height / scale;

            this.name.Content = name;
            this.number.Content = number;

            TIMER.Tick += (s, e) =>
            {
                TIMER.Stop();
                Close();
            };
        }

        #endregion Construction

        #region Event Handlers

        private void Window_PreviewMouseUp(object sender, MouseButtonEventArgs e) => Close();

        #endregion Event Handlers
    }
}
