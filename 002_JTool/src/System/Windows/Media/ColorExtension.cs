using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Media;
using static System.Math;


namespace System.Windows.Media;

/// <summary>
/// Provides extension methods for converting and manipulating <see cref="Color"/> values,
/// including HSV/HSL conversions, component updates, and difference utilities.
/// </summary>
public static class ColorExtension
{
    #region Constants

    /// <summary>
    /// Default alpha value used when no alpha is provided for HSV/HSL conversions.
    /// </summary>
    private const double DEF_A = 1;

    /// <summary>
    /// Hexadecimal formatting string for two-digit byte output.
    /// </summary>
    private const string HEX_FMT = "X2";

    /// <summary>
    /// Representing Opaque.
    /// <br/>不透明度。
    /// </summary>
    private const byte OPAQUE = 0xFF;

    /// <summary>
    /// The maximum value of opacity <see cref="byte"/> is used for multiplication conversion factor.
    /// <br/>将不透明度最大值 <see cref="byte"/> 进行乘运算转换系数。
    /// </summary>
    /// <remarks>
    /// 适用于中间用到乘运算，预期结果应趋近255的情况。
    /// </remarks>
    private const double D2B = OPAQUE;

    /// <summary>
    /// Represents the minimum allowable distance for hsl, which must not be zero(甚小).
    /// <br/>hsl的最小允许距离，不能为0(甚小)。
    /// </summary>
    private const double DIFF_GAP = 0.00001;

    /// <summary>
    /// The largest CIE76 Delta E between two sRGB colors as <see cref="ToCieLab"/> gives it, pure
    /// blue against pure green (#00FF00) at about 258.693; it maps Delta E onto [0, 1].
    /// </summary>
    private const double DELTA_E76_MAX = 258.6931;

    #endregion


    #region 属性变更

    /// <summary>
    /// Copies the components from the specified color into this color.
    /// </summary>
    public static void Assign(this ref Color c, Color color)
    {
        // Copies field by field through the ref receiver, so the caller's own variable changes,
        // not a copy.
        c.A = color.A;
        c.R = color.R;
        c.G = color.G;
        c.B = color.B;
    }

    /// <summary>
    /// Creates a new <see cref="Color"/> instance equal to the current value.
    /// </summary>
    public static Color Clone(this Color c)
        => Color.FromArgb(c.A, c.R, c.G, c.B);

    /// <summary>
    /// Converts a color string (#RRGGBB, #AARRGGBB, or named color) into a <see cref="Color"/>.
    /// </summary>
    /// <param name="color">Color string to convert.</param>
    /// <returns>The parsed <see cref="Color"/> value.</returns>
    public static Color? FromString(this string color)
    {
        // Any result that is not a Color, including a null one, makes this method return null
        // instead of a value.
        if (ColorConverter.ConvertFromString(color) is Color c)
            return c;
        return null;
    }

    /// <summary>
    /// Parses a color string (#RRGGBB, #AARRGGBB, or named color) into the 
    /// current <c>Color</c> instance.
    /// </summary>
    /// <param name="color">Color string to parse.</param>
    /// <exception cref="ArgumentException"> The color string is invalid.</exception>
    public static void FromString(this ref Color c, string color)
    {
        // Delegates to the static parser so both overloads accept the same strings; only this
        // overload turns a non-Color result into an exception.
        Color? _c = FromString(color);
        if (!_c.HasValue)
            throw new ArgumentException("Invalid color string.", nameof(color));
        // Assign writes through the ref receiver, so the caller's variable takes all four
        // channels, alpha included.
        c.Assign((Color)_c);
    }

    /// <summary>
    /// Creates a <see cref="Color"/> from an ARGB integer value.
    /// Each byte represents an 8-bit channel: 0–255.
    /// </summary>
    /// <param name="color">ARGB integer value (0xAARRGGBB).</param>
    /// <returns>A <see cref="Color"/> constructed from the integer.</returns>
    public static Color FromArgb(int color)
    {
        // BitConverter follows the machine's byte order; on a little-endian machine bytes[0] is
        // the lowest byte, so 0x80FF0000 gives A=0x80, R=0xFF, G=0, B=0.
        var bytes = BitConverter.GetBytes(color);
        return Color.FromArgb(
            bytes[3],
            bytes[2],
            bytes[1],
            bytes[0]
        );
    }

    /// <summary>
    /// Sets the ARGB values from an integer.
    /// </summary>
    public static void FromArgb(this ref Color c, int color)
    {
        // Uses the same byte mapping as the static FromArgb(int), and ToInt32 reverses it.
        var bytes = BitConverter.GetBytes(color);
        c.A = bytes[3];
        c.R = bytes[2];
        c.G = bytes[1];
        c.B = bytes[0];
    }

    /// <summary>
    /// Creates a <see cref="Color"/> from a <see cref="byte"/> alpha value and a <see cref="Color"/> value.
    /// </summary>
    /// <param name="alpha">Alpha channel value (0–255) for transparency.</param>
    /// <param name="color">The color.</param>
    /// <returns>A <see cref="Color"/> constructed from the RGB components and alpha.</returns>
    public static Color FromArgb(byte alpha, Color color)
    {
        // color is a copy passed by value, so only the returned value has the new alpha and the
        // caller's argument stays as it was.
        color.A = alpha;
        return color;
    }

    /// <summary>
    /// Changes the <see cref="Color"/>'s receiver (<paramref name="alpha"/>) from the transparency (ARGB) value and the specified RGB components.
    /// </summary>
    /// <param name="alpha">Alpha channel value (0–255) for transparency.</param>
    public static void FromArgb(this ref Color c, byte alpha, Color color)
    {
        // Takes R, G and B from color but never its alpha, which is replaced by the alpha
        // argument.
        c.A = alpha;
        c.R = color.R;
        c.G = color.G;
        c.B = color.B;
    }


    #region HSV

    /// <summary>
    /// Creates a <see cref="Color"/> from HSV (Hue, Saturation, Value) plus optional alpha.
    /// </summary>
    /// <param name="h">Hue in degrees (0–360).</param>
    /// <param name="s">Saturation (0.0–1.0).</param>
    /// <param name="v">Value/Brightness (0.0–1.0).</param>
    /// <param name="a">Alpha (0.0–1.0).</param>
    /// <exception cref="ArgumentOutOfRangeException">
    /// Any given values is <see cref="double.NaN"/>.
    /// </exception>
    /// <returns>The corresponding <see cref="Color"/>.</returns>
    public static Color FromHsv(double h, double s, double v, double a = DEF_A)
    {
        // NaN would pass through Math.Clamp unchanged and leave the channel math undefined, so it
        // is rejected before clamping.
        ArgumentOutOfRangeException.ThrowIfEqual(h, double.NaN);
        ArgumentOutOfRangeException.ThrowIfEqual(s, double.NaN);
        ArgumentOutOfRangeException.ThrowIfEqual(v, double.NaN);
        ArgumentOutOfRangeException.ThrowIfEqual(a, double.NaN);
        // Values out of range are clamped, not rejected; a hue of 400 is treated as 360 and a
        // saturation of 2 as 1.
        h = Math.Clamp(h, 0, 360);
        s = Math.Clamp(s, 0, 1);
        v = Math.Clamp(v, 0, 1);
        a = Math.Clamp(a, 0, 1);
        double r = 0, g = 0, b = 0;
        // With zero value every channel is black whatever the hue or saturation, and with zero
        // saturation all channels equal v.
        if (v <= 0)
            r = g = b = 0;
        else if (s <= 0)
            r = g = b = v;
        else
        {
            // Hue is split into six 60-degree sectors: i is the sector index and f is the position
            // inside it, from 0 to 1.
            h /= 60;
            int i = (int)h;
            double f = h - i,
                   p = v * (1 - s),
                   q = v * (1 - (s * f)),
                   t = v * (1 - s * (1 - f));
            // A hue of exactly 360 gives i = 6 and f = 0, which falls to the default case and
            // yields the same color as hue 0.
            switch (i)
            {
                default:
                case 0:
                    r = v;
                    g = t;
                    b = p;
                    break;
                case 1:
                    r = q;
                    g = v;
                    b = p;
                    break;
                case 2:
                    r = p;
                    g = v;
                    b = t;
                    break;
                case 3:
                    r = p;
                    g = q;
                    b = v;
                    break;
                case 4:
                    r = t;
                    g = p;
                    b = v;
                    break;
                case 5:
                    r = v;
                    g = p;
                    b = q;
                    break;
            }
        }
        // The casts truncate and do not round; for example v = 0.5 gives 127.5, which is stored as
        // 127.
        return Color.FromArgb(
            (byte)(a * D2B),
            (byte)(r * D2B),
            (byte)(g * D2B),
            (byte)(b * D2B)
        );
    }

