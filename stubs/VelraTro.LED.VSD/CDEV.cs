// Stand-in for the card maker's sender SDK (its Windows library can't be had here): the codes LEDService reads.
namespace VelraTro.LED.VSD
{
    public static class CDEV
    {
        public const int CMD_READ_BOARD_PARAM = 7;

        public const int SENDER_DEVICE_OPEN_FAIL = 1;

        public const int SENDER_DEVICE_BUSY = 2;

        public const int SENDER_DEVICE_TIMEOUT = 3;

        public const int SENDER_DATA_ERROR = 8;

        public const int SENDER_NOT_SUPPORT = 9;
    }
}
