/*
 * Keeps one color in sync with three editable forms of it, all dependency properties: the Color
 * itself, an ARGB byte per channel, and hue/saturation/value doubles. A change to Color fans out
 * to the channel and H/S/V properties while IsUpdatingColor is set. A change to any of those
 * properties rebuilds Color, which then fans out again. A static 200-pixel hue/saturation wheel
 * bitmap and a fixed quick-color list are shared by every instance. Clicking or dragging on the
 * wheel, or clicking a quick-color rectangle, assigns Color, and the control is its own
 * DataContext so its markup binds straight to these members.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace JTool.Controls;

public partial class ColorPicker : UserControl
{
    #region Fields

    /// <summary>
    /// Width and height of the wheel bitmap in pixels. The mouse handler bounds pointer positions
    /// by it and reads the bitmap pixel at those same coordinates, so positions over the wheel
    /// element are treated as bitmap pixels.
    /// </summary>
    private const double WHEEL_SIZE = 200;
    private static readonly Brush TRANS_BG = BrushExtension.CreateTransparentBrush();
    /// <summary>
    /// Built once during type initialization. WHEEL_SIZE is a const, so it is available here
    /// whatever the declaration order.
    /// </summary>
    private static readonly WriteableBitmap WHEEL_BMP = CreateColorWheel();
    /// <summary>
    /// Holds 64 colors in four blocks of sixteen. Each block has two entries from Black, White or
    /// FromBrightness, then fourteen hues about 25.7 degrees apart (360/14). The blocks use
    /// saturation/value of 1/1, 1/0.5, 0.5/1 and 0.5/0.5 in turn.
    /// </summary>
    private static readonly List<Color> QUICK_COLORS = new([
        Colors.Black,
        ColorExtension.FromBrightness(064),
        ColorExtension.FromHsv(000, 1.0, 1.0),
        ColorExtension.FromHsv(024, 1.0, 1.0),
        ColorExtension.FromHsv(050, 1.0, 1.0),
        ColorExtension.FromHsv(077, 1.0, 1.0),
        ColorExtension.FromHsv(102, 1.0, 1.0),
        ColorExtension.FromHsv(127, 1.0, 1.0),
        ColorExtension.FromHsv(153, 1.0, 1.0),
        ColorExtension.FromHsv(180, 1.0, 1.0),
        ColorExtension.FromHsv(205, 1.0, 1.0),
        ColorExtension.FromHsv(231, 1.0, 1.0),
        ColorExtension.FromHsv(256, 1.0, 1.0),
        ColorExtension.FromHsv(281, 1.0, 1.0),
        ColorExtension.FromHsv(308, 1.0, 1.0),
        ColorExtension.FromHsv(334, 1.0, 1.0),
        Colors.White,
        ColorExtension.FromBrightness(128),
        ColorExtension.FromHsv(000, 1.0, 0.5),
        ColorExtension.FromHsv(024, 1.0, 0.5),
        ColorExtension.FromHsv(050, 1.0, 0.5),
        ColorExtension.FromHsv(077, 1.0, 0.5),
        ColorExtension.FromHsv(102, 1.0, 0.5),
        ColorExtension.FromHsv(127, 1.0, 0.5),
        ColorExtension.FromHsv(153, 1.0, 0.5),
        ColorExtension.FromHsv(180, 1.0, 0.5),
        ColorExtension.FromHsv(205, 1.0, 0.5),
        ColorExtension.FromHsv(231, 1.0, 0.5),
        ColorExtension.FromHsv(256, 1.0, 0.5),
        ColorExtension.FromHsv(281, 1.0, 0.5),
        ColorExtension.FromHsv(308, 1.0, 0.5),
        ColorExtension.FromHsv(334, 1.0, 0.5),
        ColorExtension.FromBrightness(160),
        ColorExtension.FromBrightness(048),
        ColorExtension.FromHsv(000, 0.5, 1.0),
        ColorExtension.FromHsv(024, 0.5, 1.0),
        ColorExtension.FromHsv(050, 0.5, 1.0),
        ColorExtension.FromHsv(077, 0.5, 1.0),
        ColorExtension.FromHsv(102, 0.5, 1.0),
        ColorExtension.FromHsv(127, 0.5, 1.0),
        ColorExtension.FromHsv(153, 0.5, 1.0),
        ColorExtension.FromHsv(180, 0.5, 1.0),
        ColorExtension.FromHsv(205, 0.5, 1.0),
        ColorExtension.FromHsv(231, 0.5, 1.0),
        ColorExtension.FromHsv(256, 0.5, 1.0),
        ColorExtension.FromHsv(281, 0.5, 1.0),
        ColorExtension.FromHsv(308, 0.5, 1.0),
        ColorExtension.FromHsv(334, 0.5, 1.0),
        ColorExtension.FromBrightness(192),
        ColorExtension.FromBrightness(096),
        ColorExtension.FromHsv(000, 0.5, 0.5),
        ColorExtension.FromHsv(024, 0.5, 0.5),
        ColorExtension.FromHsv(050, 0.5, 0.5),
        ColorExtension.FromHsv(077, 0.5, 0.5),
        ColorExtension.FromHsv(102, 0.5, 0.5),
        ColorExtension.FromHsv(127, 0.5, 0.5),
        ColorExtension.FromHsv(153, 0.5, 0.5),
        ColorExtension.FromHsv(180, 0.5, 0.5),
        ColorExtension.FromHsv(205, 0.5, 0.5),
        ColorExtension.FromHsv(231, 0.5, 0.5),
        ColorExtension.FromHsv(256, 0.5, 0.5),
        ColorExtension.FromHsv(281, 0.5, 0.5),
        ColorExtension.FromHsv(308, 0.5, 0.5),
        ColorExtension.FromHsv(334, 0.5, 0.5),
    ]);

    /// <summary>
    /// Static initializers run in textual order, so T must stay above the registrations below, or
    /// they would receive null as the owner type.
    /// </summary>
    private static readonly Type T = typeof(ColorPicker);
    public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(nameof(Color), typeof(Color), T, new PropertyMetadata(Colors.White, OnColorChanged));
    public static readonly DependencyProperty AlphaProperty = DependencyProperty.Register(nameof(Alpha), typeof(byte), T, new PropertyMetadata((byte)0xFF, OnAlphaChanged));
    public static readonly DependencyProperty RedProperty = DependencyProperty.Register(nameof(Red), typeof(byte), T, new PropertyMetadata((byte)0xFF, OnRgbChanged));
    public static readonly DependencyProperty GreenProperty = DependencyProperty.Register(nameof(Green), typeof(byte), T, new PropertyMetadata((byte)0xFF, OnRgbChanged));
    public static readonly DependencyProperty BlueProperty = DependencyProperty.Register(nameof(Blue), typeof(byte), T, new PropertyMetadata((byte)0xFF, OnRgbChanged));
    /// <summary>
    /// Hue is in degrees, as CreateColorWheel passes 0 to 360 into FromHsv. Saturation and value
    /// are fractions from 0 to 1.
    /// </summary>
    public static readonly DependencyProperty HueProperty = DependencyProperty.Register(nameof(Hue), typeof(double), T, new PropertyMetadata(0.0, OnHsvChanged));
    public static readonly DependencyProperty SaturationProperty = DependencyProperty.Register(nameof(Saturation), typeof(double), T, new PropertyMetadata(1.0, OnHsvChanged));
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double), T, new PropertyMetadata(1.0, OnHsvChanged));

    #endregion

    public static WriteableBitmap Wheel => WHEEL_BMP;
    public static List<Color> QuickColors => QUICK_COLORS;
    public static Brush TransparentBackground => TRANS_BG;
    /// <summary>
    /// While this is true, OnAlphaChanged, OnRgbChanged and OnHsvChanged ignore changes, so the
    /// channel and H/S/V values written from a new Color don't feed back into Color.
    /// </summary>
    public bool IsUpdatingColor { get; private set; }

    /// <summary>
    /// Runs for every Color change, including those made by OnAlphaChanged, OnRgbChanged and
    /// OnHsvChanged, so the channel properties end up matching Color whichever property was edited.
    /// </summary>
    private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not ColorPicker p || e.NewValue is not Color color)
        {
            return;
        }
        // The finally block clears the guard even if a setter throws, so later component edits are
        // not silently ignored.
        try
        {
            // Alpha and RGB changes made here are ignored by their handlers, so Color isn't rebuilt
            // from half-written channels. The inequality checks skip writes that would change
            // nothing.
            p.IsUpdatingColor = true;
            if (p.Alpha != color.A)
            {
                p.Alpha = color.A;
            }
            if (p.Red != color.R)
            {
                p.Red = color.R;
            }
            if (p.Green != color.G)
            {
                p.Green = color.G;
            }
            if (p.Blue != color.B)
            {
                p.Blue = color.B;
            }
            // Hue, saturation and value are taken from the color. A gray has no hue, and black
            // has no saturation either, so those keep the sliders' values instead of resetting.
            var (_, h, s, v) = color.ToHsv();
            // Example: Colors.Gray gives s = 0 and v above 0, so Hue keeps the slider's value
            // while Saturation becomes 0.
            if (s != 0 && p.Hue != h)
            {
                p.Hue = h;
            }
            if (v != 0 && p.Saturation != s)
            {
                p.Saturation = s;
            }
            if (p.Value != v)
            {
                p.Value = v;
            }
        }
        finally
        {
            p.IsUpdatingColor = false;
        }
    }

    public Color Color
    {
        get => (Color)GetValue(ColorProperty);
        set => SetValue(ColorProperty, value);
    }
    private static void OnAlphaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not ColorPicker p || p.IsUpdatingColor || e.NewValue is not byte alpha)
        {
            return;
        }
        // Combines the new alpha with the current channels. OnColorChanged then finds R, G and B
        // already equal and writes only what differs.
        p.Color = Color.FromArgb(alpha, p.Red, p.Green, p.Blue);
    }
    public byte Alpha
    {
        get => (byte)GetValue(AlphaProperty);
        set => SetValue(AlphaProperty, value);
    }
    private static void OnRgbChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not ColorPicker p || p.IsUpdatingColor)
        {
            return;
        }
        // All three channels share this callback, so Color is rebuilt from each channel's current
        // property value rather than from e.NewValue.
        p.Color = Color.FromArgb(p.Alpha, p.Red, p.Green, p.Blue);
    }
    public byte Red
    {
        get => (byte)GetValue(RedProperty);
        set => SetValue(RedProperty, value);
    }
    public byte Green
    {
        get => (byte)GetValue(GreenProperty);
        set => SetValue(GreenProperty, value);
    }
    public byte Blue
    {
        get => (byte)GetValue(BlueProperty);
        set => SetValue(BlueProperty, value);
    }
    private static void OnHsvChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not ColorPicker p || p.IsUpdatingColor)
        {
            return;
        }
        // Only R, G and B are taken from the HSV conversion, and alpha comes from Alpha.
        // OnColorChanged writes H/S/V back from the byte color, so they can differ slightly from
        // the values just set.
        var color = ColorExtension.FromHsv(p.Hue, p.Saturation, p.Value);
        p.Color = Color.FromArgb(p.Alpha, color.R, color.G, color.B);
    }
    public double Hue
    {
        get => (double)GetValue(HueProperty);
        set => SetValue(HueProperty, value);
    }
    public double Saturation
    {
        get => (double)GetValue(SaturationProperty);
        set => SetValue(SaturationProperty, value);
    }
    public double Value
    {
        get => (double)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    /// <summary>
    /// Paints a disk where the angle from the center sets hue and the distance, as a fraction of
    /// the radius, sets saturation, with value fixed at 1. Pixels outside the disk stay all-zero,
    /// which means fully transparent, and the mouse handler relies on that.
    /// </summary>
    private static WriteableBitmap CreateColorWheel()
    {
        int size = (int)WHEEL_SIZE;
        var bmp = new WriteableBitmap(size, size, 96, 96, PixelFormats.Bgra32, null);
        int stride = size * 4;
        var pixels = new byte[size * size * 4];
        double center = WHEEL_SIZE / 2;
        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                double dx = x - center;
                double dy = y - center;
                // Example: (150, 100) lies 50 px right of the center at 100, giving distance 0.5.
                // (0, 0) gives about 1.41 and is skipped.
                double distance = Math.Sqrt(dx * dx + dy * dy) / center;
                if (distance > 1.0)
                {
                    continue;
                }
                // Atan2 returns -π to π, and negatives are shifted into 0 to 2π so hue spans 0 to
                // 360 degrees. Screen y grows downward, so (100, 150) gives π/2, hue 90, and hue
                // rises clockwise on screen.
                double angle = Math.Atan2(dy, dx);
                if (angle < 0)
                {
                    angle += Math.PI * 2.0;
                }
                var color = ColorExtension.FromHsv(angle * 180.0 / Math.PI, distance, 1);
                // Bgra32 stores four bytes per pixel in B, G, R, A order, with rows stride = size
                // * 4 bytes apart.
                int i = (y * size + x) * 4;
                pixels[i + 0] = color.B;
                pixels[i + 1] = color.G;
                pixels[i + 2] = color.R;
                pixels[i + 3] = 255;
            }
        }
        bmp.WritePixels(new(0, 0, size, size), pixels, stride, 0);
        return bmp;
    }

    public ColorPicker()
    {
        InitializeComponent();
        // Markup inside resolves bindings against the control itself. Bindings placed on this
        // control by its user without an explicit source also resolve against it, not against an
        // inherited DataContext.
        DataContext = this;
    }

    /// <summary>
    /// Replaces Color entirely, Alpha included, with the clicked rectangle's solid fill. Other
    /// senders and non-solid fills are ignored.
    /// </summary>
    private void QuickColor_MouseLeftButtonDown(object? sender, MouseButtonEventArgs e)
    {
        if (sender is not Rectangle r || r.Fill is not SolidColorBrush b)
        {
            return;
        }
        Color = b.Color;
    }
    /// <summary>
    /// Serves both press and drag, since it checks the button state rather than the event type.
    /// </summary>
    private void Wheel_MouseHandler(object? sender, MouseEventArgs e)
    {
        if (e.LeftButton != MouseButtonState.Pressed)
        {
            return;
        }
        var p = e.GetPosition(wheel);
        int x = (int)p.X;
        int y = (int)p.Y;
        if (x < 0 || y < 0 || x >= WHEEL_SIZE || y >= WHEEL_SIZE)
        {
            return;
        }
        var color = GetPixel(Wheel, x, y);
        // Pixels outside the disk were never written, so alpha 0 marks a miss.
        if (color.A == 0)
        {
            return;
        }
        // Only hue and saturation come from the wheel, and the current Alpha and Value are kept. A
        // Value of 0 is raised to 1, since at value 0 every hue gives black and the pick would
        // change nothing.
        var (_, h, s, _) = color.ToHsv();
        Color = ColorExtension.FromArgb(Alpha, ColorExtension.FromHsv(h, s, Value == 0 ? 1 : Value));
    }

    /// <summary>
    /// Reads one pixel by copying a 1×1 region, so the stride equals one pixel's byte count. For
    /// Bgra32, (32 + 7) / 8 = 4 bytes, read as B, G, R, A.
    /// </summary>
    private static Color GetPixel(WriteableBitmap bmp, int x, int y)
    {
        int bytesPerPixel = (bmp.Format.BitsPerPixel + 7) / 8;
        var pixel = new byte[bytesPerPixel];
        var rect = new System.Windows.Int32Rect(x, y, 1, 1);
        bmp.CopyPixels(rect, pixel, bytesPerPixel, 0);
        byte b = pixel[0];
        byte g = pixel[1];
        byte r = pixel[2];
        return Color.FromArgb(pixel.Length > 3 ? pixel[3] : (byte)255, r, g, b);
    }
}
