namespace VelraTro.Security.Model
{
    /// <summary>
    /// A card that answered a query.
    /// </summary>
    public record LEDDeviceItem
    {
        public string? IPAddress { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
