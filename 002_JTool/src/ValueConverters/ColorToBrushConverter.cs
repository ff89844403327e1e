/*
 * Wraps a Color in a new SolidColorBrush and unwraps it again. Any other value, including other
 * brush types on the way back, returns Binding.DoNothing, so the binding leaves its target
 * unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace JTool.ValueConverters {
    /// <summary>
    /// <para><see cref="Color"/> と <see cref="SolidColorBrush"/> を相互に変換します。</para>
    /// </summary>
    public class ColorToBrushConverter : IValueConverter {
        //## Public Method ##
        public object Convert(object v, Type t, object p, CultureInfo i) {
            if (v is not Color c) return Binding.DoNothing;
            return new SolidColorBrush(c);
        }
        public object ConvertBack(object v, Type t, object p, CultureInfo i) {
            if (v is not SolidColorBrush c) return Binding.DoNothing;
            return c.Color;
        }
    }
}
