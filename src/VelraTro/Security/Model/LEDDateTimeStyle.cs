/*
 * A date-time item: year, month, day and second offsets and a format string, empty by default.
 */
namespace VelraTro.Security.Model
{
    public class LEDDateTimeStyle : LEDStyle
    {
        public int YearOffset { get; set; }

        public int MonthOffset { get; set; }

        public int DayOffset { get; set; }

        public int SecondOffset { get; set; }

        public string Format { get; set; } = string.Empty;
    }
}
