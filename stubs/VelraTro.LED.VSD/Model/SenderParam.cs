// Stand-in for the card maker's sender SDK: one command's parameters.
namespace VelraTro.LED.VSD.Model
{
    public struct SenderParam
    {
        public DeviceParam devParam;
        public int notifyMode;
        public int wmMessage;
        public uint serialNo;
    }
}
