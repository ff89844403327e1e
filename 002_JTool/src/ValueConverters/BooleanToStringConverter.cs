/*
 * Maps a bool to one of two strings passed as the converter parameter. The parameter is either a
 * string array or a single string split on the platform newline. Converting back gives true only
 * for the first string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace JTool.ValueConverters {
    /// <summary>
    /// <para><see cref="bool"/> と <see cref="string"/> を相互に変換します。</para>
    /// </summary>
    public class BooleanToStringConverter : IValueConverter {
        //## Non-Public Method ##

        /// <summary>
        /// <para>パラメーターから文字列配列を取得します。</para>
        /// </summary>
        static string[] GetParameter(object p) {
            // Only the first two entries are used. An array with fewer than two entries, a string
            // without a newline, or any other parameter gives null, which GetParameterOrThrow
            // turns into an ArgumentException.
            string[] arr;
            if (p is string[] sa)
                arr = sa;
            else if (p is string s && s.Contains(Environment.NewLine))
                arr = s.Split(Environment.NewLine);
            else return null;
            if (arr.Length == 2) return arr;
            else if (arr.Length > 2) return [arr[0], arr[1]];
            else return null;
        }
        /// <summary>
        /// <para>パラメーターから文字列配列を取得します。
        /// 失敗すると <see cref="ArgumentException"/> 例外が発生します。</para>
        /// </summary>
        static (string, string) GetParameterOrThrow(object? parameter) {
            var s = GetParameter(parameter)
                ?? throw new ArgumentException("Parameter should be string array.", nameof(parameter));
            return (s[0], s[1]);
        }
        //## Public Method ##
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value is not bool v) throw new ArgumentException("Value should be bool.", nameof(value));
            var (a, b) = GetParameterOrThrow(parameter);
            return v ? a : b;
        }
        /// <summary>
        /// The comparison is exact and case-sensitive. With the parameter Yes and No, "Yes" maps to
        /// true, while "No", "yes" or any other text maps to false.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value is not string s) throw new ArgumentException("Value should be string.", nameof(value));
            var a = GetParameterOrThrow(parameter).Item1;
            return s == a;
        }
    }
}
