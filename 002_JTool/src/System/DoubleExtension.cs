namespace System;

public static class DoubleExtension
{
    /// <summary>
    /// Converts an angle in degrees to radians; 180 gives π.
    /// </summary>
    public static double DegreeToRadian(this double degree) => degree * Math.PI / 180.0;
}
