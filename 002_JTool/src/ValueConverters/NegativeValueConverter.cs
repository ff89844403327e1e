/*
 * Negates signed numbers and inverts bools, and converting back does the same because applying it
 * twice restores the value: 5 becomes -5 and then 5 again. Null passes through, unsigned types
 * throw, and other types give Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace JTool.ValueConverters {
    /// <summary>
    /// <para>各種型をその符号を反転するようにバインドします。</para>
    /// </summary>
    public class NegativeValueConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value is null) return null;
            var t = Nullable.GetUnderlyingType(value.GetType());
            if (t != null) return Convert(System.Convert.ChangeType(value, t));
            return Convert(value);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return Convert(value, targetType, parameter, culture);
        }
        /// <summary>
        /// Unary minus on sbyte and short yields an int, so those results are cast back to keep the
        /// source type.
        /// </summary>
        private object Convert(object value) {
            return value switch {
                sbyte x => (sbyte)(-x),
                short x => (short)(-x),
                int x => -x,
                long x => -x,
                float x => -x,
                double x => -x,
                decimal x => -x,
                bool x => !x,
                byte or ushort or uint or ulong =>
                    throw new InvalidOperationException($"{nameof(NegativeValueConverter)} does not support unsigned type '{value.GetType().Name}'."),
                _ => Binding.DoNothing,
            };
        }
    }
}
