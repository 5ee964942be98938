/*
 * Holds one channel number, set in the constructor and read-only to outside code afterwards.
 */
namespace ObvaTo.Data;

public class TST_1MArchiveStructure
{
    public TST_1MArchiveStructure(int channelNumber)
    {
        this.ChannelNumber = channelNumber;
    }

    public int ChannelNumber { get; private set; }
}
