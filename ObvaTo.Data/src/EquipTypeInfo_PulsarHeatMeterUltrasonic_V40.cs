/*
 * Describes one heat meter model to the surrounding framework. The constructor declares the device
 * settings, one measure system with two temperature channels and four pulse-input channels, a
 * status word with its event group, and three time-keyed archive tables. The base class then calls
 * the overrides to judge the firmware version, store setting replies, validate settings, lay out
 * archive fields, pick the thermal-energy unit and name the status bits. The overrides look things
 * up by the names and ids set up here, such as "Qтепл", "Vимп1", "UnitCode6" and 185063–185065, so
 * a rename on one side must be made on the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

using ObvaTo.Data.Transport;

namespace ObvaTo.Data
  {
  /// <summary>
  /// All static configuration is done in the constructor. The remaining members are overrides that
  /// the Pulsar base class invokes while reading the device.
  /// </summary>
  public class EquipTypeInfo_PulsarHeatMeterUltrasonic_V40 : EquipTypeInfo_Pulsar_Base
    {
    #region Constructors

    /// <summary>
    /// Settings come first, then the measure system, its parameters, the channels and the tables.
    /// Parameters and channels take the measure system object as an argument, so it must exist
    /// before they are created.
    /// </summary>
    internal EquipTypeInfo_PulsarHeatMeterUltrasonic_V40 (EquipTypeInfoSettings settings) : base (settings)
      {
      #region Equip settings

      // Version and ExtendedVersion are read-only and are only filled from device replies. The
      // Version value is what OnGetVersionGroup later accepts or rejects.
      DefineSettings (new EquipSettingParam (185000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
      // SerialNumber uses the constructor's default value type. Its reply is stored in TempData,
      // not through the settings indexer used for the other ids.
      DefineSettings (new EquipSettingParam (185001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
      DefineSettings (new EquipSettingParam (185004, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Версия ПО", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
      DefineSettings (new EquipSettingParam (185008, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Количество импульсных входов", EquipSettingParamValueTypeEnum.String));
      // The list keys "0" to "5" are the same strings that GetTableFieldSettings switches on, so
      // keys and units must stay in step. For example, key "2" is labelled "Гкал" here and maps to
      // GigaCalorie there.
      EquipSettingParam esp = DefineSettings (new EquipSettingParam (185026, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения тепловой энергии", EquipSettingParamValueTypeEnum.List));
      esp.values.Add ("0", "ккал");
      esp.values.Add ("1", "Мкал");
      esp.values.Add ("2", "Гкал");
      esp.values.Add ("3", "кВт*ч");
      esp.values.Add ("4", "МВт*ч");
      esp.values.Add ("5", "ГДж");
      esp = DefineSettings (new EquipSettingParam (185027, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
      esp.values.Add ("0", "ккал/ч");
      esp.values.Add ("1", "Мкал/ч");
      esp.values.Add ("2", "Гкал/ч");
      esp.values.Add ("3", "кВт");
      esp.values.Add ("4", "МВт");
      esp.values.Add ("5", "ГДж/ч");

      #endregion Equip settings

      #region Measure

      // The scheme types are bit flags combined with OR, so the device accepts any of the four
      // system kinds.
      SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

      // Measure systems
      MeasureSystem msys = new MeasureSystem (1, "ТС");
      // This is the only measure system. Every system parameter and channel below is attached to
      // msys.
      DefineMeasureSystem (msys);

      #region Measure params

      // Time
      DefineMeasureParam (new MeasureParam ("Time", 185003, CommonParamEnum.DateTime));

      #region System

      DefineMeasureParam (new MeasureParam (msys, "G", 185042, CommonParamGroupEnum.ExpenseVolumeSystem));
      DefineMeasureParam (new MeasureParam (msys, "N", 185043, CommonParamGroupEnum.ThermalPowerSystem));
      DefineMeasureParam (new MeasureParam (msys, "Qтепл", 185049, CommonParamGroupEnum.ThermalEnergyConsumed));
      DefineMeasureParam (new MeasureParam (msys, "Qхол", 185050, CommonParamGroupEnum.ThermalEnergyConsumed));
      DefineMeasureParam (new MeasureParam (msys, "УрУЗсигн", 185056));
      DefineMeasureParam (new MeasureParam (msys, "Tнорм", 185057, CommonParamGroupEnum.TimeWork));

      #endregion System

      // The status word is declared in binary format. The next line binds an event group named
      // "НС" to it, and OnGetEquipEvents recognises that group by the same name prefix.
      DefineMeasureParam (new MeasureParam (msys, "НС", 185007, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
      DefineEquipEventGroup (MeasureParams["НС"], new EquipEventGroup ("НС", BitNumberStyleEnum.BitNumber));

      #region Canals

      MeasureChannelGroup mcgCanals = new MeasureChannelGroup ();
      DefineMeasureChannelGroup (mcgCanals);

      // Only one volume id is needed because only channel 1 gets a V parameter. maskT is indexed
      // by i - 1 and maskVpls by i - 3, so each array length must match its loop range.
      int maskV = 185048;
      int[] maskT = { 185039, 185040 };
      int[] maskVpls = { 185059, 185060, 185061, 185062 };

      // Channels 1 and 2 accept every scheme channel type and each carries a temperature, t1 or
      // t2. Because of the i <= 1 test, V1 exists only on channel 1.
      for (int i = 1; i <= 2; i++)
        {
        MeasureChannel mch = new MeasureChannel (mcgCanals, i, $"Канал_{i}", msys,
          SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out,
          SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS,
          SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
        DefineMeasureChannel (mch);

        if (i <= 1)
          DefineMeasureParam (new MeasureParam (mch, $"V{i}", maskV, CommonParamEnum.Volume));
        DefineMeasureParam (new MeasureParam (mch, $"t{i}", maskT[i - 1], CommonParamEnum.Temperature));
        }

      // Pulse channels continue the channel numbering from 3, while their names count from 1. For
      // example, i = 3 gives channel "Имп_вход_1" with parameter "Vимп1" and id maskVpls[0] =
      // 185059.
      for (int i = 3; i <= 6; i++)
        {
        MeasureChannel mch = new MeasureChannel (mcgCanals, i, $"Имп_вход_{i - 2}", msys,
          SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Refill);
        DefineMeasureChannel (mch);
        DefineMeasureParam (new MeasureParam (mch, $"Vимп{i - 2}", maskVpls[i - 3], CommonParamEnum.Volume));
        }

      #endregion Canals

      #endregion Measure params

      #region Table structure

      // The hour archive holds 24 * 62 = 1488 rows, the day archive 184 and the month archive 60.
      // These three ids are the exact range OnDefineTable tests.
      DefineTable (new TableInfo (185063, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 24 * 62, 0));
      DefineTable (new TableInfo (185064, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184, 0));
      DefineTable (new TableInfo (185065, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 0));

      #endregion Table structure

      #endregion Measure
      }

    #endregion Constructors

    #region Protected methods

    /// <summary>
    /// Only the exact string "342" is a known version, group 0. Null, whitespace or any other text
    /// gives -1, and OnCheckEquipSettings treats -1 as a missing version.
    /// </summary>
    protected override int OnGetVersionGroup (string version)
      {
      if (StringHelper.IsNullOrWhiteSpace (version))
        return -1;

      if (version == "342")
        return 0;

      return -1;
      }

    /// <summary>
    /// Each reply is parsed and only its first value is kept. Replies whose ParamId is not listed
    /// in the switch are ignored without error.
    /// </summary>
    protected override void OnProcessEquipSettingResponses (EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
      {
      // Перебор дополнительных запросов и установка настроек прибора
      foreach (RequestDef req in responses)
        {
        ResponseData resp = ResponseData.Parse (req);
        switch (req.ParamId)
          {
          #region Mandatory, отдельные и/или определяющие другие

          // Версия прибора
          case 185000:
            esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0];
            break;

          // Заводской номер прибора
          case 185001:
            esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resp.Values[0];
            break;

          // Версия ПО
          case 185004:
            esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = resp.Values[0];
            break;

          case 185008:
            esProcessInfo.EquipSettingsInfo["UnitCode5"] = resp.Values[0];
            break;

          case 185026:
            esProcessInfo.EquipSettingsInfo["UnitCode6"] = resp.Values[0];
            break;

          case 185027:
            esProcessInfo.EquipSettingsInfo["UnitCode7"] = resp.Values[0];
            break;

            #endregion Mandatory, отдельные и/или определяющие другие
          }
        }
      }

    /// <summary>
    /// The result starts at Ok, and each failed check ORs in its own flag. A reply can therefore
    /// report NoVersion and NoSettings together.
    /// </summary>
    protected override EquipSettingsCheckResultEnum OnCheckEquipSettings (EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
      {
      EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

      // Целостность настроек прибора
      if (OnGetVersionGroup (equipSettings.Version) == -1)
        result |= EquipSettingsCheckResultEnum.NoVersion;

      // The loop builds the keys "UnitCode5", "UnitCode6" and "UnitCode7". Any null value sets
      // NoSettings, and several nulls still set that flag only once.
      for (int unitCode = 5; unitCode <= 7; unitCode++)
        {
        string key = "UnitCode" + unitCode.ToString ();
        if (equipSettings[key] == null)
          result |= EquipSettingsCheckResultEnum.NoSettings;
        }

      return result;
      }

    // Установка параметров архивных полей
    internal override void OnDefineTable (DefineTableEventArgs args)
      {
      // Only the three archive tables from the constructor get fields here. Any other table is
      // left with no fields added.
      int paramId = args.Table.ParamId;
      if (paramId >= 185063 && paramId <= 185065)
        {
        // Time is added before the value fields, so it is the first field of every archive row.
        args.Fields.Add (new TableFieldInfo ("Time", new TableFieldDataType (typeof (DateTime)), new RealDeviceDataType (typeof (DateTime), 6)));

        #region Simple fields

        // Counters are registered through DefineMakeDelta with a zero-value constant from the base
        // class, while instantaneous values below use Fields.Add. The PulsarArchiveStructure
        // argument differs for each field.
        args.DefineMakeDelta (new TableFieldInfo (MeasureParams["Qтепл"], "Qтепл", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType (typeof (float), 4, 0, new PulsarArchiveStructure (7))), ZeroValue_10_000);
        args.DefineMakeDelta (new TableFieldInfo (MeasureParams["Qхол"], "Qхол", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, new RealDeviceDataType (typeof (float), 4, 0, new PulsarArchiveStructure (21))), ZeroValue_10_000);
        args.DefineMakeDelta (new TableFieldInfo (MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType (typeof (float), 4, 0, new PulsarArchiveStructure (8))), ZeroValue_100_000);
        // Tнорм is read as a 4-byte UInt32, whereas the other counters are read as 4-byte floats.
        args.DefineMakeDelta (new TableFieldInfo (MeasureParams["Tнорм"], "Tнорм", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType (typeof (UInt32), 4, 0, new PulsarArchiveStructure (20))), ZeroValue_1_000_000);

        args.Fields.Add (new TableFieldInfo (MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType (typeof (float), 4, 0, new PulsarArchiveStructure (3))));
        args.Fields.Add (new TableFieldInfo (MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType (typeof (float), 4, 0, new PulsarArchiveStructure (4))));
        args.Fields.Add (new TableFieldInfo (MeasureParams["УрУЗсигн"], "УрУЗсигн", MeasureUnitTypeEnum.MilliVolt, TableFieldDataType.Double, new RealDeviceDataType (typeof (float), 4, 0, new PulsarArchiveStructure (32))));

        #endregion Simple fields

        #region Special fields

        // The archived status word is registered through DefineEventPair as UInt32 rather than as
        // a plain field.
        args.DefineEventPair (new TableFieldInfo (MeasureParams["НС"], "НС", TableFieldDataType.UInt32, new RealDeviceDataType (typeof (UInt32), 4, 0, new PulsarArchiveStructure (29))));

        #endregion Special fields

        #region Индивидуальные параметры тарифов

        // Each pulse input is registered as a pair. The raw "Имп_вход_N" field has a device layout
        // but no measure parameter. The "Vимп N" field that follows has no device type, and its
        // value is copied from the raw field by OnMakePresentRowBegin.
        args.DefineMakeDelta (new TableFieldInfo ("Имп_вход_1", TableFieldDataType.Double, new RealDeviceDataType (typeof (float), 4, 0, new PulsarArchiveStructure (10))), ZeroValue_100_000);
        args.DefineMakeDelta (new TableFieldInfo (MeasureParams["Vимп1"], "Vимп1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
        args.DefineMakeDelta (new TableFieldInfo ("Имп_вход_2", TableFieldDataType.Double, new RealDeviceDataType (typeof (float), 4, 0, new PulsarArchiveStructure (11))), ZeroValue_100_000);
        args.DefineMakeDelta (new TableFieldInfo (MeasureParams["Vимп2"], "Vимп2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
        args.DefineMakeDelta (new TableFieldInfo ("Имп_вход_3", TableFieldDataType.Double, new RealDeviceDataType (typeof (float), 4, 0, new PulsarArchiveStructure (12))), ZeroValue_100_000);
        args.DefineMakeDelta (new TableFieldInfo (MeasureParams["Vимп3"], "Vимп3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);
        args.DefineMakeDelta (new TableFieldInfo ("Имп_вход_4", TableFieldDataType.Double, new RealDeviceDataType (typeof (float), 4, 0, new PulsarArchiveStructure (13))), ZeroValue_100_000);
        args.DefineMakeDelta (new TableFieldInfo (MeasureParams["Vимп4"], "Vимп4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.None, TableFieldDataType.Double), ZeroValue_100_000);

        #endregion Индивидуальные параметры тарифов
        }
      }

    /// <summary>
    /// A unit is returned only for fields whose unit group is ThermalEnergy, which here are Qтепл
    /// and Qхол. The unit is chosen from UnitCode6, for example "4" gives MegaWattHour. Other
    /// fields, or a code outside "0" to "5", return null.
    /// </summary>
    public override TableFieldSettings GetTableFieldSettings (TableFieldInfo tableField, EquipSettingsInfo equipSettings)
      {
      if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
        {
        if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
          {//UnitCode6
          // Единицы измерения тепловой энергии
          switch (equipSettings["UnitCode6"])
            {
            case "0":
              return new TableFieldSettings (MeasureUnitTypeEnum.KiloCalorie);

            case "1":
              return new TableFieldSettings (MeasureUnitTypeEnum.MegaCalorie);

            case "2":
              return new TableFieldSettings (MeasureUnitTypeEnum.GigaCalorie);

            case "3":
              return new TableFieldSettings (MeasureUnitTypeEnum.KiloWattHour);

            case "4":
              return new TableFieldSettings (MeasureUnitTypeEnum.MegaWattHour);

            case "5":
              return new TableFieldSettings (MeasureUnitTypeEnum.GigaJoule);
            }
          }
        }

      return null;
      }

    // Установка входных параметров входной процедуры для отображения текущих значений (MakePresentRow)
    internal override void OnMakePresentRowBegin (MakePresentRowEventArgs args)
      {
      // The filter keeps fields that have no device data type, no StoreNatural and no
      // TotalFieldPostfix ending, such as the Vимп fields. Each one that belongs to the volume
      // group takes its value from the pulse input with the same trailing number.
      if (args.Table != null)
        {
        // Перебор полей с единицами измерения расхода
        foreach (PresentField f in args.Fields
          .Where (f => f.Value.Field.DataTypeRealDevice == null && f.Value.Field.StoreNatural == null && !f.Value.Field.Name.EndsWith (TotalFieldPostfix))
          .Select (f => f.Value)
          )
          {
          // ch_postfix - порядковый номер канала
          string chPostfix = Regex.Match (f.Field.Name, @"\d+$").Value;

          // объем
          if (f.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
            {
            // For "Vимп3" the suffix is "3", so "Имп_вход_3" is chosen. If no such field exists,
            // or its value is null, the volume field keeps its current value.
            PresentField dependField = args.Fields.Values.Where (c => c.Field.Name.StartsWith ("Имп_вход_")).FirstOrDefault (c => c.Field.Name.EndsWith (chPostfix));

            if (dependField != null)
              if (dependField.Value != null)
                f.Value = (double)dependField.Value;
            }
          }
        }
      }

    // Установка событий параметра типа 'Группа событий' (если в тегах группы события созданы в ручную)
    internal override void OnGetEquipEvents (DefineEquipEventGroupEventArgs args)
      {
      // Bit numbers are not contiguous: bits 4, 11–15, 19 and 25 get no event. Only bit 0 is also
      // given a common meaning, LowBattery_Equip.
      if (args.EquipEventGroup.Name.StartsWith ("НС"))
        {
        args.DefineEquipEvent (0, "Разрядилась батарея питания").DefineMeaning (CommonEventTypeEnum.LowBattery_Equip);
        args.DefineEquipEvent (1, "Ошибка чтения/записи EEPROM");
        args.DefineEquipEvent (2, "Сброс ОЗУ");
        args.DefineEquipEvent (3, "Неисправность часового кварца");
        args.DefineEquipEvent (5, "Неисправен подающий термометр");
        args.DefineEquipEvent (6, "Неисправен обратный термометр");
        args.DefineEquipEvent (7, "Ошибка перепада температур");
        args.DefineEquipEvent (8, "Обратный поток воды");
        args.DefineEquipEvent (9, "High noise");
        args.DefineEquipEvent (10, "Low level");
        args.DefineEquipEvent (16, "Низкий расход");
        args.DefineEquipEvent (17, "Высокий расход");
        args.DefineEquipEvent (18, "Ошибка вычисления перепада температур");
        args.DefineEquipEvent (20, "Ошибка баланса масс");
        args.DefineEquipEvent (21, "Ошибка баланса энергий");
        args.DefineEquipEvent (22, "Низкий расход расходомера 2");
        args.DefineEquipEvent (23, "Высокий расход расходомера 2");
        args.DefineEquipEvent (24, "Нет воды");
        args.DefineEquipEvent (26, "Низкий расход расходомера 3");
        args.DefineEquipEvent (27, "Высокий расход расходомера 3");
        }
      }

    #endregion Protected methods
    }
  }
