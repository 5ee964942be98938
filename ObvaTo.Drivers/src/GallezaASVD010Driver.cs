/*
 * Overrides journal parsing for this device. The response, with its first byte dropped, is decoded
 * as Windows-1251 and split into a leading timestamp and the first line that contains "->". These
 * two pieces fill a table row whose stored fields must number exactly two. The row index is put
 * first for index-keyed rows whose first stored field is not named "Index".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class GallezaASVD010Driver : GallezaModBusRTUDriver
    {
        
        public GallezaASVD010Driver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol) { }

        protected override IEnumerable<string> ParseJournalString(ProcessResponseData data)
        {
            List <string> tempStrings = new List<string>();

            string[] parsedStrings = new string[2];
            
            // Fewer than 17 bytes left after the first byte is dropped counts as no record.
            byte[] clearedBytes = GetClearedData(data).Skip(1).ToArray();
            if (clearedBytes.Length < 17)
            {
                data.Error = ErrorEnum.eReqDataNotFound;
                return tempStrings;
            }

            string decodedString = Encoding.GetEncoding("Windows-1251").GetString(clearedBytes);

            Regex pattern = new Regex(@"^\d{1,2}.\d{1,2}.\d{1,4} \d{1,2}:\d{1,2}:\d{1,2}", RegexOptions.Compiled);
            parsedStrings[0] = pattern.Match(decodedString).Value;
            if (parsedStrings[0] == "")
            {
                data.Error = ErrorEnum.eReqDataNotFound;
                return tempStrings;
            }
            
            // The exact format needs two digits per part, so "05.03.24 14:07:09" parses, while a
            // regex match such as "5.3.24 14:07:09" fails here and gives eReqDataNotFound.
            if (!DateTime.TryParseExact(parsedStrings[0], "dd.MM.yy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime dateTime))
            {
                data.Error = ErrorEnum.eReqDataNotFound;
                return tempStrings;
            }

            pattern = new Regex(@".*->.*", RegexOptions.Compiled);
            // Only the text after the timestamp is searched. Because . does not match a newline,
            // the result is the first line that holds "->". When there is no such line, a no-data
            // row carrying the parsed time is returned.
            decodedString = pattern.Match(decodedString.Substring(parsedStrings[0].Length)).Value.Trim();
            
            if (decodedString == "")
            {
                return GetStringsNoData(dateTime);
            }

            parsedStrings[1] = decodedString.Trim();

            object value = null;

            List<TableFieldInfo> fieldsNeedToStore = this.EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(field => field.DataTypeRealDevice != null && field.StoreNatural != null).ToList();

            if (fieldsNeedToStore.Count != 2) //Time, Symbol
            {
                return GetStringsNoData(data.EquipTask);
            }

            if (data.EquipTask.RowKey.Type == TableKeyTypeEnum.Index)
            {
                if (fieldsNeedToStore.Count == 0 || (fieldsNeedToStore.Count > 0 && fieldsNeedToStore[0].Name != "Index")) 
                {
                    tempStrings.Add(data.EquipTask.RowKey.GetIndex().ToString());
                }
            }

            // Field position i takes parsedStrings[i], so a string field in second position
            // receives the "->" text. A field of any other type keeps whatever value the previous
            // iteration left, which is null on the first.
            for (int i = 0; i < fieldsNeedToStore.Count; i++)
            {
                if (fieldsNeedToStore[i].StoreNatural.DataType.Type == typeof(DateTime) || fieldsNeedToStore[i].StoreNatural.DataType.Type == typeof(DateTime?))
                {
                    value = dateTime;
                }
                else if (fieldsNeedToStore[i].StoreNatural.DataType.Type == typeof(string))
                {
                    value = parsedStrings[i];
                }

                tempStrings.Add(ConvertDataValueToStrValue(value, true));
            }

            return tempStrings;
        }
    }
}
