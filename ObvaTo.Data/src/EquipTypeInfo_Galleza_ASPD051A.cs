/*
 * Describes one Modbus device type to the rest of the program: its settings, measured parameters
 * and event groups. The constructor registers the version and serial-number settings, a time
 * parameter, and two status-word parameters with their event groups. Later, replies to settings
 * requests are parsed into the device settings. The version read that way is checked against the
 * single supported version group. Event names are filled in per group when the framework asks for
 * them through OnGetEquipEvents.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// A class representing information about the Galleza (Modbus) EquipType "Galleza_ASPD051A".
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_ASPD051A : EquipTypeInfoGallezaModbus
    {
        #region Constructor

        /// <summary>
        /// The order of the definitions matters: each status-word parameter must be defined before
        /// the event group that looks it up by name in MeasureParams.
        /// </summary>
        internal EquipTypeInfo_Galleza_ASPD051A(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.GallezaModbus)
        {
            this.Capability = EquipTypeCapabilityEnum.Params;
            this.AllowProtocolMerge = true;
            this.DataBufferSize = 250;

            // settings

            DefineSettings(new EquipSettingParam(148603, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).
                values.Add("GALLEZA 97.01.00.xx", "97.01.00.00");
            // The serial number has no value list. OnProcessEquipSettingResponses stores it in
            // TempData, not in the main settings.
            DefineSettings(new EquipSettingParam(148309, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            SchemeSystemType = SchemeSystemTypeEnum.None;

            // params

            // measure params
            this.DefineMeasureParam(new MeasureParam(@"Time", 148304, CommonParamEnum.DateTime));

            // system params
            MeasureSystem systemParam = new MeasureSystem(1, "ИС");
            // The system must be registered before the two parameters that take systemParam as
            // their owner.
            this.DefineMeasureSystem(systemParam);
            // This parameter has a non-zero parameter id and a binary status-word format. The
            // "Стат" parameter below uses id 0 and no format argument.
            this.DefineMeasureParam(new MeasureParam(systemParam, "НС", 148606, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineMeasureParam(new MeasureParam(systemParam, "Стат", 0, CommonParamEnum.StatusWord));

            // equip events
            this.DefineEquipEventGroup(this.MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumberPlusOne));
            // The group names "НС" and "Стат" are what OnGetEquipEvents matches by prefix, so
            // renaming a group here also requires changing the checks there.
            this.DefineEquipEventGroup(this.MeasureParams["Стат"], new EquipEventGroup("Стат", BitNumberStyleEnum.BitNumber));
        }

        #endregion

        #region Overriden methods

        protected override int OnGetVersionGroup(string version)
        {
            List<int> versionParts = EquipTypeInfo.GetVersionParts(version, 2, 4);
            List<int> vp = versionParts;
            if (versionParts !=null && vp[0] == 97 && vp[1] == 1 && vp[2] == 0)
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// The result is built as a flag set starting from Ok. Only the version is checked, so the
        /// result is either Ok or Ok combined with NoVersion. checkReason does not affect the
        /// outcome.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // hard-requirements

            // version
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result = result | EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }

        /// <summary>
        /// Each reply is parsed, and only its first value is used. Replies whose ParamId matches
        /// neither setting id are skipped without error. The version goes into the settings
        /// indexer, where OnCheckEquipSettings later reads it through equipSettings.Version.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef response in responses)
            {
                var responseData = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    // version
                    case 148603:
                        esProcessInfo.EquipSettingsInfo[@"Version"] = responseData.Values[0];
                        break;

                    // serialnumber
                    case 148309:
                        esProcessInfo.EquipSettingsInfo.TempData[@"SerialNumber"] = responseData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Events are chosen by the prefix of the group name, so any group whose name starts with
        /// "НС" or "Стат" gets these definitions. Groups that match neither prefix get no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // The "НС" group defines 32 events, indices 0 through 31, one for each meter. The
                // index in each message text is one higher than the event index.
                args.DefineEquipEvent(0, "Отсутствие связи за предыдущие сутки с измерителем 1");
                args.DefineEquipEvent(1, "Отсутствие связи за предыдущие сутки с измерителем 2");
                args.DefineEquipEvent(2, "Отсутствие связи за предыдущие сутки с измерителем 3");
                args.DefineEquipEvent(3, "Отсутствие связи за предыдущие сутки с измерителем 4");
                args.DefineEquipEvent(4, "Отсутствие связи за предыдущие сутки с измерителем 5");
                args.DefineEquipEvent(5, "Отсутствие связи за предыдущие сутки с измерителем 6");
                args.DefineEquipEvent(6, "Отсутствие связи за предыдущие сутки с измерителем 7");
                args.DefineEquipEvent(7, "Отсутствие связи за предыдущие сутки с измерителем 8");
                args.DefineEquipEvent(8, "Отсутствие связи за предыдущие сутки с измерителем 9");
                args.DefineEquipEvent(9, "Отсутствие связи за предыдущие сутки с измерителем 10");
                args.DefineEquipEvent(10, "Отсутствие связи за предыдущие сутки с измерителем 11");
                args.DefineEquipEvent(11, "Отсутствие связи за предыдущие сутки с измерителем 12");
                args.DefineEquipEvent(12, "Отсутствие связи за предыдущие сутки с измерителем 13");
                args.DefineEquipEvent(13, "Отсутствие связи за предыдущие сутки с измерителем 14");
                args.DefineEquipEvent(14, "Отсутствие связи за предыдущие сутки с измерителем 15");
                args.DefineEquipEvent(15, "Отсутствие связи за предыдущие сутки с измерителем 16");
                args.DefineEquipEvent(16, "Отсутствие связи за предыдущие сутки с измерителем 17");
                args.DefineEquipEvent(17, "Отсутствие связи за предыдущие сутки с измерителем 18");
                args.DefineEquipEvent(18, "Отсутствие связи за предыдущие сутки с измерителем 19");
                args.DefineEquipEvent(19, "Отсутствие связи за предыдущие сутки с измерителем 20");
                args.DefineEquipEvent(20, "Отсутствие связи за предыдущие сутки с измерителем 21");
                args.DefineEquipEvent(21, "Отсутствие связи за предыдущие сутки с измерителем 22");
                args.DefineEquipEvent(22, "Отсутствие связи за предыдущие сутки с измерителем 23");
                args.DefineEquipEvent(23, "Отсутствие связи за предыдущие сутки с измерителем 24");
                args.DefineEquipEvent(24, "Отсутствие связи за предыдущие сутки с измерителем 25");
                args.DefineEquipEvent(25, "Отсутствие связи за предыдущие сутки с измерителем 26");
                args.DefineEquipEvent(26, "Отсутствие связи за предыдущие сутки с измерителем 27");
                args.DefineEquipEvent(27, "Отсутствие связи за предыдущие сутки с измерителем 28");
                args.DefineEquipEvent(28, "Отсутствие связи за предыдущие сутки с измерителем 29");
                args.DefineEquipEvent(29, "Отсутствие связи за предыдущие сутки с измерителем 30");
                args.DefineEquipEvent(30, "Отсутствие связи за предыдущие сутки с измерителем 31");
                args.DefineEquipEvent(31, "Отсутствие связи за предыдущие сутки с измерителем 32");
            }
            else if (args.EquipEventGroup.Name.StartsWith("Стат"))
            {
                // The "Стат" group defines a single event at index 0.
                args.DefineEquipEvent(0, "Сбой / отсутствие WMBus-модуля");
            }
        }

        #endregion
    }
}
