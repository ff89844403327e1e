/*
 * Converts one rectangle between raw (scaled) units and WPF units using a DPI scale, and places
 * and sizes the control itself at the raw result. Callers set the Input values, DpiScale and
 * IsRawValue, and any change to one of those reruns a single shared callback. That callback
 * recomputes both the Raw and Wpf read-only outputs and writes Left, Top, Width and Height.
 * IsRawValue decides which unit the inputs are in: raw inputs are divided by the scale, and WPF
 * inputs are multiplied by it. Only the callback writes the outputs, so they always match the
 * latest inputs.
 */
using System.Windows;
using System.Windows.Controls;

namespace ScreenIdentifier.Uis
{
    public partial class DetailBox : UserControl
    {
        #region Item Properties

        /// <summary>
        /// Left and Top have no change callback, so the recalculation can write them without
        /// triggering itself again.
        /// </summary>
        private static readonly DependencyProperty LeftProperty = DependencyProperty.Register(
            nameof(Left),
            typeof(double),
            typeof(DetailBox));

        private static readonly DependencyProperty TopProperty = DependencyProperty.Register(
            nameof(Top),
            typeof(double),
            typeof(DetailBox));

        /// <summary>
        /// Defaults to 1.0, so both branches leave values unchanged until a real scale is set. A
        /// scale of 0 would make the raw branch divide by zero and produce infinities or NaN.
        /// </summary>
        private static readonly DependencyProperty DpiScaleProperty = DependencyProperty.Register(
            nameof(DpiScale),
            typeof(double),
            typeof(DetailBox),
            new PropertyMetadata(1.0, OnInputDataChanged));

        /// <summary>
        /// Defaults to false, so inputs are read as WPF units until this is set.
        /// </summary>
        private static readonly DependencyProperty IsRawValueProperty = DependencyProperty.Register(
            nameof(IsRawValue),
            typeof(bool),
            typeof(DetailBox),
            new PropertyMetadata(OnInputDataChanged));

        /// <summary>
        /// All four Input values share the same callback, and WPF runs it only when a value
        /// actually changes. Each run reads all four inputs at once, so setting them one at a time
        /// recomputes with the others' current values in between.
        /// </summary>
        private static readonly DependencyProperty InputLeftProperty = DependencyProperty.Register(
            nameof(InputLeft),
            typeof(double),
            typeof(DetailBox),
            new PropertyMetadata(OnInputDataChanged));

        private static readonly DependencyProperty InputTopProperty = DependencyProperty.Register(
            nameof(InputTop),
            typeof(double),
            typeof(DetailBox),
            new PropertyMetadata(OnInputDataChanged));

        private static readonly DependencyProperty InputWidthProperty = DependencyProperty.Register(
            nameof(InputWidth),
            typeof(double),
            typeof(DetailBox),
            new PropertyMetadata(OnInputDataChanged));

        private static readonly DependencyProperty InputHeightProperty = DependencyProperty.Register(
            nameof(InputHeight),
            typeof(double),
            typeof(DetailBox),
            new PropertyMetadata(OnInputDataChanged));

        /// <summary>
        /// Read-only outputs: only this class holds the keys, so outside code can read or bind
        /// these values but cannot set them.
        /// </summary>
        private static readonly DependencyPropertyKey RawLeftProperty = DependencyProperty.RegisterReadOnly(
            nameof(RawLeft),
            typeof(double),
            typeof(DetailBox),
            new PropertyMetadata());

        private static readonly DependencyPropertyKey RawTopProperty = DependencyProperty.RegisterReadOnly(
            nameof(RawTop),
            typeof(double),
            typeof(DetailBox),
            new PropertyMetadata());

        private static readonly DependencyPropertyKey RawWidthProperty = DependencyProperty.RegisterReadOnly(
            nameof(RawWidth),
            typeof(double),
            typeof(DetailBox),
            new PropertyMetadata());

        private static readonly DependencyPropertyKey RawHeightProperty = DependencyProperty.RegisterReadOnly(
            nameof(RawHeight),
            typeof(double),
            typeof(DetailBox),
            new PropertyMetadata());

        private static readonly DependencyPropertyKey WpfLeftProperty = DependencyProperty.RegisterReadOnly(
            nameof(WpfLeft),
            typeof(double),
            typeof(DetailBox),
            new PropertyMetadata());

        private static readonly DependencyPropertyKey WpfTopProperty = DependencyProperty.RegisterReadOnly(
            nameof(WpfTop),
            typeof(double),
            typeof(DetailBox),
            new PropertyMetadata());
        private static readonly DependencyPropertyKey WpfWidthProperty = DependencyProperty.RegisterReadOnly(
            nameof(WpfWidth),
            typeof(double),
            typeof(DetailBox),
            new PropertyMetadata());
        private static readonly DependencyPropertyKey WpfHeightProperty = DependencyProperty.RegisterReadOnly(
            nameof(WpfHeight),
            typeof(double),
            typeof(DetailBox),
            new PropertyMetadata());

