/*
 * Holds the state of a Pulsar archive read across its request stages: the field list and, for each
 * field, a time stamp plus four raw bytes taken from its answer. FillResponseArchiveDictionary
 * stores each answer under the field at index 1 + EquipTask.Stage, the same index
 * ProcessArchiveRequest uses to choose the channel. The drivers' ParseArchive methods read the
 * dictionary back by field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class PulsarTagInfo
    {
        public int NumberOfPulseInputs;
        internal IEnumerable<string> ArchiveConfiguration { get; set; } = new List<string>();
        internal IEnumerable<TableFieldInfo> ArchiveFields { get; set; } = new List<TableFieldInfo>();
        /// <summary>
        /// Keyed by field object. Only the first entry per field is kept; later answers for the
        /// same field are ignored.
        /// </summary>
        public Dictionary<TableFieldInfo, Tuple<ArchiveTimeStamp, byte[]>> ArchiveResponsesDictionary { get; private set; }
     
        public PulsarTagInfo()
        {
            ArchiveResponsesDictionary = new Dictionary<TableFieldInfo, Tuple<ArchiveTimeStamp, byte[]>>();
        }

        /// <summary>
        /// Resets only the pulse input count, leaving the dictionary and field lists as they are.
        /// </summary>
        public void Refresh()
        {
            NumberOfPulseInputs = 0;
        }

        public void ResponseAnswer(ProcessResponseData data)
        { 

        }

        /// <summary>
        /// Records the answer for the current stage in ArchiveResponsesDictionary.
        /// </summary>
        public void FillResponseArchiveDictionary(ProcessResponseData data, EquipTypeInfo equipTypeInfo)
        {  
            List<TableFieldInfo> tableFieldInfos = new List<TableFieldInfo>();

            // ArchiveFields starts as an empty list, so the table fields are used only after it
            // has been set to null.
            if (ArchiveFields != null)
            {
                tableFieldInfos = ArchiveFields.ToList();
            }
            else
            {
                tableFieldInfos = equipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
                            .Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null).ToList();
            }
            int stage = data.EquipTask.Stage;

            // When byte 4 is nonzero or byte 6 is not 2, the four bytes at offset 16 are stored
            // with the time read from bytes 10–15. Only byte 4 equal to 0 together with byte 6
            // equal to 2 leads to the placeholder branch.
            if (data.ResponseData[4] != 0 || data.ResponseData[6] != 2)
            {
                var dataArray = new byte[4];
                Array.Copy(data.ResponseData, 16, dataArray, 0, 4);
                Tuple<ArchiveTimeStamp, byte[]> archData;

                Nullable<DateTime> lastArchiveTimeStamp;
                lastArchiveTimeStamp = null;

                // If the time cannot be built, nothing is stored for this stage.
                if (FillDateTimeFromArchive(out lastArchiveTimeStamp, data))
                {
                    ArchiveTimeStamp timeStamp = new ArchiveTimeStamp(data.EquipTask.Span, lastArchiveTimeStamp.Value, null);
                    if (!ArchiveResponsesDictionary.TryGetValue(tableFieldInfos[1 + stage], out archData))
                    {
                        ArchiveResponsesDictionary.Add(tableFieldInfos[1 + stage], new Tuple<ArchiveTimeStamp, byte[]>(timeStamp, dataArray));
                    }
                }
            }
            else
            {
                // An all-0xFF placeholder is stored with the task's row time; the water driver
                // turns it into a null value.
                var dataArray = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };
                var timeStamp = data.EquipTask.TimeStampRow;
                Tuple<ArchiveTimeStamp, byte[]> archData;

                if (!ArchiveResponsesDictionary.TryGetValue(tableFieldInfos[1 + stage], out archData))
                {
                    ArchiveResponsesDictionary.Add(tableFieldInfos[1 + stage], new Tuple<ArchiveTimeStamp, byte[]>(timeStamp, dataArray));
                }

            }
        }

        /// <summary>
        /// Reads year (counted from 2000), month, day, hour, minute and second from bytes 10–15. An
        /// out-of-range part such as month 13, or a response shorter than 16 bytes, is caught, and
        /// the method sets MinValue and returns false.
        /// </summary>
        private bool FillDateTimeFromArchive(out Nullable<DateTime> dateToBeFilled, ProcessResponseData data)
        {
            try
            {
                int shift = 10;

                int year = data.ResponseData[shift + 0];
                int month = data.ResponseData[shift + 1];
                int day = data.ResponseData[shift + 2];
                int hour = data.ResponseData[shift + 3];
                int minute = data.ResponseData[shift + 4];
                int second = data.ResponseData[shift + 5];

                dateToBeFilled = new DateTime(year + 2000, month, day, hour, minute, second);
                return true;
            }
            catch (Exception)
            {
                dateToBeFilled = DateTime.MinValue;
                return false;
            }
        }
    }
}
