/*
 * Drives a TEM Tesmart variant whose archive records are 512 bytes, attaching a Tem116_ADAF object
 * to each archive task's Tag when its archive date search starts.
 */
using ObvaTo.Data;
using ObvaTo;

namespace ObvaTo.Drivers
{
    public class Tem116Driver : TemTesmartDriver
    {
        public Tem116Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        { 
        }

        protected override void InitializeArchiveDateFinder(EquipTask equipTask, int recordSize)
        {
            equipTask.Tag = new Tem116_ADAF(equipTask, recordSize);
        }

        protected override int SizeOfArchiveRecord => 512;
        
    }
}
