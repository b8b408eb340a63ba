/*
 * Counter formats; Full, the only member, is the default.
 */
namespace VelraTro.Security.Model
{
    public enum LEDCounterFormat
    {
        Full
    }
}
