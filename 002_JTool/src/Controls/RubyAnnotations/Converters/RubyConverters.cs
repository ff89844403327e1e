/*
 * Shared converter instances, one per annotation syntax. The TokenConverter instances differ only
 * in their four delimiter tokens.
 */
namespace JTool.Controls.RubyAnnotations.Converters;

public static class RubyConverters
{
    public static GeneralLyricConverter GeneralLyricConverter { get; } = new GeneralLyricConverter();
    /// <summary>
    /// Matches ＿＾base（reading）＾＿.
    /// </summary>
    public static TokenConverter JisX4052StandardConverter { get; } = new TokenConverter("＿＾", "＾＿", "（", "）");
    /// <summary>
    /// The empty text end token puts this converter in shared-end mode, so ｜漢字《かんじ》 matches.
    /// </summary>
    public static TokenConverter AozoraBunkoStyleConverter { get; } = new TokenConverter("｜", "", "《", "》");
    public static TokenConverter ShinChoShaStyleConverter { get; } = new TokenConverter("#", "", "{", "}");
    /// <summary>
    /// These are the Unicode interlinear annotation anchor, separator and terminator characters.
    /// </summary>
    public static TokenConverter UnicodeConverter { get; } = new TokenConverter("\uFFF9", "", "\uFFFA", "\uFFFB");
}
