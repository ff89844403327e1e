/*
 * Extracts a frame close to a requested size from an icon-backed image source. A source already
 * decoded by an IconBitmapDecoder is searched directly. A BitmapImage whose URI path ends in .ico
 * is reopened from its pack, file or remote location, checked for the ICO header and decoded
 * again. Any other source gives false and a null icon.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

using JTool;

namespace System.Windows.Media {
    /// <summary>
    /// <para>Extension for <see cref="ImageSource"/>.</para>
    /// </summary>
    public static class ImageSourceExtension {
        /// <summary>Retrieve the specified size image from <see cref="ImageSource"/>.</summary>
        public static bool TryGetIcon(this ImageSource s, int size, out ImageSource icon) {
            icon = null;
            if (s == null) return false;
            if (s is BitmapFrame frame) {
                if (frame.Decoder is IconBitmapDecoder decoder) {
                    icon = PickFrame(decoder, size);
                    return icon != null;
                }
            }
            if (s is BitmapImage bi && bi.UriSource?.AbsolutePath.EndsWith(".ico", StringComparison.OrdinalIgnoreCase) == true) {
                using var stream = OpenStream(bi.UriSource);
                if (stream == null) return false;
                var seekable = stream.EnsureSeekable();
                if (!seekable.IsIco()) return false;
                // OnLoad reads every frame while the decoder is built, so the stream can be
                // disposed when the method returns.
                var decoder = new IconBitmapDecoder(seekable, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                icon = PickFrame(decoder, size);
                return icon != null;
            }
            return false;
        }
        #region Helper Methods

        /// <summary>
        /// The nearest width wins, and ties go to the larger frame. For frames of 16, 32 and 48 and
        /// a size of 40, both 32 and 48 are 8 away, so 48 is chosen. A decoder with no frames gives
        /// null.
        /// </summary>
        private static BitmapFrame PickFrame(IconBitmapDecoder decoder, int size) {
            return decoder.Frames
                .OrderBy(f => Math.Abs(f.PixelWidth - size))
                .ThenByDescending(f => f.PixelWidth)
                .FirstOrDefault();
        }
        private static Stream? OpenStream(Uri uri) {
            if (uri.Scheme == "pack")
                return Application.GetResourceStream(uri)?.Stream;
            if (uri.IsFile)
                return File.OpenRead(uri.LocalPath);
            return Application.GetRemoteStream(uri)?.Stream;
        }
        /// <summary>
        /// Checks that the first four bytes are 0, 0, 1, 0, the ICO reserved word and type. The
        /// position of a seekable stream is restored afterwards.
        /// </summary>
        private static bool IsIco(this Stream s) {
            var originalPos = s.CanSeek ? s.Position : 0;
            try {
                if (s.CanSeek) s.Position = 0;
                Span<byte> sig = stackalloc byte[4];
                if (s.Read(sig) < 4) return false;
                return sig[0] == 0 && sig[1] == 0 && sig[2] == 1 && sig[3] == 0;
            } finally {
                if (s.CanSeek) s.Position = originalPos;
            }
        }

        #endregion
    }
}
