/*
 * Holds a drive entry for display: its letter, a bracketed volume label, its root path and a small
 * icon, all fixed at construction. The DriveInfo constructor derives these values and picks the
 * shell's stock icon by drive type, copying it into a frozen WPF bitmap.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static JTool.Internal.Win32.NativeMethods;

using IO = System.IO;

namespace JTool.Controls {
    public class DriveItem{
        private string _letter;
        private string _label;
        private string _path;
        private ImageSource _icon;
        public DriveItem(string letter, string label, string path, ImageSource icon){
            _letter = letter;
            _label = label;
            _path = path;
            _icon = icon;
        }
        public string Letter {
            get => _letter;
        }
        public string Label {
            get => _label;
        }
        public string Path {
            get => _path;
        }
        public ImageSource Icon {
            get => _icon;
        }
        /// <summary>
        /// The letter is the root name's first two characters, so "C:\" gives "C:"; an empty volume
        /// label stays empty, while a label "Data" becomes "[Data]".
        /// </summary>
        public DriveItem(IO.DriveInfo info): this(info.Name[..2], string.IsNullOrEmpty(info.VolumeLabel) ? string.Empty :  $"[{info.VolumeLabel}]", info.Name, GetIconByDriveType(info.DriveType)) { }
        /// <summary>
        /// The system's small stock icon for the drive type; the fixed drive's for any other type.
        /// </summary>
        private static ImageSource GetIconByDriveType(IO.DriveType type) {
            uint id = type switch {
                IO.DriveType.Removable => SIID_DRIVEREMOVE,
                IO.DriveType.CDRom => SIID_DRIVECD,
                IO.DriveType.Network => SIID_DRIVENET,
                IO.DriveType.Ram => SIID_DRIVERAM,
                _ => SIID_DRIVEFIXED,
            };
            // The size field has to be set before the call, because SHGetStockIconInfo reads it to
            // check the structure's layout.
            var info = new StockIconInfo { Size = (uint)Marshal.SizeOf<StockIconInfo>() };
            // A failed call or a missing handle makes this return null, so Icon can be null
            // despite its non-nullable type.
            if (SHGetStockIconInfo(id, SHGSI_ICON | SHGSI_SMALLICON, ref info) != 0 || info.Icon == 0)
                return null!;
            try {
                var bitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(info.Icon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                // Frozen, the bitmap keeps its pixels once the icon handle is destroyed.
                bitmap.Freeze();
                return bitmap;
            } finally {
                // The handle is released on both the success path and the exception path.
                DestroyIcon(info.Icon);
            }
        }
    }
}
