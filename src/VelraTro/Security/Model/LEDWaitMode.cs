/*
 * Wait modes; Normal, the only member, is the default.
 */
namespace VelraTro.Security.Model
{
    public enum LEDWaitMode
    {
        Normal
    }
}
