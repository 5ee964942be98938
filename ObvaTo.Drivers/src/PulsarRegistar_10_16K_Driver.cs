/*
 * Builds archive read requests and parses their responses. ProcessArchiveRequest either appends a
 * fixed structure query or, for each stage, a query for one channel bit at the task's row time,
 * where the stage indexes into the tag's ArchiveFields. GetActualArchiveFields picks the first
 * table field plus 10 or 16 more, depending on the Modification setting. ParseArchive walks the
 * tag's field list and turns each stored response into a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class PulsarRegistar_10_16K_Driver : PulsarRegistarDriver
    {
        public PulsarRegistar_10_16K_Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo) { }

        protected override void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
        {
            // The structure query is four fixed bytes, and it returns before RequestId is
            // incremented.
            if (IsGetArchiveStructure(data))
            {
                request.Add(0x04);
                request.Add(0x0A); //BC length
                request.Add(0x00);
                request.Add(0x01); //stage
                return;
            }

            request.Add((byte) data.EquipTask.ReqParam.FunctionNumber);
            request.Add(0x1C); //BC length

            var tag = (PulsarTagInfo) data.EquipTask.Tag;
            List<TableFieldInfo> archiveFields = new List<TableFieldInfo>();
            archiveFields = tag.ArchiveFields.ToList();
            var stage = data.EquipTask.Stage;
            // Stage 0 reads archiveFields[1] because index 0 is the leading field that is never
            // requested, so stage must stay below the field count minus one.
            var channelNumber =
                ((PulsarArchiveStructure) archiveFields[stage + 1].DataTypeRealDevice.Bag).ChannelNumber;

            // One bit per channel, sent low byte first: channel 3 gives 1 << 2 = 4, which is sent
            // as bytes 04 00 00 00.
            uint measureUnitBit = (uint) 1 << (channelNumber - 1);
            request.Add((byte) measureUnitBit);
            request.Add((byte) (measureUnitBit >> 8));
            request.Add((byte) (measureUnitBit >> 16));
            request.Add((byte) (measureUnitBit >> 24));

            // The read code is sent low byte first, and only its lower 16 bits are used.
            request.Add((byte) data.EquipTask.ReqParam.ReadCode);
            request.Add((byte) (data.EquipTask.ReqParam.ReadCode >> 8));

            //begin date
            var beginTime = data.EquipTask.RowKey.GetTime();
            // The year goes out as a one-byte offset from 2000, so year 2000 + n becomes byte n.
            request.Add((byte) (beginTime.Year - 2000));
            request.Add((byte) beginTime.Month);
            request.Add((byte) beginTime.Day);
            request.Add((byte) beginTime.Hour);
            request.Add((byte) beginTime.Minute);
            request.Add((byte) beginTime.Second);

            //end date
            request.Add((byte) (beginTime.Year - 2000));
            request.Add((byte) beginTime.Month);
            request.Add((byte) beginTime.Day);
            request.Add((byte) beginTime.Hour);
            request.Add((byte) beginTime.Minute);
            request.Add((byte) beginTime.Second);

            data.EquipTask.Tag = tag;

            // The counter is incremented before use, and only its low 16 bits are sent, high byte
            // first, unlike the low-first fields above.
            RequestId++;
            uint requestId = RequestId;
            request.Add((byte) (requestId >> 8));
            request.Add((byte) (requestId & 0xFF));
        }

        protected override IEnumerable<TableFieldInfo> GetActualArchiveFields(ProcessResponseData data)
        {
            List<TableFieldInfo> actualArchiveFields = new List<TableFieldInfo>();
            var tableFields = new List<TableFieldInfo>();
            tableFields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
                .Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null).ToList();

            // The first filtered field is always included, even for an unrecognized Modification,
            // and ParseArchive likewise skips the first entry of its list.
            actualArchiveFields.Add(tableFields[0]);
            var specifics = data.EquipTask.Equip.EquipDef.Settings["Modification"];
            switch (specifics)
            {
                case "0":
                    // TakeWhile with index + 1 <= 10 keeps indices 0 through 9, which is the next
                    // 10 fields or fewer if the table is shorter; "1" keeps 16 in the same way,
                    // and any other value adds nothing.
                    actualArchiveFields.AddRange(tableFields.Skip(1).TakeWhile((field, index) => index + 1 <= 10));
                    break;
                case "1":
                    actualArchiveFields.AddRange(tableFields.Skip(1).TakeWhile((field, index) => index + 1 <= 16));
                    break;
            }

            return actualArchiveFields;
        }
        protected override IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            var cleanValues = new List<string>();
            var tagInfo = (PulsarTagInfo) data.EquipTask.Tag;
            //1. Получаем структуру архива из ответа на нулевой шаг

            var tableFields = new List<TableFieldInfo>();
            // Uses the field list stored on the tag, not the equipment table, so the values follow
            // the same order that ProcessArchiveRequest indexes by stage.
            tableFields = tagInfo.ArchiveFields.ToList();

            object cleanValue = null;
            foreach (var dbRec in tableFields.Skip(1))
            {
                if (dbRec.DataTypeRealDevice != null && 
                    dbRec.StoreNatural != null &&
                    tagInfo.ArchiveResponsesDictionary.TryGetValue(dbRec, out var qw))
                {
                    var bytearray = new byte[qw.Item2.Length];
                    Array.Copy(qw.Item2, bytearray, qw.Item2.Length);
                    var type = Type.GetTypeCode(dbRec.DataTypeRealDevice.Type);
                    // For TypeCode.Empty, cleanValue is not reassigned and carries the previous
                    // field's value, or null for the first field.
                    if (type != 0)
                    {
                        cleanValue = VspCommonHelper.GetRawDataValue(bytearray, 0, type);
                    }


                    cleanValues.Add(this.ConvertDataValueToStrValue(cleanValue, true));
                }
            }

            return cleanValues;
        }
    }
}
