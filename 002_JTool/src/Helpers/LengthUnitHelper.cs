/*
 * Converts lengths between screen and physical units using a table of how many of each unit make
 * up one screen pixel, built once from the given screen or from 96 pixels per inch at scale 1 when
 * none is given.
 */
using System.Collections.Generic;
using JTool.Computers;

namespace JTool.Helpers;

public class LengthUnitHelper
{
    /// <summary>
    /// Inches per millimetre (1/25.4).
    /// </summary>
    private const double MM_INCH = 0.0393700787;

    public LengthUnitHelper(Screen? screen)
    {
        UnitTable = InitializeUnitTable(screen);
    }

    public Dictionary<LengthUnit, double> UnitTable { get; }

    public double Convert(double value, LengthUnit from, LengthUnit to)
    {
        if (from == to)
        {
            return value;
        }

        // Dividing by the source factor gives pixels, multiplying by the target factor gives the
        // result. With no screen, 96 Pixel to Inch is 96 / 1 * (1/96) = 1. A unit missing from the
        // table makes the dictionary indexer throw.
        return value / UnitTable[from] * UnitTable[to];
    }

    private static Dictionary<LengthUnit, double> InitializeUnitTable(Screen? s)
    {
        double scale;
        double horzUnitsPerInch;

        if (s == null)
        {
            scale = 1;
            horzUnitsPerInch = 96;
        }
        else
        {
            scale = s.Scale;
            // Pixels per millimetre divided by inches per millimetre gives pixels per inch.
            // Example: 1920 pixels over 508 gives 3.78 per millimetre, / 0.03937 ≈ 96.
            horzUnitsPerInch = s.Bounds.Width / s.Size.Width / MM_INCH;
        }

        double inch = 1 / horzUnitsPerInch;
        double millimeter = inch / MM_INCH;

        return new()
        {
            [LengthUnit.Diu] = 1 / scale,
            [LengthUnit.Pixel] = 1,
            [LengthUnit.Inch] = inch,
            [LengthUnit.Yard] = inch / 36,
            [LengthUnit.Foot] = inch / 12,
            [LengthUnit.Pica] = inch * 6,
            [LengthUnit.Point] = inch * 72,
            [LengthUnit.Millimeter] = millimeter,
            [LengthUnit.Centimeter] = millimeter / 10,
            [LengthUnit.Meter] = millimeter / 1000,
        };
    }
}
