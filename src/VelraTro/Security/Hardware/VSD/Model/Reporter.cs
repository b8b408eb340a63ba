/*
 * Holds a reporter's name, network endpoint and tick, and treats two reporters as equal when their
 * trimmed names match ignoring case.
 */
using System;

namespace VelraTro.Security.Hardware.VSD.Model
{
    public class Reporter : IEquatable<Reporter>
    {
        public string Name { get; set; }

        public string IPAddress { get; set; }

        public int Port { get; set; }

        public long Tick { get; set; }

        public bool Equals(Reporter other)
        {
            if (other is null)
            {
                return false;
            }

            // " Alpha" and "alpha" match. IPAddress, Port and Tick are ignored, and two null names
            // count as equal.
            return string.Equals(Name?.Trim(), other.Name?.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Trims and ignores case like Equals, so equal reporters hash alike; a null name hashes as
        /// empty.
        /// </summary>
        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Name?.Trim() ?? string.Empty);
    }
}
