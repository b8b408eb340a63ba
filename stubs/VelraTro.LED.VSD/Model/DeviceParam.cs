// Stand-in for the card maker's sender SDK: where and how a command is sent.
namespace VelraTro.LED.VSD.Model
{
    public struct DeviceParam
    {
        public int devType;
        public ushort locPort;
        public string? rmtHost;
        public ushort rmtPort;
        public string? wanName;
        public int txTimeo;
        public int txRepeat;
    }
}