    /// <summary>
    /// Applies HSV (Hue, Saturation, Value) plus alpha built from the given parameters.
    /// </summary>
    /// <param name="h">Hue in degrees (0–360).</param>
    /// <param name="s">Saturation (0.0–1.0).</param>
    /// <param name="v">Value/Brightness (0.0–1.0).</param>
    /// <param name="a">Alpha (0.0–1.0).</param>
    /// <exception cref="ArgumentOutOfRangeException">
    /// Any given values is <see cref="double.NaN"/>.
    /// </exception>
    public static void FromHsv(this ref Color c, double h, double s, double v, double a = DEF_A)
        => c.Assign(FromHsv(h, s, v, a));

    #endregion


    #region HSL

    /// <summary>
    /// Creates a <see cref="Color"/> from HSL (Hue, Saturation, Light) plus optional alpha.
    /// </summary>
    /// <param name="h">Hue in degrees (0-360).</param>
    /// <param name="s">Saturation (0.0-1.0).</param>
    /// <param name="l">Lightness (0.0-1.0).</param>
    /// <param name="a">Alpha (0.0-1.0).</param>
    /// <exception cref="ArgumentOutOfRangeException">
    /// Any given values is <see cref="double.NaN"/>.
    /// </exception>
    public static Color FromHsl(double h, double s, double l, double a = DEF_A)
    {
        // NaN survives Math.Clamp, so it is rejected here for the same reason as in FromHsv.
        ArgumentOutOfRangeException.ThrowIfEqual(h, double.NaN);
        ArgumentOutOfRangeException.ThrowIfEqual(s, double.NaN);
        ArgumentOutOfRangeException.ThrowIfEqual(l, double.NaN);
        ArgumentOutOfRangeException.ThrowIfEqual(a, double.NaN);
        h = Math.Clamp(h, 0, 360);
        s = Math.Clamp(s, 0, 1);
        l = Math.Clamp(l, 0, 1);
        a = Math.Clamp(a, 0, 1);
        // These values only remain when tmp is not positive, which happens when l is 0; the result
        // is then black.
        double red = l, green = red, blue = red;
        // tmp is the largest channel. For l = 0.5 and s = 1, tmp = 1.
        double tmp = l <= 0.5 ? l * (1 + s) : l + s - l * s;
        // This guard keeps the division by tmp below from dividing by zero.
        if (tmp > 0)
        {
            // tmp2 is the smallest channel, 2l - tmp; for l = 0.5 and s = 1 it is 0.
            double tmp2 = l + l - tmp;
            // sat is the HSV-style saturation (max - min) / max and is used to build the rising
            // and falling channel inside a sector.
            double sat = (tmp - tmp2) / tmp;
            h /= 60;
            // As in FromHsv, a hue of 360 gives id = 6, which goes to the default case with fract
            // = 0, the same as hue 0.
            int id = (int)h;
            double fract = h - id;
            double tmp3 = tmp * sat * fract;
            // red1 rises from the minimum to the maximum across a sector and green1 falls from the
            // maximum to the minimum.
            double red1 = tmp2 + tmp3,
                   green1 = tmp - tmp3;
            switch (id)
            {
                default:
                case 0:
                    red = tmp;
                    green = red1;
                    blue = tmp2;
                    break;
                case 1:
                    red = green1;
                    green = tmp;
                    blue = tmp2;
                    break;
                case 2:
                    red = tmp2;
                    green = tmp;
                    blue = red1;
                    break;
                case 3:
                    red = tmp2;
                    green = green1;
                    blue = tmp;
                    break;
                case 4:
                    red = red1;
                    green = tmp2;
                    blue = tmp;
                    break;
                case 5:
                    red = tmp;
                    green = tmp2;
                    blue = green1;
                    break;
            }
        }
        // Each channel is truncated to a byte in the same way as in FromHsv.
        return Color.FromArgb(
            (byte)(a * D2B),
            (byte)(red * D2B),
            (byte)(green * D2B),
            (byte)(blue * D2B)
        );
    }

    /// <summary>
    /// Applies HSL (Hue, Saturation, Light) plus alpha built from the given parameters.
    /// </summary>
    /// <param name="h">Hue in degrees (0-360).</param>
    /// <param name="s">Saturation (0.0-1.0).</param>
    /// <param name="l">Lightness (0.0-1.0).</param>
    /// <param name="a">Alpha (0.0-1.0).</param>
    /// <exception cref="ArgumentOutOfRangeException">
    /// Any given values is <see cref="double.NaN"/>.
    /// </exception>
    public static void FromHsl(this ref Color c, double h, double s, double l, double a = DEF_A)
        => c.Assign(FromHsl(h, s, l, a));

    #endregion


    /// <summary>
    /// Creates a <see cref="Color"/> from a <see cref="byte"/> brightness value.
    /// </summary>
    /// <param name="brightness">Brightness for the RGB components.</param>
    /// <returns>A <see cref="Color"/> constructed from the RGB components.</returns>
    public static Color FromBrightness(byte brightness)
        => Color.FromRgb(brightness, brightness, brightness);

    /// <summary>
    /// Applies a color from the specified <c>scRGB</c> values.
    /// </summary>
    /// <param name="a"><c>ScA</c> value.</param>
    /// <param name="r"><c>ScR</c> value.</param>
    /// <param name="g"><c>ScG</c> value.</param>
    /// <param name="b"><c>ScB</c> value.</param>
    public static void FromScRgb(this ref Color c, float a, float r, float g, float b)
    {
        // Each scRGB assignment also updates the matching byte channel of the color.
        c.ScA = a;
        c.ScR = r;
        c.ScG = g;
        c.ScB = b;
    }

    #endregion


    #region 制图

    #region HSV HSL L*a*b* XYZ

    /// <summary>
    /// Converts the specified <see cref="Color"/> to <c>CIELAB color space</c>.
    /// </summary>
    /// <returns>
    /// The <c>L*a*b*</c> value of this instance.
    /// </returns>
    public static (double, double, double) ToCieLab(this Color c)
    {
        // Step 1: Normalize RGB values to the range [0, 1]
        double rnorm = GammaCorrection(c.R / D2B),
               gnorm = GammaCorrection(c.G / D2B),
               bnorm = GammaCorrection(c.B / D2B);
        // Step 2: Convert sRGB to CIEXYZ color space
        double x = rnorm * 0.4124 + gnorm * 0.3576 + bnorm * 0.1805,
               y = rnorm * 0.2126 + gnorm * 0.7152 + bnorm * 0.0722,
               z = rnorm * 0.0193 + gnorm * 0.1192 + bnorm * 0.9505;
        // Step 3: Normalize XYZ values to the D65 reference white point
        x /= 0.95047;
        // Y is left as it is because the white point's Y is 1.
        z /= 1.08883;
        // Step 4: Apply the CIELAB formula
        double l_star = 116 * CieLabF(y) - 16,
               a_star = 500 * (CieLabF(x) - CieLabF(y)),
               b_star = 200 * (CieLabF(y) - CieLabF(z));
        // For sRGB white the result is close to (100, 0, 0).
        return (l_star, a_star, b_star);
    }

    /// <summary>
    /// sRGB eliminates gamma transformations.
    /// </summary>
    /// <param name="v"><paramref name="v"/> is the normalized <see cref="double"/> of <see cref="byte"/>.</param>
    /// <returns><see cref="double"/> after gamma transformation.</returns>
    private static double GammaCorrection(double v) => (v > 0.04045) ? Pow((v + 0.055) / (1 + 0.055), 2.4) : v / 12.92;

