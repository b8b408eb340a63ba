/*
 * A counter item: its direction and format on top of the common style.
 */
namespace VelraTro.Security.Model
{
    public class LEDCounterStyle : LEDStyle
    {
        public LEDCounterType Type { get; set; }

        public LEDCounterFormat Format { get; set; }
    }
}
