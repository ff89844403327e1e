/*
 * Turns file paths into frozen WPF icon images and resolves indirect resource strings through
 * shell and user32 calls. Each public method gets a native icon handle, converts it with
 * CreateBitmapSourceFromHIcon, freezes the bitmap and destroys the handle in a finally block,
 * whether or not the conversion throws. GetProgramIcon tries several sources in turn and stops at
 * the first that yields a non-zero handle. GetRealString wraps SHLoadIndirectString and maps a
 * failing result to null.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static System.Windows.Interop.Imaging;

namespace Unlistor.Utilities;

static class NativeMethods
{
    [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "DestroyIcon")]
    private extern static bool DestroyIcon(IntPtr handle);

    [DllImport("shell32.dll", CharSet = CharSet.Unicode, EntryPoint = "ExtractIconEx")]
    private extern static uint ExtractIconEx(string file, int index, IntPtr[] large, IntPtr[]? small, uint icons);

    [DllImport("shell32.dll", CharSet = CharSet.Unicode, EntryPoint = "SHGetFileInfo")]
    private extern static IntPtr SHGetFileInfo(
        string path,
        uint attributes,
        out ShellFileInfo info,
        uint size,
        uint flags
        );

    /// <summary>
    /// Field order and the fixed string lengths must match the native structure, because its
    /// marshalled size is passed to SHGetFileInfo.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct ShellFileInfo
    {
        public IntPtr Handle;
        public int    iIcon;
        public uint   Attributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string DisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string TypeName;
    }

    private const uint FILE_ATTRIBUTE_NORMAL  = 0x0080;
    private const uint SHGFI_ICON             = 0x000000100;
    private const uint SHGFI_USEFILEATTRIBUTES= 0x000000010;
    private const uint SHGFI_LARGEICON        = 0x000000000;
    private const uint SHGFI_SMALLICON        = 0x000000001;

    public static ImageSource? GetFileIcon(string file)
    {
        IntPtr[] largeIconHandles = new IntPtr[1];

        // Asks for one large icon at index 0 and no small icon. A count of zero or a zero handle
        // means the file has no icon, so null is returned.
        uint count = ExtractIconEx(file, 0, largeIconHandles, null, 1);
        if (count <= 0 || largeIconHandles[0] == 0)
            return null;

        try
        {
            var bitmap = CreateBitmapSourceFromHIcon(
                largeIconHandles[0],
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions()
                );
            // A frozen bitmap is read-only and can be used from any thread.
            bitmap.Freeze();

            return bitmap;
        }
        finally
        {
            DestroyIcon(largeIconHandles[0]);
        }
    }

    /// <summary>
    /// Fallback order: the icon path, then the first .ico file in location, then the first .exe
    /// file there, then the shell's icon for name's file type. For example, with no icon value and
    /// a folder that holds only App.exe, the third step supplies the handle. Each step runs only
    /// while handle is still zero.
    /// </summary>
    public static ImageSource? GetProgramIcon(string? icon, string? location, string? name)
    {
        IntPtr handle = 0;
        if (!string.IsNullOrWhiteSpace(icon))
        {
            SHGetFileInfo(
                icon,
                0,
                out var info,
                (uint) Marshal.SizeOf<ShellFileInfo>(),
                SHGFI_ICON | SHGFI_SMALLICON);

            handle = info.Handle;
        }

        // Location is used only when it names an existing directory; otherwise the method skips
        // straight to the name fallback.
        if ((handle == 0) && (!string.IsNullOrWhiteSpace(location)) && Directory.Exists(location))
        {
            if (Directory.EnumerateFiles(location, "*.ico").FirstOrDefault() is { } iconFile)
            {
                SHGetFileInfo(
                    iconFile,
                    0,
                    out var info,
                    (uint) Marshal.SizeOf<ShellFileInfo>(),
                    SHGFI_ICON | SHGFI_SMALLICON);

                handle = info.Handle;
            }

            if (handle == 0)
            {
                if (Directory.EnumerateFiles(location, "*.exe").FirstOrDefault() is { } exeFile)
                {
                    SHGetFileInfo(
                        exeFile,
                        0,
                        out var info,
                        (uint) Marshal.SizeOf<ShellFileInfo>(),
                        SHGFI_ICON | SHGFI_SMALLICON);

                    handle = info.Handle;
                }
            }
        }

        // With SHGFI_USEFILEATTRIBUTES and a normal file attribute, the shell picks the icon from
        // the name alone, without the file having to exist.
        if ((handle == 0) && (!string.IsNullOrWhiteSpace(name)))
        {
            SHGetFileInfo(
                name,
                FILE_ATTRIBUTE_NORMAL,
                out var info,
                (uint) Marshal.SizeOf<ShellFileInfo>(),
                SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | SHGFI_SMALLICON);

            handle = info.Handle;
        }
        
        if (handle == 0)
            return null;
        
        try
        {
            var bitmap = CreateBitmapSourceFromHIcon(
                handle,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions()
                );
            bitmap.Freeze();

            return bitmap;
        }
        finally
        {
            // Only one handle ever reaches this point, so a single DestroyIcon call releases every
            // handle the method acquired.
            DestroyIcon(handle);
        }
    }

    [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
    private static extern int SHLoadIndirectString(string source, System.Text.StringBuilder? output, uint size, IntPtr reserved);

    /// <summary>
    /// Returns null for a null source or when SHLoadIndirectString reports a non-zero result;
    /// otherwise it returns the resolved text.
    /// </summary>
    public static string? GetRealString(string? source)
    {
        if (source == null)
            return null;

        const int length = 1024;
        System.Text.StringBuilder sb = new(length);
        // The capacity passed to the native call matches the builder's capacity, so the native
        // side writes no more than the buffer holds.
        if (SHLoadIndirectString(source, sb, length, default) != 0)
            return null;
        
        return sb.ToString();
    }
}
