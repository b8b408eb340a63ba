/*
 * Class-only attribute that keeps the hardware version string passed to its constructor.
 */
using System;

namespace VelraTro.Security.Hardware.Abstractions
{
    [AttributeUsage(AttributeTargets.Class)]
    public class HardwareVersionAttribute : Attribute
    {
        public HardwareVersionAttribute(string version) => this.Version = version;

        public string Version { get; }
    }
}