        public double Left
        {
            get => (double)GetValue(LeftProperty);
            set => SetValue(LeftProperty, value);
        }

        public double Top
        {
            get => (double)GetValue(TopProperty);
            set => SetValue(TopProperty, value);
        }

        public double DpiScale
        {
            get => (double)GetValue(DpiScaleProperty);
            set => SetValue(DpiScaleProperty, value);
        }

        public bool IsRawValue
        {
            get => (bool)GetValue(IsRawValueProperty);
            set => SetValue(IsRawValueProperty, value);
        }

        public double InputLeft
        {
            get => (double)GetValue(InputLeftProperty);
            set => SetValue(InputLeftProperty, value);
        }

        public double InputTop
        {
            get => (double)GetValue(InputTopProperty);
            set => SetValue(InputTopProperty, value);
        }

        public double InputWidth
        {
            get => (double)GetValue(InputWidthProperty);
            set => SetValue(InputWidthProperty, value);
        }

        public double InputHeight
        {
            get => (double)GetValue(InputHeightProperty);
            set => SetValue(InputHeightProperty, value);
        }

        /// <summary>
        /// Recomputes every output from the current inputs. Example with scale 1.5: in raw mode,
        /// InputLeft 1920 gives RawLeft and Left 1920 and WpfLeft 1280. In WPF mode, InputLeft 1280
        /// gives WpfLeft 1280 and RawLeft and Left 1920.
        /// </summary>
        private static void OnInputDataChanged(DependencyObject d,
                                               DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared, so the instance has to be recovered from the
            // sender.
            if (d is not DetailBox box)
                return;

            var scale = box.DpiScale;

            if (box.IsRawValue)
            {
                // Raw inputs pass to the control's own position and size unchanged. The chained
                // assignment writes the same value to both the Raw output and the layout property.
                box.RawLeft = box.Left = box.InputLeft;
                box.RawTop = box.Top = box.InputTop;
                box.RawWidth = box.Width = box.InputWidth;
                box.RawHeight = box.Height = box.InputHeight;

                // Dividing by the scale recovers WPF units from raw ones.
                box.WpfLeft = box.InputLeft / scale;
                box.WpfTop = box.InputTop / scale;
                box.WpfWidth = box.InputWidth / scale;
                box.WpfHeight = box.InputHeight / scale;

                // Returning here stops the WPF-mode branch below from overwriting these results.
                return;
            }

            box.WpfLeft = box.InputLeft;
            box.WpfTop = box.InputTop;
            box.WpfWidth = box.InputWidth;
            box.WpfHeight = box.InputHeight;

            // Multiplying converts to raw units, so in both branches the control is placed and
            // sized with the raw result.
            box.RawLeft = box.Left = box.InputLeft * scale;
            box.RawTop = box.Top = box.InputTop * scale;
            box.RawWidth = box.Width = box.InputWidth * scale;
            box.RawHeight = box.Height = box.InputHeight * scale;
        }

        /// <summary>
        /// Getters read through the key's public DependencyProperty, while the setters need the
        /// private key itself.
        /// </summary>
        public double RawLeft
        {
            get => (double)GetValue(RawLeftProperty.DependencyProperty);
            private set => SetValue(RawLeftProperty, value);
        }

        public double RawTop
        {
            get => (double)GetValue(RawTopProperty.DependencyProperty);
            private set => SetValue(RawTopProperty, value);
        }
        public double RawWidth
        {
            get => (double)GetValue(RawWidthProperty.DependencyProperty);
            private set => SetValue(RawWidthProperty, value);
        }
        public double RawHeight
        {
            get => (double)GetValue(RawHeightProperty.DependencyProperty);
            private set => SetValue(RawHeightProperty, value);
        }

        public double WpfLeft
        {
            get => (double)GetValue(WpfLeftProperty.DependencyProperty);
            private set => SetValue(WpfLeftProperty, value);
        }
        public double WpfTop
        {
            get => (double)GetValue(WpfTopProperty.DependencyProperty);
            private set => SetValue(WpfTopProperty, value);
        }
        public double WpfWidth
        {
            get => (double)GetValue(WpfWidthProperty.DependencyProperty);
            private set => SetValue(WpfWidthProperty, value);
        }
        public double WpfHeight
        {
            get => (double)GetValue(WpfHeightProperty.DependencyProperty);
            private set => SetValue(WpfHeightProperty, value);
        }
        #endregion

        #region Construction

        public DetailBox()
        {
            InitializeComponent();
        }

        #endregion
    }
}
