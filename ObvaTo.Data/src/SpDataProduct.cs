/*
 * Builds and persists per-scheme analysis settings: which events the analysis registers for a
 * metering scheme, with their set points and thresholds. The AnalysisSettings constructor reads
 * the scheme's channels, scopes and system type and creates a default setting for each event that
 * applies, registering every one in the Settings dictionary keyed by its event. The typed
 * properties and HashSets keep the same objects, so a change made through either view is seen by
 * both. FromDb or FromXml then overlays stored values onto these defaults, and Save or ToXml
 * writes back only the enabled settings. SetPoint is the value type of out-of-set-point settings
 * and round-trips through a small XML string with invariant-culture numbers.
 */
namespace ObvaTo.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;
    using ObvaTo.Data.SpDef;

    /// <summary>
    /// Уставка на регистрацию события
    /// </summary>
    public class AnalysisSettingOutOfSetPoint : AnalysisSetting
    {
        /// <summary>
        /// Схемный параметр
        /// </summary>
        public SchemeParamInfo SchemeParam { get; set; }

        /// <summary>
        /// Значение
        /// </summary>
        public SetPoint Value { get; set; }

        /// <summary>
        /// Включена ли верхняя граница
        /// </summary>
        public bool EnableHi => Enable && Value.Hi != null;

        /// <summary>
        /// Включена ли нижняя граница
        /// </summary>
		public bool EnableLo => Enable && Value.Lo != null;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="schemeEvent">Событие</param>
        /// <param name="schemeParam">Параметр</param>
        /// <param name="setPoint">Уставка</param>
        public AnalysisSettingOutOfSetPoint(SchemeEventMeaning schemeEvent, SchemeParamInfo schemeParam, SetPoint setPoint) :
            base(schemeEvent)
        {
            // The event goes to the base class and is used as the dictionary key by
            // AnalysisSettings. The parameter and set point are only kept here, and the set point
            // is what later load and save calls replace and serialize.
            SchemeParam = schemeParam;
            Value = setPoint;
        }

        /// <summary>
        /// Загрузка данных
        /// </summary>
        /// <param name="value">Значение из БД</param>
        protected override void OnLoadData(string value)
        {
            // Replaces the whole set point with one parsed from the stored string, so the unit
            // also comes from the stored value. A stored value without a MeasureUnit attribute
            // leaves the unit null, and a root element other than SetPoint throws.
            Value = SetPoint.Parse(value);
        }

        /// <summary>
        /// Выгрузка данных
        /// </summary>
        /// <returns>Значение для БД</returns>
        protected override string OnSaveData()
        {
            // The stored form is the XML text built by SetPoint.ToString, which SetPoint.Parse in
            // OnLoadData reads back.
            return Value.ToString();
        }

        /// <summary>
        /// Получить текст
        /// </summary>
        /// <returns>Текст</returns>
        public override string GetValueText()
        {
            // Builds a human-readable range from whichever bounds are set. For example, Lo 10 and
            // Hi 20 give "от 10 <unit>; до 20 <unit>". Only Hi gives just the "до" part. With
            // neither bound set, the result is an empty string.
            var list = new List<string>();
            if (Value.Lo != null)
                list.Add($"от {Value.Lo} {Value.MeasureUnit}");
            if (Value.Hi != null)
                list.Add($"до {Value.Hi} {Value.MeasureUnit}");
            return string.Join("; ", list);
        }
    }

    /// <summary>
    /// Уставка
    /// </summary>
    public class SetPoint
    {
        /// <summary>
        /// Корневой элемент
        /// </summary>
        public const string XName = "SetPoint";

        /// <summary>
        /// Нижняя граница
        /// </summary>
        public double? Lo { get; set; }

        /// <summary>
        /// Верхняя граница
        /// </summary>
        public double? Hi { get; set; }

        /// <summary>
        /// Единица измерения
        /// </summary>
        public MeasureUnitInfo MeasureUnit { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public SetPoint()
        {

        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="lo">Нижняя граница</param>
        /// <param name="hi">Верхняя граница</param>
        /// <param name="measureUnit">Единица измерения</param>
        public SetPoint(double? lo, double? hi, MeasureUnitTypeEnum measureUnit)
        {
            // Either bound may be null, meaning that side of the range is not checked; EnableLo
            // and EnableHi on the owning setting test exactly this.
            Lo = lo;
            Hi = hi;
            // The unit is stored as the looked-up MeasureUnitInfo, not as the enum value.
            // Serialization later writes back its Type as an integer.
            MeasureUnit = MeasureUnitHelper.FindMeasureUnit(measureUnit, false);
        }

        /// <summary>
        /// Иное приведение
        /// </summary>
        /// <param name="measureUnit">Единица измерения</param>
        /// <returns>Новая уставка</returns>
        public SetPoint ConverToMeasureUnit(MeasureUnitInfo measureUnit)
        {
            // Returns a new SetPoint and leaves this one unchanged. The target unit is set even
            // when both bounds are null.
            SetPoint newSetPoint = new SetPoint() { MeasureUnit = measureUnit };
            // Each bound is converted on its own from the current unit to the target unit, and a
            // null bound stays null in the result.
            if (Lo != null)
                newSetPoint.Lo = MeasureUnitHelper.Convert(Lo.Value, MeasureUnit, measureUnit);
            if (Hi != null)
                newSetPoint.Hi = MeasureUnitHelper.Convert(Hi.Value, MeasureUnit, measureUnit);
            return newSetPoint;
        }

        /// <summary>
        /// Преобразование в строку
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Produces a single SetPoint element whose attributes are present only for non-null
            // values, e.g. Lo 24 with Hi null gives an element with Lo="24" and a MeasureUnit
            // attribute but no Hi.
            XElement xObject = new XElement(XName);
            if (Lo != null)
                xObject.Add(new XAttribute("Lo", Lo.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            if (Hi != null)
                xObject.Add(new XAttribute("Hi", Hi.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            if (MeasureUnit != null)
                xObject.Add(new XAttribute("MeasureUnit", ((int)MeasureUnit.Type).ToString(System.Globalization.CultureInfo.InvariantCulture)));
            return xObject.ToString();
        }

        /// <summary>
        /// Парсинг
        /// </summary>
        /// <param name="value">Строка</param>
        /// <returns>Уставка</returns>
        public static SetPoint Parse(string value)
        {
            // Malformed text makes XElement.Parse throw. The value must be a single element with
            // no surrounding content.
            XElement xObject = XElement.Parse(value);
            // Only an unqualified SetPoint root is accepted. Any other name throws
            // ArgumentException carrying that element's local name.
            if (xObject.Name != XName)
                throw new ArgumentException(xObject.Name.LocalName);
            SetPoint setPoint = new SetPoint();
            // Each attribute is optional. When the lookup reports no attribute, the matching
            // property keeps its null default. A present attribute that is not a valid
            // invariant-culture number makes double.Parse or int.Parse throw.
            if (xObject.TryGetAttributeValue("Lo", out string val))
                setPoint.Lo = double.Parse(val, System.Globalization.CultureInfo.InvariantCulture);
            if (xObject.TryGetAttributeValue("Hi", out val))
                setPoint.Hi = double.Parse(val, System.Globalization.CultureInfo.InvariantCulture);
            if (xObject.TryGetAttributeValue("MeasureUnit", out val))
                setPoint.MeasureUnit = MeasureUnitHelper.FindMeasureUnit(int.Parse(val, System.Globalization.CultureInfo.InvariantCulture), false);
            return setPoint;
        }
    }

    /// <summary>
    /// Настройки анализа
    /// </summary>
    public class AnalysisSettings
    {
        /// <summary>
        /// Настройки
        /// </summary>
        public Dictionary<SchemeEventMeaning, AnalysisSetting> Settings { get; private set; }

        /// <summary>
        /// Параметры для вне уставок
        /// </summary>
        public HashSet<AnalysisSettingOutOfSetPoint> OutOfSetPointSettings { get; private set; }

        /// <summary>
        /// Параметры для счета вне уставок
        /// </summary>
        public HashSet<AnalysisSettingOutOfSetPoint> InSetPointSettings { get; private set; }

        /// <summary>
        /// Параметры для вне уставок за сутки (для усреднения нужен полный счет)
        /// </summary>
        public HashSet<AnalysisSettingOutOfSetPoint> OutOfSetPointDaySettings { get; private set; }

        /// <summary>
        /// Параметры для счета в уставках за сутки (для усреднения нужен полный счет)
        /// </summary>
        public HashSet<AnalysisSettingOutOfSetPoint> InSetPointDaySettings { get; private set; }

        /// <summary>
        /// Параметры вне среднего за сутки
        /// </summary>
        public HashSet<AnalysisSettingOutOfAvg> OutOfAvgDaySettings { get; private set; }

        /// <summary>
        /// Параметры Течь
        /// </summary>
        public HashSet<AnalysisSettingLeak> LeakSettings { get; private set; }

        /// <summary>
        /// Параметры Срабатывание защиты от превышения внутреннего давления
        /// </summary>
        public HashSet<AnalysisSettingDischarge> DischargeSettings { get; private set; }

        /// <summary>
        /// Время работы
        /// </summary>
        public AnalysisSettingOutOfSetPoint TimeWork_Day_Lo { get; private set; }

        /// <summary>
        /// Обратный и преобладающий прямой расход для СО
        /// </summary>
        public AnalysisSettingNotBalance ReverceMoreDirect_Weight_SO { get; private set; }

        /// <summary>
        /// Обратный и преобладающий прямой расход для ГВС
        /// </summary>
        public AnalysisSettingNotBalance ReverceMoreDirect_Weight_GVS { get; private set; }

        /// <summary>
        /// Небаланс расходов между камерами
        /// </summary>
        public AnalysisSettingNotBalance NotBalance_Weight { get; private set; }

        /// <summary>
        /// Потребление массы в канале отрицательное
        /// </summary>
        public AnalysisSetting MinusAnyChannel_Weight { get; private set; }

        /// <summary>
        /// Потребление теплоэнергии отрицательное
        /// </summary>
        public AnalysisSetting Minus_ThermalEnergyConsumed_TS { get; private set; }

        /// <summary>
        /// Потребление теплоэнергии отрицательное
        /// </summary>
        public AnalysisSetting Minus_ThermalEnergyConsumed_SO { get; private set; }

        /// <summary>
        /// Потребление теплоэнергии отрицательное
        /// </summary>
        public AnalysisSetting Minus_ThermalEnergyConsumed_GVS { get; private set; }

        /// <summary>
        /// Недостоверные данные
        /// </summary>
        public AnalysisSetting BadData { get; private set; }

        /// <summary>
        /// Вне температурного графика
        /// </summary>
        public AnalysisSetting OutOfTemperatureGraph { get; private set; }

        /// <summary>
        /// Обнуление массы
        /// </summary>
        public HashSet<AnalysisSettingNullMass> NullMassSettings { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="scheme">Схема</param>
        public AnalysisSettings(SchemeInfo scheme)
        {
            // The dictionary must exist before the first Define call, since every Define writes
            // into it.
            Settings = new Dictionary<SchemeEventMeaning, AnalysisSetting>();

            // Each assignment sets the typed property first and then passes the same collection to
            // Define, so the HashSet and the dictionary share the setting objects. Later Define
            // calls with an equal event key overwrite the dictionary entry, but the earlier
            // HashSet still holds its own object. Apart from these groups, the constructor also
            // adds TimeWork_Day_Lo with a default lower bound of 24 hours and no upper bound, so
            // only its low side is enabled.
            Define(OutOfSetPointSettings = GetOutOfSetSettings(scheme, CommonEventGroupTypeEnum.OutOfSetPoint));
            Define(InSetPointSettings = GetOutOfSetSettings(scheme, CommonEventGroupTypeEnum.InSetPoint));
            Define(OutOfSetPointDaySettings = GetOutOfSetSettings(scheme, CommonEventGroupTypeEnum.OutOfSetPointDay));
            Define(InSetPointDaySettings = GetOutOfSetSettings(scheme, CommonEventGroupTypeEnum.InSetPointDay));
            Define(OutOfAvgDaySettings = GetOutOfAvgSettings(scheme));
            Define(LeakSettings = GetLeakSettings(scheme));
            Define(DischargeSettings = GetDischargeSettings(scheme));

            //Время работы - должно быть более 0
            Define(TimeWork_Day_Lo = new AnalysisSettingOutOfSetPoint(new SchemeEventMeaning(CommonEventTypeEnum.TimeWork_Day_Lo), scheme.FindParam(CommonParamEnum.TimeWork), new SetPoint(24, null, MeasureUnitTypeEnum.Hour)));

            //Обратный и преобладающий прямой расход. По умолчанию отключен, 4%.
            if (scheme.Channels.Any(it => it.Key.ChannelType == SchemeChannelTypeEnum.SO_in))
                if (scheme.Channels.Any(it => it.Key.ChannelType == SchemeChannelTypeEnum.SO_out))
                    Define(ReverceMoreDirect_Weight_SO = new AnalysisSettingNotBalance(new SchemeEventMeaning(CommonEventTypeEnum.ReverseMoreDirect_Weight, SchemeSystemTypeEnum.SO), CommonParamEnum.Weight, 4));
            // The GVS reverse-flow check is created only when the scheme has at least one GVS_in
            // and at least one GVS_out channel, like the SO check above it. The last argument 4 is
            // the default threshold, which the comment above gives as 4%.
            if (scheme.Channels.Any(it => it.Key.ChannelType == SchemeChannelTypeEnum.GVS_in))
                if (scheme.Channels.Any(it => it.Key.ChannelType == SchemeChannelTypeEnum.GVS_out))
                    Define(ReverceMoreDirect_Weight_GVS = new AnalysisSettingNotBalance(new SchemeEventMeaning(CommonEventTypeEnum.ReverseMoreDirect_Weight, SchemeSystemTypeEnum.GVS), CommonParamEnum.Weight, 4));

            //Небаланс массовых расходов. По умолчанию отключен, 4%.
            if (scheme.Channels.Any(it => it.Key.ChannelType == SchemeChannelTypeEnum.SO_in))
                if (scheme.Channels.Any(it => it.Key.ChannelType == SchemeChannelTypeEnum.SO_out))
                    if (!scheme.IsOpen || scheme.Channels.Any(it => it.Key.ChannelType == SchemeChannelTypeEnum.GVS_in))
                        Define(NotBalance_Weight = new AnalysisSettingNotBalance(new SchemeEventMeaning(CommonEventTypeEnum.NotBalance_Weight), CommonParamEnum.Weight, 4));

            //Потребление массы в канале отрицательное
            if (scheme.Channels.Any(it => it.SchemeParams.ContainsKey(CommonParamEnum.Weight)))
                Define(MinusAnyChannel_Weight = new AnalysisSetting(new SchemeEventMeaning(CommonEventTypeEnum.MinusAnyChannel_Weight)));

            //Потребление теплоэнергии отрицательное, включено по умолчанию
            if (scheme.FindParam(CommonParamEnum.ThermalEnergyConsumedTS) != null)
                Define(Minus_ThermalEnergyConsumed_TS = new AnalysisSetting(new SchemeEventMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed)));

            //Потребление теплоэнергии отрицательное, включено по умолчанию
            if (scheme.FindParam(CommonParamEnum.ThermalEnergyConsumedSO) != null)
                Define(Minus_ThermalEnergyConsumed_SO = new AnalysisSetting(new SchemeEventMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed, SchemeSystemTypeEnum.SO)));

            //Потребление теплоэнергии отрицательное, включено по умолчанию
            if (scheme.FindParam(CommonParamEnum.ThermalEnergyConsumedGVS) != null)
                Define(Minus_ThermalEnergyConsumed_GVS = new AnalysisSetting(new SchemeEventMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed, SchemeSystemTypeEnum.GVS)));

            //Недостоверные данные, включено по умолчанию
            Define(BadData = new AnalysisSetting(new SchemeEventMeaning(CommonEventTypeEnum.BadData)));

            //Температурный график, включено по умолчанию
            if (SchemeHelper.AllowTemperatureGraph(scheme.SystemType))
                Define(OutOfTemperatureGraph = new AnalysisSetting(new SchemeEventMeaning(CommonEventTypeEnum.OutOfTemperatureGraph)));

            //Обнуление массы
            Define(NullMassSettings = GetNullMassSettings(scheme));
        }

        /// <summary>
        /// Запоминание
        /// </summary>
        /// <param name="setting"></param>
        private void Define(AnalysisSetting setting)
        {
            // The indexer replaces any existing entry with an equal SchemeEvent, so for duplicate
            // events the setting defined last wins.
            Settings[setting.SchemeEvent] = setting;
        }

        /// <summary>
        /// Запоминание
        /// </summary>
        /// <param name="settings"></param>
        private void Define(IEnumerable<AnalysisSetting> settings)
        {
            // Passes each element of the group to the single-setting overload above. Within one
            // HashSet the enumeration order, and so which of two equal-keyed items wins, is not
            // fixed.
            VspCommonHelper.ForEach(settings, it => Define(it));
        }

        /// <summary>
        /// Получить настройку
        /// </summary>
        /// <param name="schemeEvent"></param>
        /// <returns></returns>
        public AnalysisSetting GetSetting(SchemeEventMeaning schemeEvent)
        {
            // Returns null for events this scheme has no setting for, for example the temperature
            // graph when the system type does not allow it.
            if (Settings.TryGetValue(schemeEvent, out var setting))
                return setting;
            return null;
        }

        /// <summary>
        /// Получить обработки
        /// </summary>
        /// <returns></returns>
        public List<AnalysisSetting> GetSettings(PollDataTypeEnum pollData)
        {
            // HasFlag is true only when every bit of pollData is set in the setting's PollData. A
            // combined flag therefore needs all its bits, and a zero value matches every setting.
            return Settings.Values.Where(it => it.PollData.HasFlag(pollData)).ToList();
        }

        /// <summary>
        /// Из БД
        /// </summary>
        /// <param name="scheme">Схема</param>
        /// <param name="dbSettings">Настройки</param>
        /// <returns>Значение</returns>
        public static AnalysisSettings FromDb(SchemeInfo scheme, Dictionary<SchemeEventMeaning, DbMeasureSchemeAnalysisSetting> dbSettings = null)
        {
            // Defaults are always built from the scheme first, and stored values are only overlaid
            // onto them. Without dbSettings the result holds just the defaults.
            var settings = new AnalysisSettings(scheme);
            // A null dictionary skips loading. An empty one leaves every setting at its default.
            if (dbSettings != null)
                settings.LoadData(dbSettings);

            return settings;
        }

        /// <summary>
        /// Загрузка данных
        /// </summary>
        /// <param name="dbSettings">Настройки</param>
        private void LoadData(Dictionary<SchemeEventMeaning, DbMeasureSchemeAnalysisSetting> dbSettings)
        {
            // Iterates the scheme's own settings, not the stored rows. Rows whose event has no
            // setting in this scheme are ignored, and settings without a row keep their defaults.
            foreach (var setting in Settings.Values)
            {
                if (dbSettings.TryGetValue(setting.SchemeEvent, out var dbSetting))
                    setting.LoadData(dbSetting);
            }
        }

        /// <summary>
        /// Сохранение в БД
        /// </summary>
        /// <param name="dbMeasureScheme">Схема</param>
        /// <param name="isSummer">Сезон, true - лето</param>
        /// <param name="dbSettings">Настройки</param>
        public void Save(DbMeasureScheme dbMeasureScheme, bool isSummer, Dictionary<SchemeEventMeaning, DbMeasureSchemeAnalysisSetting> dbSettings)
        {
            // Only enabled settings are written. A disabled setting leaves any existing row
            // untouched rather than deleting it.
            foreach (var setting in Settings.Values)
            {
                if (setting.Enable)
                {
                    // A matched row is reused and removed from the caller's dictionary. After
                    // Save, that dictionary holds only rows no enabled setting wrote to.
                    if (dbSettings.TryGetValue(setting.SchemeEvent, out var dbSetting))
                    {
                        dbSettings.Remove(setting.SchemeEvent);
                    }
                    else
                    {
                        // A new row is created in the scheme's session, linked to the scheme,
                        // given the season flag and the event identity before the value is
                        // written. An existing row keeps the season flag it already has.
                        dbSetting = new DbMeasureSchemeAnalysisSetting(dbMeasureScheme.Session);
                        dbSetting.MeasureSchemeId = dbMeasureScheme;
                        dbSetting.IsSummer = isSummer;
                        setting.SchemeEvent.ToDb(dbSetting);
                    }
                    // Both paths end here, so the setting's value is written to the reused row and
                    // to a newly created one alike.
                    setting.SaveData(dbSetting);
                }
            }

            //Удаление старого в ОТБД не предусматривается
            //Таблица небольшая и меняется очень редко, нет особого смысла заморачиваться
        }

        /// <summary>
        /// Из XML
        /// </summary>
        /// <param name="xObject"></param>
        public void FromXml(XElement xObject)
        {
            // Without an AnalysisSettings child, nothing changes. Only settings named in the XML
            // are updated, and the others keep their current state.
            if (xObject.TryGetElement("AnalysisSettings", out var xAnalysisSettings))
            {
                foreach (var child in xAnalysisSettings.Elements("AnalysisSetting"))
                {
                    if (child.TryGetElement("SchemeEvent", out var xSchemeEvent))
                    {
                        // Entries without a SchemeEvent element, with an event that cannot be
                        // read, or with an event that has no setting in this scheme are skipped
                        // silently.
                        var schemeEvent = SchemeEventMeaning.FromXml(xSchemeEvent);
                        if (schemeEvent != null && Settings.TryGetValue(schemeEvent, out var setting))
                        {
                            setting.FromXml(child);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// В XML
        /// </summary>
        /// <param name="xObject"></param>
        public void ToXml(XElement xObject)
        {
            // Mirrors FromXml: each enabled setting becomes an AnalysisSetting element holding a
            // SchemeEvent element plus the setting's own data.
            XElement xAnalysisSettings = new XElement("AnalysisSettings");
            foreach (var setting in Settings.Values)
            {
                if (setting.Enable)
                {
                    XElement xChild = new XElement("AnalysisSetting");
                    xChild.Add(setting.SchemeEvent.ToXml("SchemeEvent"));
                    setting.ToXml(xChild);
                    xAnalysisSettings.Add(xChild);
                }
            }

            // The wrapper is added only when at least one setting is enabled. A scheme with none
            // enabled adds nothing, and a later FromXml on that output changes nothing.
            if (xAnalysisSettings.Elements().Any())
                xObject.Add(xAnalysisSettings);
        }

        /// <summary>
        /// Сформировать список уставок на регистрацию событий
        /// </summary>
        /// <param name="scheme">Схема</param>
        /// <param name="group">Группа</param>
        private HashSet<AnalysisSettingOutOfSetPoint> GetOutOfSetSettings(SchemeInfo scheme, CommonEventGroupTypeEnum group)
        {
            // Collects one set-point setting per matching event and scope from the global event
            // table for the given group, for example OutOfSetPoint or InSetPointDay.
            HashSet <AnalysisSettingOutOfSetPoint> settings = new HashSet<AnalysisSettingOutOfSetPoint>();
            foreach (var commonEvent in CommonEventHelper.Events.Values)
            {
                if (commonEvent.EventGroupType == group)
                {
                    // Only events whose OutOfRangeType is Unknown are handled here. Events with a
                    // specific range type are skipped.
                    if (commonEvent.OutOfRangeType != CommonEventOutOfRangeTypeEnum.Unknown)
                        continue;

                    switch (commonEvent.Type)
                    {
                        // The four temperature-difference events all take this branch, whatever
                        // group is being built.
                        case CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures:
                        case CommonEventTypeEnum.OutOfSetPoint_Day_DifferenceOfTemperatures:
                        case CommonEventTypeEnum.InSetPoint_DifferenceOfTemperatures:
                        // These get one SO-scoped setting with a default lower bound of 3 °C and
                        // no upper bound, and only when the scheme has exactly one SO_in and one
                        // SO_out channel. With two supply channels, for example, none is created.
                        case CommonEventTypeEnum.InSetPoint_Day_DifferenceOfTemperatures:
                            //Уставка в 3 градуса, только для закрытой системы
                            if (scheme.Channels.Count(it => it.Key.ChannelType == SchemeChannelTypeEnum.SO_in) == 1 &&
                               scheme.Channels.Count(it => it.Key.ChannelType == SchemeChannelTypeEnum.SO_out) == 1)
                            {
                                settings.Add(new AnalysisSettingOutOfSetPoint(
                                                                              new SchemeEventMeaning(commonEvent.Type, SchemeSystemTypeEnum.SO),
                                                                              new SchemeParamInfo(scheme, CommonParamHelper.FindCommonParam(CommonParamEnum.DifferenceOfTemperaturesSO), false, MeasureTypeEnum.None),
                                                                              new SetPoint(3, null, MeasureUnitTypeEnum.Celsius)));
                            }
                            break;

                            // Any other event gets one setting per scheme scope for which
                            // GetSchemeParam finds a parameter.
                            default:
                            foreach (var scope in scheme.AllScopes)
                            {
                                var schemeParam = GetSchemeParam(scheme, commonEvent, scope);
                                if (schemeParam != null)
                                {
                                    // The default set point has a unit but no bounds, so EnableLo
                                    // and EnableHi stay false until bounds are loaded or set.
                                    settings.Add(new AnalysisSettingOutOfSetPoint(new SchemeEventMeaning(commonEvent, scope), schemeParam, new SetPoint { MeasureUnit = GetDefaultMeasureUnit(schemeParam.CommonParam) }));
                                }
                            }
                            break;
                    }
                }
            }

            return settings;
        }

        /// <summary>
        /// Сформировать список уставок на регистрацию событий
        /// </summary>
        /// <param name="scheme">Схема</param>
        private HashSet<AnalysisSettingOutOfAvg> GetOutOfAvgSettings(SchemeInfo scheme)
        {
            // Builds one average-deviation setting per OutOfAvgDay event and scope that resolves
            // to a parameter. It uses the same scope resolution as the default branch of
            // GetOutOfSetSettings but without a set point.
            HashSet<AnalysisSettingOutOfAvg> settings = new HashSet<AnalysisSettingOutOfAvg>();
            foreach (var commonEvent in CommonEventHelper.Events.Values)
            {
                if (commonEvent.EventGroupType == CommonEventGroupTypeEnum.OutOfAvgDay)
                {
                    foreach (var scope in scheme.AllScopes)
                    {
                        var schemeParam = GetSchemeParam(scheme, commonEvent, scope);
                        if (schemeParam != null)
                        {
                            settings.Add(new AnalysisSettingOutOfAvg(new SchemeEventMeaning(commonEvent, scope), schemeParam));
                        }
                    }
                }
            }

            return settings;
        }

        /// <summary>
        /// Сформировать список 
        /// </summary>
        /// <param name="scheme">Схема</param>
        private HashSet<AnalysisSettingLeak> GetLeakSettings(SchemeInfo scheme)
        {
            // Leak settings are keyed by system type for SO and GVS and by channel for cold-water
            // channels, so one scheme can have several.
            HashSet<AnalysisSettingLeak> settings = new();

            // SO needs only the system-type flag, while the GVS entry below also needs a GVS_in
            // channel.
            if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.SO))
                settings.Add(new AnalysisSettingLeak(new(CommonEventTypeEnum.Leak, SchemeSystemTypeEnum.SO)));

            if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.GVS))
            {
                if (scheme.Channels.Any(it => it.Key.ChannelType == SchemeChannelTypeEnum.GVS_in))
                    settings.Add(new AnalysisSettingLeak(new(CommonEventTypeEnum.Leak, SchemeSystemTypeEnum.GVS)));
            }

            // Each HVS channel gets its own leak setting keyed by that channel.
            foreach (var scheme_channel in scheme.Channels.Where(it => it.Key.ChannelType == SchemeChannelTypeEnum.HVS))
            {
                settings.Add(new AnalysisSettingLeak(new(CommonEventTypeEnum.Leak, scheme_channel.Key)));
            }

            return settings;
        }

        /// <summary>
        /// Сформировать список 
        /// </summary>
        /// <param name="scheme">Схема</param>
        private HashSet<AnalysisSettingDischarge> GetDischargeSettings(SchemeInfo scheme)
        {
            // Follows the same rules as GetLeakSettings, but for the discharge event.
            HashSet<AnalysisSettingDischarge> settings = new();

            // An SO entry needs only the SO flag on the system type.
            if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.SO))
                settings.Add(new AnalysisSettingDischarge(new(CommonEventTypeEnum.Discharge, SchemeSystemTypeEnum.SO)));

            // A GVS entry needs both the GVS flag and at least one GVS_in channel.
            if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.GVS))
            {
                if (scheme.Channels.Any(it => it.Key.ChannelType == SchemeChannelTypeEnum.GVS_in))
                    settings.Add(new AnalysisSettingDischarge(new(CommonEventTypeEnum.Discharge, SchemeSystemTypeEnum.GVS)));
            }

            // Each HVS channel gets its own discharge setting keyed by that channel.
            foreach (var scheme_channel in scheme.Channels.Where(it => it.Key.ChannelType == SchemeChannelTypeEnum.HVS))
            {
                settings.Add(new AnalysisSettingDischarge(new(CommonEventTypeEnum.Discharge, scheme_channel.Key)));
            }

            return settings;
        }

        /// <summary>
        /// Сформировать список 
        /// </summary>
        /// <param name="scheme">Схема</param>
        private HashSet<AnalysisSettingNullMass> GetNullMassSettings(SchemeInfo scheme)
        {
            // Only supply, return and reverse-return channels of the SO and GVS systems are
            // checked for mass zeroing. Other channel types get no setting.
            SchemeChannelTypeEnum[] inOutChannelTypes = new SchemeChannelTypeEnum[] {
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                };
            
            // Each matching channel yields one setting keyed by that channel, holding its
            // temperature and weight parameters and a new default TWIValue.
            return scheme.Channels.Where(it => inOutChannelTypes.Contains(it.Key.ChannelType))
                .Select(c => new AnalysisSettingNullMass(
                    new SchemeEventMeaning(CommonEventTypeEnum.NullMassInChannel, c.Key),
                    scheme.FindParam(CommonParamEnum.Temperature, c.Key),
                    scheme.FindParam(CommonParamEnum.Weight, c.Key),
                    new TWIValue())
                )
                .ToHashSet();
            
        }

        /// <summary>
        /// Получить размерность по умолчанию
        /// </summary>
        /// <param name="commonParam"></param>
        /// <returns></returns>
        public static MeasureUnitInfo GetDefaultMeasureUnit(CommonParamInfo commonParam)
        {
            // Time-span parameters default to hours rather than the group's base unit. A parameter
            // without a unit group gets null, and commonParam itself must not be null.
            if (commonParam.UnitGroup?.Type == MeasureUnitGroupTypeEnum.TimeSpan)
                return MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Hour, false);
            return commonParam.UnitGroup?.BaseMeasureUnit;
        }

        /// <summary>
        /// Получить схемный параметр
        /// </summary>
        /// <param name="scheme"></param>
        /// <param name="commonEvent"></param>
        /// <param name="scope"></param>
        /// <returns></returns>
        public static SchemeParamInfo GetSchemeParam(SchemeInfo scheme, CommonEvent commonEvent, SchemeEventScope scope)
        {
            // Channel-sourced events resolve only against a channel scope whose channel exists in
            // the scheme, and then take that channel's parameter for the event's measure type.
            if (commonEvent.SourceType == CommonEventSourceTypeEnum.Channel &&
                scope.Type == SchemeEventScopeTypeEnum.Channel)
            {
                var channel = scheme.Channels.FirstOrDefault(it => it.Key.Equals(scope.Channel));
                if (channel != null)
                    return CommonEventHelper.FindChannelSchemeParam(channel, commonEvent.MeasureParamType);
            }
            else if (commonEvent.SourceType == CommonEventSourceTypeEnum.System ||
                commonEvent.SourceType == CommonEventSourceTypeEnum.SubSystem)
            {
                // System and subsystem events resolve by system-type scope to that system's
                // parameter, or by scheme scope to the TS parameter. Other scope types fall
                // through.
                if (scope.Type == SchemeEventScopeTypeEnum.SystemType)
                    return CommonEventHelper.FindSystemSchemeParam(scheme, scope.SystemType, commonEvent.MeasureParamType);
                else if (scope.Type == SchemeEventScopeTypeEnum.Scheme)
                    return CommonEventHelper.FindTSSchemeParam(scheme, commonEvent.MeasureParamType);
            }
            // Any other pairing of source and scope returns null, and callers then create no
            // setting for that scope.
            return null;
        }
    }
}
