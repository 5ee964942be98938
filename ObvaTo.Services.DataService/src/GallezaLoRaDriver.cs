using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;
using ObvaTo.Guardant;

namespace ObvaTo.Services.DataService
{
    internal class GallezaLoRaDriver : LoRaBaseDriver
    {
        private const int partCount = 100;

        private const int ContentTypeArchiveRequest = 0x00;

        public GallezaLoRaDriver(EquipTypeInfo equipTypeInfo)
            : base(equipTypeInfo)
        {
        }

        internal override ErrorEnum OnTryParsePayload(long devEuiXml, DateTime dateTimeUtc, string payLoadString, EquipDef equip, int port,
            out LoRaMessage result)
        {
            var data = HexString.ToBytes(ref payLoadString);
            if (data == null || data.Length < 5)
            {
                result = null;
                return ErrorEnum.BadData;
            }
            // Header rule: byte 2 is the part count and must be nonzero, byte 3 is the zero-based
            // part number and must be below the count.
            if (data[2] == 0 || data[3] >= data[2])
            {
                result = null;
                return ErrorEnum.BadData;
            }
            var contentType = (LoRaContentTypeEnum)data[4];
            switch (contentType)
            {
#if LORA_PROCESSING
                case LoRaContentTypeEnum.Archive:
                {
                    // Archive, event and oscillogram content is rejected with TargetNotExist
                    // unless that data kind is enabled for polling on this device.
                    var pollDataProperties = Program.ServiceCore.GetEquipPollDataProperties(equip.Id);
                    if (pollDataProperties == null ||
                        !pollDataProperties.Data.HasFlag(PollDataTypeEnum.Archive))
                    {
                        result = null;
                        return ErrorEnum.TargetNotExist;
                    }
                    break;
                }
                case LoRaContentTypeEnum.Event:
                {
                    var pollDataProperties = Program.ServiceCore.GetEquipPollDataProperties(equip.Id);
                    if (pollDataProperties == null ||
                        !pollDataProperties.Data.HasFlag(PollDataTypeEnum.Event))
                    {
                        result = null;
                        return ErrorEnum.TargetNotExist;
                    }
                    break;
                }
                case LoRaContentTypeEnum.Oscill:
                {
                    var pollDataProperties = Program.ServiceCore.GetEquipPollDataProperties(equip.Id);
                    if (pollDataProperties == null ||
                        !pollDataProperties.Data.HasFlag(PollDataTypeEnum.StatisticalData))
                    {
                        result = null;
                        return ErrorEnum.TargetNotExist;
                    }
                    break;
                }
#endif
            }
            int? devAddress;
            // The device address sits in the payload only for a single-part message; its offset
            // depends on content type. Multi-part messages get address 0.
            if (data[2] == 1 && data[3] == 0)
                switch (contentType)
                {
                    case LoRaContentTypeEnum.Ident:
                        // Ident needs byte 5 to be at least 2 and the address at byte 7, so at
                        // least 8 bytes.
                        if (data.Length < 6 || data[5] < 2)
                        {
                            result = null;
                            return ErrorEnum.BadData;
                        }
                        if (data.Length < 8)
                        {
                            result = null;
                            return ErrorEnum.BadData;
                        }
                        devAddress = data[7];
                        break;
                    case LoRaContentTypeEnum.StatusWord:
                    case LoRaContentTypeEnum.EquipResponse:
                        if (data.Length < 7)
                        {
                            result = null;
                            return ErrorEnum.BadData;
                        }
                        devAddress = data[6];
                        break;
                    default:
                        if (data.Length < 6)
                        {
                            result = null;
                            return ErrorEnum.BadData;
                        }
                        devAddress = data[5];
                        break;
                }
            else
                devAddress = 0;

            result = new LoRaMessage
            {
                DevEUI = devEuiXml,
                DevAddress = devAddress,
                TimeUtc = dateTimeUtc,
                PackageId = (ushort)((data[0] << 8) + data[1]),
                PartCount = data[2],
                PartNumber = data[3],
                Equip = equip,
                Port = port,
                ContentType = (int)(LoRaContentTypeEnum)data[4],
                ContentPayload = data
            };
            return ErrorEnum.Ok;
        }

