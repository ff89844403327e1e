/*
 * Derives a palette from a primary colour, a secondary colour and their average. Each of the three
 * yields a glossy overlay, a background, bright, middle and dark variants built from its HSL
 * components, and a text colour. Setting PrimaryColor or SecondaryColor rebuilds that colour's set
 * and then the mixed set, so the mixed values follow the latest pair. The derived properties have
 * private setters and change only through these rebuilds.
 */
using System;
using System.Windows.Media;

namespace JTool.Media {
    /// <summary>
    /// <para>配色データを実装するのに便利なクラス。</para>
    /// </summary>
    public class Coloration {
        //## Constants ##
        private const double DARK = 0.2;
        private const double MIDDLE = 0.5;
        private const double BRIGHT = 0.8;
        /// <summary>
        /// GLOSS_ALPHA is the alpha of both fixed gloss colours. BG_GRAY picks the gloss and
        /// FG_GRAY picks the text variant, each by comparison with the grayscale red channel. The
        /// background's fourth FromHsl argument is 1.0 when the a component from ToHsl is at least
        /// BG_GATE, and BG_GATE otherwise.
        /// </summary>
        private const int GLOSS_ALPHA = 64;
        private const int BG_GRAY = 192;
        private const int FG_GRAY = 128;
        private const double BG_GATE = 0.97;

        //## Public Properties ##

        public Color PrimaryColor {
            get => _primaryColor;
            // An equal colour returns early, so nothing is recomputed. Otherwise the primary set
            // is rebuilt before the mixed set, which reads the new field.
            set {
                if (_primaryColor.Equals(value)) return;
                _primaryColor = value;
                ChangePrimaryColor();
                ChangeMixedColor();
            }
        }
        public Color PrimaryGlossyColor { get; private set; }
        public Color PrimaryBackgroundColor { get; private set; }
        public Color PrimaryBrightColor { get; private set; }
        public Color PrimaryMiddleColor { get; private set; }
        public Color PrimaryDarkColor { get; private set; }
        public Color PrimaryTextColor { get; private set; }

        public Color SecondaryColor {
            get => _secondaryColor;
            // Works the same as PrimaryColor, but only the secondary and mixed sets change, and
            // the primary set keeps its values.
            set {
                if (_secondaryColor.Equals(value)) return;
                _secondaryColor = value;
                ChangeSecondaryColor();
                ChangeMixedColor();
            }
        }
        public Color SecondaryGlossyColor { get; private set; }
        public Color SecondaryBackgroundColor { get; private set; }
        public Color SecondaryBrightColor { get; private set; }
        public Color SecondaryMiddleColor { get; private set; }
        public Color SecondaryDarkColor { get; private set; }
        public Color SecondaryTextColor { get; private set; }

        public Color MixedColor { get; private set; }
        public Color MixedGlossyColor { get; private set; }
        public Color MixedBackgroundColor { get; private set; }
        public Color MixedBrightColor { get; private set; }
        public Color MixedMiddleColor { get; private set; }
        public Color MixedDarkColor { get; private set; }
        public Color MixedTextColor { get; private set; }

        /// <summary>
        /// These initializers run before any constructor body, so the Change methods can already
        /// choose between the two gloss colours.
        /// </summary>
        public Color BrightGlossyColor { get; } = ColorExtension.FromArgb(GLOSS_ALPHA, Colors.White);
        public Color DarkGlossyColor { get; } = ColorExtension.FromArgb(GLOSS_ALPHA, Colors.Black);
        //## Non-Public Field ##

        Color _primaryColor = Colors.Gray;
        Color _secondaryColor = Colors.Black;
        //## Constructor ##

        public Coloration() : this(Colors.Gray, Colors.Black) { }
        public Coloration(Color primary, Color secondary) {
            // The fields are set and every set is built here, because the setters skip a colour
            // equal to the field's initial one, such as the default gray and black.
            _primaryColor = primary;
            _secondaryColor = secondary;
            ChangePrimaryColor();
            ChangeSecondaryColor();
            ChangeMixedColor();
        }
        //## Non-Public Method ##

        void ChangePrimaryColor() {
            var brightness = _primaryColor.Grayscale(AlphaCalculationMethod.UseSource).R;
            var (a, h, s, l) = _primaryColor.ToHsl();
            PrimaryGlossyColor = brightness > BG_GRAY ? DarkGlossyColor : BrightGlossyColor;
            PrimaryBackgroundColor = ColorExtension.FromHsl(h, s, l, a >= BG_GATE ? 1.0 : BG_GATE);
            PrimaryBrightColor = ColorExtension.FromHsl(h, s, l, BRIGHT);
            PrimaryMiddleColor = ColorExtension.FromHsl(h, s, l, MIDDLE);
            PrimaryDarkColor = ColorExtension.FromHsl(h, s, l, DARK);
            // The text colour reuses the dark and bright variants assigned just above, so those
            // assignments must come first.
            PrimaryTextColor = brightness > FG_GRAY ? PrimaryDarkColor : PrimaryBrightColor;
        }
        void ChangeSecondaryColor() {
            var brightness = _secondaryColor.Grayscale(AlphaCalculationMethod.UseSource).R;
            var (a, h, s, l) = _secondaryColor.ToHsl();
            SecondaryGlossyColor = brightness > BG_GRAY ? DarkGlossyColor : BrightGlossyColor;
            SecondaryBackgroundColor = ColorExtension.FromHsl(h, s, l, a >= BG_GATE ? 1.0 : BG_GATE);
            SecondaryBrightColor = ColorExtension.FromHsl(h, s, l, BRIGHT);
            SecondaryMiddleColor = ColorExtension.FromHsl(h, s, l, MIDDLE);
            SecondaryDarkColor = ColorExtension.FromHsl(h, s, l, DARK);
            SecondaryTextColor = brightness > FG_GRAY ? SecondaryDarkColor : SecondaryBrightColor;
        }
        /// <summary>
        /// Averages the current primary and secondary fields and then follows the same steps as the
        /// primary set, so both fields must be set before this runs.
        /// </summary>
        void ChangeMixedColor() {
            MixedColor = _primaryColor.Average(_secondaryColor, AlphaCalculationMethod.Calculated);
            var brightness = MixedColor.Grayscale(AlphaCalculationMethod.UseSource).R;
            var (a, h, s, l) = MixedColor.ToHsl();
            MixedGlossyColor = brightness > BG_GRAY ? DarkGlossyColor : BrightGlossyColor;
            MixedBackgroundColor = ColorExtension.FromHsl(h, s, l, a >= BG_GATE ? 1.0 : BG_GATE);
            MixedBrightColor = ColorExtension.FromHsl(h, s, l, BRIGHT);
            MixedMiddleColor = ColorExtension.FromHsl(h, s, l, MIDDLE);
            MixedDarkColor = ColorExtension.FromHsl(h, s, l, DARK);
            MixedTextColor = brightness > FG_GRAY ? MixedDarkColor : MixedBrightColor;
        }
    }
}
