/*
 * Holds a short label and a font size; MainWindow builds its size choices from these pairs.
 */
namespace ScreenIdentifier.DataClasses
{
    public class DetailBoxFontSize
    {
        public DetailBoxFontSize(string text, double size)
        {
            Text = text;
            Size = size;
        }

        public string Text { get; set; }
        public double Size { get; set; }
    }
}
