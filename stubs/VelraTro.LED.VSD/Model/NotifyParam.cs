// Stand-in for the card maker's sender SDK: how a command ended.
namespace VelraTro.LED.VSD.Model
{
    public struct NotifyParam
    {
        public int command;
        public int result;
        public int status;
        public uint size;
    }
}
