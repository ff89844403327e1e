/*
 * Placement values in which None is 0, making None the default of an unset field.
 */
namespace JTool.Markups;

public enum IndicatorPlacement
{
    None,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}
