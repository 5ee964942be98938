/*
 * Describes the KM9 device type to the framework. It sets the capability flags, default bus
 * address 1, the connection groups the device may use and the supported scheme systems. It defines
 * one Version list setting and one status-word parameter "Диаг", which is bound to a bit-numbered
 * event group. When the framework asks for that group's events, OnGetEquipEvents names bits 0 to
 * 3. A bus address given as text is parsed and then checked by the integer overload.
 */
namespace ObvaTo.Data
{
    using System;
    using ObvaTo.Data;

    /// <summary>
    /// Прибор: KM9
    /// </summary>
    public sealed class EquipTypeInfo_KM9 : EquipTypeInfo
    {
        internal EquipTypeInfo_KM9(EquipTypeInfoSettings settings) :
            base(settings, EquipTypeCategoryEnum.Custom)
        {
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            this.DefaultBusAddress = 1;

            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);

            // Settings are defined after the connection groups and before the scheme systems and
            // parameters; nothing below depends on them.
            DefineEquipSettings();

            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // The parameter must exist before the next line, because the event group is bound by
            // looking it up in MeasureParams under the same name "Диаг". Renaming one without the
            // other breaks that lookup.
            this.DefineMeasureParam(new MeasureParam("Диаг", CommonParamEnum.StatusWord));
            this.DefineEquipEventGroup(this.MeasureParams["Диаг"], new EquipEventGroup("Диаг", BitNumberStyleEnum.BitNumber));
        }

        /// <summary>
        /// Установить параметры в приборе
        /// </summary>
        private void DefineEquipSettings()
        {
            // Version is a list setting whose single option is "KM9", with key and display text
            // equal, so a user can only choose that one value.
            var es = this.DefineSettings(new EquipSettingParam(116000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            es.values.Add("KM9", "KM9");
        }

        public override bool ValidateBusAddress(int busAddress)
        {
            // For an int the upper comparison always holds, so only negative values are rejected:
            // -1 gives false, while 0 and 1 give true.
            return 0 <= busAddress && busAddress <= int.MaxValue;
        }

        public override bool ValidateBusAddress(string busAddress)
        {
            // Text that does not parse as an int, such as null, empty, "abc" or "3000000000",
            // returns false. Text such as "5" is passed on to the integer check.
            if(int.TryParse(busAddress, out int _busAddress))
            {
                return this.ValidateBusAddress(_busAddress);
            }
            return false;
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Group names are matched exactly, so any other group gets no events. Each number
            // below is a bit position in the "Диаг" status word.
            if (args.EquipEventGroup.Name == "Диаг")
            {
                args.DefineEquipEvent(0, "Ошибка в файле конфигурации");
                args.DefineEquipEvent(1, "Отсутствует связь с подчиненным прибором");
                args.DefineEquipEvent(2, "Часы реального времени остановились");
                args.DefineEquipEvent(3, "Недостаточно памяти для размещения БД");
            }
        }
    }
}
