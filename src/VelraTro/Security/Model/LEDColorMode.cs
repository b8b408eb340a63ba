/*
 * Color modes; Mode255, the only member, is each send's default.
 */
namespace VelraTro.Security.Model
{
    public enum LEDColorMode
    {
        Mode255
    }
}
