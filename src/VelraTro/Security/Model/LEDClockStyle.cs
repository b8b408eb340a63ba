/*
 * The analogue clock item adds face offset, background and border colors, border width and shape,
 * the dot radius, the width and color of the quarter dots and the other dots, and the width and
 * color of each hand. The tests expect the second hand's color to reach the card as its ARGB value
 * read as uint.
 */
using System.Drawing;

namespace VelraTro.Security.Model
{
    /// <summary>
    /// An analogue clock; the member names follow the spelling of the code that reads them.
    /// </summary>
    public class LEDClockStyle : LEDStyle
    {
        public int Offset { get; set; }

        public Color BackgroundColor { get; set; }

        public Color BorderColor { get; set; }

        public int BorderWith { get; set; }

        public LEDClockShape Shape { get; set; }

        public int DotRadius { get; set; }

        public int QuarterDotWidth { get; set; }

        public Color QuarterDotColor { get; set; }

        public int OtheDotWidth { get; set; }

        public Color OtheDotColor { get; set; }

        public int HourWidth { get; set; }

        public Color HourColor { get; set; }

        public int MinuteWidth { get; set; }

        public Color MinuteColor { get; set; }

        public int SecondWidth { get; set; }

        public Color SecondColor { get; set; }
    }
}
