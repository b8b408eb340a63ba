/*
 * Text effect methods; None, the only member, is the default for each effect.
 */
namespace VelraTro.Security.Model
{
    public enum LEDTextMethod
    {
        None
    }
}
