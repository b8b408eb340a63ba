using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace VelraTro.Common
{
    public static class ClientHelper
    {
        /// <summary>
        /// The first IPv4 address that this machine's host name resolves to.
        /// </summary>
        public static string GetLocalIP()
        {
            return Dns.GetHostAddresses(Dns.GetHostName()).First((a) => a.AddressFamily == AddressFamily.InterNetwork).ToString();
        }
    }
}
