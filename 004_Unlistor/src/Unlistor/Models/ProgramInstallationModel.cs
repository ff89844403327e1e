using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Microsoft.Win32;
using Unlistor.Utilities;

namespace Unlistor.Models;

/// <summary>
/// One uninstall entry, the subkey that Windows' list of installed programs is read from.
/// </summary>
public class ProgramInstallationModel : INotifyPropertyChanged
{
    private const string UNINSTALL       = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
    private const string UNINSTALL_WOW64 = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

    /// <summary>
    /// Windows lists an entry only while it has this value.
    /// </summary>
    private const string DISPLAY_NAME = "DisplayName";

    /// <summary>
    /// Where the DisplayName value is kept while this program hides the entry.
    /// </summary>
    private const string UNLISTED_DISPLAY_NAME = "UnlistedDisplayName";

    private readonly RegistryKey _root;
    private readonly string _path;

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Reads every entry of the machine's 64-bit and 32-bit programs and of the current user's.
    /// </summary>
    public static IEnumerable<ProgramInstallationModel> EnumeratePrograms()
        => EnumeratePrograms(Registry.LocalMachine, UNINSTALL, ProgramFlag.None)
           .Concat(EnumeratePrograms(Registry.LocalMachine, UNINSTALL_WOW64, ProgramFlag.Wow64))
           .Concat(EnumeratePrograms(Registry.CurrentUser, UNINSTALL, ProgramFlag.None));

    private static IEnumerable<ProgramInstallationModel> EnumeratePrograms(RegistryKey root, string path, ProgramFlag flags)
    {
        using RegistryKey? uninstall = root.OpenSubKey(path);
        if (uninstall == null)
            yield break;

        foreach (string name in uninstall.GetSubKeyNames())
        {
            using RegistryKey? key = uninstall.OpenSubKey(name);
            if (key != null)
                yield return new(root, $@"{path}\{name}", key, flags);
        }
    }

    private ProgramInstallationModel(RegistryKey root, string path, RegistryKey key, ProgramFlag flags)
    {
        _root = root;
        _path = path;
        Key = key.Name;
        Flags = flags;

        string? listedName = key.GetString(DISPLAY_NAME);
        string? name = listedName ?? key.GetString(UNLISTED_DISPLAY_NAME);
        // An indirect string such as "@%SystemRoot%\system32\x.dll,-123" is read as its text.
        DisplayName = NativeMethods.GetRealString(name) ?? name;
        Publisher = key.GetString("Publisher");
        Version = key.GetString("DisplayVersion");
        Icon = NativeMethods.GetProgramIcon(RemoveIconIndex(key.GetString("DisplayIcon")),
                                            key.GetString("InstallLocation"),
                                            GetProgramFileName(key.GetString("UninstallString")));

        if (key.GetInt32("SystemComponent") == 1 || name == null)
            IsUnlisted = null;
        else
            IsUnlisted = listedName == null;
    }

    /// <summary>
    /// Gets the full name of the subkey, such as
    /// HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{id}.
    /// </summary>
    public string Key { get; }

    public ProgramFlag Flags { get; }

    public string? DisplayName { get; }

    public string? Publisher { get; }

    public string? Version { get; }

    public ImageSource? Icon { get; }

    /// <summary>
    /// Gets null for an entry that Windows itself hides (a system component, or one with no
    /// name), true while this program hides it and false while it is listed.
    /// </summary>
    public bool? IsUnlisted { get; private set; }

    /// <summary>
    /// Gets or sets whether the entry is hidden from Windows' list, by moving its DisplayName
    /// value away and back.
    /// </summary>
    public bool IsHidden
    {
        get => IsUnlisted == true;
        set
        {
            // Entries that Windows hides itself are never changed, and the state already in place
            // writes nothing.
            if (IsUnlisted == null || IsUnlisted == value)
                return;

            using (RegistryKey? key = _root.OpenSubKey(_path, writable: true))
            {
                string from = value ? DISPLAY_NAME : UNLISTED_DISPLAY_NAME;
                if (key?.GetValue(from, null, RegistryValueOptions.DoNotExpandEnvironmentNames) is not { } name)
                    return;

                key.SetValue(value ? UNLISTED_DISPLAY_NAME : DISPLAY_NAME, name, key.GetValueKind(from));
                key.DeleteValue(from);
            }

            IsUnlisted = value;
            OnPropertyChanged(nameof(IsUnlisted));
            OnPropertyChanged();
        }
    }

    private void OnPropertyChanged([CallerMemberName] string? name = null)
        => PropertyChanged?.Invoke(this, new(name));

    /// <summary>
    /// "C:\X\x.exe,0" and "\"C:\X\x.exe\",-101" give C:\X\x.exe.
    /// </summary>
    private static string? RemoveIconIndex(string? icon)
    {
        if (icon == null)
            return null;

        int comma = icon.LastIndexOf(',');
        if (comma >= 0 && int.TryParse(icon[(comma + 1)..], out _))
            icon = icon[..comma];
        return icon.Trim().Trim('"');
    }

    /// <summary>
    /// The file name of the program that a command starts: "\"C:\X\uninst.exe\" /S" gives
    /// uninst.exe and "MsiExec.exe /X{id}" gives MsiExec.exe.
    /// </summary>
    private static string? GetProgramFileName(string? command)
    {
        if (string.IsNullOrWhiteSpace(command))
            return null;

        int exe = command.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
        return Path.GetFileName((exe >= 0 ? command[..(exe + 4)] : command).Trim().Trim('"'));
    }
}
