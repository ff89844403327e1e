/*
 * Formats a model's registry key as a short label made of the hive abbreviation, an optional "32"
 * marker and the last path section. For example, "HKEY_LOCAL_MACHINE\...\Uninstall\Foo" with the
 * Wow64 flag becomes "HKLM ◆ 32 ◆ Foo".
 */
using System.Globalization;
using System.Windows.Data;
using Unlistor.Models;

namespace Unlistor.ValueConverters;

/// <summary>
/// KeyConverter
/// </summary>
class KeyConverter : IValueConverter
{
    const string SEP = " ◆ ";
    const string WOW = "32";

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not ProgramInstallationModel model)
            return Binding.DoNothing;

        // Upper-casing makes the hive match ignore case. Hives other than these two give an empty
        // prefix.
        var rootKey = model.Key.GetFirstSection()?.ToUpper() switch
        {
            @"HKEY_CURRENT_USER"  => "HKCU",
            @"HKEY_LOCAL_MACHINE" => "HKLM",
            _                     => string.Empty
        };
        var path = model.Key.GetLastSection() ?? "<Unknown>";

        if (model.Flags.HasFlag(ProgramFlag.Wow64))
            return $"{rootKey}{SEP}{WOW}{SEP}{path}";
        else
            return $"{rootKey}{SEP}{path}";
    }

    /// <summary>
    /// One-way conversion only.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => Binding.DoNothing;
}
