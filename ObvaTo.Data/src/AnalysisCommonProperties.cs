/*
 * Holds common analysis and message settings with in-code defaults and maps them to and from a
 * string dictionary. OnLoad overwrites only the properties whose keys are present and leaves the
 * rest at their current values. OnSave writes all eight keys and always returns true. Keys are the
 * property names taken through nameof, so renaming a property changes its stored key, and a value
 * kept under the old name is no longer read. Numbers use the invariant culture, and enums are
 * stored as their integer values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ObvaTo.Data
{
    /// <summary>
    /// Общие настройки анализа и сообщений системы (ключи "Analysis.Common.*").
    /// </summary>
    public class AnalysisCommonProperties
    {
        /// <summary>Переводить события приборов в события схем.</summary>
        public bool EnableEquipToSchemeEvents { get; set; } = true;

        /// <summary>Выполнять анализ данных точек учета.</summary>
        public bool EnableSchemeAnalysis { get; set; } = true;

        /// <summary>Не создавать сообщения по событиям старше OldEventMessageAge суток.</summary>
        public bool NotCreateOldEventMessage { get; set; }
        /// <summary>
        /// Number of days, 30 by default, referred to by the NotCreateOldEventMessage summary.
        /// </summary>
        public int OldEventMessageAge { get; set; } = 30;

        /// <summary>Какие источники сообщений принимаются (Filter - только из MessageSource).</summary>
        public ObjectSourceEnum MessageSourceEnable { get; set; } = ObjectSourceEnum.All;
        /// <summary>
        /// The source list used when MessageSourceEnable is Filter, per its summary; it is stored
        /// as a short.
        /// </summary>
        public SystemMessageSourceTypeEnum MessageSource { get; set; }

        /// <summary>Сбрасывать статус сообщений старше AutoResetMessageStatusAge суток.</summary>
        public bool AutoResetMessageStatus { get; set; }
        /// <summary>
        /// Number of days, 30 by default, referred to by the AutoResetMessageStatus summary.
        /// </summary>
        public int AutoResetMessageStatusAge { get; set; } = 30;

        /// <summary>
        /// Keys are read one by one in this order. A value that fails to parse throws
        /// FormatException, which stops the load with the earlier properties already assigned.
        /// </summary>
        public void OnLoad(Dictionary<string, string> properties)
        {
            string value;
            // bool.Parse accepts the True/False text written by OnSave in any letter case.
            if (properties.TryGetValue(nameof(EnableEquipToSchemeEvents), out value)) EnableEquipToSchemeEvents = bool.Parse(value);
            if (properties.TryGetValue(nameof(EnableSchemeAnalysis), out value)) EnableSchemeAnalysis = bool.Parse(value);
            if (properties.TryGetValue(nameof(NotCreateOldEventMessage), out value)) NotCreateOldEventMessage = bool.Parse(value);
            if (properties.TryGetValue(nameof(OldEventMessageAge), out value)) OldEventMessageAge = int.Parse(value, CultureInfo.InvariantCulture);
            // The integer is cast to the enum without a range check, so an unknown number is kept
            // as it is.
            if (properties.TryGetValue(nameof(MessageSourceEnable), out value)) MessageSourceEnable = (ObjectSourceEnum)int.Parse(value, CultureInfo.InvariantCulture);
            // Parsed as short to match OnSave; a value outside -32768..32767 throws
            // OverflowException.
            if (properties.TryGetValue(nameof(MessageSource), out value)) MessageSource = (SystemMessageSourceTypeEnum)short.Parse(value, CultureInfo.InvariantCulture);
            if (properties.TryGetValue(nameof(AutoResetMessageStatus), out value)) AutoResetMessageStatus = bool.Parse(value);
            if (properties.TryGetValue(nameof(AutoResetMessageStatusAge), out value)) AutoResetMessageStatusAge = int.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Existing entries under the same keys are replaced, and other keys in the dictionary are
        /// left alone.
        /// </summary>
        public bool OnSave(Dictionary<string, string> properties)
        {
            // bool.ToString writes True or False, which OnLoad reads back.
            properties[nameof(EnableEquipToSchemeEvents)] = EnableEquipToSchemeEvents.ToString();
            properties[nameof(EnableSchemeAnalysis)] = EnableSchemeAnalysis.ToString();
            properties[nameof(NotCreateOldEventMessage)] = NotCreateOldEventMessage.ToString();
            properties[nameof(OldEventMessageAge)] = OldEventMessageAge.ToString(CultureInfo.InvariantCulture);
            properties[nameof(MessageSourceEnable)] = ((int)MessageSourceEnable).ToString(CultureInfo.InvariantCulture);
            // Cast to short before writing so that the round trip with short.Parse in OnLoad
            // holds.
            properties[nameof(MessageSource)] = ((short)MessageSource).ToString(CultureInfo.InvariantCulture);
            properties[nameof(AutoResetMessageStatus)] = AutoResetMessageStatus.ToString();
            properties[nameof(AutoResetMessageStatusAge)] = AutoResetMessageStatusAge.ToString(CultureInfo.InvariantCulture);
            return true;
        }
    }
}
