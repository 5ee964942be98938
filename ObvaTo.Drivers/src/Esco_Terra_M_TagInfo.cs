/*
 * Carries one archive read's progress between rounds in EquipTask.Tag: the page number Sys, the
 * 1022-byte record buffer and its fill offset. Refresh clears them for the next record.
 */
namespace ObvaTo.Drivers
{
    using System;

    public class Esco_Terra_M_TagInfo
    {
        public const int archivesDataSize = 1022;
        public int Sys;
        public DateTime? ReceivedArchiveDate;
        public byte[] ReceivedBuffer;
        public int ReceivedBufferOffset;

        public void Refresh()
        {
            this.Sys = 0;
            this.ReceivedBufferOffset = 0;
            this.ReceivedArchiveDate = null;
            this.ReceivedBuffer = null;
        }
    }
}
