/*
 * Edge and corner values with Undefined first, so an unset SizingEdge (0) reads as Undefined.
 */
namespace JTool.Internal.Win32;

internal enum SizingEdge
{
    Undefined,

    Left,
    Right,
    Top,
    TopLeft,
    TopRight,
    Bottom,
    BottomLeft,
    BottomRight
}
