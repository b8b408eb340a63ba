namespace VelraTro.Security.Model
{
    /// <summary>
    /// A card addressed on the LAN by host and port, or on the WAN by its channel name.
    /// </summary>
    public class LEDDevice
    {
        public string? Host { get; set; }

        public int Port { get; set; }

        public string? Channel { get; set; }
    }
}
