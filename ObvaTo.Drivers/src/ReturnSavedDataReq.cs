using System;
using ObvaTo.Data;
using Newtonsoft.Json;
using DevExpress.Xpo;

namespace ObvaTo.Drivers
{
    public class ReturnSavedDataReq
    {
        public string cmd;
        public string devEui;
        public Select select;

        public ReturnSavedDataReq(string devEui) {
            this.cmd = LoRaVegaServerCommand_Enum.get_data_req.ToString();
            this.devEui = devEui;
            this.select = null;
        }
        public ReturnSavedDataReq(string devEui, DateTime from, DateTime to) {
            this.cmd = LoRaVegaServerCommand_Enum.get_data_req.ToString();
            this.devEui = devEui;
            this.select = new Select(from, to);
        }
        public ReturnSavedDataReq(string devEui, int begin) {
            this.cmd = LoRaVegaServerCommand_Enum.get_data_req.ToString();
            this.devEui = devEui;
            this.select = new Select(begin);
        }
        /// <summary>
        /// Builds the time window from the task range, converted to UTC, and extends the end by one
        /// table span less a second so that the last period is covered whole.
        /// </summary>
        public ReturnSavedDataReq(EquipRequest request) 
        {
            const int nDaySeconds = 86400;

            this.cmd = LoRaVegaServerCommand_Enum.get_data_req.ToString();
            this.devEui = request.Equip.EquipDef.NetworkId;

            if (request.Task.Range != null && request.Task.Range.KeyType == TableKeyTypeEnum.Time)
            {
                DateTime from = request.Task.Range.Start.GetTime().ToUniversalTime();
                DateTime to = request.Task.Range.End.GetTime().ToUniversalTime();
                // For a single-point range the window is [from, from+span-1s]; for example, hourly
                // data gives from..from+3599s.
                if (from == to)
                {
                    select = new Select(from, from.AddSeconds(request.Task.TableInfo.Span.GetTotalSeconds() - 1));
                }
                else
                {
                    select = new Select(from, to.AddSeconds(request.Task.TableInfo.Span.GetTotalSeconds() - 1));
                }

            }
            else
            {
                // Without a time range the window is yesterday 00:00 UTC through tomorrow 00:00
                // UTC, two days in all.
                DateTime today = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 0, 0, 0);
                select = new Select(today.AddSeconds(-1 * nDaySeconds), today.AddSeconds(nDaySeconds));
            }
        }
        public string toJson()
        {
           return JsonConvert.SerializeObject(this);
        }
    }

    public class Select
    {
        public long? date_from; //!< minimal desired Unix timestamp of a transmission
        public long? date_to;   //!< maximal desired Unix timestamp of a transmission
        public int? begin_index;//!< set this field to retrieve histroy for a specific end-device; Set begin_index = 0 to retrieve the oldest record available in the database for requested device; Set begin_index to “Количество записей между требуемыми датами” - 1 to retieve newest record
        public int? limit;      //!< maximal number of obtained transmissions
        public string direction;  //!< reverses obtaining sequence of the selected transmissions; reversed sequence depends on nessesary {from,to,_index} fields;
        public bool withMacCommands;//!< if true all downlink packets from server will driven only in reception window after successful transmission

        /// <summary>
        /// Timestamps are sent in milliseconds; unset nullable fields still serialize as null.
        /// </summary>
        public Select(DateTime from, DateTime to) { 
            date_from = from.DateTimeToUnixTimeStamp_milisecond();
            date_to = to.DateTimeToUnixTimeStamp_milisecond();
        }
        public Select(DateTime from, int limit) { 
            date_from = from.DateTimeToUnixTimeStamp_milisecond();
            this.limit = limit; 
        }
        public Select(int begin) { this.begin_index = begin; }
        public Select(int begin, int limit) {
            this.begin_index = begin;
            this.limit = limit;
        }
        public string toJson()
        {
           return JsonConvert.SerializeObject(this);
        }
    }
}
