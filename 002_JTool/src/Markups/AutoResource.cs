/*
 * Lets XAML attach a resource key to a control, which is then turned into dynamic resource
 * references on keys with fixed suffixes. Brush drives the control's Foreground and Background,
 * and Content drives a content control's Content and ToolTip. Each change of the attached value
 * reruns the matching handler, which builds the keys by appending a suffix.
 */
using System.Windows;
using System.Windows.Controls;

namespace JTool.Markups {
    /// <summary>
    /// <para>標準のXAMLに慣れ親しんでいるユーザーが
    /// 使用し易い表現で新規リソースをアタッチします。</para>
    /// </summary>
    public static class AutoResource {
        //## Public Field ##
        public static readonly DependencyProperty BrushProperty =
            DependencyProperty.RegisterAttached("Brush",
                typeof(string), typeof(AutoResource),
                new PropertyMetadata(null, OnBrushChanged));
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.RegisterAttached("Content",
                typeof(string), typeof(AutoResource),
                new PropertyMetadata(null, OnContentChanged));

        //## Public Method ##

        public static void SetBrush(DependencyObject element, string value) {
            element.SetValue(BrushProperty, value);
        }
        public static string GetBrush(DependencyObject element) {
            return (string)element.GetValue(BrushProperty);
        }
        /// <summary>
        /// Targets that are not a Control are ignored. With Brush set to "Accent", Foreground
        /// follows "AccentForeground" and Background follows "AccentBackground", and both update
        /// whenever those resources change.
        /// </summary>
        static void OnBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is not Control ctrl) return;
            if (e.NewValue is not string key) return;
            ctrl.SetResourceReference(Control.ForegroundProperty, key + "Foreground");
            ctrl.SetResourceReference(Control.BackgroundProperty, key + "Background");
        }

        public static void SetContent(DependencyObject element, string value) {
            element.SetValue(ContentProperty, value);
        }
        public static string GetContent(DependencyObject element) {
            return (string)element.GetValue(ContentProperty);
        }
        /// <summary>
        /// Only content controls are affected. A null or cleared value returns early, so references
        /// set earlier stay in place.
        /// </summary>
        static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is not ContentControl cc) return;
            if (e.NewValue is not string key) return;
            cc.SetResourceReference(ContentControl.ContentProperty, key + "Content");
            cc.SetResourceReference(FrameworkElement.ToolTipProperty, key + "Tooltip");
        }
    }
}
