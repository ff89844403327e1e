/*
 * Units numbered 0 to 9 in listed order, so default(LengthUnit) is Diu.
 */
namespace JTool;

public enum LengthUnit
{
    Diu,
    Pixel,
    Yard,
    Foot,
    Inch,
    Pica,
    Point,
    Meter,
    Centimeter,
    Millimeter
}
