/*
 * Water-meter specialisation of PulsarBaseDriver. It decodes a switch state and an activation
 * count packed into one byte, and turns stored archive answers into strings. ParseArchive emits
 * one string per channel field, using null where PulsarTagInfo has stored nothing or only its
 * all-0xFF placeholder.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.Drivers
{
    public class PulsarWaterMeterDriver : PulsarBaseDriver
    {
        #region Consts

        public const int FORMAT_PULSARVOLUME = 301;

        public const int FORMAT_SWITCH_STATE = 316; 

        public const int FORMAT_SWITCH_ACTIVATIONS = 317;

        #endregion Consts

        
        #region CtorAndDtor
        
        public PulsarWaterMeterDriver(EquipTypeInfo equipTypeInfo)
            :base(equipTypeInfo)
        { }

        #endregion CtorAndDtor

 
        #region Methods

        protected override object ParseSpecificParamInternal(ProcessResponseData data, byte[] buffer, TypeCode dataTypeCode)
        {
            switch (data.EquipTask.ReqParam.Format)
            {
                // The switch state is bit 0 of the first byte; for example, 0b00000111 gives state
                // 1.
                case FORMAT_SWITCH_STATE:
                   return buffer[0] & 0b00000001;

                // The activation count is bits 1–7 of the first byte, so the same 0b00000111 gives
                // 3, and the largest count is 127.
                case FORMAT_SWITCH_ACTIVATIONS:
                    return (buffer[0] & 0b11111110) >> 1;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Takes the field list from the equipment table rather than the tag's ArchiveFields. It
        /// skips the first field and emits exactly one string for each remaining complete field.
        /// </summary>
        protected override IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            var result = new List<string>();
            IEnumerable<TableFieldInfo> tableFieldInfos = new List<TableFieldInfo>();

            List<TableFieldInfo> fullFieldList = new List<TableFieldInfo>();

            fullFieldList = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null).ToList();

            object dataValue = null;

            PulsarTagInfo tagInfo = (PulsarTagInfo)data.EquipTask.Tag;
            var archTimeStamp = data.EquipTask.TimeStampRow;

            foreach (var info in fullFieldList.Skip(1))
            {

                if (info.DataTypeRealDevice != null && info.StoreNatural != null)
                {
                    if (tagInfo.ArchiveResponsesDictionary.TryGetValue(info, out var archData))
                    {
                        // A value made only of 0xFF bytes is the placeholder and becomes null; an
                        // empty array also leads to null, because Any finds nothing.
                        if (archData.Item2.Any(b => b != 0xff))
                        {
                            var bytes = new byte[archData.Item2.Length];
                            Array.Copy(archData.Item2, bytes, archData.Item2.Length);

                            var typeCode = Type.GetTypeCode(info.DataTypeRealDevice.Type);
                            if (typeCode != TypeCode.Empty) dataValue = bytes.GetRawDataValue(0, typeCode);
                        }
                        else dataValue = null;
                    }
                    else dataValue = null;
                        // This runs for every complete field, whether or not a value was found.
                        result.Add(ConvertDataValueToStrValue(dataValue, true));
                }
            } 
            return result;
        }
        #endregion Methods
    }
}
