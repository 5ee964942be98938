/*
 * Extends the value context with the output fields, scheme and handler settings that
 * MsPresentHandler subclasses read and write during calculation. Lookups match output fields to
 * scheme parameters and group them into Delta/Total pairs, and the SetValue overloads copy values
 * into target fields. GetSourceByChannels, GetAggregateValues, GetUnaryValue and GetBinaryValue
 * build MsPresentFieldValuePair results from field values. Handlers pass these results to
 * SetValue, which ignores null results and null values in value pairs, so a helper that finds
 * nothing leaves the target unchanged.
 */
using DevExpress.Xpo.Metadata;
using ObvaTo.Data.SpData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    ///     Раширенный контекст обработчика для преобразования значений объекта
    ///         для DbArchiveTPPresent.
    /// </summary>
    public class MsPresentValueObjectContext : ValueObjectContext
    {
        #region ClassInfo

        /// <summary>
        ///     Информация о xpo классе для которого redirect.
        /// </summary>
        public XPClassInfo PresentClassInfo { get; private set; }

        #endregion

        #region Object

        /// <summary>
        ///     Текущий экзепляр объекта с полями presentClass.
        /// </summary>
        public DbArchiveMeasureScheme PresentObject { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// Поля
        /// </summary>
        public List<MsPresentField> Fields { get; private set; }

        #endregion

        #region Scheme

        /// <summary>
        ///     Схема измерений.
        /// </summary>
        public SchemeInfo SchemeInfo { get; private set; }

        #endregion

        #region ArchiveTimeSpan

        /// <summary>
        /// Интервал архивов.
        /// </summary>
        public ArchiveTimeSpan ArchiveTimeSpan { get; private set; }

        #endregion

        #region HandlerProperies

        /// <summary>
        /// Свойства для обработки данных.
        /// </summary>
        public MsPresentHandlerProperies HandlerProperies { get; set; }

        #endregion
        
        #region MsPresentValueObjectContext()

        /// <summary>
        /// The fields list is stored by reference, not copied; PresentObject and the base Object
        /// are left for the caller to set.
        /// </summary>
        public MsPresentValueObjectContext(XPClassInfo presentClassInfo, List<MsPresentField> fields, SchemeInfo schemeInfo, ArchiveTimeSpan archiveTimeSpan, MsPresentHandlerProperies handlerProperies) : base()
        {
            this.PresentClassInfo = presentClassInfo;
            this.Fields = fields;
            this.SchemeInfo = schemeInfo;
            this.ArchiveTimeSpan = archiveTimeSpan;
            this.HandlerProperies = handlerProperies;
        }

        #endregion

        #region FindPresentField

        /// <summary>
        /// Получить поле вывода по заданным параметрам.
        /// </summary>
        public MsPresentField FindPresentField(SchemeParamСontainer container, CommonParamEnum commonParam, bool isTotal)
        {
            return FindPresentField(this.Fields, container, commonParam, isTotal);
        }

        /// <summary>
        /// Получить поле вывода по заданным параметрам.
        /// </summary>
        public static MsPresentField FindPresentField(List<MsPresentField> fields, SchemeParamСontainer container, CommonParamEnum commonParam, bool isTotal)
        {
            // Returns null when the container has no parameter of this common type; otherwise the
            // search is done by the scheme-parameter overload.
            if(!container.SchemeParams.TryGetValue(commonParam, out var schemeParam))
            {
                return null;
            }

            return FindPresentField(fields, schemeParam, isTotal);
        }

        /// <summary>
        /// Получить поле вывода по заданным параметрам.
        /// </summary>
        public static MsPresentField FindPresentField(List<MsPresentField> fields, SchemeParamInfo schemeParam, bool isTotal)
        {
            // A field matches when its SchemeParam == schemeParam and its IsTotal flag is equal.
            // With several matches, the first in list order wins; with none, null is returned.
            return fields.FirstOrDefault(c => c.SchemeParam == schemeParam && c.IsTotal == isTotal);
        }

        #endregion

        #region FindPresentFieldPair

        /// <summary>
        /// Получить пару полей вывода по заданным параметрам.
        /// </summary>
        public MsPresentFieldPair FindPresentFieldPair(SchemeParamСontainer container, CommonParamEnum commonParam)
        {
            return FindPresentFieldPair(this.Fields, container, commonParam);
        }

        /// <summary>
        /// Получить пару полей вывода по заданным параметрам.
        /// </summary>
        public MsPresentFieldPair FindPresentFieldPair(SchemeParamInfo schemeParam)
        {
            return MakePresentFieldPair(this.Fields, schemeParam);
        }

        #endregion

        #region FindPresentFieldPair 

        /// <summary>
        /// Получить пару полей вывода по заданным параметрам.
        /// </summary>
        public static MsPresentFieldPair FindPresentFieldPair(List<MsPresentField> fields, SchemeParamСontainer container, CommonParamEnum commonParam)
        {
            // None is rejected before the container is consulted, so it always yields null.
            if (commonParam == CommonParamEnum.None) return null;

            if (!container.SchemeParams.TryGetValue(commonParam, out var schemeParam))
            {
                return null;
            }

            return MakePresentFieldPair(fields, schemeParam);
        }

        /// <summary>
        /// Получить пару полей вывода по заданным параметрам.
        /// </summary>
        public static MsPresentFieldPair MakePresentFieldPair(List<MsPresentField> fields, SchemeParamInfo schemeParam)
        {
            if (schemeParam == null) return null;
            // IsTotal false marks the Delta field and true the Total field. A pair is returned
            // when at least one of them exists, with the missing side null.
            var fieldDelta = fields.FirstOrDefault(c => c.SchemeParam == schemeParam && c.IsTotal == false);
            var fieldTotal = fields.FirstOrDefault(c => c.SchemeParam == schemeParam && c.IsTotal == true);

            if (fieldDelta == null && fieldTotal == null) return null;

            return new MsPresentFieldPair(fieldDelta, fieldTotal);
        }

        #endregion

        #region SetValue

        /// <summary>
        /// Copies Value even when it is null, but only when both fields are non-null.
        /// </summary>
        public void SetValue(MsPresentField presentField, MsPresentField sourceField)
        {
            if (presentField != null && sourceField != null)
            {
                presentField.Value = sourceField.Value;
            }
        }

        public void SetValue(MsPresentFieldPair presentFieldPair, MsPresentFieldPair sourceFieldPair)
        {
            // Each side is copied only when it exists in both pairs; a source side whose Value is
            // null still overwrites the target.
            if (presentFieldPair?.Delta != null) if (sourceFieldPair?.Delta != null) presentFieldPair.Delta.Value = sourceFieldPair.Delta.Value;
            if (presentFieldPair?.Total != null) if (sourceFieldPair?.Total != null) presentFieldPair.Total.Value = sourceFieldPair.Total.Value;
        }

        public void SetValue(MsPresentFieldPair presentFieldPair, MsPresentFieldValuePair sourceFieldValuePair)
        {
            // Unlike the pair overload, null values are skipped, so a null or empty value pair
            // leaves the target unchanged.
            if (presentFieldPair?.Delta != null && sourceFieldValuePair?.DeltaValue != null) presentFieldPair.Delta.Value = sourceFieldValuePair.DeltaValue;
            if (presentFieldPair?.Total != null && sourceFieldValuePair?.TotalValue != null) presentFieldPair.Total.Value = sourceFieldValuePair.TotalValue;
        }

        #endregion        

        #region GetSourceByChannels

        /// <summary>
        /// context supplies the output fields for each channel parameter, and scheme supplies the
        /// channels.
        /// </summary>
        internal MsPresentFieldValuePair GetSourceByChannels(MsPresentValueObjectContext context, SchemeInfo scheme, CommonParamEnum channelParamType, params SchemeChannelTypeEnum[] channelsType)
        {
            VspFunctionTypeAggregateEnum aggregateType;
            // The parameter type picks the aggregation: quantities are summed across channels,
            // TimeWorkChannel takes the minimum and TimeIdleChannel the maximum. None yields null,
            // and any other type throws.
            switch (channelParamType)
            {
                case CommonParamEnum.None: return null;

                case CommonParamEnum.Weight:
                case CommonParamEnum.Volume:
                case CommonParamEnum.ThermalEnergy:
                case CommonParamEnum.ElectricEnergyActiveDirect:
                case CommonParamEnum.ElectricEnergyActiveReverse:
                case CommonParamEnum.ElectricEnergyReactiveDirect:
                case CommonParamEnum.ElectricEnergyReactiveReverse:
                case CommonParamEnum.VolumeDirect:
                case CommonParamEnum.VolumeReverse:
                case CommonParamEnum.VolumeWork:
                case CommonParamEnum.VolumeStandart:
                case CommonParamEnum.VolumeWorkDirect:
                case CommonParamEnum.VolumeWorkReverse:
                case CommonParamEnum.VolumeStandartDirect:
                case CommonParamEnum.VolumeStandartReverse:
                case CommonParamEnum.ElectricEnergyActive:
                case CommonParamEnum.ElectricEnergyReactive:
                    aggregateType = VspFunctionTypeAggregateEnum.Sum;
                    break;
                case CommonParamEnum.TimeWorkChannel:
                    aggregateType = VspFunctionTypeAggregateEnum.Min;
                    break;
                case CommonParamEnum.TimeIdleChannel:
                    aggregateType = VspFunctionTypeAggregateEnum.Max;
                    break;
                default: throw new Exception("Недопустимый измеряемый параметр");
            }

            SchemeParamInfo channelParam = null;
            MsPresentFieldPair presentFieldPairChannel = null;

            List<double>[] vals = new List<double>[2] { new List<double>(), new List<double>() };   //  0 - в росте, 1 - в интервале
            // Only non-excluded channels whose type is in channelsType count; an empty
            // channelsType selects every channel.
            foreach (var channel in scheme.Channels) //   если есть расчётные каналы
            {
                if (channel.Key.IsExclude == true) continue;
                if (!(channelsType.Length == 0 || channelsType.Contains(channel.Key.ChannelType))) continue;
                // A single selected channel that lacks the parameter, has no output fields for it,
                // or has no value makes the whole result null rather than a partial aggregate.
                if (!channel.SchemeParams.TryGetValue(channelParamType, out channelParam)) return null;
                if ((presentFieldPairChannel = context.FindPresentFieldPair(channelParam)) == null) return null;
                if (presentFieldPairChannel.HasAnyValue == false) return null;

                if (aggregateType == VspFunctionTypeAggregateEnum.Sum)
                {
                    // When summing, channel types SO_out, GVS_out, SN_out and Condensat are added
                    // negated. For example, SO_in Delta 10 and SO_out Delta 4 give 10 + (-4) = 6.
                    // SO_out_rev is not in this list and is added as is.
                    if (channel.Key.ChannelType == SchemeChannelTypeEnum.SO_out
                        || channel.Key.ChannelType == SchemeChannelTypeEnum.GVS_out
                        || channel.Key.ChannelType == SchemeChannelTypeEnum.SN_out
                        || channel.Key.ChannelType == SchemeChannelTypeEnum.Condensat)
                    {
                        if (presentFieldPairChannel.Delta?.Value != null) vals[0].Add(-Convert.ToDouble(presentFieldPairChannel.Delta.Value));
                        if (presentFieldPairChannel.Total?.Value != null) vals[1].Add(-Convert.ToDouble(presentFieldPairChannel.Total.Value));
                        continue;
                    }
                }

                if (presentFieldPairChannel.Delta?.Value != null) vals[0].Add(Convert.ToDouble(presentFieldPairChannel.Delta.Value));
                if (presentFieldPairChannel.Total?.Value != null) vals[1].Add(Convert.ToDouble(presentFieldPairChannel.Total.Value));

            }

            // When no channel was selected, both lists are empty and the result is null.
            return GetAggregateValues(aggregateType, vals);
        }

        #endregion

        #region GetAggregateValues

        internal MsPresentFieldValuePair GetAggregateValues(VspFunctionTypeAggregateEnum funcType, List<double>[] vals)
        {
            // Returns null when nothing was collected, so SetValue leaves the target untouched.
            if (vals[0].Count == 0 && vals[1].Count == 0) return null;

            MsPresentFieldValuePair result = new MsPresentFieldValuePair();

            // TotalValue is taken only when exactly one Total was collected. With two or more
            // Totals it stays null, whatever funcType is.
            if (vals[1].Count == 1) result.TotalValue = vals[1][0];
            switch (funcType)
            {
                // Delta is aggregated by funcType and stays null when only Totals were collected;
                // e.g. Min over [21, 24] gives 21.
                case VspFunctionTypeAggregateEnum.Sum: result.DeltaValue = vals[0].Count > 0 ? (double?)vals[0].Sum() : null; break;
                case VspFunctionTypeAggregateEnum.Min: result.DeltaValue = vals[0].Count > 0 ? (double?)vals[0].Min() : null; break;
                case VspFunctionTypeAggregateEnum.Max: result.DeltaValue = vals[0].Count > 0 ? (double?)vals[0].Max() : null; break;
                case VspFunctionTypeAggregateEnum.Avg: result.DeltaValue = vals[0].Count > 0 ? (double?)vals[0].Average() : null; break;

                //  остальные функции в контексте - пар невозможны
                default: throw new Exception("Неизвестный тип функции");
            }

            return result;
        }

        #endregion

        #region GetUnaryValue

        internal MsPresentFieldValuePair GetUnaryValue(VspFunctionTypeUnaryEnum funcType, IPresentFieldValuePair pair)
        {
            // Only Delta is transformed, and TotalValue of the result always stays null. A null
            // pair or null Delta gives an empty pair rather than null.
            MsPresentFieldValuePair result = new MsPresentFieldValuePair();

            switch (funcType)
            {
                case VspFunctionTypeUnaryEnum.Minus:
                    if (pair != null && pair.DeltaValue != null) result.DeltaValue = -Convert.ToDouble(pair.DeltaValue);
                    break;
                case VspFunctionTypeUnaryEnum.Abs:
                    if (pair != null && pair.DeltaValue != null) result.DeltaValue = Math.Abs(Convert.ToDouble(pair.DeltaValue));
                    break;
                default: throw new Exception("Неизвестный тип");
            }

            return result;
        }

        #endregion

        #region GetBinaryValue

        internal MsPresentFieldValuePair GetBinaryValue(VspFunctionTypeBinaryEnum funcType, IPresentFieldValuePair pairLeft, IPresentFieldValuePair pairRight)
        {
            MsPresentFieldValuePair result = new MsPresentFieldValuePair();

            // The result gets a Delta only when both inputs have one; e.g. Plus of 70 and 30 gives
            // 100. Otherwise an empty pair is returned, which SetValue ignores. funcType is
            // checked only when both Deltas are present, so an unknown type with a missing Delta
            // does not throw.
            if (pairLeft != null && pairLeft.DeltaValue != null && pairRight != null && pairRight.DeltaValue != null)
            {
                switch (funcType)
                {
                    case VspFunctionTypeBinaryEnum.Plus: result.DeltaValue = Convert.ToDouble(pairLeft.DeltaValue) + Convert.ToDouble(pairRight.DeltaValue); break;
                    case VspFunctionTypeBinaryEnum.Minus: result.DeltaValue = Convert.ToDouble(pairLeft.DeltaValue) - Convert.ToDouble(pairRight.DeltaValue); break;
                    default: throw new Exception("Неизвестный тип");
                }
            }

            return result;
        }

        #endregion
    }
}
