/*
 * Splits a string on commas, trimming entries and dropping empty ones, so " a, b,,c " becomes a, b
 * and c, and an empty string becomes an empty array. Other source types go to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace JTool.TypeConverters {
    /// <summary>
    /// <para>文字列を文字列配列に変換するコンバーター。</para>
    /// </summary>
    public class StringArrayConverter : TypeConverter {
        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }
        public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) {
            if (value is string s)
                return s.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            return base.ConvertFrom(context, culture, value);
        }
    }
}
