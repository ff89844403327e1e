/*
 * Attached properties that set up a Slider's automatic tooltip: a string format, a time format
 * with a time unit, and a value converter with its parameter. Any change to one of them replaces
 * the slider's SliderAutoTooltipController. The current controller is kept in a private attached
 * property, Detach is called on it, and a new one built from the slider is stored in its place.
 */
using JTool.Internal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace JTool.Markups {
    public static class SliderAutoTooltip {
        static readonly Type T = typeof(SliderAutoTooltip);
        public static readonly DependencyProperty StringFormatProperty = DependencyProperty.RegisterAttached(
            "StringFormat",
            typeof(string),
            T,
            new PropertyMetadata(null, OnFormatChanged)
        );
        public static readonly DependencyProperty TimeFormatProperty =
            DependencyProperty.RegisterAttached(
                "TimeFormat",
                typeof(string),
                T,
                new PropertyMetadata(null, OnFormatChanged));
        /// <summary>
        /// TimeUnit defaults to 1.0, unlike the other settings, which default to null.
        /// </summary>
        public static readonly DependencyProperty TimeUnitProperty =
            DependencyProperty.RegisterAttached(
                "TimeUnit",
                typeof(double),
                T,
                new PropertyMetadata(1.0, OnFormatChanged));
        public static readonly DependencyProperty ConverterProperty = DependencyProperty.RegisterAttached(
            "Converter",
            typeof(IValueConverter),
            T,
            new PropertyMetadata(null, OnFormatChanged)
        );
        public static readonly DependencyProperty ConverterParameterProperty = DependencyProperty.RegisterAttached(
            "ConverterParameter",
            typeof(object),
            T,
            new PropertyMetadata(null, OnFormatChanged)
        );
        /// <summary>
        /// Kept private and without a change callback, so only OnFormatChanged reads and replaces
        /// the stored controller.
        /// </summary>
        static readonly DependencyProperty ControllerProperty =
            DependencyProperty.RegisterAttached(
                "Controller",
                typeof(SliderAutoTooltipController),
                typeof(SliderAutoTooltip),
                new PropertyMetadata(null));

        public static void SetStringFormat(DependencyObject o, string v) => o.SetValue(StringFormatProperty, v);
        public static string? GetStringFormat(DependencyObject o) => (string?)o.GetValue(StringFormatProperty);

        public static void SetTimeFormat(DependencyObject o, string v) => o.SetValue(TimeFormatProperty, v);
        public static string? GetTimeFormat(DependencyObject o) => (string?)o.GetValue(TimeFormatProperty);

        public static void SetTimeUnit(DependencyObject o, double v) => o.SetValue(TimeUnitProperty, v);
        public static double GetTimeUnit(DependencyObject o) => (double)o.GetValue(TimeUnitProperty);
        
        public static void SetConverter(DependencyObject o, IValueConverter v) => o.SetValue(ConverterProperty, v);
        public static IValueConverter? GetConverter(DependencyObject o) => (IValueConverter?)o.GetValue(ConverterProperty);

        static void OnFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // On any element other than a Slider, these settings are stored but have no effect.
            if (d is not Slider slider) return;

            var old = (SliderAutoTooltipController?)slider.GetValue(ControllerProperty);
            // The previous controller, if any, is detached before the new one is stored, so the
            // slider refers to only one controller at a time.
            old?.Detach();

            // Each property change builds a fresh controller, so a slider that sets three of these
            // properties in XAML creates three in turn, and the first two are detached.
            var ctrl = new SliderAutoTooltipController(slider);
            slider.SetValue(ControllerProperty, ctrl);
        }

        /// <summary>
        /// ConverterParameter shares the same callback, so changing it also rebuilds the
        /// controller.
        /// </summary>
        public static void SetConverterParameter(DependencyObject o, object? v) => o.SetValue(ConverterParameterProperty, v);
        public static object? GetConverterParameter(DependencyObject o) => o.GetValue(ConverterParameterProperty);
    }
}
