// Stand-in for the card maker's sender SDK: a time as the card takes it.
namespace VelraTro.LED.VSD.Model
{
    public struct SystemTime
    {
        public ushort year;
        public ushort month;
        public ushort dayOfWeek;
        public ushort day;
        public ushort hour;
        public ushort minute;
        public ushort second;
        public ushort milliseconds;
    }
}
