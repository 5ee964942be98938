/*
 * Describes the ОВЕН ПР200-Х.5(25) model, the variant whose analog inputs read voltage. Its
 * structure matches the other ПР200 types: the base constructor first applies the shared ПР bus
 * address and connection defaults. This constructor then adds the version and serial-number
 * settings, a device clock, and twelve channels (eight discrete, four analog), each with one
 * parameter. When device settings are read, OnProcessEquipSettingResponses routes replies by
 * parameter id, and OnCheckEquipSettings relies on OnGetVersionGroup to report a missing version.
 * Every id here lies in the 251xxx range.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
   /// <summary>
   /// Тип оборудования "ОВЕН ПР200-Х.5(25).Х.Х". Универсальный регистратор с 8ю дискретными, 4мя аналоговыми входами.
   /// </summary>
   public sealed class EquipTypeInfo_OWEN_PR200_5 : EquipTypeInfo_OWEN_PR
   {
      #region ctor

      /// <summary>
      /// Конструктор.
      /// </summary>
      internal EquipTypeInfo_OWEN_PR200_5(EquipTypeInfoSettings settings)
         : base(settings)
      {
         // Declares parameter reading as this type's capability.
         Capability = EquipTypeCapabilityEnum.Params;

         #region Equip settings

         // Id 251001 is the version list with its one entry keyed "0"; the same id is matched in
         // OnProcessEquipSettingResponses.
         DefineSettings(new EquipSettingParam(251001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора",
            EquipSettingParamValueTypeEnum.List)).values.Add("0", "ОВЕН ПР200-Х.5(25).Х.Х");
         // Id 251000 is the serial number, matched by the first case in the response switch.
         DefineSettings(new EquipSettingParam(251000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

         #endregion

         // Time is defined on the type itself, without a channel, under id 251067.
         base.DefineMeasureParam(new MeasureParam("Time", 251067, CommonParamEnum.DateTime));

         SchemeSystemType = SchemeSystemTypeEnum.All;

         // Параметры Набора дискретных входов
         int[] diParamIds = { 251002,251003, 251004, 251005, 251006, 251007, 251008, 251009 };
         // Параметры аналоговых входов типа напряжение (0-1В, 0-10В, 0-500В)   
         int[] aiParamIds = { 251022, 251023, 251024, 251025 };

         MeasureSystem msMain = new MeasureSystem(1, "ИС");
         DefineMeasureSystem(msMain);
         // One group and one measure system hold every channel defined below.
         MeasureChannelGroup cgMain = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
         DefineMeasureChannelGroup(cgMain);

         #region Measure channels & params

         // Каналы дискретных входов
         for (int i = 1; i <= 8; i++)
         {
            // Channel numbers 1 to 8 are the discrete inputs; DI{i} reads diParamIds[i - 1], e.g.
            // DI4 reads 251005.
            MeasureChannel mc = new MeasureChannel(cgMain, i, $"DI{i}", msMain, SchemeChannelTypeEnum.Pressure, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Level, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out);
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, $"DI{i}", diParamIds[i - 1], CommonParamEnum.Unknown));
         }

         // Каналы аналоговых входов типа напряжение
         for (int i = 1; i <= 4; i++)
         {
            // Voltage inputs are numbered 9 to 12 by adding 8, so they follow the discrete
            // channels without overlap; AI1 becomes channel 9 with id 251022, AI4 channel 12 with
            // id 251025.
            MeasureChannel mc = new MeasureChannel(cgMain, i + 8, $"AI{i}", msMain, SchemeChannelTypeEnum.Pressure, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Level, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out);
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, $"AI{i}", aiParamIds[i - 1], CommonParamEnum.Unknown));
         }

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
         // Null or blank strings give -1; every other string, whatever its content, maps to group
         // 0.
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
            // Each reply is parsed before its id is checked; ids other than 251000 and 251001 fall
            // through the switch unused.
            ResponseData responseData = ResponseData.Parse(response);

            switch (response.ParamId)
            {
               case 251000:
                  // Serial number is kept in TempData, separately from the setting keys.
                  esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                  break;
               case 251001:
                  // Version is written under the "Version" key using the first parsed value.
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
         // Flags accumulate onto Ok; with a blank or missing version the result becomes Ok
         // combined with NoVersion.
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
      #endregion
   }
}