        private bool TryParseEquipSettings(Session session, LoRaEquip equip, EquipSettingsInfo equipSettings, byte[] data)
        {
            if (data == null || data.Length < 7)
                return false;
            // Content type byte 251 marks a settings reply; data[6] selects the settings map.
            if (data[4] != 251)
                return false;
            var loRaEquipSettingsMap =
                LoRaHelper.GetEquipSettingsMap(equip.Driver.EquipTypeInfo, data[6]);
            // A map with no parameter bindings gives nothing to decode, so the reply is treated as
            // unrecognised.
            if (loRaEquipSettingsMap == null || loRaEquipSettingsMap.Items.All(c => c.EquipSettingParam == null))
                return false;
            // Parameter definitions are loaded in one query for all bound items and looked up by
            // id inside the loop.
            var dictionary = session
                .GetObjectsByKeys<DbEquipTypeParam>(
                    loRaEquipSettingsMap.Items
                        .Where(c => c.EquipSettingParam != null)
                        .Select(c => c.EquipSettingParam.ParamId).ToArray(), true, true).ToArray()
                .Select(c => ParamDef.FromDb(c))
                .ToDictionary(c => c.Id, c => c);
            var index = 7;
            byte flags = 0;
            var equipTasks = new List<RequestDef>();
            for (var itemIndex = 0; itemIndex < loRaEquipSettingsMap.Items.Count; ++itemIndex)
            {
                // A flags byte precedes each group of eight items; bit (itemIndex % 8) marks
                // whether that item's value is present. Example: item 9 uses bit 1 of the second
                // flags byte.
                if (itemIndex % 8 == 0)
                {
                    if (data.Length < index + 1)
                        break;
                    flags = data[index];
                    ++index;
                }
                // The item's bytes are consumed before the flag is tested, so an unflagged item
                // still advances the index by its Size; a short payload stops parsing and keeps
                // what was already read.
                if (data.Length < index + loRaEquipSettingsMap.Items[itemIndex].Size) break;
                var arraySegment =
                    new ArraySegment<byte>(data, index, loRaEquipSettingsMap.Items[itemIndex].Size);
                index += loRaEquipSettingsMap.Items[itemIndex].Size;
                if ((flags & (1 << itemIndex % 8)) != (1 << itemIndex % 8) ||
                    loRaEquipSettingsMap.Items[itemIndex].EquipSettingParam == null ||
                    !dictionary.TryGetValue(loRaEquipSettingsMap.Items[itemIndex].EquipSettingParam.ParamId,
                        out var paramDef)) continue;
                var equipTask = new EquipTask(equip, paramDef) { IsParseOnly = true };
                var equipRequest = new EquipRequest(equipTask);
                // A reply frame is rebuilt so the device's own protocol can validate and decode
                // the value: address, function, size, data, then checksum. Five extra bytes cover
                // the three header bytes and the two-byte checksum slot; for Size 4 the frame is 9
                // bytes.
                equipRequest.ResponseData = new byte[5 + loRaEquipSettingsMap.Items[itemIndex].Size];
                equipRequest.ResponseData[0] = (byte)equip.EquipDef.BusAddress;
                equipRequest.ResponseData[1] = (byte)loRaEquipSettingsMap.Items[itemIndex].Function;
                equipRequest.ResponseData[2] = (byte)loRaEquipSettingsMap.Items[itemIndex].Size;
                Array.Copy(arraySegment.ToArray(), 0, equipRequest.ResponseData, 3,
                    loRaEquipSettingsMap.Items[itemIndex].Size);
                // The sum is computed over everything except the trailing checksum slot, then
                // written into that slot, so the CheckSum call below passes only when the rebuilt
                // frame is consistent.
                var sum = Protocols.ModBusRTU.GetSum(ref equipRequest.ResponseData, 0,
                    equipRequest.ResponseData.Length -
                    Protocols.ModBusRTU.StuffRequest.After);
                Array.Copy(sum, 0, equipRequest.ResponseData,
                    equipRequest.ResponseData.Length - sum.Length, sum.Length);
                // A setting is kept only if the protocol accepts the frame, the driver completes
                // the parse-only task, and it yields a value without error; otherwise the item is
                // skipped.
                if (!equip.Driver.Protocol.CheckSum(ref equipRequest.ResponseData) ||
                    !equip.Driver.ProcessResponse(equipRequest).IsComplete ||
                    equipTask.Error != ErrorEnum.Ok || equipTask.Value == null)
                    continue;
                var requestDef = new RequestDef();
                requestDef.RequestType = RequestTypeEnum.Read;
                requestDef.EquipId = equip.EquipDef.Id;
                requestDef.ParamId = paramDef.Id;
                requestDef.Result = ErrorEnum.Ok;
                requestDef.Value = equipTask.Value;
                equipTasks.Add(requestDef);
            }

            // An empty result still returns true: the message was a settings reply, it just
            // carried no usable values.
            if (equipTasks.Count <= 0) return true;
            var equipSettingProcessInfo = new EquipSettingProcessInfo(
                EquipSettingProcessReasonEnum.Read, equip.EquipDef.Id, equipSettings);
            equip.Driver.EquipTypeInfo.ProcessEquipSettingResponses(equipSettingProcessInfo,
                equipTasks);
            return true;
        }

        private static LoRaArchiveTypeEnum GetLoraArchiveType(ArchiveTypeEnum archiveType)
        {
            switch (archiveType)
            {
                case ArchiveTypeEnum.Hour:
                    return LoRaArchiveTypeEnum.Hour;
                case ArchiveTypeEnum.Day:
                    return LoRaArchiveTypeEnum.Day;
                case ArchiveTypeEnum.Month:
                    return LoRaArchiveTypeEnum.Month;
                // Archive types with no LoRa counterpart map to Unknown.
                default:
                    return LoRaArchiveTypeEnum.Unknown;
            }
        }
    }
}
