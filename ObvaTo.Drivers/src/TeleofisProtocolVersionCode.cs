/*
 * Version byte values that select the WRX or OFFICEGATE header layout in the coder.
 */
namespace ObvaTo.Drivers
{
    public class TeleofisProtocolVersionCode
    {

        public const byte WRX = 0x00;
        public const byte OFFICEGATE = 0x01;

    }
}
