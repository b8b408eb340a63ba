/*
 * Clock face shapes; Round, the only member, is the default.
 */
namespace VelraTro.Security.Model
{
    public enum LEDClockShape
    {
        Round
    }
}
