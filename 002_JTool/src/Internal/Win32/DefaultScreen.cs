/*
 * Names three unsigned 32-bit constants, valued zero through two.
 */
namespace JTool.Internal.Win32
{
    internal enum DefaultScreen : uint
    {
        /// <summary>
        /// Zero is also the value of any uninitialized DefaultScreen.
        /// </summary>
        Null    = 0x00000000U,
        Primary = 0x00000001U,
        Nearest = 0x00000002U,
    }
}
