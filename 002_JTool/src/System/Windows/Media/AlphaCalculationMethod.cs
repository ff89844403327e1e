/*
 * Declared in System.Windows.Media, so that namespace's importers see it. Opaqueness is 0, the
 * default.
 */
namespace System.Windows.Media;

public enum AlphaCalculationMethod
{
    Opaqueness,
    UseSource,
    UseTarget,
    Calculated,
    Averaged
}
