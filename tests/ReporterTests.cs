/*
 * Tests that Reporter equality matches names after trimming and ignoring case, whatever the
 * address and port.
 */
using System.Linq;
using VelraTro.Security.Hardware.VSD.Model;
using Xunit;

namespace VelraTro.Security.Hardware.VSD.Tests
{
    public class ReporterTests
    {
        [Fact]
        public void Equals_ComparesTrimmedNamesIgnoringCase()
        {
            var reporter = new Reporter { Name = " Cam1", IPAddress = "127.0.0.1", Port = 1 };

            Assert.True(reporter.Equals(new Reporter { Name = "cam1 ", IPAddress = "127.0.0.2", Port = 2 }));
            Assert.False(reporter.Equals(new Reporter { Name = "Cam2" }));
            // A null argument must return false rather than throw.
            Assert.False(reporter.Equals(null!));
            Assert.True(new Reporter().Equals(new Reporter()));
            // Distinct also needs matching hash codes, so "CAM1" and " Cam1" collapse to one
            // element.
            Assert.Single(new[] { reporter, new Reporter { Name = "CAM1" } }.Distinct());
        }
    }
}
