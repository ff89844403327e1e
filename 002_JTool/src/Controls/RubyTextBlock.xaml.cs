using JTool.Controls.RubyAnnotations;
using JTool.Controls.RubyAnnotations.Converters;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace JTool.Controls;

[ContentProperty(nameof(Text))]
public partial class RubyTextBlock : UserControl
{
    private static readonly Type TYPE = typeof(RubyTextBlock);
    private static readonly Regex RUBY_REG = GenerateRubyRegex();
    /// <summary>
    /// Identifies the XAML Text dependency property.
    /// </summary>
    public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), TYPE,
        new PropertyMetadata("",
    (s, e) =>
    {
        (s as RubyTextBlock)?.SetText((string)e.NewValue);
    }));

    /// <summary>
    /// Identifies the XAML TextDecorations dependency property.
    /// </summary>
    public static readonly DependencyProperty TextDecorationsProperty = DependencyProperty.Register(nameof(TextDecorations), typeof(TextDecorationCollection), TYPE,
        new PropertyMetadata(OnTextDecorationsChanged));

    /// <summary>
    /// Identifies the XAML RubyBaselineOffset dependency property.
    /// </summary>
    public static readonly DependencyProperty RubyBaselineOffsetProperty = DependencyProperty.Register(nameof(RubyBaselineOffset), typeof(double), TYPE,
        new PropertyMetadata(OnRubyBaselineOffsetChanged));
    /// <summary>
    /// Identifies the XAML RubyFontSize dependency property.
    /// </summary>
    public static readonly DependencyProperty RubyFontSizeProperty = DependencyProperty.Register(nameof(RubyFontSize), typeof(double), TYPE,
        new PropertyMetadata(8d, OnRubyFontSizeChanged));
    /// <summary>
    /// Identifies the XAML RubyForeground dependency property.
    /// </summary>
    public static readonly DependencyProperty RubyForegroundProperty = DependencyProperty.Register(nameof(RubyForeground), typeof(Brush), TYPE,
        new PropertyMetadata(Brushes.Black, OnRubyForegroundChanged));
    /// <summary>
    /// Identifies the XAML Stroke dependency property.
    /// </summary>
    public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(nameof(Stroke), typeof(Brush), TYPE,
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnStrokeChanged));
    /// <summary>
    /// Identifies the XAML StrokeThickness dependency property.
    /// </summary>
    public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(nameof(StrokeThickness), typeof(double), TYPE,
        new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender, OnStrokeThicknessChanged));
    /// <summary>
    /// Identifies the XAML RubyConverter dependency property.
    /// </summary>
    public static readonly DependencyProperty RubyConverterProperty = DependencyProperty.Register(nameof(RubyConverter), typeof(IRubyConverter), TYPE,
        new PropertyMetadata(RubyConverters.GeneralLyricConverter, OnRubyConverterChanged));

    /// <summary>
    /// Get or set the raw text with ruby annotations.
    /// </summary>
    [Description("The raw text with ruby annotations")]
    [DefaultValue("")]
    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    #region Text decoration
    private static void OnTextDecorationsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is RubyTextBlock item)
        {
            // A null value passes through and clears the inner TextBlock's decorations.
            item.display.TextDecorations = e.NewValue as TextDecorationCollection;
        }
    }

    /// <summary>
    /// Get or set the decoration of text.
    /// </summary>
    [DefaultValue(null)]
    [Description("The decoration of text.")]
    public TextDecorationCollection? TextDecorations
    {
        get => (TextDecorationCollection?)GetValue(TextDecorationsProperty);
        set => SetValue(TextDecorationsProperty, value);
    }
    #endregion

    #region Appearance
    private static void OnRubyBaselineOffsetChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is RubyTextBlock item)
        {
            // Only the top margin carries the offset. The text is not rebuilt, only the resource
            // entry changes.
            item.Resources["RubyOffset"] = new Thickness(0, (double)e.NewValue, 0, 0);
        }
    }

    /// <summary>
    /// Get or set the vertical offset of ruby baseline.
    /// </summary>
    [DefaultValue(null)]
    [Description("The vertical offset of ruby baseline.")]
    public double RubyBaselineOffset
    {
        get => (double)GetValue(RubyBaselineOffsetProperty);
        set => SetValue(RubyBaselineOffsetProperty, value);
    }
    private static void OnRubyFontSizeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is RubyTextBlock item)
        {
            // Like the other appearance callbacks, this runs only on a change. At the default of 8
            // no entry is written here.
            item.Resources["RubyFontSize"] = (double)e.NewValue;
        }
    }

    /// <summary>
    /// Get or set the font size of ruby annotations.
    /// </summary>
    [DefaultValue(8d)]
    [Description("The font size of ruby annotations")]
    public double RubyFontSize
    {
        get => (double)GetValue(RubyFontSizeProperty);
        set => SetValue(RubyFontSizeProperty, value);
    }
    private static void OnRubyForegroundChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is RubyTextBlock item)
        {
            // A null brush is stored as a null entry, not removed.
            item.Resources["RubyForeground"] = (Brush)e.NewValue;
        }
    }

    /// <summary>
    /// Get or set the foreground of ruby annotations.
    /// </summary>
    [Category("Brushes")]
    [DefaultValue(typeof(Brush), nameof(Brushes.Black))]
    [Description("The foreground brush of ruby annotations.")]
    public Brush? RubyForeground
    {
        get => (Brush?)GetValue(RubyForegroundProperty);
        set => SetValue(RubyForegroundProperty, value);
    }
    #endregion

    #region Outline
    /// <summary>
    /// Get or set the outline decoration of text.
    /// </summary>
    [Category("Brushes")]
    [DefaultValue(null)]
    [Description("The outline brush of text.")]
    public Brush? Stroke
    {
        get => (Brush?)GetValue(StrokeProperty);
        set => SetValue(StrokeProperty, value);
    }
    private static void OnStrokeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is RubyTextBlock item)
        {
            // A cleared or non-Brush value is stored as null, and the outline state is then
            // re-checked.
            item.Resources["OutlineBrush"] = e.NewValue as Brush;
            item.CheckIsOutlined();
        }
    }

    /// <summary>
    /// Get or set the outline thickness.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(0)]
    [Description("The outline thickness.")]
    public double StrokeThickness
    {
        get => (double)GetValue(StrokeThicknessProperty);
        set => SetValue(StrokeThicknessProperty, value);
    }
    private static void OnStrokeThicknessChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is RubyTextBlock item)
        {
            item.Resources["OutlineThickness"] = (double)e.NewValue;
            // Outlining needs both a thickness above zero and a usable brush, so either change
            // re-evaluates it.
            item.CheckIsOutlined();
        }
    }
    #endregion

    #region Converter
    /// <summary>
    /// Get or set the converter which is used to convert raw text to ruby annotations.
    /// </summary>
    [Description("Get or set the converter which is used to convert raw text to ruby annotations.")]
    public IRubyConverter RubyConverter
    {
        get => (IRubyConverter)GetValue(RubyConverterProperty);
        set => SetValue(RubyConverterProperty, value);
    }
    private static void OnRubyConverterChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is RubyTextBlock rt)
        {
            // A null converter is ignored and the previous one stays in use.
            if (e.NewValue is IRubyConverter v)
                rt.SetRubyConverter(v);
        }
    }
    #endregion

    public RubyTextBlock()
    {
        InitializeComponent();
        // An empty collection differs from the null default, so the callback runs and the inner
        // TextBlock gets an empty collection instead of null.
        TextDecorations = [];
    }

    private void SetRubyConverter(IRubyConverter c)
    {
        _converter = c;
        SetText(Text);
    }
    /// <summary>
    /// This matches the property default, because the change callback never runs for a default
    /// value.
    /// </summary>
    private IRubyConverter _converter = RubyConverters.GeneralLyricConverter;

    /// <summary>
    /// Whether the text is outlined.
    /// </summary>
    bool IsOutlined { get; set; }
    /// <summary>
    /// Check Outlined after Stroke or StrokeThickness changed.
    /// </summary>
    private void CheckIsOutlined()
    {
        // The old state is kept so the text is rebuilt only when outlining switches on or off.
        // Other brush or thickness changes only update the resource entries.
        bool old = IsOutlined;
        IsOutlined = (StrokeThickness > 0 && Stroke != null);
        // A transparent solid brush, or an image brush with no image, counts as no outline even
        // with a positive thickness.
        if (Stroke is SolidColorBrush scb && scb.Color == Colors.Transparent)
            IsOutlined = false;
        else if (Stroke is ImageBrush ib && ib.ImageSource == null)
            IsOutlined = false;
        if (IsOutlined != old)
            SetText(Text);
    }

    /// <summary>
    /// The lazy group with Singleline lets a section span line breaks and end at the first closing
    /// tag.
    /// </summary>
    [GeneratedRegex("(<ruby>(.*?)</ruby>)", RegexOptions.Compiled | RegexOptions.Singleline)]
    private static partial Regex GenerateRubyRegex();
    /// <summary>
    /// Wrap the text outside ruby sections so that the whole text is outlined.
    /// </summary>
    private static string PatchNonRubyTextWithOutline(string html, string op, string ed)
    {
        StringBuilder s = new();
        int pos = 0;
        // Matches come in order and never overlap, so each starts at or after pos. Example:
        // "ab<ruby>x</ruby>c" with op "[" and ed "]" gives "[ab]<ruby>x</ruby>[c]", with pos at 16
        // after the match.
        foreach (Match m in RUBY_REG.Matches(html))
        {
            if (m.Index > pos)
            {
                s.Append(op)
                    .Append(html.AsSpan(pos, m.Index - pos))
                    .Append(ed)
                    .Append(html.AsSpan(m.Index, m.Length));
                pos = m.Index + m.Length;
            }
            else
            {
                // The match begins right at pos, either at the start of the text or directly after
                // another section, so no empty wrapper is written.
                s.Append(html.AsSpan(m.Index, m.Length));
                pos += m.Length;
            }
        }
        // Trailing text after the last section gets its own wrapper. Text with no sections is
        // wrapped once as a whole, and empty text returns empty with no wrapper.
        if (pos != html.Length)
        {
            s.Append(op)
                .Append(html.AsSpan(pos))
                .Append(ed);
        }
        return s.ToString();
    }
}
