/*
 * Describes the ОВЕН ПР200-Х.4(24) model to the rest of the system. The constructor registers two
 * device settings, a time parameter, one measure system, one channel group and twelve input
 * channels with one parameter each. This adds to the bus address and connection defaults that the
 * EquipTypeInfo_OWEN_PR constructor sets first. When settings are read from the device,
 * OnProcessEquipSettingResponses copies the serial number and version out of the replies, and
 * OnCheckEquipSettings then uses OnGetVersionGroup to flag a missing version. All parameter ids
 * sit in the 267xxx range, and the setting ids must match the cases in the response switch.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
   /// <summary>
   /// Тип оборудования "ОВЕН ПР200-Х.4(24).Х.Х". Универсальный регистратор с 8ю дискретными, 4мя аналоговыми входами.
   /// </summary>
   public sealed class EquipTypeInfo_OWEN_PR200_4 : EquipTypeInfo_OWEN_PR
   {
      #region ctor

      /// <summary>
      /// Конструктор.
      /// </summary>
      internal EquipTypeInfo_OWEN_PR200_4(EquipTypeInfoSettings settings)
         : base(settings)
      {
         // Declares parameter reading as this type's capability.
         Capability = EquipTypeCapabilityEnum.Params;

         #region Equip settings

         // The version setting is a list with a single entry keyed "0"; its id 267001 must stay
         // equal to the case that fills Version in OnProcessEquipSettingResponses.
         DefineSettings(new EquipSettingParam(267001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора",
            EquipSettingParamValueTypeEnum.List)).values.Add("0", "ОВЕН ПР200-Х.4(24).Х.Х");
         // Id 267000 is the serial number; its reply ends up in TempData rather than under a
         // setting key.
         DefineSettings(new EquipSettingParam(267000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

         #endregion

         // The clock parameter is registered with no channel or measure system attached.
         base.DefineMeasureParam(new MeasureParam("Time", 267067, CommonParamEnum.DateTime));

         SchemeSystemType = SchemeSystemTypeEnum.All;

         // Параметры Набора дискретных входов
         int[] diParamIds = { 267002, 267003, 267004, 267005, 267006, 267007, 267008, 267009 };
         // Параметры аналоговых входов типа ток (4-20мА, 0-20мА, 0-5мА)   
         int[] aiParamIds = { 267022, 267023, 267024, 267025 };

         MeasureSystem msMain = new MeasureSystem(1, "ИС");
         DefineMeasureSystem(msMain);
         // All twelve channels below go into this one group and into the single measure system
         // created just above.
         MeasureChannelGroup cgMain = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
         DefineMeasureChannelGroup(cgMain);

         #region Measure channels & params

         // Каналы дискретных входов
         for (int i = 1; i <= 8; i++)
         {
            // Discrete inputs take channel numbers 1 to 8, and DI{i} reads id diParamIds[i - 1],
            // so DI1 uses 267002 and DI8 uses 267009.
            MeasureChannel mc = new MeasureChannel(cgMain, i, $"DI{i}", msMain, SchemeChannelTypeEnum.Pressure, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Level, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out);
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, $"DI{i}", diParamIds[i - 1], CommonParamEnum.Unknown));
         }

         // Каналы аналоговых входов типа ток
         for (int i = 1; i <= 4; i++)
         {
            // Analog inputs continue at channel numbers 9 to 12 so they do not collide with the
            // discrete ones in cgMain; for example AI3 is channel 11 and reads aiParamIds[2] =
            // 267024.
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
         // Any non-blank version string gives group 0, the only group; a string that
         // StringHelper.IsNullOrWhiteSpace reports as blank yields -1, meaning the version is
         // unknown.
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
            // Every reply is parsed, including those whose ParamId matches no case below; those
            // are simply ignored, and for the two known ids only the first parsed value is kept.
            ResponseData responseData = ResponseData.Parse(response);

            switch (response.ParamId)
            {
               case 267000:
                  // Serial number goes into the temporary data bag, not into a setting key.
                  esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                  break;
               case 267001:
                  // Version is stored under the "Version" key of the settings object.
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
         // The result is a flag set that starts at Ok; NoVersion is OR-ed in below when
         // OnGetVersionGroup returns -1, i.e. for a null or blank version.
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
