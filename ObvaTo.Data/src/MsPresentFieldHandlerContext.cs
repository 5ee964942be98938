/*
 * Computes derived values for archive rows through a chain of handlers. The constructor reads the
 * context's fields, the scheme's SystemType flags and its channels once, and from them builds an
 * ordered handler list. Each handler gets only the fields it needs, and combinations whose
 * required fields are missing get no handler. For each row, Calculate copies every member into the
 * shared field objects and writes the archive step length in seconds. It then runs every handler
 * in build order and writes all field values back to the row. Because the current row and the
 * field values live on one shared context, calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpData;
namespace ObvaTo.Data
{
    /// <summary>
    /// Holds one context and the handler list built from it. All three Calculate overloads work on
    /// that same context, so an instance is tied to the fields and scheme it was constructed with.
    /// </summary>
    public class MsPresentFieldHandlerContext
    {
        /// <summary>
        /// Built once in the constructor and run in list order on every row. The order comes from
        /// GetMsPresentHandlers, and a handler may read fields that an earlier handler wrote in the
        /// same pass, since all of them share the same field objects.
        /// </summary>
        private List<MsPresentHandler> Handlers;
        /// <summary>
        /// Shared with every handler through its fields. The row-level Calculate sets PresentObject
        /// and fills each field's Value before the handlers run.
        /// </summary>
        private MsPresentValueObjectContext ValueContextScheme;
        /// <summary>
        /// The first field whose member name equals VspDataHelper.NameOfArchivePeriod. Its Value is
        /// overwritten with the step length in seconds before each handler pass, so the value
        /// loaded from the row is replaced and the computed one is written back.
        /// </summary>
        private MsPresentField FieldOfArchivePeriod;
        public MsPresentFieldHandlerContext(MsPresentValueObjectContext valueContextScheme)
        {
            ValueContextScheme = valueContextScheme;
            // Handler choice depends only on the fields, SchemeInfo and HandlerProperies available
            // at this point. Later changes to them on the context do not rebuild the list.
            Handlers = GetMsPresentHandlers(valueContextScheme.Fields, valueContextScheme.SchemeInfo, valueContextScheme.HandlerProperies);
            // Enumerable.First throws InvalidOperationException when no field has the archive
            // period name, so construction fails for such a context. The builder helpers instead
            // use FirstOrDefault and skip their handler.
            FieldOfArchivePeriod = valueContextScheme.Fields.First(c => c.PresentMember.Name == VspDataHelper.NameOfArchivePeriod);
        }
        /// <summary>
        /// Rows are handled strictly one after another through the row overload, each loaded,
        /// calculated and written back before the next. An exception on one row ends the loop, and
        /// rows before it stay updated.
        /// </summary>
        public void Calculate(List<DbArchiveMeasureScheme> rows)
        {
            rows.ForEach(row => this.Calculate(row));
        }
        /// <summary>
        /// Every field is read from the row through its PresentMember, the calculation runs on the
        /// shared context, and every field is written back. Members that no handler touched are
        /// therefore reassigned their own values. The context keeps a reference to this row after
        /// the method returns.
        /// </summary>
        public void Calculate(DbArchiveMeasureScheme rowScheme)
        {
            //Создать обьект конфигурации из Scheme           
            ValueContextScheme.PresentObject = rowScheme;
            //Загрузить все данные из полей для расчета
            foreach (var field in ValueContextScheme.Fields)
                field.Value = field.PresentMember.GetValue(ValueContextScheme.PresentObject);

            //Сделать расчет
            Calculate(ValueContextScheme);

            //Выгрузить данные в поля
            foreach (var field in ValueContextScheme.Fields)
                field.PresentMember.SetValue(ValueContextScheme.PresentObject, field.Value);
        }
        /// <summary>
        /// Works out the real length of one archive step for the current row, stores it in seconds
        /// in the period field, then runs each handler with the given context. The timestamp and
        /// the period field both come from the context passed to the constructor, not from the
        /// argument. A direct caller should therefore pass that same context with PresentObject
        /// already set.
        /// </summary>
        public void Calculate(MsPresentValueObjectContext valueContextScheme)
        {
            TimeSpan timeSpan;
            // Years or months take precedence and need the calendar, because such a step's length
            // depends on where the row falls. Days and smaller units are looked at only when both
            // are zero.
            if (valueContextScheme.ArchiveTimeSpan.Years > 0 || valueContextScheme.ArchiveTimeSpan.Months > 0)
            {
                // The step is anchored at the row key's timestamp, so two rows with the same
                // monthly span can get different lengths.
                ArchiveTimeStamp timeStamp = new ArchiveTimeStamp(valueContextScheme.ArchiveTimeSpan, ValueContextScheme.PresentObject.Key.TimeStamp);
                // The next stamp comes from ArchiveTimeStamp's + operator applied with one step.
                // The difference between the two Time values is the actual length of this step.
                ArchiveTimeStamp endTimeStamp = timeStamp + 1;
                timeSpan = endTimeStamp.Time - timeStamp.Time;
            }
            else if (valueContextScheme.ArchiveTimeSpan.Days > 0)
            {

                // Whole days only: hours, minutes and seconds are not added in this branch. A span
                // of 1 day 6 hours therefore gives 86400 seconds, not 108000.
                timeSpan = TimeSpan.FromDays(valueContextScheme.ArchiveTimeSpan.Days);
            }
            else
            {
                // Spans under a day add the three parts. For example, 0 h 30 min 0 s gives 1800
                // seconds, and an all-zero span gives 0.
                timeSpan = TimeSpan.FromHours(valueContextScheme.ArchiveTimeSpan.Hours) + TimeSpan.FromMinutes(valueContextScheme.ArchiveTimeSpan.Minutes) + TimeSpan.FromSeconds(valueContextScheme.ArchiveTimeSpan.Seconds);
            }
            // Set before any handler runs. It is the same field object that the time-reverse and
            // energy/power handlers were given, because their lookups also take the first field
            // with this name.
            FieldOfArchivePeriod.Value = timeSpan.TotalSeconds;
            //обработка данных
            Handlers.ForEach(it => it.Calculate(valueContextScheme));
        }

        /// <summary>
        /// Builds the handler list in a fixed order. First come per-source time handlers, then
        /// per-channel time and temperature handlers, then the common time totals, then groups
        /// gated by the scheme's SystemType flags. Each Make helper adds at most one handler,
        /// except ReverseTP, which loops over channels. A helper adds nothing when the fields it
        /// requires are missing.
        /// </summary>
        private static List<MsPresentHandler> GetMsPresentHandlers(List<MsPresentField> msPresentFields, SchemeInfo scheme, MsPresentHandlerProperies handlerProperies)
        {
            List<MsPresentHandler> handlers = new List<MsPresentHandler>();
            // One work/idle handler per source type at scheme level. It is added when either of
            // the two non-total fields exists, so a scheme storing only work time or only idle
            // time still gets one.
            MakeMsPresentHandler_TimeReverceSource(handlers, msPresentFields, scheme, CommonParamEnum.TimeWork, CommonParamEnum.TimeIdle);
            MakeMsPresentHandler_TimeReverceSource(handlers, msPresentFields, scheme, CommonParamEnum.TimeWorkSO, CommonParamEnum.TimeIdleSO);
            MakeMsPresentHandler_TimeReverceSource(handlers, msPresentFields, scheme, CommonParamEnum.TimeWorkGVS, CommonParamEnum.TimeIdleGVS);

            MakeMsPresentHandler_TimeReverceSource(handlers, msPresentFields, scheme, CommonParamEnum.TimeWorkRefill, CommonParamEnum.TimeIdleRefill);

            MakeMsPresentHandler_TimeReverceSource(handlers, msPresentFields, scheme, CommonParamEnum.TimeWorkHVS, CommonParamEnum.TimeIdleHVS);

            MakeMsPresentHandler_TimeReverceSource(handlers, msPresentFields, scheme, CommonParamEnum.TimeWorkPs, CommonParamEnum.TimeIdlePs);
            MakeMsPresentHandler_TimeReverceSource(handlers, msPresentFields, scheme, CommonParamEnum.TimeWorkGas, CommonParamEnum.TimeIdleGas);

            // Per-channel handlers are added before the scheme-wide time totals below. In each
            // pass, the channel work and idle handlers therefore run before the totals.
            foreach (SchemeChannelInfo channel in scheme.Channels)
            {
                MakeMsPresentHandler_TimeReverceSource(handlers, msPresentFields, channel, CommonParamEnum.TimeWorkChannel, CommonParamEnum.TimeIdleChannel);
                // Only when ReplaceWithAverageTemperature is set does a channel get a handler
                // linking Temperature (target) with TemperatureAverage (source).
                // NotReplaceWithZeroAverageTemperature is passed to that handler unchanged.
                if (handlerProperies.ReplaceWithAverageTemperature)
                {
                    MakeMsPresentHandler_Replace(handlers, msPresentFields, channel,
                        CommonParamEnum.Temperature,
                        CommonParamEnum.TemperatureAverage,
                        handlerProperies.NotReplaceWithZeroAverageTemperature);
                }
            }

            //try make common time counters
            MakeMsPresentHandler_Time(handlers, msPresentFields, scheme,
                CommonParamEnum.TimeWork,
                CommonParamEnum.TimeWorkSO,
                CommonParamEnum.TimeWorkGVS,
                CommonParamEnum.TimeWorkRefill,
                CommonParamEnum.TimeWorkHVS,
                CommonParamEnum.TimeWorkSTV,
                CommonParamEnum.TimeWorkPs,
                CommonParamEnum.TimeWorkGas,
          CommonParamEnum.TimeWorkChannel);

            // Idle counterpart of the work totals, with arguments in the same positional order:
            // TS, SO, GVS, refill, HVS, STV, PS, gas, then the per-channel parameter. Refill
            // therefore lands in the helper's commonPp parameter.
            MakeMsPresentHandler_Time(handlers, msPresentFields, scheme,
                CommonParamEnum.TimeIdle,
                CommonParamEnum.TimeIdleSO,
                CommonParamEnum.TimeIdleGVS,
                 CommonParamEnum.TimeIdleRefill,
                CommonParamEnum.TimeIdleHVS,
                CommonParamEnum.TimeIdleSTV,
                CommonParamEnum.TimeIdlePs,
                CommonParamEnum.TimeIdleGas,
                CommonParamEnum.TimeIdleChannel);



            // Heat-carrier block for schemes flagged SO, SV, GVS or Refill. PS is not part of this
            // test, so a steam-only scheme gets no TS totals and no SO/GVS failure-time handlers.
            if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.SO) ||
                scheme.SystemType.HasFlag(SchemeSystemTypeEnum.SV) ||
                scheme.SystemType.HasFlag(SchemeSystemTypeEnum.GVS) ||
                scheme.SystemType.HasFlag(SchemeSystemTypeEnum.Refill))
            {
                //try make reverse T P
                MakeMsPresentHandler_ReverseTP(handlers, msPresentFields, scheme);

                //try select common thermalEnergyConsumedTS and from thermalEnergyConsumedSO and thermalEnergyConsumedGVS
                MakeMsPresentHandler_FillHeat(handlers, msPresentFields, scheme,
                       CommonParamEnum.ThermalEnergyConsumedTS,
                       CommonParamEnum.ThermalEnergyConsumedSO,
                       CommonParamEnum.ThermalEnergyConsumedGVS,
                       (handlerProperies.UseRefillInTsThermalEnergy ? CommonParamEnum.ThermalEnergyConsumedRefill : CommonParamEnum.None),
                       CommonParamEnum.ThermalEnergy);
                // Refill is passed into a TS total only when the matching UseRefillInTs flag is
                // set; otherwise None is passed. In that case the Refill block below builds a
                // separate refill total, so the two uses are never both set up for the same
                // quantity.
                MakeMsPresentHandler_FillHeat(handlers, msPresentFields, scheme,
                       CommonParamEnum.WeightConsumedTS,
                       CommonParamEnum.WeightConsumedSO,
                       CommonParamEnum.WeightConsumedGVS,
                       (handlerProperies.UseRefillInTsWeight ? CommonParamEnum.WeightConsumedRefill : CommonParamEnum.None),
                       CommonParamEnum.Weight);
                MakeMsPresentHandler_FillHeat(handlers, msPresentFields, scheme,
                       CommonParamEnum.VolumeConsumedTS,
                       CommonParamEnum.VolumeConsumedSO,
                       CommonParamEnum.VolumeConsumedGVS,
                       (handlerProperies.UseRefillInTsVolume ? CommonParamEnum.VolumeConsumedRefill : CommonParamEnum.None),
                       CommonParamEnum.Volume);
                // For the remaining thermal-energy categories only SO and GVS feed TS: both the
                // refill and the per-channel parameter are None.
                MakeMsPresentHandler_FillHeat(handlers, msPresentFields, scheme,
                       CommonParamEnum.ThermalEnergyAtWorkTS,
                       CommonParamEnum.ThermalEnergyAtWorkSO,
                       CommonParamEnum.ThermalEnergyAtWorkGVS,
                       CommonParamEnum.None,
                       CommonParamEnum.None);
                MakeMsPresentHandler_FillHeat(handlers, msPresentFields, scheme,
                       CommonParamEnum.ThermalEnergyAtGLessGminTS,
                       CommonParamEnum.ThermalEnergyAtGLessGminSO,
                       CommonParamEnum.ThermalEnergyAtGLessGminGVS,
                       CommonParamEnum.None,
                       CommonParamEnum.None);
                MakeMsPresentHandler_FillHeat(handlers, msPresentFields, scheme,
                       CommonParamEnum.ThermalEnergyAtGMoreGmaxTS,
                       CommonParamEnum.ThermalEnergyAtGMoreGmaxSO,
                       CommonParamEnum.ThermalEnergyAtGMoreGmaxGVS,
                       CommonParamEnum.None,
                       CommonParamEnum.None);
                MakeMsPresentHandler_FillHeat(handlers, msPresentFields, scheme,
                       CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesTS,
                       CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesSO,
                       CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesGVS,
                       CommonParamEnum.None,
                       CommonParamEnum.None);                
                MakeMsPresentHandler_FillHeat(handlers, msPresentFields, scheme,
                       CommonParamEnum.ThermalEnergyAtSensorFailureTS,
                       CommonParamEnum.ThermalEnergyAtSensorFailureSO,
                       CommonParamEnum.ThermalEnergyAtSensorFailureGVS,
                       CommonParamEnum.None,
                       CommonParamEnum.None);
                MakeMsPresentHandler_FillHeat(handlers, msPresentFields, scheme,
                 CommonParamEnum.ThermalEnergyAtPowerLackTS,
                 CommonParamEnum.ThermalEnergyAtPowerLackSO,
                 CommonParamEnum.ThermalEnergyAtPowerLackGVS,
                 CommonParamEnum.None,
                 CommonParamEnum.None);
                MakeMsPresentHandler_FillHeat(handlers, msPresentFields, scheme,
                 CommonParamEnum.ThermalEnergyAtStatusWordTS,
                 CommonParamEnum.ThermalEnergyAtStatusWordSO,
                 CommonParamEnum.ThermalEnergyAtStatusWordGVS,
                 CommonParamEnum.None,
                 CommonParamEnum.None);
                MakeMsPresentHandler_FillHeat(handlers, msPresentFields, scheme,
                 CommonParamEnum.ThermalEnergyAtReverseMoreDirectTS,
                 CommonParamEnum.ThermalEnergyAtReverseMoreDirectSO,
                 CommonParamEnum.ThermalEnergyAtReverseMoreDirectGVS,
                 CommonParamEnum.None,
                 CommonParamEnum.None);

                // Failure idle time for SO, then for GVS. Both use the delta-T time, and the
                // saturated-steam slot is None.
                MakeMsPresentHandler_HeatTimeF(handlers, msPresentFields, scheme,
                    CommonParamEnum.TimeIdleFailureSO,
                     CommonParamEnum.TimeIdleSO,
                     CommonParamEnum.TimeGLessGminSO,
                     CommonParamEnum.TimeGMoreGmaxSO,
                     CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesSO,
                     CommonParamEnum.None
                );
                MakeMsPresentHandler_HeatTimeF(handlers, msPresentFields, scheme,
                  CommonParamEnum.TimeIdleFailureGVS,
                  CommonParamEnum.TimeIdleGVS,
                  CommonParamEnum.TimeGLessGminGVS,
                  CommonParamEnum.TimeGMoreGmaxGVS,
                  CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesGVS,
                  CommonParamEnum.None
                  );
            }
            if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.Refill))
            {
                // Each refill total is built from Refill channels only when its UseRefillInTs flag
                // is off. This is the counterpart of the None passed to the TS totals above.
                if (!handlerProperies.UseRefillInTsThermalEnergy)
                    MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                    CommonParamEnum.ThermalEnergyConsumedRefill,
                    CommonParamEnum.ThermalEnergy,
                    SchemeChannelTypeEnum.Refill);

                if (!handlerProperies.UseRefillInTsWeight)
                    MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                    CommonParamEnum.WeightConsumedRefill,
                    CommonParamEnum.Weight,
                    SchemeChannelTypeEnum.Refill);

                if (!handlerProperies.UseRefillInTsVolume)
                    MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                    CommonParamEnum.VolumeConsumedRefill,
                    CommonParamEnum.Volume,
                    SchemeChannelTypeEnum.Refill);
            }
            // Steam block: the failure-time handler uses saturated-steam time in place of delta-T.
            if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.PS))
            {

                MakeMsPresentHandler_HeatTimeF(handlers, msPresentFields, scheme,
                     CommonParamEnum.TimeIdleFailurePs,
                     CommonParamEnum.TimeIdlePs,
                     CommonParamEnum.TimeGLessGminPs,
                     CommonParamEnum.TimeGMoreGmaxPs,
                     CommonParamEnum.None,
                     CommonParamEnum.TimeSaturatedSteamPs
                   );

                // The steam totals for thermal energy and weight take both PS and Condensat
                // channel types, and there is no refill option for them.
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                  CommonParamEnum.ThermalEnergyConsumedPs,
                  CommonParamEnum.ThermalEnergy,
                  SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.Condensat);
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                CommonParamEnum.WeightConsumedPs,
                CommonParamEnum.Weight,
                SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.Condensat);
            }
            // Cold-water handlers are built only for schemes that combine a heat or steam system
            // with HVS.
            if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.SO) || scheme.SystemType.HasFlag(SchemeSystemTypeEnum.SV) || scheme.SystemType.HasFlag(SchemeSystemTypeEnum.GVS) || scheme.SystemType.HasFlag(SchemeSystemTypeEnum.PS) || scheme.SystemType.HasFlag(SchemeSystemTypeEnum.Refill))
            {
                if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.HVS))
                {
                    // Each call links a scheme-level cold-water parameter to the plain parameter
                    // of one HVS channel. A missing field on either side means no handler for that
                    // parameter.
                    MakeMsPresentHandler_ColdWater(handlers, msPresentFields, scheme,
                    CommonParamEnum.TemperatureColdWater,
                    CommonParamEnum.Temperature);
                    MakeMsPresentHandler_ColdWater(handlers, msPresentFields, scheme,
                       CommonParamEnum.PressureColdWater,
                       CommonParamEnum.Pressure);
                    MakeMsPresentHandler_ColdWater(handlers, msPresentFields, scheme,
                      CommonParamEnum.VolumeColdWater,
                      CommonParamEnum.Volume);
                    MakeMsPresentHandler_ColdWater(handlers, msPresentFields, scheme,
                     CommonParamEnum.WeightColdWater,
                     CommonParamEnum.Weight);
                    MakeMsPresentHandler_ColdWater(handlers, msPresentFields, scheme,
                    CommonParamEnum.ExpenseVolumeColdWater,
                    CommonParamEnum.ExpenseVolume);

                }
            }
            // HVS, STV and gas follow the same three steps. First comes a scheme-level
            // direct/reverse handler, then one per matching channel, then scheme totals over those
            // channels for the result, direct and reverse parameters. The channel filters here
            // check only ChannelType, not IsExclude.
            if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.HVS))
            {
                //Direct Reverse VolumeConsumedHVS              

                MakeMsPresentHandler_DirectReverse(handlers, msPresentFields, scheme,
                 CommonParamEnum.VolumeConsumedHVS,
                 CommonParamEnum.VolumeConsumedHVSDirect,
                 CommonParamEnum.VolumeConsumedHVSReverse);

                foreach (SchemeChannelInfo channel in scheme.Channels.Where(it => it.Key.ChannelType == SchemeChannelTypeEnum.HVS))
                {
                    MakeMsPresentHandler_DirectReverse(handlers, msPresentFields, channel,
                       CommonParamEnum.Volume,
                       CommonParamEnum.VolumeDirect,
                       CommonParamEnum.VolumeReverse);
                }

                // These totals are added after the per-channel direct/reverse handlers, so they
                // run later in each pass.
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                 CommonParamEnum.VolumeConsumedHVS,
                 CommonParamEnum.Volume,
                 SchemeChannelTypeEnum.HVS);
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                 CommonParamEnum.VolumeConsumedHVSDirect,
                 CommonParamEnum.VolumeDirect,
                 SchemeChannelTypeEnum.HVS);
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                 CommonParamEnum.VolumeConsumedHVSReverse,
                 CommonParamEnum.VolumeReverse,
                 SchemeChannelTypeEnum.HVS);
            }
            if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.STV))
            {
                MakeMsPresentHandler_DirectReverse(handlers, msPresentFields, scheme,
                  CommonParamEnum.VolumeSTV,
                  CommonParamEnum.VolumeDirectSTV,
                  CommonParamEnum.VolumeReverseSTV);
                foreach (SchemeChannelInfo channel in scheme.Channels.Where(it => it.Key.ChannelType == SchemeChannelTypeEnum.STV))
                {
                    MakeMsPresentHandler_DirectReverse(handlers, msPresentFields, channel,
                      CommonParamEnum.Volume,
                      CommonParamEnum.VolumeDirect,
                      CommonParamEnum.VolumeReverse);
                }
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                  CommonParamEnum.VolumeSTV,
                  CommonParamEnum.Volume,
                 SchemeChannelTypeEnum.STV);
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                  CommonParamEnum.VolumeDirectSTV,
                  CommonParamEnum.VolumeDirect,
                 SchemeChannelTypeEnum.STV);
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                 CommonParamEnum.VolumeReverseSTV,
                 CommonParamEnum.VolumeReverse,
                SchemeChannelTypeEnum.STV);
            }
            // Gas keeps standard and working volume as separate sets, each with its own scheme
            // direct/reverse handler, per-channel handlers and channel totals.
            if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.GS))
            {
                MakeMsPresentHandler_DirectReverse(handlers, msPresentFields, scheme,
                  CommonParamEnum.VolumeStandartGas,
                  CommonParamEnum.VolumeStandartDirectGas,
                  CommonParamEnum.VolumeStandartReverseGas);
                MakeMsPresentHandler_DirectReverse(handlers, msPresentFields, scheme,
                  CommonParamEnum.VolumeWorkGas,
                  CommonParamEnum.VolumeWorkDirectGas,
                  CommonParamEnum.VolumeWorkReverseGas);

                // Each gas channel gets two direct/reverse handlers: standard volume first, then
                // working volume.
                foreach (SchemeChannelInfo channel in scheme.Channels.Where(it => it.Key.ChannelType == SchemeChannelTypeEnum.GS))
                {
                    MakeMsPresentHandler_DirectReverse(handlers, msPresentFields, channel,
                        CommonParamEnum.VolumeStandart,
                        CommonParamEnum.VolumeStandartDirect,
                        CommonParamEnum.VolumeStandartReverse);
                    MakeMsPresentHandler_DirectReverse(handlers, msPresentFields, channel,
                       CommonParamEnum.VolumeWork,
                       CommonParamEnum.VolumeWorkDirect,
                       CommonParamEnum.VolumeWorkReverse);

                }
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                  CommonParamEnum.VolumeStandartGas,
                  CommonParamEnum.VolumeStandart,
                 SchemeChannelTypeEnum.GS);
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                 CommonParamEnum.VolumeStandartDirectGas,
                 CommonParamEnum.VolumeStandartDirect,
                SchemeChannelTypeEnum.GS);
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                 CommonParamEnum.VolumeStandartReverseGas,
                 CommonParamEnum.VolumeStandartReverse,
                SchemeChannelTypeEnum.GS);
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                 CommonParamEnum.VolumeWorkGas,
                 CommonParamEnum.VolumeWork,
                SchemeChannelTypeEnum.GS);
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                 CommonParamEnum.VolumeWorkDirectGas,
                 CommonParamEnum.VolumeWorkDirect,
                SchemeChannelTypeEnum.GS);
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                 CommonParamEnum.VolumeWorkReverseGas,
                 CommonParamEnum.VolumeWorkReverse,
                SchemeChannelTypeEnum.GS);

                // Gas weight is built only as a channel total, with no direct/reverse handler.
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                 CommonParamEnum.WeightConsumedGas,
                 CommonParamEnum.Weight,
                SchemeChannelTypeEnum.GS);
            }
            // Electric block, done once for active and once for reactive quantities. Each round
            // builds energy/power handlers first, then direct/reverse handlers for the power and
            // energy sums, then per-tariff channel handlers, then the tariff totals.
            if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.ES))
            {
                // Each energy/power call is matched on non-total fields and needs the archive
                // period field, like the time-reverse handlers.
                MakeMsPresentHandler_EnergyPower(handlers, msPresentFields, scheme,
                    CommonParamEnum.ElectricEnergyActiveDirectSum,
                    CommonParamEnum.ElectricPowerActiveDirectSum);
                MakeMsPresentHandler_EnergyPower(handlers, msPresentFields, scheme,
                    CommonParamEnum.ElectricEnergyActiveReverseSum,
                    CommonParamEnum.ElectricPowerActiveReverseSum);
                MakeMsPresentHandler_EnergyPower(handlers, msPresentFields, scheme,
                    CommonParamEnum.ElectricEnergyActiveSum,
                    CommonParamEnum.ElectricPowerActiveSum);
                MakeMsPresentHandler_DirectReverse(handlers, msPresentFields, scheme,
                      CommonParamEnum.ElectricPowerActiveSum,
                      CommonParamEnum.ElectricPowerActiveDirectSum,
                      CommonParamEnum.ElectricPowerActiveReverseSum);
                MakeMsPresentHandler_DirectReverse(handlers, msPresentFields, scheme,
                   CommonParamEnum.ElectricEnergyActiveSum,
                   CommonParamEnum.ElectricEnergyActiveDirectSum,
                   CommonParamEnum.ElectricEnergyActiveReverseSum);
                // Tariff channels are selected by the ES_Tarif type only, and each gets its own
                // direct/reverse handler for active energy.
                foreach (SchemeChannelInfo channel in scheme.Channels.Where(it => it.Key.ChannelType == SchemeChannelTypeEnum.ES_Tarif))
                {
                    MakeMsPresentHandler_DirectReverse(handlers, msPresentFields, channel,
                      CommonParamEnum.ElectricEnergyActive,
                      CommonParamEnum.ElectricEnergyActiveDirect,
                      CommonParamEnum.ElectricEnergyActiveReverse);
                }
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                  CommonParamEnum.ElectricEnergyActiveSum,
                  CommonParamEnum.ElectricEnergyActive,
                  SchemeChannelTypeEnum.ES_Tarif);
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                  CommonParamEnum.ElectricEnergyActiveDirectSum,
                  CommonParamEnum.ElectricEnergyActiveDirect,
                  SchemeChannelTypeEnum.ES_Tarif);
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                  CommonParamEnum.ElectricEnergyActiveReverseSum,
                  CommonParamEnum.ElectricEnergyActiveReverse,
                  SchemeChannelTypeEnum.ES_Tarif);

                // Reactive quantities repeat the active sequence above with the same order and the
                // same channel type.
                MakeMsPresentHandler_EnergyPower(handlers, msPresentFields, scheme,
                     CommonParamEnum.ElectricEnergyReactiveDirectSum,
                     CommonParamEnum.ElectricPowerReactiveDirectSum);
                MakeMsPresentHandler_EnergyPower(handlers, msPresentFields, scheme,
                    CommonParamEnum.ElectricEnergyReactiveReverseSum,
                    CommonParamEnum.ElectricPowerReactiveReverseSum);
                MakeMsPresentHandler_EnergyPower(handlers, msPresentFields, scheme,
                    CommonParamEnum.ElectricEnergyReactiveSum,
                    CommonParamEnum.ElectricPowerReactiveSum);
                MakeMsPresentHandler_DirectReverse(handlers, msPresentFields, scheme,
                     CommonParamEnum.ElectricPowerReactiveSum,
                     CommonParamEnum.ElectricPowerReactiveDirectSum,
                     CommonParamEnum.ElectricPowerReactiveReverseSum);
                MakeMsPresentHandler_DirectReverse(handlers, msPresentFields, scheme,
                   CommonParamEnum.ElectricEnergyReactiveSum,
                   CommonParamEnum.ElectricEnergyReactiveDirectSum,
                   CommonParamEnum.ElectricEnergyReactiveReverseSum);
                foreach (SchemeChannelInfo channel in scheme.Channels.Where(it => it.Key.ChannelType == SchemeChannelTypeEnum.ES_Tarif))
                {
                    MakeMsPresentHandler_DirectReverse(handlers, msPresentFields, channel,
                     CommonParamEnum.ElectricEnergyReactive,
                     CommonParamEnum.ElectricEnergyReactiveDirect,
                     CommonParamEnum.ElectricEnergyReactiveReverse);
                }
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                 CommonParamEnum.ElectricEnergyReactiveSum,
                 CommonParamEnum.ElectricEnergyReactive,
                 SchemeChannelTypeEnum.ES_Tarif);
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                  CommonParamEnum.ElectricEnergyReactiveDirectSum,
                  CommonParamEnum.ElectricEnergyReactiveDirect,
                 SchemeChannelTypeEnum.ES_Tarif);
                MakeMsPresentHandler_ByChannels(handlers, msPresentFields, scheme,
                  CommonParamEnum.ElectricEnergyReactiveReverseSum,
                  CommonParamEnum.ElectricEnergyReactiveReverse,
                 SchemeChannelTypeEnum.ES_Tarif);
            }
            return handlers;
        }
        /// <summary>
        /// Looks up the work and idle fields as non-total values of the given container, which can
        /// be the scheme or a single channel. The handler is added only when the archive period
        /// field exists. That field is searched again on every call.
        /// </summary>
        private static void MakeMsPresentHandler_TimeReverceSource(List<MsPresentHandler> handlers, List<MsPresentField> msPresentFields, SchemeParamСontainer container,
          CommonParamEnum commonWork, CommonParamEnum commonIdle)
        {
            MsPresentField presentFieldWork = MsPresentValueObjectContext.FindPresentField(msPresentFields, container, commonWork, isTotal: false);
            MsPresentField presentFieldIdle = MsPresentValueObjectContext.FindPresentField(msPresentFields, container, commonIdle, isTotal: false);
            // Either field may be null in the handler, as long as one of them was found.
            if (presentFieldWork != null || presentFieldIdle != null)
            {
                MsPresentField fieldOfArcPeriod = msPresentFields.FirstOrDefault(c => c.PresentMember.Name == VspDataHelper.NameOfArchivePeriod);
                if (fieldOfArcPeriod != null)
                {
                    handlers.Add(new MsPresentHandlerTimeReverse(fieldOfArcPeriod,
                          presentFieldWork,
                          presentFieldIdle));
                }
            }
        }
        /// <summary>
        /// Target and source are both non-total fields of the container. A handler is added when at
        /// least one of them exists, so it may receive a null target or a null source.
        /// </summary>
        private static void MakeMsPresentHandler_Replace(List<MsPresentHandler> handlers, List<MsPresentField> msPresentFields, SchemeParamСontainer container,
          CommonParamEnum commonTarget, CommonParamEnum commonSource, bool notReplaceWithZero)
        {
            MsPresentField presentFieldTarget = MsPresentValueObjectContext.FindPresentField(msPresentFields, container, commonTarget, isTotal: false);
            MsPresentField presentFieldSource = MsPresentValueObjectContext.FindPresentField(msPresentFields, container, commonSource, isTotal: false);
            if (presentFieldTarget != null || presentFieldSource != null)
            {
                handlers.Add(new MsPresentHandlerReplace(presentFieldTarget, presentFieldSource, notReplaceWithZero));
            }

        }
        /// <summary>
        /// The TS pair decides everything: without it no handler is made. With it, every per-source
        /// pair is passed whether found or null. commonChannel is handed to the handler as it is,
        /// not looked up here.
        /// </summary>
        private static void MakeMsPresentHandler_Time(List<MsPresentHandler> handlers, List<MsPresentField> msPresentFields, SchemeInfo container,
          CommonParamEnum commonTs, CommonParamEnum commonSo, CommonParamEnum commonGvs, CommonParamEnum commonPp, CommonParamEnum commonHvs, CommonParamEnum commonStv, CommonParamEnum commonPs, CommonParamEnum commonGas,
          CommonParamEnum commonChannel)
        {
            MsPresentFieldPair pairTs;
            if ((pairTs = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonTs)) != null)
            {
                MsPresentFieldPair pairSo = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonSo);
                MsPresentFieldPair pairGvs = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonGvs);
                MsPresentFieldPair pairPp = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonPp);
                MsPresentFieldPair pairHvs = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonHvs);
                MsPresentFieldPair pairStv = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonStv);
                MsPresentFieldPair pairPs = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonPs);
                MsPresentFieldPair pairGas = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonGas);

                handlers.Add(new MsPresentHandlerTime(commonChannel, pairTs, pairSo, pairGvs, pairPp, pairHvs, pairStv, pairPs, pairGas));
            }
        }
        /// <summary>
        /// Pairs each SO_out_rev channel with an SO_out channel that has the same Number and
        /// IsExclude value. A reverse channel with no such partner gets no handler. If several
        /// SO_out channels match, FirstOrDefault takes the first in Channels order.
        /// </summary>
        private static void MakeMsPresentHandler_ReverseTP(List<MsPresentHandler> handlers, List<MsPresentField> msPresentFields, SchemeInfo scheme)
        {
            foreach (SchemeChannelInfo revChannel in scheme.Channels.Where(it => it.Key.ChannelType == SchemeChannelTypeEnum.SO_out_rev))
            {
                SchemeChannelInfo outChannel = scheme.Channels.FirstOrDefault(it => it.Key.ChannelType == SchemeChannelTypeEnum.SO_out && it.Key.Number == revChannel.Key.Number && it.Key.IsExclude == revChannel.Key.IsExclude);
                if (outChannel != null)
                {
                    // Two handlers per matched channel pair, temperature then pressure. The field
                    // pairs are passed as found, with no null check, so either side can reach the
                    // handler as null.
                    foreach (CommonParamEnum commonParam in new CommonParamEnum[] { CommonParamEnum.Temperature, CommonParamEnum.Pressure })
                    {
                        MsPresentFieldPair pairOut = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, outChannel, commonParam);
                        MsPresentFieldPair pairRev = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, revChannel, commonParam);
                        handlers.Add(new MsPresentHandlerTPReverse(pairOut, pairRev));
                    }
                }
            }
        }
        /// <summary>
        /// The TS pair is required. The SO, GVS and refill pairs are optional and passed as found,
        /// and commonParamChannel goes to the handler without a lookup here.
        /// </summary>
        private static void MakeMsPresentHandler_FillHeat(List<MsPresentHandler> handlers, List<MsPresentField> msPresentFields, SchemeInfo container,
            CommonParamEnum commonParamTs, CommonParamEnum commonParamSo, CommonParamEnum commonParamGvs, CommonParamEnum commonParamRefill, CommonParamEnum commonParamChannel)
        {
            MsPresentFieldPair pairTs;
            if ((pairTs = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonParamTs)) != null)
            {
                MsPresentFieldPair pairSo = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonParamSo);
                MsPresentFieldPair pairGvs = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonParamGvs);
                MsPresentFieldPair pairRefill = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonParamRefill);
                handlers.Add(new MsPresentHandlerHeat(commonParamChannel, pairTs, pairSo, pairGvs, pairRefill));
            }
        }
        /// <summary>
        /// Needs both the failure-time pair and the idle pair. The min, max, delta-T and
        /// saturated-steam pairs are optional. The power-lack idle pair is always looked up under
        /// TimeIdlePowerLack, whichever system the caller passes.
        /// </summary>
        private static void MakeMsPresentHandler_HeatTimeF(List<MsPresentHandler> handlers, List<MsPresentField> msPresentFields, SchemeInfo container,
            CommonParamEnum commonF, CommonParamEnum commonIdle, CommonParamEnum commonMin,
            CommonParamEnum commonMax, CommonParamEnum commonDt, CommonParamEnum commonSat)
        {
            MsPresentFieldPair pairF;
            if ((pairF = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonF)) != null)
            {
                MsPresentFieldPair pairIdle;
                if ((pairIdle = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonIdle)) != null)
                {
                    MsPresentFieldPair pairMin = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonMin);
                    MsPresentFieldPair pairMax = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonMax);
                    MsPresentFieldPair pairDt = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonDt);
                    MsPresentFieldPair pairSat = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonSat);
                    MsPresentFieldPair pairIdlePowerLack = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, CommonParamEnum.TimeIdlePowerLack);
                    handlers.Add(new MsPresentHandlerHeatTimeF(pairF, pairIdle, pairMin, pairMax, pairDt, pairSat, pairIdlePowerLack));
                }
            }
        }
        /// <summary>
        /// Only the scheme-level total is looked up here. The channel types and channel parameter
        /// go to the handler as given, so no channel is checked when the list is built. The PS
        /// block passes two types at once.
        /// </summary>
        private static void MakeMsPresentHandler_ByChannels(List<MsPresentHandler> handlers, List<MsPresentField> msPresentFields, SchemeInfo container,
          CommonParamEnum commonTsParam, CommonParamEnum commonChannelParam, params SchemeChannelTypeEnum[] channelsType)
        {
            MsPresentFieldPair pairCommon;
            if ((pairCommon = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonTsParam)) != null)
            {
                handlers.Add(new MsPresentHandlerByChannels(commonChannelParam, pairCommon, channelsType));
            }
        }
        /// <summary>
        /// Needs the scheme's pair, an HVS channel and that channel's pair for the given parameter.
        /// Without all three, no handler is added.
        /// </summary>
        private static void MakeMsPresentHandler_ColdWater(List<MsPresentHandler> handlers, List<MsPresentField> msPresentFields, SchemeInfo container, CommonParamEnum commonTs, CommonParamEnum commonHvs)
        {
            MsPresentFieldPair pairTs;
            if ((pairTs = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonTs)) != null)
            {
                // Picks the non-excluded HVS channel with the lowest Number. Channels 3 and 1 give
                // channel 1. An excluded channel 1 with an included channel 3 gives channel 3.
                SchemeChannelInfo channelHvs = container.Channels.Where(it => it.Key.ChannelType == SchemeChannelTypeEnum.HVS && !it.Key.IsExclude).OrderBy(it => it.Key.Number).FirstOrDefault();
                if (channelHvs != null)
                {
                    MsPresentFieldPair pairHvs = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, channelHvs, commonHvs);
                    if (pairHvs != null)
                        handlers.Add(new MsPresentHandlerColdWater(pairTs, pairHvs));
                }
            }
        }
        /// <summary>
        /// Unlike the single-field helpers, all three pairs must exist: result, direct and reverse.
        /// If any one is missing, no handler is added.
        /// </summary>
        private static void MakeMsPresentHandler_DirectReverse(List<MsPresentHandler> handlers, List<MsPresentField> msPresentFields, SchemeParamСontainer container, CommonParamEnum commonResult,
            CommonParamEnum commonDirect, CommonParamEnum commonRevers)
        {
            MsPresentFieldPair pairResult;
            if ((pairResult = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonResult)) != null)
            {
                MsPresentFieldPair pairDirect;
                if ((pairDirect = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonDirect)) != null)
                {
                    MsPresentFieldPair pairReverse;
                    if ((pairReverse = MsPresentValueObjectContext.FindPresentFieldPair(msPresentFields, container, commonRevers)) != null)
                    {
                        handlers.Add(new MsPresentHandlerDirectReverse(pairResult, pairDirect, pairReverse));
                    }
                }
            }
        }
        /// <summary>
        /// Same rule as the time-reverse helper: a handler is added if the non-total energy or
        /// power field exists and the archive period field is found. The other field may then reach
        /// the handler as null.
        /// </summary>
        private static void MakeMsPresentHandler_EnergyPower(List<MsPresentHandler> handlers, List<MsPresentField> msPresentFields, SchemeParamСontainer container,
         CommonParamEnum commonEnergy, CommonParamEnum commonPower)
        {
            MsPresentField presentFieldEnergy = MsPresentValueObjectContext.FindPresentField(msPresentFields, container, commonEnergy, isTotal: false);
            MsPresentField presentFieldPower = MsPresentValueObjectContext.FindPresentField(msPresentFields, container, commonPower, isTotal: false);
            if (presentFieldEnergy != null || presentFieldPower != null)
            {
                MsPresentField fieldOfArcPeriod = msPresentFields.FirstOrDefault(c => c.PresentMember.Name == VspDataHelper.NameOfArchivePeriod);
                if (fieldOfArcPeriod != null)
                {
                    handlers.Add(new MsPresentHandlerEnergyPower(fieldOfArcPeriod,
                          presentFieldEnergy,
                          presentFieldPower)
                    );
                }
            }
        }
    }

}
