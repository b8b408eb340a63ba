/*
 * Settings that every item on a card shares: play time, wait mode, region, border, transparency
 * and font. The font family starts as the generic sans-serif family, and every other member starts
 * at its type's zero value.
 */
using System.Drawing;

namespace VelraTro.Security.Model
{
    /// <summary>
    /// What every item shown on a card has.
    /// </summary>
    public abstract class LEDStyle
    {
        public uint PlayTime { get; set; }

        public LEDWaitMode WaitMode { get; set; }

        public Rectangle Region { get; set; }

        public int Border { get; set; }

        public bool Transparent { get; set; }

        public FontFamily FontFamily { get; set; } = FontFamily.GenericSansSerif;

        public int FontSize { get; set; }

        public Color FontColor { get; set; }

        public FontStyle FontStyle { get; set; }
    }
}
