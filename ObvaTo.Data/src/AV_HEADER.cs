/*
 * Fills the header of an exported protocol and serializes it. Prepare takes the period from the
 * report parameters and picks the template name, system and mode from the scheme's system-type
 * flags. It throws when no supported flag matches. It then reads device fields from the first
 * settings row and builds two or three CHANNEL entries from impulse-sensor rows. ToXml writes each
 * non-null field, dates other than MinValue and the channels. AV_HASH later hashes the DATAFROM,
 * DATATO, TYPE and SERIAL elements of that output.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Объект, содержащий шапку XML-файла для загрузки в ПАУ ВЭЙБ
    /// </summary>
    internal class AV_HEADER
    {
        /// <summary>
        /// Has no initializer, so it stays null, and is left out of the XML, until Prepare assigns
        /// it.
        /// </summary>
        public string TEMPLATENAME;                         // имя шаблона в ПК УРСВ (ЦО/ГВС/ТЭ)

        public string SYSTEM = string.Empty;                // наим. тепловой системы
        public string CONSUMER = string.Empty;              // наим. объекта
        public string ABONENT = string.Empty;               // наим. абонента
        public string ABONENT_ID = string.Empty;            // код абонента
        public string ADDRESS = string.Empty;               // адрес объекта
        public string ADDRESS_ID = string.Empty;            // код адреса
        public string PHONE = string.Empty;                 // телефон абонента
        public string RESPONSIBLE = string.Empty;           // лицо, ответственное за ПУ

        public string PROTOCOLMONTH;                        // дата протокола
        public string PROTOCOLTYPE;                         // тип протокола
        public string PRIBOR_ID = string.Empty;             // код УУ

        public string TYPE = string.Empty;                  // тип прибора
        public string MODEL = string.Empty;                 // модель прибора
        public string SERIAL = string.Empty;                // серийный номер прибора
        public string SWVER = string.Empty;                 // версия ПО прибора
        public string QFORMULA = string.Empty;              // формула опроса
        public string VNAME = string.Empty;                 // псевдоним ПП в ПК УРСВ
        /// <summary>
        /// Zero counts as unset: ToXml omits VIRTUAL when it is 0.
        /// </summary>
        public int VIRTUAL;                                 // Id ИП
        public DateTime DATAFROM;                           // начальная дата
        public DateTime DATATO;                             // конечная дата

        public CHANNEL[] CHANNELS;                          // каналы
        /// <summary>
        /// Stays UNKNOWN unless one of the system flags checked in Prepare matches, in which case
        /// Prepare throws.
        /// </summary>
        public ReportMode MODE = ReportMode.UNKNOWN;                              // режим (ЦО / ГВС / ТЭ)

        public void Prepare(VspDataSessionBase session, ReportParameters repParameters, ReportDataSetEquip reportData)
        {
            DATAFROM = repParameters.PeriodTimeStart;
            DATATO = repParameters.PeriodTimeEnd;
            PROTOCOLTYPE = "Месячная";
            // The "y" format gives the month and year in the current culture's year-month pattern.
            PROTOCOLMONTH = DATAFROM.ToString("y");

            // Without ReportTableInfo no flag is checked, MODE stays UNKNOWN and the check below
            // throws.
            if (repParameters.ReportTableInfo != null)
            {
                // Reading Value throws InvalidOperationException if SystemType has no value.
                SchemeSystemTypeEnum sysType = repParameters.ReportTableInfo.ReportItem.SystemType!.Value;
                // The checks run in order, so a value carrying SO and GVS flags maps to ЦО, or to
                // ТЭ when Refill is also set.
                if (sysType.HasFlag(SchemeSystemTypeEnum.SO))
                {
                    if (sysType.HasFlag(SchemeSystemTypeEnum.Refill))
                    {
                        TEMPLATENAME = SYSTEM = "ТЭ";
                        MODE = ReportMode.TE;
                    }
                    else
                    {
                        TEMPLATENAME = SYSTEM = "ЦО";
                        MODE = ReportMode.SO;
                    }
                }
                else if (sysType.HasFlag(SchemeSystemTypeEnum.SV))
                {
                    // Ventilation reuses SO mode, so it gets two channels mapped to SO_in and
                    // SO_out.
                    TEMPLATENAME = SYSTEM = "ВЕНТ";
                    MODE = ReportMode.SO;
                }
                else if (sysType.HasFlag(SchemeSystemTypeEnum.GVS))
                {
                    TEMPLATENAME = SYSTEM = "ГВС";
                    MODE = ReportMode.GVS;
                }
            }

            if (MODE == ReportMode.UNKNOWN)
            {
                throw new UserException("Неподдерживаемая схема подключения");
            }

            // Only the first settings row is read, and Rows[0] throws when the table is empty.
            // TYPE and MODEL receive the same value; the null-coalescing keeps null out of both.
            TYPE = MODEL = reportData.Settings.Rows[0].Field<string>("Equip_EquipType") ?? string.Empty;
            SERIAL = reportData.Settings.Rows[0].Field<string>("Equip_SerialNumber") ?? string.Empty;
            // The equipment address wins unless it is null or whitespace, in which case the scheme
            // address, or an empty string, is used. CONSUMER below follows the same rule.
            ADDRESS = StringHelper.IsNullOrWhiteSpace(reportData.Settings.Rows[0].Field<string>("Equip_Address")) ? (reportData.Settings.Rows[0].Field<string>("Scheme_Address") ?? string.Empty)
                                                                                                                  : reportData.Settings.Rows[0].Field<string>("Equip_Address");
            CONSUMER = StringHelper.IsNullOrWhiteSpace(reportData.Settings.Rows[0].Field<string>("Equip_Consumer")) ? (reportData.Settings.Rows[0].Field<string>("Scheme_Consumer") ?? string.Empty)
                                                                                                                    : reportData.Settings.Rows[0].Field<string>("Equip_Consumer");
            SWVER = reportData.Settings.Rows[0].Field<string>("Equip_SoftwareVersion") ?? string.Empty;
            // The cast throws InvalidCastException if the report object is not a DbMeasureScheme.
            var scheme = (DbMeasureScheme)repParameters.ReportObject.Object;
            if (scheme.EquipSystemNumber.HasValue)
            {
                VIRTUAL = scheme.EquipSystemNumber.Value;
            }
            // Checking the column first keeps Field from throwing when it is absent. QFORMULA then
            // stays null and ToXml omits it.
            if (reportData.Settings.Columns.Contains("Scheme_ContractFormula"))
            {
                QFORMULA = reportData.Settings.Rows[0].Field<string>("Scheme_ContractFormula");
            }

            // Settings-level limits serve as GMIN and GMAX for channels 1 and 2 when no matching
            // sensor row exists.
            string defaultMin = reportData.Settings.Rows[0].Field<string>("Equip_Gmin") ?? string.Empty;
            string defaultMax = reportData.Settings.Rows[0].Field<string>("Equip_Gmax") ?? string.Empty;

            // SO mode gives two channels; GVS and TE give three. For example, a ВЕНТ scheme maps
            // to SO and so gets two.
            int channelsCount = MODE == ReportMode.SO ? 2 : 3;
            // Maps mode and channel position to the sensor channel type looked up. Position 3 is
            // Refill in both three-channel modes.
            Dictionary<ReportMode, Dictionary<int, SchemeChannelTypeEnum>> channelMap = new()
            {
                { ReportMode.SO, new Dictionary<int, SchemeChannelTypeEnum>(){ { 1, SchemeChannelTypeEnum.SO_in }, { 2, SchemeChannelTypeEnum.SO_out } } },
                { ReportMode.GVS, new Dictionary<int, SchemeChannelTypeEnum>(){ { 1, SchemeChannelTypeEnum.GVS_in }, { 2, SchemeChannelTypeEnum.GVS_out }, { 3, SchemeChannelTypeEnum.Refill } } },
                { ReportMode.TE, new Dictionary<int, SchemeChannelTypeEnum>(){ { 1, SchemeChannelTypeEnum.SO_in }, { 2, SchemeChannelTypeEnum.SO_out }, { 3, SchemeChannelTypeEnum.Refill } } },
            };
            CHANNELS = new CHANNEL[channelsCount];
            CHANNELS[0] = new CHANNEL();
            CHANNELS[0].CHANNUMBER = 1;
            // Every lookup passes 1 as the channel number, so the three channels are told apart
            // only by channel type.
            DataRow row = LookupSensor(reportData.SensorList, channelMap[MODE][1], 1);
            FillChannelData(CHANNELS[0], row, defaultMin, defaultMax);

            CHANNELS[1] = new CHANNEL();
            CHANNELS[1].CHANNUMBER = 2;
            row = LookupSensor(reportData.SensorList, channelMap[MODE][2], 1);
            FillChannelData(CHANNELS[1], row, defaultMin, defaultMax);

            if (channelsCount == 3)
            {
                CHANNELS[2] = new CHANNEL();
                CHANNELS[2].CHANNUMBER = 3;
                row = LookupSensor(reportData.SensorList, channelMap[MODE][3], 1);
                // The third channel uses FillChannel3Data, which always sets IMPW to a string.
                // CHANNEL.ToXml then writes IMPW instead of GMIN and GMAX.
                FillChannel3Data(CHANNELS[2], row);
            }
        }

        /// <summary>
        /// Any exception, such as a missing column, DBNull read as double, or a null string
        /// reaching ToString, yields an empty string. Doubles are formatted with the current
        /// culture.
        /// </summary>
        private string GetField<T>(string name, DataRow row)
        {
            try
            {
                T val = row.Field<T>(name);
                return val.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Заполнение каналов расхода и температуры из данных опроса
        /// </summary>
        private void FillChannelData(CHANNEL ch, DataRow row, string defaultMin, string defaultMax)
        {
            // Defaults are set before the null check, so a channel without a sensor row keeps the
            // settings limits and an empty DU.
            ch.DU = string.Empty;
            ch.GMIN = defaultMin;
            ch.GMAX = defaultMax;

            if (row == null) { return; }

            // Once a row exists, its values replace the defaults. A failed read gives an empty
            // string, not the settings value.
            ch.DU = GetField<double>("DN", row);
            ch.GMIN = GetField<double>("Min", row);
            ch.GMAX = GetField<double>("Max", row);
        }
        /// <summary>
        /// Заполнение канала счета импульсов
        /// </summary>
        private void FillChannel3Data(CHANNEL ch, DataRow row)
        {
            ch.DU = string.Empty;
            ch.IMPW = string.Empty;

            if (row == null) { return; }

            ch.DU = GetField<double>("DN", row);
            ch.IMPW = GetField<string>("ImpulseWeight", row);
        }

        /// <summary>
        /// Returns the first impulse-sensor row with the given channel number and channel type, or
        /// null when none matches. Field&lt;int&gt; throws if a row has DBNull in one of these
        /// columns.
        /// </summary>
        private DataRow LookupSensor(DataTable sensorList, SchemeChannelTypeEnum channelType, int channelNumber)
        {
            return sensorList.AsEnumerable()
                .Where(r => r.Field<int>("SensorTypeId") == (int)SensorTypeEnum.Imp
                     && r.Field<int>("ChannelNumber") == channelNumber
                     && (int)channelType == r.Field<int>("ChannelTypeId"))
                .FirstOrDefault();
        }

        /// <summary>
        /// Преобразование в XML-объект для дальнейшего сохранения в файл
        /// </summary>
        public XElement ToXml()
        {
            // Elements are added in the fixed order below. Null fields are skipped, while empty
            // strings still produce empty elements.
            XElement el = null;
            el = new XElement("AV_HEADER");
            if (TEMPLATENAME != null)
            {
                el.Add(new XElement("TEMPLATENAME", TEMPLATENAME));
            }
            if (PROTOCOLMONTH != null)
            {
                el.Add(new XElement("PROTOCOLMONTH", PROTOCOLMONTH));
            }
            if (PROTOCOLTYPE != null)
            {
                el.Add(new XElement("PROTOCOLTYPE", PROTOCOLTYPE));
            }
            if (SYSTEM != null)
            {
                el.Add(new XElement("SYSTEM", SYSTEM));
            }
            if (CONSUMER != null)
            {
                el.Add(new XElement("CONSUMER", CONSUMER));
            }
            if (ABONENT != null)
            {
                el.Add(new XElement("ABONENT", ABONENT));
            }
            if (ABONENT_ID != null)
            {
                el.Add(new XElement("ABONENT_ID", ABONENT_ID));
            }
            if (ADDRESS != null)
            {
                el.Add(new XElement("ADDRESS", ADDRESS));
            }
            if (ADDRESS_ID != null)
            {
                el.Add(new XElement("ADDRESS_ID", ADDRESS_ID));
            }
            if (PHONE != null)
            {
                el.Add(new XElement("PHONE", PHONE));
            }
            if (TYPE != null)
            {
                el.Add(new XElement("TYPE", TYPE));
            }
            if (MODEL != null)
            {
                el.Add(new XElement("MODEL", MODEL));
            }
            if (SERIAL != null)
            {
                el.Add(new XElement("SERIAL", SERIAL));
            }
            if (SWVER != null)
            {
                el.Add(new XElement("SWVER", SWVER));
            }
            if (QFORMULA != null)
            {
                el.Add(new XElement("QFORMULA", QFORMULA));
            }
            if (VNAME != null)
            {
                el.Add(new XElement("VNAME", VNAME));
            }
            if (PRIBOR_ID != null)
            {
                el.Add(new XElement("PRIBOR_ID", PRIBOR_ID));
            }
            if (VIRTUAL != 0)
            {
                el.Add(new XElement("VIRTUAL", VIRTUAL.ToString()));
            }
            // MinValue means unset. AV_HASH reads DATAFROM and DATATO; an omitted one adds
            // nothing to the hashed text.
            if (DATAFROM != DateTime.MinValue)
            {
                // Dates are written as dd.MM.yyyy. AV_HASH hashes these elements, so changing the
                // format changes the hash.
                el.Add(new XElement("DATAFROM", DATAFROM.ToString("dd.MM.yyyy")));
            }
            if (DATATO != DateTime.MinValue)
            {
                el.Add(new XElement("DATATO", DATATO.ToString("dd.MM.yyyy")));
            }
            // Channel elements keep array order. A null or empty array leaves out the CHANNELS
            // element.
            if (CHANNELS != null && CHANNELS.Length > 0)
            {
                XElement chans = new XElement("CHANNELS");
                foreach (CHANNEL ch in CHANNELS)
                {
                    XElement cel = ch.ToXml();
                    chans.Add(cel);
                }
                el.Add(chans);
            }

            return el;
        }
    }
}