    #endregion

    /// <summary>
    /// Converts the color into an ARGB integer value (0xAARRGGBB).
    /// </summary>
    public static int ToInt32(this Color c)
    {
        // Bytes are listed from lowest to highest so that this reverses FromArgb(int) on the same
        // machine.
        ReadOnlySpan<byte> bytes = [c.B, c.G, c.R, c.A];
        return BitConverter.ToInt32(bytes);
    }

    #region HSV

    /// <summary>
    /// Converts the current color into HSV (Hue, Saturation, Value) representation.
    /// </summary>
    /// <returns>
    /// A tuple containing the hue (0–360), saturation (0.0–1.0), value (0.0–1.0), and alpha (0.0–1.0).
    /// </returns>
    public static (double a, double h, double s, double v) ToHsv(this Color c)
    {
        // The flag may name more than one channel when channels tie; the checks below favor R,
        // then G, then B.
        var (flag, max) = c.GetBrightestChannel();
        byte min = c.GetDarkestChannel().value;
        double
            a = c.A / D2B,
            dif = max - min,
            s = (max == 0 ? 0 : dif / max),
            h;
        // When the color is gray (and for black, where max is 0), hue is set to 0 and not left
        // undefined.
        if (s == 0)
            h = 0;
        else if (flag.HasFlag(ArgbFlag.R))
            h = (c.G - c.B) / dif;
        else if (flag.HasFlag(ArgbFlag.G))
            h = 2 + ((c.B - c.R) / dif);
        else
            h = 4 + ((c.R - c.G) / dif);
        // Sector offsets 0, 2 and 4 become 0, 120 and 240 degrees. A red maximum with B > G gives
        // a negative hue, which is moved into [0, 360).
        h *= 60;
        if (h < 0) h += 360;
        // For example (255, 128, 0) gives h about 30, s = 1 and v = 1.
        double v = max / D2B;
        return (a, h, s, v);
    }

    #endregion

    #region HSL

    /// <summary>
    /// Converts the current color into HSL (Hue, Saturation, Light) representation.
    /// </summary>
    /// <returns>
    /// A tuple containing the hue (0–360), saturation (0.0–1.0), light (0.0–1.0), and alpha (0.0–1.0).
    /// </returns>
    public static (double a, double h, double s, double l) ToHsl(this Color c)
    {
        var (flag, max_value) = c.GetBrightestChannel();
        byte min_value = c.GetDarkestChannel().value;
        double
            red = c.R / D2B,
            green = c.G / D2B,
            blue = c.B / D2B,
            a = c.A / D2B,
            max = max_value / D2B,
            min = min_value / D2B,
            diff = max - min,
            light = (max + min) / 2,
            saturation,
            hue;
        // For grays diff is near 0; returning early avoids dividing by diff and returns hue 0 and
        // saturation 0.
        if (Math.Abs(diff) < DIFF_GAP) return (a, 0, 0, light);
        // The divisor depends on which half of the lightness range the color is in; for (255, 0,
        // 0), light = 0.5 and saturation = 1.
        saturation = diff / (light <= 0.5 ? max + min : 2 - max - min);
        double
            r = (max - red) / diff,
            g = (max - green) / diff,
            b = (max - blue) / diff;
        // Ties between maxima favor R, then G, the same order as ToHsv, so both conversions report
        // the same hue for equal channels.
        if (flag.HasFlag(ArgbFlag.R))
            hue = b - g;
        else if (flag.HasFlag(ArgbFlag.G))
            hue = 2 + r - b;
        else
            hue = 4 + g - r;
        // The sector offset becomes degrees, and a negative result is wrapped into [0, 360).
        hue *= 60;
        if (hue < 0) hue += 360;
        return (a, hue, saturation, light);
    }

    #endregion

