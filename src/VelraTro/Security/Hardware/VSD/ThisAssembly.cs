/*
 * Empty marker class; AddVSD scans its assembly for service types to register.
 */
namespace VelraTro.Security.Hardware.VSD
{
    internal class ThisAssembly
    {
        public ThisAssembly()
        {
        }
    }
}
