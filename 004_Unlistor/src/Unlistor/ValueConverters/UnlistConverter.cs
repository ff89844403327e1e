/*
 * Maps a nullable bool to checkbox state according to the converter parameter. For a null value,
 * "Checked" gives true, "Enabled" gives false and "Value" gives null. Values that are neither null
 * nor bool, and any other parameter, give Binding.DoNothing.
 */
using System.Globalization;
using System.Windows.Data;
using static System.Windows.Data.Binding;

namespace Unlistor.ValueConverters;

/// <summary>
/// UnlistConverter
/// </summary>
class UnlistConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not (null or bool))
            return DoNothing;

        bool? b = value as bool?;

        return parameter switch
        {
            "Checked" => b.GetValueOrDefault(true),
            "Enabled" => b != null,
            "Value"   => b,
            _         => DoNothing
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => DoNothing;
}
