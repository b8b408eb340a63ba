namespace VelraTro.Security.Model
{
    /// <summary>
    /// One item of a program: the text for a text style, the target DateTime for a counter.
    /// </summary>
    public class LEDMultiItem
    {
        public LEDStyle Style { get; set; } = null!;

        public object? Content { get; set; }
    }
}
