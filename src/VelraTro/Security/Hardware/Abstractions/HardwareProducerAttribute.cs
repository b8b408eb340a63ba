/*
 * Class-only attribute that keeps the producer name passed to its constructor.
 */
using System;

namespace VelraTro.Security.Hardware.Abstractions
{
    [AttributeUsage(AttributeTargets.Class)]
    public class HardwareProducerAttribute : Attribute
    {
        public HardwareProducerAttribute(string producer) => this.Producer = producer;

        public string Producer { get; }
    }
}