    /// <summary>
    /// <c>Red, Green, Blue, Alpha</c> values string representation.
    /// <br/>将 <c>Red, Green, Blue, Alpha</c> 值转换为字符串形式。
    /// </summary>
    /// <param name="format"></param>
    /// <param name="hex"></param>
    /// <returns>
    /// <para>
    /// In ARGB order.
    /// </para>
    /// <para>
    /// <c>ARGB</c> 顺序。
    /// </para>
    /// </returns>
    /// <remarks>
    /// If not specified, the default string is <c>(A, R, G, B)</c>.
    /// </remarks>
    public static string ToString(this Color c, string? format = null, bool hex = false)
    {
        // A null, empty or whitespace format falls back to the default "(A, R, G, B)" layout.
        if (string.IsNullOrWhiteSpace(format))
            format = "({A}, {R}, {G}, {B})";
        // The extra 16 characters leave room for placeholders that get longer when replaced, such
        // as "{R}" becoming "255".
        StringBuilder sb = new(format.Length + 16);
        for (int i = 0; i < format.Length; i++)
        {
            if (format[i] == '{')
            {
                // The search for the closing brace starts at the opening brace, so close > i
                // always holds when a closing brace exists after it.
                int close = format.IndexOf('}', i);
                // A '{' with no closing brace falls through and is copied as plain text.
                if (close > i)
                {
                    // Keys are matched exactly and with case; "{r}" is not replaced.
                    string key = format.Substring(i + 1, close - i - 1);
                    string replacement;
                    switch (key)
                    {
                        case "A": replacement = !hex ? c.A.ToString() : c.A.ToString(HEX_FMT); break;
                        case "R": replacement = !hex ? c.R.ToString() : c.R.ToString(HEX_FMT); break;
                        case "G": replacement = !hex ? c.G.ToString() : c.G.ToString(HEX_FMT); break;
                        case "B": replacement = !hex ? c.B.ToString() : c.B.ToString(HEX_FMT); break;
                        // Unknown keys are written back with their braces, so literal placeholders
                        // survive.
                        default: replacement = "{" + key + "}"; break;
                    }
                    sb.Append(replacement);
                    // Skips past the closing brace; together with the loop's own increment,
                    // copying resumes after it.
                    i = close;
                    continue;
                }
            }
            sb.Append(format[i]);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Determines which color channel has the maximum brightness (R, G, or B) and returns its flag and value.
    /// <br/>返回亮度最大的通道标志和对应的值。
    /// </summary>
    public static (ArgbFlag flag, byte value) GetBrightestChannel(this Color c)
    {
        // On equal maxima the flag combines the tied channels, and the value is still the shared
        // maximum.
        if (c.R > c.G)
        {
            if (c.R > c.B)
                return (ArgbFlag.R, c.R);
            else if (c.R < c.B)
                return (ArgbFlag.B, c.B);
            else
                return (ArgbFlag.R | ArgbFlag.B, c.R);
        }
        else if (c.R < c.G)
        {
            if (c.G > c.B)
                return (ArgbFlag.G, c.G);
            else if (c.G < c.B)
                return (ArgbFlag.B, c.B);
            else
                return (ArgbFlag.G | ArgbFlag.B, c.G);
        }
        else
        {
            if (c.R > c.B)
                return (ArgbFlag.R | ArgbFlag.G, c.R);
            else if (c.R < c.B)
                return (ArgbFlag.B, c.B);
            else
                return (ArgbFlag.R | ArgbFlag.G | ArgbFlag.B, c.R);
        }
    }

    /// <summary>
    /// Determines which color channel has the minimum brightness (R, G, or B) and returns its flag and value.
    /// <br/>严格返回亮度最小的标志和对应的值。
    /// </summary>
    public static (ArgbFlag flag, byte value) GetDarkestChannel(this Color c)
    {
        // This mirrors GetBrightestChannel, with ties reported the same way as a combined flag.
        if (c.R < c.G)
        {
            if (c.R < c.B)
                return (ArgbFlag.R, c.R);
            else if (c.R > c.B)
                return (ArgbFlag.B, c.B);
            else
                return (ArgbFlag.R | ArgbFlag.B, c.R);
        }
        else if (c.R > c.G)
        {
            if (c.G < c.B)
                return (ArgbFlag.G, c.G);
            else if (c.G > c.B)
                return (ArgbFlag.B, c.B);
            else
                return (ArgbFlag.G | ArgbFlag.B, c.G);
        }
        else
        {
            if (c.R < c.B)
                return (ArgbFlag.R | ArgbFlag.G, c.R);
            else if (c.R > c.B)
                return (ArgbFlag.B, c.B);
            else
                return (ArgbFlag.R | ArgbFlag.G | ArgbFlag.B, c.R);
        }
    }

    /// <summary>
    /// Changes the alpha channel value of the color.
    /// </summary>
    public static Color ChangeAlpha(this Color c, byte alpha) => Color.FromArgb(alpha, c.R, c.G, c.B);

    /// <summary>
    /// Changes the alpha channel value of the color.
    /// </summary>
    public static Color ChangeAlpha(this Color c, double alpha) => Color.FromArgb((byte)(alpha * D2B), c.R, c.G, c.B);

    /// <summary>
    /// Changes the red channel value of the color.
    /// </summary>
    public static Color ChangeRed(this Color c, byte red) => Color.FromArgb(c.A, red, c.G, c.B);

    /// <summary>
    /// Changes the green channel value of the color.
    /// </summary>
    public static Color ChangeGreen(this Color c, byte green) => Color.FromArgb(c.A, c.R, green, c.B);

    /// <summary>
    /// Changes the blue channel value of the color.
    /// </summary>
    public static Color ChangeBlue(this Color c, byte blue) => Color.FromArgb(c.A, c.R, c.G, blue);

    /// <summary>
    /// Changes the hue of the HSL representation of this color.
    /// <br/>改变此颜色的 HSL 表示形式的色调。
    /// </summary>
    public static Color ChangeHue(this Color c, double hue)
    {
        // Only the hue changes; saturation, lightness and alpha come from this color, and the new
        // hue is clamped to [0, 360].
        var (a, _, s, l) = c.ToHsl();
        return FromHsl(Math.Clamp(hue, 0, 360), s, l, a);
    }

    /// <summary>
    /// Changes the saturation of the HSL representation of this color.
    /// <br/>改变此颜色的HSL表示形式的饱和度。
    /// </summary>
    public static Color ChangeSaturation(this Color c, double saturation)
    {
        // The round trip through HSL truncates to bytes, so a channel may drift by one from the
        // source even when the new saturation equals the old one.
        var (a, h, _, l) = c.ToHsl();
        return FromHsl(h, Math.Clamp(saturation, 0, 1), l, a);
    }

    /// <summary>
    /// Changes the lightness of the HSL representation of this color.
    /// <br/>改变此颜色的HSL表示形式的亮度。
    /// </summary>
    public static Color ChangeLightness(this Color c, double lightness)
    {
        // Lightness is clamped to [0, 1] before use; a value of 0 always gives black.
        var (a, h, s, _) = c.ToHsl();
        return FromHsl(h, s, Math.Clamp(lightness, 0, 1), a);
    }

    /// <summary>
    /// Changes the value of the HSV representation of this color.
    /// <br/>改变此颜色的HSV表示形式的亮度。
    /// </summary>
    public static Color ChangeValue(this Color c, double value)
    {
        // Hue is taken from ToHsv. For gray input hue is 0 and saturation is 0, so only brightness
        // changes.
        var (a, h, s, _) = c.ToHsv();
        return FromHsv(h, s, Math.Clamp(value, 0, 1), a);
    }

    /// <summary>
    /// Inverts this color by subtracting its R, G, and B values from white.
    /// <br/>通过从白色中减去此颜色的R、G和B值来反转此颜色。
    /// </summary>
    /// <param name="alpha">
    /// Determines how the alpha value is calculated; can use the alpha value of source or calculation result.
    /// <br/>确定如何计算alpha值；可以使用源的alpha值或计算结果。
    /// </param>
    /// <returns>
    /// The color with inverted RGB values and alpha determined by the specified method.
    /// <br/>alpha这行。
    /// </returns>
    [Description("Inverts this color by subtracting its R, G, and B values from white.\n通过从白色中减去此颜色的R、G和B值来反转此颜色。")]
    public static Color Invert(this Color c, AlphaCalculationMethod alpha = AlphaCalculationMethod.Calculated)
    {
        // White minus c puts c in the target role, so these modes are changed to UseTarget to keep
        // c's own alpha. The default Calculated mode gives 255 - A.
        if (alpha == AlphaCalculationMethod.Averaged || alpha == AlphaCalculationMethod.UseSource) alpha = AlphaCalculationMethod.UseTarget;
        // Each channel becomes 255 minus its value and never goes below 0; for example (10, 200,
        // 255) becomes (245, 55, 0).
        return Colors.White.Subtract(c, alpha);
    }

    /// <summary>
    /// Converts this color to its complementary color by reversing its hue in the HSV color space.
    /// <br/>通过反转此颜色在HSV颜色空间中的HSV来将此颜色转换为其互补色
    /// </summary>
    /// <param name="alpha">
    /// Determines how the alpha value is calculated; can use either the alpha value of the source or calculation result.
    /// <br/>确定如何计算alpha值；可以使用源的alpha值或计算结果。
    /// </param>
    /// <returns>
    /// The complementary color.
    /// </returns>
    /// <remarks>
    /// This method only affect <see cref="Color.R"/>, <see cref="Color.G"/>, <see cref="Color.B"/> channel.
    /// <br/>此方法只影响<see cref="Color.R"/>、<see cref="Color.G"/>、<see cref="Color.B"/>通道。
    /// </remarks>
    [Description("Converts this color to its complementary color by reversing its hue in the HSV color space.\n通过反转此颜色在HSV颜色空间中的HSV来将此颜色转换为其补色。")]
    public static Color Complementary(this Color c, AlphaCalculationMethod alpha = AlphaCalculationMethod.UseSource)
    {
        // Each channel is reflected around the midpoint of its max and min, so it stays within
        // [min, max] and the byte cast never wraps. For example (200, 50, 100) has a sum of 250
        // and becomes (50, 200, 150).
        int sum = c.GetBrightestChannel().value + c.GetDarkestChannel().value;
        return Color.FromArgb(
            alpha == AlphaCalculationMethod.Opaqueness ? OPAQUE : c.A,
            (byte)(sum - c.R),
            (byte)(sum - c.G),
            (byte)(sum - c.B)
        );
    }

    /// <summary>
    /// Converts the <see cref="Color.R"/>, <see cref="Color.G"/>, and <see cref="Color.B"/> component values of a color to their corresponding grayscale values.
    /// Irregular alpha component values.
    /// <br/>将颜色的 <see cref="Color.R"/>、<see cref="Color.G"/> 和 <see cref="Color.B"/> 分量值转换为相应的灰度值。
    /// 不规则的阿尔法分量值。
    /// </summary>
    /// <param name="alpha">
    /// Determines how the alpha value is calculated; can use either the alpha value of the source or calculation result.
    /// <br/>确定如何计算alpha值；可以使用源的alpha值或计算结果。
    /// </param>
    [Description("Converts the component value of a color into its corresponding grayscale value.\n将颜色的分量值转换为相应的灰度值。")]
    public static Color Desaturate(this Color c, AlphaCalculationMethod alpha = AlphaCalculationMethod.UseSource)
    {
        // Alpha is kept except in Opaqueness mode; every other mode behaves like UseSource.
        byte gray = c.GetDesaturateValue();
        return Color.FromArgb(
            alpha == AlphaCalculationMethod.Opaqueness ? OPAQUE : c.A,
            gray,
            gray,
            gray);
    }

    /// <summary>
    /// Computes the grayscale version of this color's RGB components.
    /// <br/>计算此颜色的RGB分量的灰度版本。
    /// </summary>
    /// <remarks>
    /// The <see cref="Color.A"/> component is always <see cref="OPAQUE"/> and the result may not be regular.
    /// <br/><see cref="Color.A"/> 分量始终为 <see cref="OPAQUE"/> ，结果可能不规则。
    /// </remarks>
    public static byte GetDesaturateValue(this Color c) => (byte)((c.R + c.G + c.B) / 3);

    /// <summary>
    /// Converts the <see cref="Color.R"/>, <see cref="Color.G"/>, and <see cref="Color.B"/> component values of a color to
    /// standard format grayscale values.
    /// <br/>将颜色的 <see cref="Color.R"/>、<see cref="Color.G"/> 和 <see cref="Color.B"/> 分量值转换为标准格式的灰度值。
    /// </summary>
    /// <param name="alpha">
    /// Determines how the alpha value is calculated; can use either the alpha value of the source or calculation result.
    /// <br/>确定如何计算alpha值；可以使用源的alpha值或计算结果。
    /// </param>
    [Description("Converts the component value of a color into standard format grayscale values.\n将颜色的分量值转换为标准格式的灰度值。")]
    public static Color Grayscale(this Color c, AlphaCalculationMethod alpha = AlphaCalculationMethod.UseSource)
    {
        // As in Desaturate, only Opaqueness changes the alpha.
        byte gray = c.GetGrayscaleValue();
        return Color.FromArgb(
            alpha == AlphaCalculationMethod.Opaqueness ? OPAQUE : c.A,
            gray,
            gray,
            gray
        );
    }

    /// <summary>
    /// Computes the grayscale version of this color's RGB components.
    /// <br/>计算此颜色的RGB分量的灰度版本。
    /// </summary>
    /// <remarks>
    /// The <see cref="Color.R"/>, <see cref="Color.G"/>, and <see cref="Color.B"/> component values are weighted in a 38:75:15 ratio.
    /// <br/><see cref="Color.R"/>, <see cref="Color.G"/>, 和 <see cref="Color.B"/>分量值以38:75:15的比例加权。
    /// </remarks>
    public static byte GetGrayscaleValue(this Color c) => (byte)((c.R * 38 + c.G * 75 + c.B * 15) >> 7);

    /// <summary>
    /// Above the threshold this is the cube root; below it a straight line keeps the CIELAB curve
    /// continuous near zero.
    /// </summary>
    internal static double CieLabF(double val) => val > 0.008856 ? Math.Pow(val, 1.0 / 3.0) : 7.787 * val + (4.0 / 29);

    #endregion


    #region 数值

    #region 差值

    /// <summary>
    /// Calculates the actual distance between the <see cref="Color.ARGB"/> channels of two colors using the Euclidean distance formula, normalized to <c>[0, 1]</c>.
    /// <br/>计算两种颜色的 <see cref="Color.ARGB"/> 通道之间的实际距离，使用欧几里得距离公式，并将其归一化为 <c>[0, 1]</c>。
    /// </summary>
    /// <remarks>
    /// This difference represents the actual distance, where 0 means completely identical and 1 means completely different.
    /// <br/>这个差异表示了实际距离，0表示的是完全相同，1表示的是完全不同的。
    /// </remarks>
    public static double ArgbDifference(this Color c, Color target)
    {
        // Dividing by sqrt(4) = 2 and by 255 maps the largest possible gap to 1. Transparent black
        // against opaque white gives sqrt(4 × 255²) = 510, then 510 / 2 / 255 = 1.
        return Sqrt(Pow(c.A - target.A, 2) +
                    Pow(c.R - target.R, 2) +
                    Pow(c.G - target.G, 2) +
                    Pow(c.B - target.B, 2))
                    / Sqrt(4)
                    / D2B;
    }

    /// <summary>
    /// Calculates the actual distance between the <see cref="Color.RGB"/> channels of two colors using the Euclidean distance formula, normalized to <c>[0, 1]</c>.
    /// <br/>计算两种颜色的 <see cref="Color.RGB"/> 通道之间的实际距离，使用欧几里得距离公式，并将其归一化为 <c>[0, 1]</c>。
    /// </summary>
    /// <remarks>
    /// This value represents the actual distance, where 0 means completely identical and 1 means completely different.
    /// <br/>这个差异表示了实际距离，0表示的是完全相同，1表示的是完全不同的。
    /// </remarks>
    public static double RgbDifference(this Color c, Color target)
    {
        // With three channels the largest gap is 255 × sqrt(3); black against white gives exactly
        // 1.
        return Sqrt(Pow(c.R - target.R, 2) +
                    Pow(c.G - target.G, 2) +
                    Pow(c.B - target.B, 2))
                    / Sqrt(3)
                    / D2B;
    }

    /// <summary>
    /// Calculates the Delta E (CIE76) difference between two colors using the CIE76 formula, normalized to <c>[0, 1]</c>.
    /// <br/>使用CIE76公式计算两种颜色之间的Delta E（CIE76）差异，并将其归一化为 <c>[0, 1]</c>。
    /// </summary>
    [Description("Calculates the Delta E (CIE76) difference between two colors using the CIE76 formula, normalized to [0, 1].\n 使用CIE76公式计算两种颜色之间的Delta E（CIE76）差异，并将其归一化为 [0, 1]。")]
    public static double DeltaE76Difference(this Color c, Color target)
    {
        // Both colors go through the same conversion, so alpha plays no part in this distance.
        var (l_star1, a_star1, b_star1) = c.ToCieLab();
        var (l_star2, a_star2, b_star2) = target.ToCieLab();
        // 计算Δa*，Δb*和ΔL; the distance is divided by the largest one to normalize it.
        return Sqrt(Pow(l_star1 - l_star2, 2) +
                    Pow(a_star1 - a_star2, 2) +
                    Pow(b_star1 - b_star2, 2))
                    / DELTA_E76_MAX;
    }

    /// <summary>
    /// Calculates the HSL-based distance between two colors, normalized to the range <c>[0, 1]</c>.
    /// <br/>计算两种颜色之间基于HSL的距离，归一化到范围 <c>[0, 1]</c>。
    /// </summary>
    [Description("Calculates the HSL-based distance between two colors, normalized to the range [0, 1].\n根据 HSL 计算两种颜色之间的距离，将其归一化到范围 [0, 1]。")]
    public static double HslDifference(this Color c, Color target)
    {
        // The HSL values are first placed as points in 3-D space so that hue wraps smoothly: hues
        // of 359 and 1 degrees land close together.
        var (x1, y1, z1) = c.GetXyz();
        var (x2, y2, z2) = target.GetXyz();
        return Sqrt(Pow(x1 - x2, 2) +
                    Pow(y1 - y2, 2) +
                    Pow(z1 - z2, 2));
    }

    private static (double x, double y, double z) GetXyz(this Color c)
    {
        var (_, h, s, l) = c.ToHsl();
        // l1 is 1 at l = 0.5 and 0 at l = 0 or 1, so very dark and very light colors lie near the
        // axis whatever their hue.
        double l1 = (0.5 - Abs(l - 0.5)) * 2;
        h = h.DegreeToRadian();
        // The radius l1 × s / 2 is at most 0.5, and z lies in [0, 1].
        double x = l1 * s / 2 * Cos(h),
               y = l1 * s / 2 * Sin(h),
               z = l;
        return (x, y, z);
    }

    #endregion


    #region Add 加

    /// <summary>
    /// Increases the red, green, and blue channel values of this color by adding the same offset to each channel, with saturation at 255.
    /// <br/>通过向每个通道添加相同的偏移量，增加此颜色的红、绿、蓝通道值，饱和在255。
    /// </summary>
    /// <param name="alpha">Determines how the adjusted alpha value should be calculated; can use either the alpha value of the source or calculation result.
    /// <br/>确定如何计算调整后的alpha值；可以使用源的alpha值或计算结果。
    /// </param>
    /// <remarks>
    /// Each channel is saturated at 255 when its new value exceeds this limit.
    /// <br/>当每个通道的新值超过此限制时，该通道将饱和在255。
    /// </remarks>
    [Description("Increases the red, green, and blue channel values of this color by adding the same offset to each channel, with saturation at 255.\n通过向每个通道添加相同的偏移量，增加此颜色的红、绿、蓝通道值，饱和在255。")]
    public static Color Add(this Color c, byte offset, AlphaCalculationMethod alpha = AlphaCalculationMethod.UseSource) => c.Add(offset, out _, alpha);

    /// <summary>
    /// Increases the red, green, and blue channel values of this color by adding the same offset to each channel, with saturation at 255, using detailed status feedback.
    /// <br/>通过向每个通道添加相同的偏移量，增加此颜色的红、绿、蓝通道值，饱和在255，详细的状态反馈。
    /// </summary>
    /// <param name="alpha">Determines how the adjusted alpha value should be calculated; can use either the alpha value of the source or calculation result.
    /// <br/>确定如何计算调整后的alpha值；可以使用源的alpha值或计算结果。
    /// </param>
    /// <param name="overflow">Indicates which channels were saturated at<see cref="OPAQUE">255</see>.
    /// <br/>指示哪些通道饱和在 <see cref="OPAQUE"/>。
    /// </param>
    /// <remarks>
    /// Each channel is saturated at<c>255</c> when its new value exceeds this limit.
    /// <br/>当每个通道的新值超过此限制时，该通道将饱和在<c>255</c>。
    /// </remarks>
    [Description("Increases the red, green, and blue channel values of this color by adding the same offset to each channel, with saturation at 255, using detailed status feedback.\n通过向每个通道添加相同的偏移量，增加此颜色的红、绿、蓝通道值，饱和在255，详细的状态反馈。")]
    public static Color Add(this Color c, byte offset, out ArgbFlag overflow, AlphaCalculationMethod alpha = AlphaCalculationMethod.UseSource)
    {
        // The flag is cleared first because ChannelAdd only ORs bits into it.
        overflow = ArgbFlag.None;
        // Modes other than Opaqueness and Calculated keep this color's alpha. Alpha is only added
        // to, and flagged, in Calculated mode.
        byte argb = alpha switch
        {
            AlphaCalculationMethod.Opaqueness => OPAQUE,
            AlphaCalculationMethod.Calculated => ChannelAdd(c.A, offset, ref overflow, ArgbFlag.A),
            _ => c.A,
        };
        return Color.FromArgb(
            argb,
            ChannelAdd(c.R, offset, ref overflow, ArgbFlag.R),
            ChannelAdd(c.G, offset, ref overflow, ArgbFlag.G),
            ChannelAdd(c.B, offset, ref overflow, ArgbFlag.B)
        );
    }

    /// <summary>
    /// Increases the red, green, and blue channel values of this color by adding the red, green, and blue channel values of the specified color to the corresponding channels, with saturation at 255.
    /// <br/>通过将指定颜色的红、绿、蓝通道值添加到相应的通道中，增加此颜色的红、绿、蓝通道值，饱和在255。
    /// </summary>
    /// <remarks>
    /// Each channel is saturated at 255 when its new value exceeds this limit.
    /// <br/>当每个通道的新值超过此限制时，该通道将饱和在255。
    /// </remarks>
    [Description("Increases the red, green, and blue channel values of this color by adding the red, green, and blue channel values of the specified color to the corresponding channels, with saturation at 255.\n通过将指定颜色的红、绿、蓝通道值添加到相应的通道中，增加此颜色的红、绿、蓝通道值，饱和在255。")]
    public static Color Add(this Color c, Color target, AlphaCalculationMethod alpha = AlphaCalculationMethod.Averaged) => c.Add(target, out _, alpha);

    /// <summary>
    /// Increases the red, green, and blue channel values of this color by adding the red, green, and blue channel values of the specified color to the corresponding channels, with saturation at 255, using detailed status feedback.
    /// <br/>通过将指定颜色的红、绿、蓝通道值添加到相应的通道中，增加此颜色的红、绿、蓝通道值，饱和在255，详细的状态反馈。
    /// </summary>
    /// <param name="alpha">Determines how the adjusted alpha value should be calculated; can use the alpha value of this color, the specified color, or a calculated result.
    /// <br/>确定如何计算调整后的alpha值；可以使用此颜色的alpha值、指定颜色的alpha值或计算结果。
    /// </param>
    /// <param name="overflow">Indicates which channels were saturated at<see cref="OPAQUE">255</see>.
    /// <br/>指示哪些通道饱和在 <see cref="OPAQUE"/>。
    /// </param>
    /// <remarks>
    /// Each channel is saturated at 255 when its new value exceeds this limit.
    /// <br/>当每个通道的新值超过此限制时，该通道将饱和在255。
    /// </remarks>
    [Description("Increases the red, green, and blue channel values of this color by adding the red, green, and blue channel values of the specified color to the corresponding channels, with saturation at 255, using detailed status feedback.\n通过将指定颜色的红、绿、蓝通道值添加到相应的通道中，增加此颜色的红、绿、蓝通道值，饱和在255，详细的状态反馈。")]
    public static Color Add(this Color c, Color target, out ArgbFlag overflow, AlphaCalculationMethod alpha = AlphaCalculationMethod.Averaged)
    {
        // The flag starts empty; only channels that clip are ORed in below.
        overflow = ArgbFlag.None;
        // Modes not listed here, such as Opaqueness, give an opaque result.
        byte argb = alpha switch
        {
            AlphaCalculationMethod.UseSource => c.A,
            AlphaCalculationMethod.UseTarget => target.A,
            AlphaCalculationMethod.Calculated => ChannelAdd(c.A, target.A, ref overflow, ArgbFlag.A),
            AlphaCalculationMethod.Averaged => ByteMix(c.A, target.A, 0.5),
            _ => OPAQUE,
        };
        return Color.FromArgb(
            argb,
            ChannelAdd(c.R, target.R, ref overflow, ArgbFlag.R),
            ChannelAdd(c.G, target.G, ref overflow, ArgbFlag.G),
            ChannelAdd(c.B, target.B, ref overflow, ArgbFlag.B)
        );
    }

    /// <summary>
    /// The sum is taken as an int so that 200 + 100 = 300 does not wrap to 44 in a byte; it is
    /// clipped to 255 and the channel is flagged.
    /// </summary>
    private static byte ChannelAdd(byte a, byte b, ref ArgbFlag flag, ArgbFlag channel)
    {
        int result = a + b;
        if (result > OPAQUE)
        {
            result = OPAQUE;
            flag |= channel;
        }
        return (byte)result;
    }

    #endregion


    #region Subtract 减

    /// <summary>
    /// Decreases the red, green, and blue channel values of this color by subtracting the same offset from each channel, with saturation at 0.
    /// <br/>通过从每个通道减去相同的偏移量，减少此颜色的红、绿、蓝通道值，饱和在0。
    /// </summary>
    /// <param name="alpha">Determines how the alpha value is calculated; can use either the alpha value of the source or calculation result.
    /// <br/>确定如何计算alpha值；可以使用源的alpha值或计算结果。
    /// </param>
    /// <remarks>
    /// Each channel is saturated at 0 when its new value falls below zero.
    /// <br/>每个通道在其新值低于零时饱和在0。
    /// </remarks>
    [Description("Decreases the red, green, and blue channel values of this color by subtracting the same offset from each channel, with saturation at 0.\n通过从每个通道减去相同的偏移量，减少此颜色的红、绿、蓝通道值，饱和在0。")]
    public static Color Subtract(this Color c, byte offset, AlphaCalculationMethod alpha = AlphaCalculationMethod.UseSource) => c.Subtract(offset, out _, alpha);

    /// <summary>
    /// Decreases the red, green, and blue channel values of this color by subtracting the same offset from each channel, with saturation at 0, using detailed status feedback.
    /// <br/>通过从每个通道减去相同的偏移量，减少此颜色的红、绿、蓝通道值，饱和在0，详细的状态反馈。
    /// </summary>
    /// <param name="alpha">Determines how the alpha value is calculated; can use either the alpha value of the source or calculation result.
    /// <br/>确定如何计算alpha值；可以使用源的alpha值或计算结果。
    /// </param>
    /// <param name="underflow">Indicates which channels were saturated at 0.
    /// <br/>指示哪些通道饱和在0。
    /// </param>
    /// <remarks>
    /// Each channel is saturated at 0 when its new value falls below zero.
    /// <br/>每个通道在其新值低于零时饱和在0。
    /// </remarks>
    [Description("Decreases the red, green, and blue channel values of this color by subtracting the same offset from each channel, with saturation at 0, using detailed status feedback.\n通过从每个通道减去相同的偏移量，减少此颜色的红、绿、蓝通道值，饱和在0，详细的状态反馈。")]
    public static Color Subtract(this Color c, byte offset, out ArgbFlag underflow, AlphaCalculationMethod alpha = AlphaCalculationMethod.UseSource)
    {
        // The flag starts empty because ChannelSubtract only ORs bits into it.
        underflow = ArgbFlag.None;
        // Alpha is only reduced, and can only be flagged, in Calculated mode; every other mode
        // except Opaqueness keeps this color's alpha.
        byte argb = alpha switch
        {
            AlphaCalculationMethod.Opaqueness => OPAQUE,
            AlphaCalculationMethod.Calculated => ChannelSubtract(c.A, offset, ref underflow, ArgbFlag.A),
            _ => c.A,
        };
        return Color.FromArgb(
            argb,
            ChannelSubtract(c.R, offset, ref underflow, ArgbFlag.R),
            ChannelSubtract(c.G, offset, ref underflow, ArgbFlag.G),
            ChannelSubtract(c.B, offset, ref underflow, ArgbFlag.B)
        );
    }

    /// <summary>
    /// Decreases the red, green, and blue channel values of this color by subtracting the red, green, and blue channel values of the specified color from the corresponding channels, with saturation at 0.
    /// <br/>通过从相应的通道中减去指定颜色的红、绿、蓝通道值，减少此颜色的红、绿、蓝通道值，饱和在0。
    /// </summary>
    /// <remarks>
    /// Each channel is saturated at 0 when its new value falls below zero.
    /// <br/>每个通道在其新值低于零时饱和在0。
    /// </remarks>
    [Description("Decreases the red, green, and blue channel values of this color by subtracting the red, green, and blue channel values of the specified color from the corresponding channels, with saturation at 0.\n通过从相应的通道中减去指定颜色的红、绿、蓝通道值，减少此颜色的红、绿、蓝通道值，饱和在0。")]
    public static Color Subtract(this Color c, Color target, AlphaCalculationMethod alpha = AlphaCalculationMethod.Averaged) => c.Subtract(target, out _, alpha);

    /// <summary>
    /// Decreases the red, green, and blue channel values of this color by subtracting the red, green, and blue channel values of the specified color from the corresponding channels, with saturation at 0, using detailed status feedback.
    /// <br/>通过从相应的通道中减去指定颜色的红、绿、蓝通道值，减少此颜色的红、绿、蓝通道值，饱和在0，详细的状态反馈。
    /// </summary>
    /// <param name="alpha">Determines how the alpha value is calculated; can use both the alpha value of this color and the specified color.
    /// <br/>确定如何计算alpha值；可以使用此颜色和指定颜色的alpha值。
    /// </param>
    /// <param name="underflow">Indicates which channels were saturated at 0.
    /// <br/>指示哪些通道饱和在0。
    /// </param>
    /// <remarks>
    /// Each channel is saturated at 0 when its new value falls below zero.
    /// <br/>每个通道在其新值低于零时饱和在0。
    /// </remarks>
    [Description("Decreases the red, green, and blue channel values of this color by subtracting the red, green, and blue channel values of the specified color from the corresponding channels, with saturation at 0, using detailed status feedback.\n通过从相应的通道中减去指定颜色的红、绿、蓝通道值，减少此颜色的红、绿、蓝通道值，饱和在0，详细的状态反馈。")]
    public static Color Subtract(this Color c, Color target, out ArgbFlag underflow, AlphaCalculationMethod alpha = AlphaCalculationMethod.Averaged)
    {
        // The flag starts empty; only channels that clip at 0 are ORed in.
        underflow = ArgbFlag.None;
        // Modes not listed here give an opaque result.
        byte argb = alpha switch
        {
            AlphaCalculationMethod.UseSource => c.A,
            AlphaCalculationMethod.UseTarget => target.A,
            AlphaCalculationMethod.Calculated => ChannelSubtract(c.A, target.A, ref underflow, ArgbFlag.A),
            AlphaCalculationMethod.Averaged => ByteMix(c.A, target.A, 0.5),
            _ => OPAQUE,
        };
        return Color.FromArgb(
            argb,
            ChannelSubtract(c.R, target.R, ref underflow, ArgbFlag.R),
            ChannelSubtract(c.G, target.G, ref underflow, ArgbFlag.G),
            ChannelSubtract(c.B, target.B, ref underflow, ArgbFlag.B)
        );
    }

    /// <summary>
    /// The difference is taken as an int so that 10 - 20 gives -10, which is clipped to 0 and
    /// flagged, and does not wrap to 246.
    /// </summary>
    private static byte ChannelSubtract(byte a, byte b, ref ArgbFlag flag, ArgbFlag channel)
    {
        int result = a - b;
        if (result < 0)
        {
            result = 0;
            flag |= channel;
        }
        return (byte)result;
    }

    #endregion


    #region Multiply 乘

    /// <summary>
    /// Scales the red, green, and blue channel values of this color by multiplying each channel by the given ratio, saturating at 255 for any channel that exceeds this limit.
    /// <br/>通过将每个通道乘以给定的比率来缩放此颜色的红、绿和蓝通道值，其中任何超过 255 的通道都将饱和。
    /// </summary>
    /// <param name="ratio">The multiplication ratio to apply to each channel. 
    /// <br/>应用于每个通道的乘法比率。
    /// </param>
    /// <param name="alpha">
    /// Determines how the alpha channel should be adjusted. Use the original alpha value or an opaque alpha value.
    /// <br/>确定如何调整alpha通道。使用原始alpha值或不透明alpha值。
    /// </param>
    /// <remarks>
    /// In this example, the red channel would be saturated at 255 and values exceeding this limit are clipped.
    /// <br/>在此示例中，红色通道将饱和在255，并且超出此限制的值将被裁剪。
    /// </remarks>
    /// <exception cref="ArgumentOutOfRangeException">Thrown if the ratio is negative, NaN, or infinite.</exception>
    [Description("Scales the red, green, and blue channel values of this color by multiplying each channel by the given ratio, saturating at 255 for any channel that exceeds this limit.\n通过将每个通道乘以给定的比率，缩放此颜色的红、绿和蓝通道值，任何通道超过该限制的，将在255处饱和。")]
    public static Color Multiply(this Color c, double ratio, AlphaCalculationMethod alpha = AlphaCalculationMethod.UseSource) => c.Multiply(ratio, out _, alpha);

    /// <summary>
    /// Scales the red, green, and blue channel values of this color by multiplying each channel by the given ratio, saturating at 255 for any channel that exceeds this limit, using detailed status feedback.
    /// <br/>通过将每个通道乘以给定的比率，缩放此颜色的红、绿和蓝通道值，任何通道超过该限制的，将在255处饱和，详细的状态反馈。
    /// </summary>
    /// <param name="ratio">
    /// The multiplication ratio to apply to each channel. For example, a ratio of 0.5 would reduce the red channel to half its value, while a ratio of 1.5 would increase it to 150% of its original value.
    /// <br/>应用于每个通道的乘法比率。例如，比例为 <c>0.5</c> 将使红色通道减少到其值的一半，而 <c>1.5</c> 则将其增加到原始值的 150%。
    /// </param>
    /// <param name="alpha">
    /// Determines how the adjusted alpha channel value should be calculated; can use either the ratio, the original alpha value, or an opaque alpha value.
    /// <br/>确定如何计算调整后的alpha通道值；可以使用比例、原始alpha值或不透明alpha值。
    /// </param>
    /// <param name="overflow">
    /// Indicates which channels were clipped during the multiplication operation. This flag is set if any channel exceeded this limit after scaling.
    /// <br/>表示哪些通道在乘法运算过程中被裁剪。如果任何通道在缩放后超过限制，则设置此标志。
    /// </param>
    /// <remarks>
    /// In this example, the red channel would be saturated at 255 and values exceeding this limit are clipped.
    /// <br/>在此示例中，红色通道将饱和在255，并且超出此限制的值将被裁剪。
    /// </remarks>
    /// <exception cref="ArgumentOutOfRangeException">Thrown if the ratio is negative, NaN, or infinite.</exception>
    [Description("Scales the red, green, and blue channel values of this color by multiplying each channel by the given ratio, saturating at 255 for any channel that exceeds this limit, using detailed status feedback.\n通过将每个通道乘以给定的比率，缩放此颜色的红、绿和蓝通道值，任何通道超过该限制的，将在255处饱和，详细的状态反馈。")]
    public static Color Multiply(this Color c, double ratio, out ArgbFlag overflow, AlphaCalculationMethod alpha = AlphaCalculationMethod.UseSource)
    {
        // A negative, NaN or infinite ratio is rejected before the out parameter is set, so no
        // result or flag comes from a bad ratio.
        if (ratio < 0 || double.IsNaN(ratio) || double.IsInfinity(ratio))
            throw new ArgumentOutOfRangeException(nameof(ratio));
        overflow = ArgbFlag.None;
        // Modes other than Opaqueness and Calculated keep the source alpha unchanged.
        byte argb = c.A;
        switch (alpha)
        {
            case AlphaCalculationMethod.Opaqueness:
                argb = OPAQUE;
                break;
            case AlphaCalculationMethod.Calculated:
                argb = ChannelMultiply(argb, ratio, ref overflow, ArgbFlag.A);
                break;
        }
        return Color.FromArgb(
            argb,
            ChannelMultiply(c.R, ratio, ref overflow, ArgbFlag.R),
            ChannelMultiply(c.G, ratio, ref overflow, ArgbFlag.G),
            ChannelMultiply(c.B, ratio, ref overflow, ArgbFlag.B)
        );
    }

    /// <summary>
    /// The product is clipped before rounding, so the byte cast never wraps. For example 200 × 1.5
    /// = 300 becomes 255 and is flagged.
    /// </summary>
    private static byte ChannelMultiply(byte b, double r, ref ArgbFlag flag, ArgbFlag channel)
    {
        double result = b * r;
        if (result > OPAQUE)
        {
            result = OPAQUE;
            flag |= channel;
        }
        // Rounding is away from zero, so 127.5 becomes 128 and not 127.
        return (byte)Round(result, 0, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Multiplies the color values of two colors together.
    /// <br/>将两种颜色的颜色值相乘。
    /// </summary>
    /// <remarks>
    /// This method can be used to combine multiple colors by multiplying their respective red, green, blue components.
    /// <br><para>这种方法通过将它们各自的红、绿、蓝三种颜色分量相乘，就可以将多种颜色混合在一起。</para>
    /// <para>If the alpha value is averaged which is the default, the resulting color may not be random due to clipping.</para>
    /// <para>如果α值是平均值（默认值），则由于剪裁，所产生的颜色可能不是随机的。</para>
    /// </remarks>
    [Description("Multiplies the color values of two colors together.\n将两种颜色的颜色值相乘。")]
    public static Color Multiply(this Color c, Color target, AlphaCalculationMethod alpha = AlphaCalculationMethod.Averaged) => Color.FromArgb(
        alpha switch
        {
            AlphaCalculationMethod.UseSource => c.A,
            AlphaCalculationMethod.UseTarget => target.A,
            AlphaCalculationMethod.Calculated => ByteMultiply(c.A, target.A),
            AlphaCalculationMethod.Averaged => ByteMix(c.A, target.A, 0.5),
            _ => OPAQUE,
        },
        ByteMultiply(c.R, target.R),
        ByteMultiply(c.G, target.G),
        ByteMultiply(c.B, target.B)
    );

    /// <summary>
    /// Multiplies two <see cref="byte"/> values, scaling the product down to ensure it remains within the range of 0 to 255.
    /// <br/>将两个 <see cref="byte"/> 值相乘，缩小乘积以确保其保持在 0 到 255 的范围内。
    /// </summary>
    /// <param name="a">資料來源(source data)</param>
    /// <param name="b">預期目標(expected target)</param>
    public static byte ByteMultiply(byte a, byte b) => (byte)(a * b / OPAQUE);

    #endregion


    #region Average Merge 平均值合并

    /// <summary>
    /// Calculates the average of two colors' RGBA channel values, with an optional alpha blending step.
    /// <br/>计算两种颜色的RGBA通道值的平均值，并可选择进行alpha混合步骤。
    /// </summary>
    /// <param name="alpha">
    /// Determines how the adjusted alpha value should be calculated; can use either the calculated alpha value or blend factor.
    /// <br/>确定如何计算调整后的alpha值；可以使用计算的alpha通道值或blend系数。
    /// </param>
    [Description("Calculates the average of two colors' RGBA channel values, with an optional alpha blending step.\n计算两种颜色的RGBA通道值的平均值，并可选择进行alpha混合步骤。")]
    public static Color Average(this Color c, Color target, AlphaCalculationMethod alpha = AlphaCalculationMethod.Calculated) => c.Mix(target, 0.5, alpha);

    /// <summary>
    /// Computes the average color between this color and target, blending the provided alpha blend factor.
    /// <br/>计算此颜色和目标颜色之间的平均颜色，混合提供的alpha混合因子。
    /// </summary>
    /// <param name="ratio">A weighting parameter controlling the interpolation between the two colors, where 0.5 represents an equal blend of both inputs.
    /// <br/>控制两种颜色之间插值的权重参数，其中0.5表示两种输入的等效混合。
    /// </param>
    /// <param name="alpha">Determines how the adjusted alpha value should be calculated; can use either the alpha value of this color, the alpha value of the target color.
    /// <br/>确定如何计算调整后的alpha值；可以使用此颜色的alpha值、目标颜色的alpha值、
    /// </param>
    /// <remarks>
    /// Compare with <see cref="Average(Color, Color, AlphaCalculationMethod)"/>.
    /// </remarks>
    /// <exception cref="ArgumentOutOfRangeException">Thrown when<paramref name="ratio"/>is not in the range [0, 1].</exception>
    [Description("Computes the average color between this color and target, blending the provided alpha blend factor.\n计算此颜色和目标颜色之间的平均颜色，混合提供的alpha混合因子。")]
    public static Color Mix(this Color c, Color target, double ratio, AlphaCalculationMethod alpha = AlphaCalculationMethod.Calculated)
    {
        // The range check runs before the shortcuts so that NaN is rejected; NaN would otherwise
        // fail both equality tests below.
        if (ratio < 0 || ratio > 1 || double.IsNaN(ratio))
            throw new ArgumentOutOfRangeException(nameof(ratio));
        // ratio is the weight of this color. At the ends the matching input is returned unchanged,
        // including its alpha, whatever the alpha mode.
        if (ratio == 1) return c;
        if (ratio == 0) return target;
        byte argb = alpha switch
        {
            AlphaCalculationMethod.UseSource => c.A,
            AlphaCalculationMethod.UseTarget => target.A,
            AlphaCalculationMethod.Calculated => ByteMix(c.A, target.A, ratio),
            AlphaCalculationMethod.Averaged => ByteMix(c.A, target.A, 0.5),
            _ => OPAQUE,
        };
        return Color.FromArgb(
            argb,
            ByteMix(c.R, target.R, ratio),
            ByteMix(c.G, target.G, ratio),
            ByteMix(c.B, target.B, ratio)
        );
    }

    /// <summary>
    /// ratio weights a; for example a = 255, b = 0 and ratio = 0.5 gives 127.5, which is truncated
    /// to 127.
    /// </summary>
    private static byte ByteMix(byte a, byte b, double ratio)
    {
        if (ratio < 0 || ratio > 1 || double.IsNaN(ratio))
            throw new ArgumentOutOfRangeException(nameof(ratio));
        // The result stays in [min(a, b), max(a, b)] because ratio is in [0, 1], so the byte cast
        // cannot wrap.
        return (byte)(a * ratio + b * (1 - ratio));
    }

    #endregion


    #region 验证

    /// <summary>
    /// Checks if the given color is gray like.
    /// <br/>检查给定的颜色是否是灰色的样子。
    /// </summary>
    public static bool IsGrayscale(this Color c) => c.R == c.G && c.R == c.B;

    /// <summary>
    /// Determines whether another color is similar to this one based on a calculated threshold.
    /// <br/>根据计算的阈值判断另一种颜色是否与此颜色相似。
    /// </summary>
    [Description("Determines whether another color is similar to this one based on a calculated threshold.\n根据计算的阈值确定另一种颜色是否与此颜色相似。")]
    public static bool IsSimilarTo(this Color c, Color target) => c.DeltaE76Difference(target) <= 0.02;

    #endregion

    #endregion
}
