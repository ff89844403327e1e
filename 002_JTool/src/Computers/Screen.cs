using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using static JTool.Internal.Win32.NativeMethods;

namespace JTool.Computers;

/// <summary>
/// One monitor of this machine, as Windows reports it when the screen is read.
/// </summary>
public class Screen
{
    private Screen(IntPtr monitor)
    {
        var info = new MonitorInfoEx { Size = Marshal.SizeOf<MonitorInfoEx>() };
        GetMonitorInfo(monitor, ref info);

        DeviceName = info.Device;
        Bounds = ToRect(info.Monitor);
        WorkingArea = ToRect(info.Work);
        IsPrimary = (info.Flags & MONITORINFOF_PRIMARY) != 0;

        var mode = new DeviceMode { Size = (ushort)Marshal.SizeOf<DeviceMode>() };
        BitsPerPixel = EnumDisplaySettings(DeviceName, ENUM_CURRENT_SETTINGS, ref mode) ? (int)mode.BitsPerPel : 0;

        // The effective DPI is the one Windows scales this screen by; 96 is 100 %.
        Dpi = GetDpiForMonitor(monitor, MDT_EFFECTIVE_DPI, out uint dpi, out _) == 0 ? (int)dpi : 96;

        // HORZSIZE and VERTSIZE give the physical size in millimetres.
        IntPtr dc = CreateDC(DeviceName, null, null, IntPtr.Zero);
        try
        {
            Size = new(GetDeviceCaps(dc, HORZSIZE), GetDeviceCaps(dc, VERTSIZE));
        }
        finally
        {
            DeleteDC(dc);
        }
    }

    /// <summary>
    /// Gets every monitor of this machine.
    /// </summary>
    public static Screen[] AllScreens
    {
        get
        {
            List<Screen> screens = [];
            EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, (monitor, dc, rect, data) =>
            {
                screens.Add(new(monitor));
                return true;
            }, IntPtr.Zero);
            return screens.ToArray();
        }
    }

    /// <summary>
    /// Gets the whole desktop in physical pixels.
    /// </summary>
    public static Rect VirtualScreen => new(GetSystemMetrics(SM_XVIRTUALSCREEN),
                                            GetSystemMetrics(SM_YVIRTUALSCREEN),
                                            GetSystemMetrics(SM_CXVIRTUALSCREEN),
                                            GetSystemMetrics(SM_CYVIRTUALSCREEN));

    /// <summary>
    /// Gets the device name, such as \\.\DISPLAY1.
    /// </summary>
    public string DeviceName { get; }

    /// <summary>
    /// Gets the bounds in physical pixels.
    /// </summary>
    public Rect Bounds { get; }

    /// <summary>
    /// Gets the bounds less the taskbar and docked bars, in physical pixels.
    /// </summary>
    public Rect WorkingArea { get; }

    public bool IsPrimary { get; }

    public int BitsPerPixel { get; }

    public int Dpi { get; }

    /// <summary>
    /// Gets the scale that Windows applies, 1.0 at 96 DPI.
    /// </summary>
    public double Scale => Dpi / 96.0;

    /// <summary>
    /// Gets the physical size in millimetres.
    /// </summary>
    public Size Size { get; }

    private static Rect ToRect(Win32Rect r) => new(r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top);
}
