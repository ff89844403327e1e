/*
 * Lists every attached screen as an ExtendScreen with a sequence number and a cycling background
 * color. It exposes these, together with the virtual screen rectangle and the panel and font-size
 * settings, for binding. The constructor builds the list before setting the window as its own
 * DataContext. The window tracks its own DPI scale, first when its HWND is created and then on
 * each DPI change. An Identify button whose Tag holds a screen opens an IdentifyWindow over that
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JTool.Computers;
using JTool.Dialogs;
using ScreenIdentifier.DataClasses;

namespace ScreenIdentifier.Uis
{
    public partial class MainWindow : Window
    {
        #region Static

        /// <summary>
        /// Six background colors parsed from short hex strings; screens take them in order and wrap
        /// around after the sixth.
        /// </summary>
        private static readonly Color[] COLOR = new[] { "#FDD", "#FFD", "#DFD", "#DFF", "#DDF", "#FDF", }
                                               .Select(s => s.FromString().Value)
                                               .ToArray();

        /// <summary>
        /// Returns a new array on every read; the 60 entry matches the BoxFontSize default.
        /// </summary>
        public static DetailBoxFontSize[] BoxFontSizes => new DetailBoxFontSize[]
        {
            new("XS", 30),
            new("S", 40),
            new("M", 60),
            new("L", 80),
            new("XL", 100)
        };

        public static Rect VirtualScreen => Screen.VirtualScreen;

        public static Brush VirtualScreenBrush => BrushExtension.CreateTransparentBrush(40);

        #endregion

        #region Fields

        private System.Windows.Interop.HwndSource? _src;

        #endregion

        #region Properties

        /// <summary>
        /// Filled once by RefreshAllScreen. The property raises no change notification, so bindings
        /// see only the value present when DataContext is set.
        /// </summary>
        public ExtendScreen[] Screens { get; private set; }

        #region Item Properties

        public static readonly DependencyProperty BoxFontSizeProperty = DependencyProperty.Register(
            nameof(BoxFontSize),
            typeof(double),
            typeof(MainWindow),
            new PropertyMetadata((double)60));

        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register(
            nameof(Scale),
            typeof(double),
            typeof(MainWindow),
            new PropertyMetadata((double)1));

        public static readonly DependencyProperty LeftPanelProperty = DependencyProperty.Register(
            nameof(LeftPanel),
            typeof(bool),
            typeof(MainWindow),
            new PropertyMetadata(true, OnLeftPanelChanged));

        public static readonly DependencyProperty RightPanelProperty = DependencyProperty.Register(
            nameof(RightPanel),
            typeof(bool),
            typeof(MainWindow),
            new PropertyMetadata(true));

        public double BoxFontSize
        {
            get => (double)GetValue(BoxFontSizeProperty);
            set => SetValue(BoxFontSizeProperty, value);
        }

        public double Scale
        {
            get => (double)GetValue(ScaleProperty);
            set => SetValue(ScaleProperty, value);
        }

        /// <summary>
        /// Turning the left panel off clears the list selection; turning it on leaves the selection
        /// as it is.
        /// </summary>
        private static void OnLeftPanelChanged(DependencyObject d,
                                               DependencyPropertyChangedEventArgs e)
        {
            if (d is MainWindow window && e.NewValue is bool value && !value)
                window.screens.SelectedItem = null;
        }

        public bool LeftPanel
        {
            get => (bool)GetValue(LeftPanelProperty);
            set => SetValue(LeftPanelProperty, value);
        }

        public bool RightPanel
        {
            get => (bool)GetValue(RightPanelProperty);
            set => SetValue(RightPanelProperty, value);
        }

        #endregion

        #endregion

        #region Construction

        public MainWindow()
        {
            InitializeComponent();
            RefreshAllScreen();
            // Set after RefreshAllScreen so that the first binding pass already finds Screens
            // filled.
            DataContext = this;
        }

        /// <summary>
        /// Orders screens by device name and numbers them from 1. The index c picks the color, so
        /// with seven screens the seventh reuses the first color (6 % 6 = 0).
        /// </summary>
        private void RefreshAllScreen()
        {
            List<ExtendScreen> screens = new();
            var c = 0;
            foreach (var s in Screen.AllScreens.OrderBy(s => s.DeviceName))
            {
                screens.Add(new ExtendScreen(s, c + 1, COLOR[c % COLOR.Length]));
                c++;
            }

            Screens = screens.ToArray();
        }

        #endregion

        #region Event Override

        /// <summary>
        /// The HwndSource exists only from this point on, so the DpiChanged subscription is made
        /// here rather than in the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            Scale = VisualTreeHelper.GetDpi(this).DpiScaleX;

            _src = (System.Windows.Interop.HwndSource)PresentationSource.FromVisual(this)!;
            _src.DpiChanged += OnHwndDpiChanged;
        }

        #endregion

        /// <summary>
        /// Keeps Scale in step when the window moves to a display with a different DPI; only the
        /// horizontal factor is used.
        /// </summary>
        private void OnHwndDpiChanged(object? sender, HwndDpiChangedEventArgs e)
        {
            Scale = e.NewDpi.DpiScaleX;
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            AboutDialog.ShowDialog(this,
                                   null,
                                   "https://screen-tools.example/software/others#screen-identifier");
        }

        /// <summary>
        /// Each click opens a separate IdentifyWindow sized with the clicked screen's own scale,
        /// not this window's Scale. Clicks from anything other than a Button tagged with an
        /// ExtendScreen are ignored.
        /// </summary>
        private void Identify_Click(object sender, RoutedEventArgs e)
        {
            if (sender is not Button button
             || button.Tag is not ExtendScreen screen)
                return;

            IdentifyWindow window = new(screen.Sequence,
                                        screen.DeviceName,
                                        screen.Bounds,
                                        screen.Scale);
            window.Show();
        }
    }
}
