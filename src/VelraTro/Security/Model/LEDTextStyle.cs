/*
 * A text item: method and speed for the effects on entering, leaving and stopping, plus a stop
 * time; each starts at zero.
 */
namespace VelraTro.Security.Model
{
    public class LEDTextStyle : LEDStyle
    {
        public LEDTextMethod InMethod { get; set; }

        public int InSpeed { get; set; }

        public LEDTextMethod OutMethod { get; set; }

        public int OutSpeed { get; set; }

        public LEDTextMethod StopMethod { get; set; }

        public int StopSpeed { get; set; }

        public int StopTime { get; set; }
    }
}
