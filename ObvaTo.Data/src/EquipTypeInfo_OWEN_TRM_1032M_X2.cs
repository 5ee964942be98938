/*
 * Describes the ОВЕН ТРМ1032М-Х2 controller. The constructor sets the bus address, version and
 * serial-number settings, an outside temperature, three circuit channels with one temperature
 * each, and four status-word parameters, each bound to an event group of the same name. When a
 * status word is read, OnGetEquipGroupValues selects the bits that belong to the named group and
 * turns them into a bit array. OnGetEquipEvents supplies the text for each bit index. So the group
 * names, the masks and the event numbers in these three places must stay in step. Settings replies
 * are routed by parameter id into the serial number and version, and OnCheckEquipSettings flags a
 * missing version.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
   /// <summary>
   /// Тип оборудования "ОВЕН ТРМ1032М-Х2".
   /// </summary>
   public sealed class EquipTypeInfo_OWEN_TRM_1032M_X2 : EquipTypeInfoGallezaModbus
   {
      #region ctor

      /// <summary>
      /// This type derives from EquipTypeInfoGallezaModbus rather than EquipTypeInfo_OWEN_PR, so
      /// the PR defaults do not apply. The bus address and settings are set here.
      /// </summary>
      internal EquipTypeInfo_OWEN_TRM_1032M_X2(EquipTypeInfoSettings settings)
         : base(settings)
      {
         // Declares parameter reading as this type's capability.
         Capability = EquipTypeCapabilityEnum.Params;

         DefaultBusAddress = 0x10;

         #region Equip settings

         // Version comes from id 247075 and the serial number from 247000; both must match the
         // cases in OnProcessEquipSettingResponses.
         DefineSettings(new EquipSettingParam(247075, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора",
            EquipSettingParamValueTypeEnum.List)).values.Add("0", "ОВЕН ТРМ1032M-Х2");
         DefineSettings(new EquipSettingParam(247000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
         #endregion

         // Scheme systems are limited to the SO, GVS and SV flags combined, whereas the ПР types
         // accept all.
         SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.SV;

         // The group uses the parameterless constructor, unlike the ПР types, which pass
         // AllowDifferentChannels.
         MeasureChannelGroup cg1 = new MeasureChannelGroup();
         DefineMeasureChannelGroup(cg1);

         MeasureSystem msMain = new MeasureSystem(1, "ИС");
         DefineMeasureSystem(msMain);

         #region Measure params

         #region Общие параметры

         // tнар температура наружного воздуха
         DefineMeasureParam(new MeasureParam(msMain, "tнар", 247023, CommonParamEnum.TemperatureOutside));
         //Авар_общ
         DefineMeasureParam(new MeasureParam("Авар_общ", 247065, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The group is looked up through the parameter name just defined, so
            // MeasureParams["Авар_общ"] must match that name exactly. The group name must also
            // equal the string tested in OnGetEquipGroupValues and OnGetEquipEvents. Unlike the
            // circuit status words, this one is registered without msMain.
            DefineEquipEventGroup(MeasureParams["Авар_общ"], new EquipEventGroup("Авар_общ", BitNumberStyleEnum.BitNumber));

         #endregion

         #region Параметры контура 1

         // Авар_конт1
         DefineMeasureParam(new MeasureParam(msMain, "Авар_конт1", 247041, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
         // Each circuit status word is tied to msMain, and its event group's bits 0..6 are
         // extracted by OnGetEquipGroupValues.
         DefineEquipEventGroup(MeasureParams["Авар_конт1"], new EquipEventGroup("Авар_конт1", BitNumberStyleEnum.BitNumber));
         #endregion
         #region Параметры контура 2

         // Авар_конт2
         DefineMeasureParam(new MeasureParam(msMain, "Авар_конт2", 247049, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
         DefineEquipEventGroup(MeasureParams["Авар_конт2"], new EquipEventGroup("Авар_конт2", BitNumberStyleEnum.BitNumber));
         #endregion
         #region Параметры контура 3

         // Авар_конт3
         DefineMeasureParam(new MeasureParam(msMain, "Авар_конт3", 247057, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The three circuit status words use ids that step by 8: 247041, 247049, 247057.
            DefineEquipEventGroup(MeasureParams["Авар_конт3"], new EquipEventGroup("Авар_конт3", BitNumberStyleEnum.BitNumber));
         #endregion
         #endregion
         #region Channel Definition

         // One variable is reused for the three circuit channels; each channel is registered
         // before the variable is reassigned.
         MeasureChannel mc;

         #region Контур 1 (если СО - это массив доступных схем [0] - "Элеватор СО", если ГВС - это массив доступных схем [1] - "Теплообменник ГВС")
         // Channel numbers 1 to 3 match the circuit numbers used in the event texts, and each
         // channel offers only the SO_in and GVS_in scheme types.
         mc = new MeasureChannel(cg1, 1, "Контур 1", msMain, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.GVS_in);
         DefineMeasureChannel(mc);

         // tк1
         DefineMeasureParam(new MeasureParam(mc, "tк1", 247021, CommonParamEnum.Temperature));
         #endregion

         #region Контур 2
         mc = new MeasureChannel(cg1, 2, "Контур 2", msMain, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.GVS_in);
         DefineMeasureChannel(mc);
         // tк2
         DefineMeasureParam(new MeasureParam(mc, "tк2", 247022, CommonParamEnum.Temperature));
         #endregion

         #region Контур 3
         // tк3 reads 247024 because 247023 is already used by tнар above.
         mc = new MeasureChannel(cg1, 3, "Контур 3", msMain, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.GVS_in);
         DefineMeasureChannel(mc);
         // tк3
         DefineMeasureParam(new MeasureParam(mc, "tк3", 247024, CommonParamEnum.Temperature));
         #endregion

         #endregion
      }
      #endregion

      #region Overrides

      #region Equip process settings

      /// <summary>
      /// Определить группу версии.
      /// </summary>
      /// <param name="version">Строка с версией дополнительного модуля.</param>
      /// <returns>
      /// Возвращает группу версии, либо -1, если версию установить не удалось.
      /// </returns>
      protected override int OnGetVersionGroup(string version)
      {
         // Null or blank versions give -1; any other string maps to group 0.
         if (StringHelper.IsNullOrWhiteSpace(version))
         {
            return -1;
         }

         return 0;
      }

      /// <summary>
      /// Вызывается при обработке ответов на запрос параметров настроек оборудования
      /// </summary>
      protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
      {
         foreach (Transport.RequestDef response in responses)
         {
            // Every reply is parsed first; ids other than 247000 and 247075 fall through the
            // switch unused.
            ResponseData responseData = ResponseData.Parse(response);

            switch (response.ParamId)
            {
               case 247000:
                  // Serial number is kept in TempData rather than under a setting key.
                  esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                  break;
               case 247075:
                  // Version is stored under the "Version" key from the first parsed value.
                  esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                  break;
            }
         }
      }

      /// <summary>
      ///  Проверка загруженных параметров.
      /// </summary>
      protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
      {
         // Starts at Ok, and NoVersion is OR-ed in when the version is null or blank.
         EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

         #region Version

         if (OnGetVersionGroup(equipSettings.Version) == -1)
         {
            result |= EquipSettingsCheckResultEnum.NoVersion;
         }
         #endregion

         return result;
      }
      #endregion

      #region Параметра событий оборудования

      /// <summary>
      /// Вызывается при определении группы параметров событий оборудования.
      /// </summary>
      /// <param name="equipEventGroup">Группа параметров событий оборудования.</param>
      /// <param name="val">Значение тега измерений входящее в группу параметров событий оборудования.</param>
      /// <param name="isCurrentValue">Значение параметра получено из текущего состояния оборудования.</param>
      /// <returns>Возвращает группу параметров событий оборудования.</returns>
      protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
      {
         // The three circuit branches work identically: convert the raw value to UInt16, keep bits
         // 0..6 and build a bit array. A value that does not convert falls through to the null at
         // the end.
         if (equipEventGroup.Name.Equals("Авар_конт1"))
         {
            object convertValue;
            // The conversion must succeed and yield a ushort before the cast below; otherwise this
            // branch produces no group.
            if (MeasureValue.TryConvertDataType(val, DataTypeInfo.UInt16, out convertValue) &&
                 convertValue is ushort)
            {
               ushort value = (ushort)convertValue;
               value &= 0x007F;
               // BitConverter.GetBytes gives two bytes in machine byte order. On a little-endian
               // machine, BitArray index n is therefore bit n of the word, so the indices line up
               // with the event numbers in OnGetEquipEvents.
               BitArray bits = new BitArray(BitConverter.GetBytes(value));
               return (new EquipEventBitNumberGroup(equipEventGroup,
                  new BitNumberArray(bits)));
            }
         }
         else if (equipEventGroup.Name.Equals("Авар_конт2"))
         {
            object convertValue;
            if (MeasureValue.TryConvertDataType(val, DataTypeInfo.UInt16, out convertValue) &&
                 convertValue is ushort)
            {
               ushort value = (ushort)convertValue;
               // Keeps bits 0..6, which are the seven circuit 2 events. For example, 0x0083
               // becomes 0x0003, meaning events 0 and 1.
               value &= 0x007F;
               BitArray bits = new BitArray(BitConverter.GetBytes(value));
               return (new EquipEventBitNumberGroup(equipEventGroup,
                  new BitNumberArray(bits)));
            }
         }
         else if (equipEventGroup.Name.Equals("Авар_конт3"))
         {
            object convertValue;
            if (MeasureValue.TryConvertDataType(val, DataTypeInfo.UInt16, out convertValue) &&
                 convertValue is ushort)
            {
               ushort value = (ushort)convertValue;
               value &= 0x007F;
               BitArray bits = new BitArray(BitConverter.GetBytes(value));
               return (new EquipEventBitNumberGroup(equipEventGroup,
                  new BitNumberArray(bits)));
            }
         }
         else if (equipEventGroup.Name.Equals("Авар_общ"))
         {
            object convertValue;
            if (MeasureValue.TryConvertDataType(val, DataTypeInfo.UInt16, out convertValue) &&
                 convertValue is ushort)
            {
               ushort value = (ushort)convertValue;
               // The general word keeps bits 7..15 and shifts them down to 0..8, one per event
               // defined for this group; bits 0..6 are dropped. For example, 0x0180 masks to
               // 0x0180 and shifts to 0x0003, meaning events 0 and 1.
               value = (ushort)((value & 0xFF80) >> 7);
               BitArray bits = new BitArray(BitConverter.GetBytes(value));
               return (new EquipEventBitNumberGroup(equipEventGroup,
                  new BitNumberArray(bits)));
            }
         }
         // Null is returned for any group name not listed above and for any value that does not
         // convert to a ushort.
         return null;
      }

      /// <summary>
      /// Вызывается в процессе обработки ответа от оборудования с целью определения групп событий с описанием событий.
      /// </summary>
      internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
      {
         // Event numbers here are bit indices into the array built by OnGetEquipGroupValues; each
         // circuit group defines 0..6, matching the 0x007F mask.
         if (args.EquipEventGroup.Name.Equals("Авар_конт1"))
         {
            args.DefineEquipEvent(0, "Авария контура №1");
            args.DefineEquipEvent(1, "Сигнализация контура №1");
            args.DefineEquipEvent(2, "Датчик температуры контура №1");
            args.DefineEquipEvent(3, "Перегрев контура №1");
            args.DefineEquipEvent(4, "Насос №1 контура №1");
            args.DefineEquipEvent(5, "Насос №2 контура №1");
            args.DefineEquipEvent(6, "Датчик PDS контура №1");
         }
         else if (args.EquipEventGroup.Name.Equals("Авар_конт2"))
         {
            args.DefineEquipEvent(0, "Авария контура №2");
            args.DefineEquipEvent(1, "Сигнализация контура №2");
            args.DefineEquipEvent(2, "Датчик температуры контура №2");
            args.DefineEquipEvent(3, "Перегрев контура №2");
            args.DefineEquipEvent(4, "Насос №1 контура №2");
            args.DefineEquipEvent(5, "Насос №2 контура №2");
            args.DefineEquipEvent(6, "Датчик PDS контура №2");
         }
         else if (args.EquipEventGroup.Name.Equals("Авар_конт3"))
         {
            args.DefineEquipEvent(0, "Авария контура №3");
            args.DefineEquipEvent(1, "Сигнализация контура №3");
            args.DefineEquipEvent(2, "Датчик температуры контура №3");
            args.DefineEquipEvent(3, "Перегрев контура №3");
            args.DefineEquipEvent(4, "Насос №1 контура №3");
            args.DefineEquipEvent(5, "Насос №2 контура №3");
            args.DefineEquipEvent(6, "Датчик PDS контура №3");
         }
         else if (args.EquipEventGroup.Name.Equals("Авар_общ"))
         {
            // The general group defines events 0..8, matching the nine bits that remain after the
            // shift by 7 in OnGetEquipGroupValues.
            args.DefineEquipEvent(0, "Датчик температуры наружного воздуха");
            args.DefineEquipEvent(1, "Нет связи с ПРМ-1");
            args.DefineEquipEvent(2, "Нет доступных насосов циркуляции в контуре №1");
            args.DefineEquipEvent(3, "Нет доступных насосов циркуляции в контуре №2");
            args.DefineEquipEvent(4, "Нет доступных насосов циркуляции в контуре №3");
            args.DefineEquipEvent(5, "Потеряна связь с ведомым устройством №1");
            args.DefineEquipEvent(6, "Потеряна связь с ведомым устройством №2");
            args.DefineEquipEvent(7, "Потеряна связь с ведомым устройством №3");
            args.DefineEquipEvent(8, "Потеряна связь с ведомым устройством №4");
         }
      }
      #endregion
      #endregion
   }
}
