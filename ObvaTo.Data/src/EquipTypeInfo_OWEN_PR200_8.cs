/*
 * Describes the ОВЕН ПР200-Х.8(28) model, which has three input sets instead of two: eight
 * discrete inputs, four current inputs and four voltage inputs. The base ПР constructor supplies
 * the default bus address and connection groups. This constructor then registers the version and
 * serial-number settings, a device clock and sixteen channels, each with one parameter, in a
 * single group and measure system. Settings replies are routed by parameter id in
 * OnProcessEquipSettingResponses, and OnCheckEquipSettings flags a missing version via
 * OnGetVersionGroup. The ids are in the 268xxx range, and the clock uses 268074 rather than the
 * xxx067 seen on the other ПР200 types.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
   /// <summary>
   /// Тип оборудования "ОВЕН ПР200-Х.8(28).Х.Х". Универсальный регистратор с 8ю дискретными, 4мя аналоговыми входами.
   /// </summary>
   public sealed class EquipTypeInfo_OWEN_PR200_8 : EquipTypeInfo_OWEN_PR
   {
      #region ctor

      /// <summary>
      /// Конструктор.
      /// </summary>
      internal EquipTypeInfo_OWEN_PR200_8(EquipTypeInfoSettings settings)
         : base(settings)
      {
         // Declares parameter reading as this type's capability.
         Capability = EquipTypeCapabilityEnum.Params;

         #region Equip settings

         // Id 268001 holds the version list with a single entry keyed "0"; it must match the
         // Version case in OnProcessEquipSettingResponses.
         DefineSettings(new EquipSettingParam(268001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора",
            EquipSettingParamValueTypeEnum.List)).values.Add("0", "ОВЕН ПР200-Х.8(28).Х.Х");
         // Id 268000 holds the serial number, matched by the first case in the response switch.
         DefineSettings(new EquipSettingParam(268000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

         #endregion

         // Device clock, registered with no channel, under id 268074.
         base.DefineMeasureParam(new MeasureParam("Time", 268074, CommonParamEnum.DateTime));

         SchemeSystemType = SchemeSystemTypeEnum.All;

         // Параметры Набора дискретных входов
         int[] diParamIds = { 268002, 268003, 268004, 268005, 268006, 268007, 268008, 268009 };
         // Параметры аналоговых входов типа ток (4-20мА, 0-20мА, 0-5мА)   
         int[] aiParamIds = { 268042, 268043, 268044, 268045};
         // Параметры аналоговых входов типа напряжение (1-5В, 0-10В)   
         int[] ciParamIds = { 268046, 268047, 268048, 268049 };

         MeasureSystem msMain = new MeasureSystem(1, "ИС");
         DefineMeasureSystem(msMain);
         // This single group and the measure system above hold all sixteen channels defined below.
         MeasureChannelGroup cgMain = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
         DefineMeasureChannelGroup(cgMain);

         #region Measure channels & params

         // Каналы дискретных входов
         for (int i = 1; i <= 8; i++)
         {
            // Discrete inputs occupy channel numbers 1 to 8, each reading diParamIds[i - 1], e.g.
            // DI8 reads 268009.
            MeasureChannel mc = new MeasureChannel(cgMain, i, $"DI{i}", msMain, SchemeChannelTypeEnum.Pressure, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Level, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out);
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, $"DI{i}", diParamIds[i - 1], CommonParamEnum.Unknown));
         }

         // Каналы аналоговых входов типа ток
         for (int i = 1; i <= 4; i++)
         {
            // Current inputs take channel numbers 9 to 12 (offset 8), e.g. AI2 is channel 10
            // reading 268043.
            MeasureChannel mc = new MeasureChannel(cgMain, i + 8, $"AI{i}", msMain, SchemeChannelTypeEnum.Pressure, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Level, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out);
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, $"AI{i}", aiParamIds[i - 1], CommonParamEnum.Unknown));
         }

         // Каналы аналоговых входов типа напряжение
         for (int i = 1; i <= 4; i++)
         {
            // Voltage inputs take channel numbers 13 to 16 (offset 12, past the eight discrete and
            // four current channels) and use the CI prefix, so names stay distinct from AI; CI1 is
            // channel 13 reading 268046, CI4 is channel 16 reading 268049.
            MeasureChannel mc = new MeasureChannel(cgMain, i + 12, $"CI{i}", msMain, SchemeChannelTypeEnum.Pressure, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Level, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out);
            DefineMeasureChannel(mc);
            DefineMeasureParam(new MeasureParam(mc, $"CI{i}", ciParamIds[i - 1], CommonParamEnum.Unknown));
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
         // Blank or null versions return -1; any other string maps to group 0, the only group
         // defined.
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
            // Every reply is parsed; those whose ParamId is neither 268000 nor 268001 are skipped
            // by the switch.
            ResponseData responseData = ResponseData.Parse(response);

            switch (response.ParamId)
            {
               case 268000:
                  // Serial number goes into TempData, not into a setting key.
                  esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                  break;
               case 268001:
                  // Version is written under the "Version" key from the first parsed value.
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
         // Starts as Ok; NoVersion is OR-ed in when the version is null or blank.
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
