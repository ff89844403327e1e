using System.Windows.Interop;
using JTool.Internal.Win32.Enumerations;
using static JTool.Internal.Win32.NativeMethods;

namespace System.Windows;

public static class WindowExtension
{
    /// <summary>
    /// Removes the icon from the title bar. Call it once the window's handle exists.
    /// </summary>
    public static void RemoveWindowIcon(this Window window)
    {
        IntPtr hwnd = new WindowInteropHelper(window).Handle;

        // A dialog frame has no icon, and the icons Windows may still hold are cleared.
        SetWindowLong(hwnd, GWL_EXSTYLE, GetWindowLong(hwnd, GWL_EXSTYLE) | WS_EX_DLGMODALFRAME);
        SendMessage(hwnd, WM_SETICON, ICON_SMALL, IntPtr.Zero);
        SendMessage(hwnd, WM_SETICON, ICON_BIG, IntPtr.Zero);

        // The new style shows only once the frame is redrawn.
        SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0,
                     WindowPositionFlag.IgnoreMove | WindowPositionFlag.IgnoreResize |
                     WindowPositionFlag.IgnoreZOrder | WindowPositionFlag.FrameChanged);
    }
}
