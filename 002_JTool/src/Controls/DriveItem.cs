using System.Windows.Media;

using IO = System.IO;

namespace JTool.Controls {
    /// <summary>
    /// A list entry for one drive, holding a short letter, a bracketed label, the root path and an
    /// icon.
    /// </summary>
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
        /// The letter is the first two characters of the drive name. A missing volume label becomes
        /// an empty string, otherwise it is wrapped in square brackets.
        /// </summary>
        public DriveItem(IO.DriveInfo info): this(info.Name[..2], string.IsNullOrEmpty(info.VolumeLabel) ? string.Empty :  $"[{info.VolumeLabel}]", info.Name, GetIconByDriveType(info.DriveType)) { }
        private static ImageSource GetIconByDriveType(IO.DriveType type) {
            return null!;
        }
    }
}
