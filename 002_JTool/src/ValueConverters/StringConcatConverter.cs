/*
 * Joins the bound values using the parameter string as the separator, or no separator when the
 * parameter is not a string. A single bound string array is joined element by element. Otherwise
 * each value is joined through its text form, so "a" and 1 with "-" give "a-1".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace JTool.ValueConverters {
    /// <summary>
    /// <para>文字列を繋げるコンバーター。</para>
    /// </summary>
    public class StringConcatConverter : IMultiValueConverter {
        public object Convert(object[] v, Type t, object p, CultureInfo c) {
            if (v.Length == 0) return string.Empty;
            var pm = p as string ?? string.Empty;
            if (v.Length == 1) {
                if (v[0] is string[] arr) {
                    return string.Join(pm, arr);
                }
            }
            return string.Join(pm, v);
        }
        public object[] ConvertBack(object v, Type[] t, object p, CultureInfo c) {
            throw new NotImplementedException();
        }
    }
}
