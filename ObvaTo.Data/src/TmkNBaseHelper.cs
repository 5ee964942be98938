/*
 * Turns a channel's measurement format and device settings into an algorithm code. For the heat
 * and power formats, the derived class names the heat flows of the measuring scheme, and the
 * smallest of their UnitCode settings picks the code. For the volume and rate formats, the
 * channel's own UnitCode setting picks it.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public abstract class TmkNBaseHelper
    {
        public const int FORMAT_FULLCOUNTQ = 301;
        public const int FORMAT_FULLCOUNTGV = 302;
        public const int FORMAT_TIMEWITHOUTACCIDENTS = 303;
        public const int FORMAT_CURRENTRATE = 304;
        public const int FORMAT_CURRENTPOWER = 305;

        public const int FORMAT_PARTBYTE = 400;
        public const int FORMAT_TEMPERATURE = 401;
        public const int FORMAT_PRESSUREDISCHARGE = 402;
        public const int FORMAT_MAXPRESSUREENUM = 403;
        public const int FORMAT_MAXTGPOR = 406;
        public const int FORMAT_MAXTGMIN = 407;

        public const int FUNCTIONNUMBER_HOURLYARCHIVE = 0x53;
        public const int FUNCTIONNUMBER_DAILYARCHIVE = 0x52;

        /// <summary>
        /// Worked case: format 301 on a TmkN2Helper with MeasuringScheme "6" and channel 1 gives
        /// flows 1 and 2; if UnitCode1 is "2" and UnitCode2 is "1", the minimum "1" returns 7.
        /// Unknown unit codes give 0, and unhandled formats give -1.
        /// </summary>
        public virtual int GetAlgorithmCodeByFlowSensorsGroups(EquipSettingsInfo settings, int format, int channelNumber)
        {
            if (format == FORMAT_FULLCOUNTQ)
            {
                switch (GetFlowSensorGroupByScheme(settings, channelNumber))
                {
                    case "0": return 8;
                    case "1": return 7;
                    case "2": return 6;
                    default: return 0;
                }
            }
            else if (format == FORMAT_CURRENTPOWER)
            {
                switch (GetFlowSensorGroupByScheme(settings, channelNumber))
                {
                    case "0": return 6;
                    case "1": return 5;
                    case "2": return 4;
                    default: return 0;
                }
            }
            else if (format == FORMAT_FULLCOUNTGV)
            {
                // The volume and rate formats read the UnitCode entry for the channel number
                // itself, without consulting FillHeatFlows.
                switch (settings["UnitCode" + channelNumber.ToString()])
                {
                    case "0": return 6;
                    case "1": return 5;
                    case "2": return 4;
                    default: return 0;
                }
            }
            else if (format == FORMAT_CURRENTRATE)
            {
                switch (settings["UnitCode" + channelNumber.ToString()])
                {
                    case "0": return 4;
                    case "1": return 3;
                    case "2": return 2;
                    default: return 0;
                }
            }
            return -1;
        }

        protected abstract List<int> FillHeatFlows(string scheme, int channelNumber);
        /// <summary>
        /// Unit codes are compared as strings, so the minimum is lexical; with no flows, the empty
        /// string falls to each switch's default of 0.
        /// </summary>
        private string GetFlowSensorGroupByScheme(EquipSettingsInfo settings, int channelNumber)
        {
            var ret = FillHeatFlows(settings["MeasuringScheme"], channelNumber);
            if (ret.Count > 0)
                return ret.Select(h => settings["UnitCode" + h.ToString()]).Min();
            return string.Empty;
        }
    }
}
