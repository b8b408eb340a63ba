/*
 * Counter directions; Down, the only member, is the default.
 */
namespace VelraTro.Security.Model
{
    public enum LEDCounterType
    {
        Down
    }
}
