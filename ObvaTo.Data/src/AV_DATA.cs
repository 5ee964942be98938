/*
 * Builds the data block of a metering report for one measurement scheme and turns it into an
 * AV_DATA XML element. Prepare picks one of three static column tables from the scheme's system
 * type. It then collects the scheme's archive fields that sit on the chosen channels or on no
 * channel, and resolves each column key against them to fill captions, one record per archive row,
 * period sums, start and end readings, and work-time counters. Event bits of each row are decoded
 * against the node equipment type by IsEvents and reduced to flag symbols by EventsToString. ToXml
 * only reads the five section fields, so it carries data only after Prepare has run; on a new
 * instance it returns an empty element.
 */
using DevExpress.XtraReports.Parameters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data {
    /// <summary>
    /// Holds no state besides the five section fields; the column tables and Allparam are static
    /// and shared by every instance. A second Prepare call replaces each section with newly built
    /// arrays rather than adding to them.
    /// </summary>
    internal class AV_DATA {
        /// <summary>
        /// Leaves every section null, so nothing is computed or serialized until Prepare has filled
        /// the fields.
        /// </summary>
        public AV_DATA() {
        }
        /// <summary>
        /// Caption row with one PARAMETER per key of the column table chosen in Prepare, in the
        /// same order. That is 15 captions for the heating and hot water tables and 20 for the
        /// refill table.
        /// </summary>
        internal PARAMETER[] RECORDS_CAP;
        /// <summary>
        /// One RECORD per archive row. A cell is added only when the scheme has a matching field
        /// and the row holds a value for it, so the rows of one report can carry different sets of
        /// cells.
        /// </summary>
        internal RECORD[] RECORDS;
        /// <summary>
        /// Whole-period value per column key except Time. Columns whose field has neither a sum nor
        /// an average, and columns with no field at all, are left out.
        /// </summary>
        internal RECORDS_SUM SUM;
        /// <summary>
        /// Work-time block with one COUNTER per entry of nameParamsCounters, so seven after
        /// Prepare. Each gets its ID and NAME even when both of its values stay empty.
        /// </summary>
        internal COUNTER[] WORKCOUNTERS;
        /// <summary>
        /// Exactly two readings after Prepare. Slot 0 is taken from the End table and slot 1 from
        /// the Start table, so the end of the period is written before its start.
        /// </summary>
        internal TOTAL[] TOTALS;

        /// <summary>
        /// Empty or null arrays and a null SUM produce no child element at all, and null items are
        /// skipped. A consumer therefore has to treat every section of AV_DATA as optional. Child
        /// order is fixed: captions, rows, sums, counters, totals.
        /// </summary>
        internal XElement ToXml() {
            XElement root = null;
            // The child element tags written here and by the item classes' ToXml form the output
            // layout, so renaming any of them changes the XML that is produced.
            root = new XElement("AV_DATA");

            // An array whose items are all null still passes this check, so in that case an empty
            // RECORDS_CAP element is written rather than none.
            if (RECORDS_CAP != null && RECORDS_CAP.Length > 0) {
                var RECORDS_CAP_optRECORDS_CAP = new XElement("RECORDS_CAP");
                foreach (var item in RECORDS_CAP) {
                    if (item != null) {
                        // How the ID, NAME, UNITS and TOTAL of a caption appear is decided by
                        // PARAMETER.ToXml, not here.
                        var xml_RECORDS_CAP = item.ToXml();
                        RECORDS_CAP_optRECORDS_CAP.Add(xml_RECORDS_CAP);
                    }
                }

                root.Add(RECORDS_CAP_optRECORDS_CAP);
            }

            if (RECORDS != null && RECORDS.Length > 0) {
                // Children are added in array order, and Prepare fills the array in archive row
                // order, so the XML keeps the table's row sequence.
                var RECORDS_CAP_optRECORDS = new XElement("RECORDS");
                foreach (var item in RECORDS) {
                    if (item != null) {
                        var xml_RECORDS = item.ToXml();
                        RECORDS_CAP_optRECORDS.Add(xml_RECORDS);
                    }
                }

                // Attached after the captions. The order of the Add calls on root alone fixes the
                // order of the sections in the output.
                root.Add(RECORDS_CAP_optRECORDS);
            }

            // SUM is not wrapped in a container element. RECORDS_SUM.ToXml supplies its own
            // element, so its tag name is set there.
            if (SUM != null) {
                var xml_SUM = SUM.ToXml();
                root.Add(xml_SUM);
            }

            // Prepare sizes this array to the counter table and fills every slot, so after Prepare
            // this section is always written with seven children.
            if (WORKCOUNTERS != null && WORKCOUNTERS.Length > 0) {
                var xml_WORKCOUNTERS_array = new XElement("WORKCOUNTERS");
                foreach (var item in WORKCOUNTERS) {
                    if (item != null) {
                        var xml_WORKCOUNTERS = item.ToXml();
                        xml_WORKCOUNTERS_array.Add(xml_WORKCOUNTERS);
                    }
                }

                root.Add(xml_WORKCOUNTERS_array);
            }

            // After Prepare this holds two non-null items, so the section is always written, with
            // the End reading placed before the Start reading.
            if (TOTALS != null && TOTALS.Length > 0) {
                var xml_TOTALS_array = new XElement("TOTALS");
                foreach (var item in TOTALS) {
                    if (item != null) {
                        var xml_TOTALS = item.ToXml();
                        xml_TOTALS_array.Add(xml_TOTALS);
                    }
                }

                root.Add(xml_TOTALS_array);
            }

            // A new root is created on every call, so repeated calls return separate trees built
            // from the current field values.
            return root;
        }

        /// <summary>
        /// Key order here sets the column order of the captions, rows, sums and totals for heating
        /// schemes. The keys become the IDs in the XML and are tested by name in Prepare ("Time",
        /// "dGminus", "dVplus" and so on), so renaming a key changes behaviour, not just output.
        /// </summary>
        static Dictionary<string, KeyParam> nameParamsTS = new Dictionary<string, KeyParam>() {
            {   "Time",
                new KeyParam (
                    reportName: "Дата/Время",
                    channel: null,
                    param: CommonParamEnum.None
                )
            },
            {   "Q",
                new KeyParam (
                    reportName: "Q",
                    channel: null,
                    param: CommonParamEnum.ThermalEnergyConsumedSO,
                    relationParams: new List<CommonParamEnum>() { CommonParamEnum.ThermalEnergyConsumedTS },
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo,CommonEventTypeEnum.Failure_System,CommonEventTypeEnum.Failure_SubSystem,
                                                    CommonEventTypeEnum.OutOfSetPoint_ThermalEnergy_Hi,CommonEventTypeEnum.OutOfSetPoint_ThermalEnergy_Lo,CommonEventTypeEnum.Stop_System,
                                                    CommonEventTypeEnum.Stop_SubSystem}
                )
            },
            {   "G1",
                new KeyParam (
                    reportName: "M1",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_in, 1, true),
                    param: CommonParamEnum.Weight,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_ExpenseVolumeSensor,CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo,CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "G2",
                new KeyParam (
                    reportName: "M2",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_out, 1, true),
                    param: CommonParamEnum.Weight,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_ExpenseVolumeSensor,CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo,CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "dGminus",
                new KeyParam (
                    reportName: "M1-M2",
                    channel: null,
                    param: CommonParamEnum.WeightConsumedSO,
                    relationParams: new List<CommonParamEnum>() { CommonParamEnum.WeightConsumedTS }
                )
            },
            {   "dGplus",
                new KeyParam (
                    reportName: "M1-M2",
                    channel: null,
                    param: CommonParamEnum.WeightConsumedSO,
                    relationParams: new List<CommonParamEnum>() { CommonParamEnum.WeightConsumedTS }
                )
            },
            {   "V1",
                new KeyParam (
                    reportName: "V1",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_in, 1, true),
                    param: CommonParamEnum.Volume,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_ExpenseVolumeSensor,CommonEventTypeEnum.OutOfSetPoint_Volume_Hi,CommonEventTypeEnum.OutOfSetPoint_Volume_Lo,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "V2",
                new KeyParam (
                    reportName: "V2",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_out, 1, true),
                    param: CommonParamEnum.Volume,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_ExpenseVolumeSensor,CommonEventTypeEnum.OutOfSetPoint_Volume_Hi,CommonEventTypeEnum.OutOfSetPoint_Volume_Lo,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "dVminus",
                new KeyParam (
                    reportName: "V1-V2",
                    channel: null,
                    param: CommonParamEnum.VolumeConsumedSO,
                    relationParams: new List<CommonParamEnum>() { CommonParamEnum.VolumeConsumedTS }
                )
            },
            {   "dVplus",
                new KeyParam (
                    reportName: "V1-V2",
                    channel: null,
                    param: CommonParamEnum.VolumeConsumedSO,
                    relationParams: new List<CommonParamEnum>() { CommonParamEnum.VolumeConsumedTS }
                )
            },
            {   "T1",
                new KeyParam (
                    reportName: "T1",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_in, 1, true),
                    param: CommonParamEnum.Temperature,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_TemperatureSensor,CommonEventTypeEnum.OutOfSetPoint_Temperature_Lo,CommonEventTypeEnum.OutOfSetPoint_Temperature_Hi,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "T2",
                new KeyParam (
                    reportName: "T2",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_out, 1, true),
                    param: CommonParamEnum.Temperature,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_TemperatureSensor,CommonEventTypeEnum.OutOfSetPoint_Temperature_Lo,CommonEventTypeEnum.OutOfSetPoint_Temperature_Hi,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "P1",
                new KeyParam (
                    reportName: "P1",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_in, 1, true),
                    param: CommonParamEnum.Pressure,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_PressureSensor,CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi,CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "P2",
                new KeyParam (
                    reportName: "P2",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_out, 1, true),
                    param: CommonParamEnum.Pressure,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_PressureSensor,CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi,CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "Tnar",
                new KeyParam (
                    reportName: "Tнар",
                    channel: null,
                    param: CommonParamEnum.TimeWork,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_Equip,CommonEventTypeEnum.Stop_Equip,CommonEventTypeEnum.ExternalPowerLack_Equip,
                                                    CommonEventTypeEnum.Shutdown_Equip}
                )
            } };

        /// <summary>
        /// Hot water variant. The dV/dG pairs have no relation params here, so they match only the
        /// GVS consumption parameter. Column order follows the key order, as in the other tables.
        /// </summary>
        static Dictionary<string, KeyParam> nameParamsGVS = new Dictionary<string, KeyParam>() {
            {   "Time",
                new KeyParam (
                    reportName: "Дата/Время",
                    channel: null,
                    param: CommonParamEnum.None
                )
            },
            {   "Q",
                new KeyParam (
                    reportName: "Q",
                    channel: null,
                    param: CommonParamEnum.ThermalEnergyConsumedGVS,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo,CommonEventTypeEnum.Failure_System,CommonEventTypeEnum.Failure_SubSystem,
                                                    CommonEventTypeEnum.OutOfSetPoint_ThermalEnergy_Hi,CommonEventTypeEnum.OutOfSetPoint_ThermalEnergy_Lo,CommonEventTypeEnum.Stop_System,
                                                    CommonEventTypeEnum.Stop_SubSystem}
                )
            },{   "V1",
                new KeyParam (
                    reportName: "V1",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.GVS_in, 1, true),
                    param: CommonParamEnum.Volume,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_ExpenseVolumeSensor,CommonEventTypeEnum.OutOfSetPoint_Volume_Hi,CommonEventTypeEnum.OutOfSetPoint_Volume_Lo,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "V2",
                new KeyParam (
                    reportName: "V2",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.GVS_out, 1, true),
                    param: CommonParamEnum.Volume,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_ExpenseVolumeSensor,CommonEventTypeEnum.OutOfSetPoint_Volume_Hi,CommonEventTypeEnum.OutOfSetPoint_Volume_Lo,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "dVminus",
                new KeyParam (
                    reportName: "V1-V2",
                    channel: null,
                    param: CommonParamEnum.VolumeConsumedGVS
                )
            },
            {   "dVplus",
                new KeyParam (
                    reportName: "V1-V2",
                    channel: null,
                    param: CommonParamEnum.VolumeConsumedGVS
                )
            },
            {   "G1",
                new KeyParam (
                    reportName: "M1",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.GVS_in, 1, true),
                    param: CommonParamEnum.Weight,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_ExpenseVolumeSensor,CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo,CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "G2",
                new KeyParam (
                    reportName: "M2",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.GVS_out, 1, true),
                    param: CommonParamEnum.Weight,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_ExpenseVolumeSensor,CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo,CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "dGminus",
                new KeyParam (
                    reportName: "M1-M2",
                    channel: null,
                    param: CommonParamEnum.WeightConsumedGVS
                )
            },
            {   "dGplus",
                new KeyParam (
                    reportName: "M1-M2",
                    channel: null,
                    param: CommonParamEnum.WeightConsumedGVS
                )
            },
            {   "T1",
                new KeyParam (
                    reportName: "T1",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.GVS_in, 1, true),
                    param: CommonParamEnum.Temperature,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_TemperatureSensor,CommonEventTypeEnum.OutOfSetPoint_Temperature_Lo,CommonEventTypeEnum.OutOfSetPoint_Temperature_Hi,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "T2",
                new KeyParam (
                    reportName: "T2",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.GVS_out, 1, true),
                    param: CommonParamEnum.Temperature,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_TemperatureSensor,CommonEventTypeEnum.OutOfSetPoint_Temperature_Lo,CommonEventTypeEnum.OutOfSetPoint_Temperature_Hi,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "P1",
                new KeyParam (
                    reportName: "P1",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.GVS_in, 1, true),
                    param: CommonParamEnum.Pressure,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_PressureSensor,CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi,CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "P2",
                new KeyParam (
                    reportName: "P2",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.GVS_out, 1, true),
                    param: CommonParamEnum.Pressure,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_PressureSensor,CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi,CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "Tnar",
                new KeyParam (
                    reportName: "Tнар",
                    channel: null,
                    param: CommonParamEnum.TimeWork,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_Equip,CommonEventTypeEnum.Stop_Equip,CommonEventTypeEnum.ExternalPowerLack_Equip,
                                                    CommonEventTypeEnum.Shutdown_Equip}
                )
            } };

        /// <summary>
        /// Used for TS and the refill schemes. It adds the refill channel columns (Q2, G3, V3, T3,
        /// P3). Tnar has no events, so it never carries flags in this scheme.
        /// </summary>
        static Dictionary<string, KeyParam> nameParamsITP = new Dictionary<string, KeyParam>() {
            {   "Time",
                new KeyParam (
                    reportName: "Дата/Время",
                    channel: null,
                    param: CommonParamEnum.None
                )
            },
            {   "Q",
                new KeyParam (
                    reportName: "Q",
                    channel: null,
                    param: CommonParamEnum.ThermalEnergyConsumedSO,
                    relationParams: new List<CommonParamEnum>() { CommonParamEnum.ThermalEnergyConsumedTS },
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo,CommonEventTypeEnum.Failure_System,CommonEventTypeEnum.Failure_SubSystem,
                                                    CommonEventTypeEnum.OutOfSetPoint_ThermalEnergy_Hi,CommonEventTypeEnum.OutOfSetPoint_ThermalEnergy_Lo,CommonEventTypeEnum.Stop_System,
                                                    CommonEventTypeEnum.Stop_SubSystem}
                )
            },
            {   "Q2",
                new KeyParam (
                    reportName: "Qподп",
                    channel: null,
                    param: CommonParamEnum.ThermalEnergyConsumedRefill
                )
            },
            {   "G1",
                new KeyParam (
                    reportName: "M1",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_in, 1, true),
                    param: CommonParamEnum.Weight,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_ExpenseVolumeSensor,CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo,CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "G2",
                new KeyParam (
                    reportName: "M2",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_out, 1, true),
                    param: CommonParamEnum.Weight,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_ExpenseVolumeSensor,CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo,CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "dGminus",
                new KeyParam (
                    reportName: "M1-M2",
                    channel: null,
                    param: CommonParamEnum.WeightConsumedSO,
                    relationParams: new List<CommonParamEnum>() { CommonParamEnum.WeightConsumedTS }
                )
            },
            {   "dGplus",
                new KeyParam (
                    reportName: "M1-M2",
                    channel: null,
                    param: CommonParamEnum.WeightConsumedSO,
                    relationParams: new List<CommonParamEnum>() { CommonParamEnum.WeightConsumedTS }
                )
            },
            {   "G3",
                new KeyParam (
                    reportName: "Mподп",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.Refill, 1, true),
                    param: CommonParamEnum.Weight
                )
            },
            {   "V1",
                new KeyParam (
                    reportName: "V1",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_in, 1, true),
                    param: CommonParamEnum.Volume,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_ExpenseVolumeSensor,CommonEventTypeEnum.OutOfSetPoint_Volume_Hi,CommonEventTypeEnum.OutOfSetPoint_Volume_Lo,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "V2",
                new KeyParam (
                    reportName: "V2",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_out, 1, true),
                    param: CommonParamEnum.Volume,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_ExpenseVolumeSensor,CommonEventTypeEnum.OutOfSetPoint_Volume_Hi,CommonEventTypeEnum.OutOfSetPoint_Volume_Lo,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "dVminus",
                new KeyParam (
                    reportName: "V1-V2",
                    channel: null,
                    param: CommonParamEnum.VolumeConsumedSO,
                    relationParams: new List<CommonParamEnum>() { CommonParamEnum.VolumeConsumedTS }
                )
            },
            {   "dVplus",
                new KeyParam (
                    reportName: "V1-V2",
                    channel: null,
                    param: CommonParamEnum.VolumeConsumedSO,
                    relationParams: new List<CommonParamEnum>() { CommonParamEnum.VolumeConsumedTS }
                )
            },
            {   "V3",
                new KeyParam (
                    reportName: "Vподп",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.Refill, 1, true),
                    param: CommonParamEnum.Volume
                )
            },
            {   "T1",
                new KeyParam (
                    reportName: "T1",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_in, 1, true),
                    param: CommonParamEnum.Temperature,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_TemperatureSensor,CommonEventTypeEnum.OutOfSetPoint_Temperature_Lo,CommonEventTypeEnum.OutOfSetPoint_Temperature_Hi,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "T2",
                new KeyParam (
                    reportName: "T2",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_out, 1, true),
                    param: CommonParamEnum.Temperature,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_TemperatureSensor,CommonEventTypeEnum.OutOfSetPoint_Temperature_Lo,CommonEventTypeEnum.OutOfSetPoint_Temperature_Hi,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "T3",
                new KeyParam (
                    reportName: "T3",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.Refill, 1, true),
                    param: CommonParamEnum.Temperature,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_TemperatureSensor,CommonEventTypeEnum.OutOfSetPoint_Temperature_Lo,CommonEventTypeEnum.OutOfSetPoint_Temperature_Hi,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "P1",
                new KeyParam (
                    reportName: "P1",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_in, 1, true),
                    param: CommonParamEnum.Pressure,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_PressureSensor,CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi,CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "P2",
                new KeyParam (
                    reportName: "P2",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.SO_out, 1, true),
                    param: CommonParamEnum.Pressure,
                    relationParams: null,
                    events:  new List<CommonEventTypeEnum>(){CommonEventTypeEnum.Failure_PressureSensor,CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi,CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo,
                                                    CommonEventTypeEnum.Failure_Channel,CommonEventTypeEnum.Stop_Channel}
                )
            },
            {   "P3",
                new KeyParam (
                    reportName: "P3",
                    channel: new SchemeChannelKey(SchemeChannelTypeEnum.Refill, 1, true),
                    param: CommonParamEnum.Pressure
                )
            },
            {   "Tnar",
                new KeyParam (
                    reportName: "Tнар",
                    channel: null,
                    param: CommonParamEnum.TimeWork
                )
            } };

        /// <summary>
        /// Counter rows for the work-time block. Param gives the time value. RelationParams gives
        /// the energy shown beside it, and the first field in the scheme matching any of them is
        /// taken.
        /// </summary>
        static Dictionary<string, KeyParam> nameParamsCounters = new Dictionary<string, KeyParam>() {
            {   "Twork",
                new KeyParam (
                    reportName: "Отч.пер",
                    channel: null,
                    param: CommonParamEnum.None,
                    relationParams: new List<CommonParamEnum>() { 
                        CommonParamEnum.ThermalEnergyConsumedTS,
                        CommonParamEnum.ThermalEnergyConsumedSO,
                        CommonParamEnum.ThermalEnergyConsumedGVS,
                        }
                )
            },
            {   "Tnar",
                new KeyParam (
                    reportName: "Нараб.",
                    channel: null,
                    param: CommonParamEnum.TimeWork,
                    relationParams: new List<CommonParamEnum>(){
                        CommonParamEnum.ThermalEnergyConsumedTS,
                        CommonParamEnum.ThermalEnergyConsumedSO,
                        CommonParamEnum.ThermalEnergyConsumedGVS
                    }
                )
            },
            {   "Tmin",
                new KeyParam (
                    reportName: "Gmin",
                    channel: null,
                    param: CommonParamEnum.TimeGLessGminSO,
                    relationParams: new List<CommonParamEnum>(){
                        CommonParamEnum.ThermalEnergyAtGLessGminSO,
                        CommonParamEnum.ThermalEnergyAtGLessGminGVS
                    }
                )
            },
            {   "Tmax",
                new KeyParam (
                    reportName: "Gmax",
                    channel: null,
                    param: CommonParamEnum.TimeGMoreGmaxSO,
                    relationParams: new List<CommonParamEnum>() { 
                        CommonParamEnum.ThermalEnergyAtGMoreGmaxSO,
                        CommonParamEnum.ThermalEnergyAtGMoreGmaxGVS
                    }
                )
            },
            {   "Tdt",
                new KeyParam (
                    reportName: "dTmin",
                    channel: null,
                    param: CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesSO,
                    relationParams: new List<CommonParamEnum>() {
                        CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesSO,
                        CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesGVS
                    }
                )
            },
            {   "Tpow",
                new KeyParam (
                    reportName: "Эл.пит.",
                    channel: null,
                    param: CommonParamEnum.TimeExternalPowerLack,
                    relationParams: new List<CommonParamEnum>() { 
                        CommonParamEnum.ThermalEnergyAtPowerLackSO,
                        CommonParamEnum.ThermalEnergyAtPowerLackGVS
                    }
                )
            },
            {   "Tother",
                new KeyParam (
                    reportName: "Проч.ав.",
                    channel: null,
                    param: CommonParamEnum.TimeIdleFailure
                )
            }
        };


        /// <summary>
        /// Only fields whose common parameter is in this list reach dicFieldPairBySchemeParam.
        /// CommonParamEnum.None is absent, so a KeyParam with Param None can never find a field
        /// through Param alone.
        /// </summary>
        static List<CommonParamEnum> Allparam = new List<CommonParamEnum>() { CommonParamEnum.Temperature,
                                                CommonParamEnum.Volume,
                                                CommonParamEnum.Pressure,
                                                CommonParamEnum.Weight,
                                                CommonParamEnum.VolumeConsumedSO,
                                                CommonParamEnum.VolumeConsumedTS,
                                                CommonParamEnum.VolumeConsumedGVS,
                                                CommonParamEnum.WeightConsumedTS,
                                                CommonParamEnum.WeightConsumedSO,
                                                CommonParamEnum.WeightConsumedGVS,
                                                CommonParamEnum.TemperatureColdWater,
                                                CommonParamEnum.ThermalEnergyConsumed,
                                                CommonParamEnum.ThermalEnergyConsumedTS,
                                                CommonParamEnum.ThermalEnergyConsumedSO,
                                                CommonParamEnum.ThermalEnergyConsumedGVS,
                                                CommonParamEnum.ThermalEnergyConsumedRefill,
                                                CommonParamEnum.VolumeConsumedRefill,
                                                CommonParamEnum.TimeWork,
                                                CommonParamEnum.TimeGLessGminSO,
                                                CommonParamEnum.TimeGMoreGmaxSO,
                                                CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesSO,
                                                CommonParamEnum.TimeExternalPowerLack,
                                                CommonParamEnum.TimeIdleFailure,
                                                CommonParamEnum.ThermalEnergyAtWorkSO,
                                                CommonParamEnum.ThermalEnergyAtWorkGVS,
                                                CommonParamEnum.ThermalEnergyAtGLessGminSO,
                                                CommonParamEnum.ThermalEnergyAtGLessGminGVS,
                                                CommonParamEnum.ThermalEnergyAtGMoreGmaxSO,
                                                CommonParamEnum.ThermalEnergyAtGMoreGmaxGVS,
                                                CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesSO,
                                                CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesGVS,
                                                CommonParamEnum.ThermalEnergyAtPowerLackSO,
                                                CommonParamEnum.ThermalEnergyAtPowerLackGVS
                                                    };

        /// <summary>
        /// Returns each event from events whose bit is set in the current row, each type at most
        /// once. i is the position of an equipment event inside its group. It advances once per
        /// EquipEvent whether or not any meaning matched, so bit i always refers to the i-th event
        /// of the group. A null events or currentEvents list gives an empty result.
        /// </summary>
        private List<CommonEventTypeEnum> IsEvents(List<CommonEventTypeEnum> events, EquipEventBitNumberGroupCollection currentEvents) {
            // Filled in the order in which matching bits are found, group by group and event by
            // event, not in the order of the events argument.
            List<CommonEventTypeEnum> result = new List<CommonEventTypeEnum>();

            // Columns built without an events list, such as the split difference columns or the
            // refill columns, take this branch and so never show flags.
            if (events == null)
                return result;
            // Prepare passes null when the row has no Events value or when no equipment type is
            // known, so such rows never carry flags in any column.
            if (currentEvents == null)
                return result;
            // Each group pairs an equipment event group with the raw bit set read for it, and
            // every group of the row is examined.
            foreach (var bitGroup in currentEvents.Groups) {
                // The bit index restarts at zero for each group, so bit positions are local to
                // their group and never run on from the previous one.
                int i = 0;
                // The enumeration order of EquipEvents decides which bit belongs to which event:
                // the first event reads bit 0, the second bit 1, and so on.
                foreach (var it in bitGroup.EquipEventGroup.EquipEvents) {
                    // One equipment event can have several meanings, each tied to a common event
                    // type, and every meaning is tested against the column's list.
                    foreach (var it2 in it.Value.Meanings) {
                        // Only types the column asks for go on to the bit test. The others are
                        // passed over without reading any bit.
                        if (events.Contains(it2.CommonEvent.Type)) {
                            // A bit index at or beyond NumberCount is treated as not set rather
                            // than read.
                            if (bitGroup.BitNumbers != null && i < bitGroup.BitNumbers.NumberCount && bitGroup.BitNumbers[i]) {
                                // The same type can come from several bits or groups. This check
                                // keeps one entry per type, so one type adds at most one symbol to
                                // the flag text.
                                if (!result.Contains(it2.CommonEvent.Type))
                                    result.Add(it2.CommonEvent.Type);
                            }
                        }
                    }
                    i++;
                }
            }
            // An empty list is returned when no bit matched, which EventsToString then turns into
            // an empty string.
            return result;
        }

        /// <summary>
        /// Builds one symbol per event in list order, so two events of the same class repeat the
        /// symbol. For example, Failure_Channel plus Stop_Channel gives "XX". Types not listed add
        /// nothing, and a null or empty list gives "".
        /// </summary>
        private string EventsToString(List<CommonEventTypeEnum> events) {
            // IsEvents orders types by bit position, so a Failure_Channel found on an earlier bit
            // than OutOfSetPoint_Volume_Hi yields "X&gt;", and the reverse bit order yields
            // "&gt;X".
            string res = string.Empty;
            // IsEvents never returns null, so in practice this guard only matters for other
            // callers.
            if (events == null)
                return res;
            foreach (var val in events) {
                switch (val) {
                    case CommonEventTypeEnum.Failure_PressureSensor:
                    case CommonEventTypeEnum.Failure_ExpenseVolumeSensor:
                    case CommonEventTypeEnum.Failure_TemperatureSensor:
                    case CommonEventTypeEnum.Stop_Channel:
                    case CommonEventTypeEnum.Failure_Equip:
                    case CommonEventTypeEnum.Failure_System:
                    case CommonEventTypeEnum.Failure_SubSystem:
                    case CommonEventTypeEnum.Failure_Channel:
                    case CommonEventTypeEnum.Stop_Equip:
                    case CommonEventTypeEnum.Stop_System:
                    case CommonEventTypeEnum.Stop_SubSystem:
                        // Failures and stops of sensors, channels, equipment, systems and
                        // subsystems all share this symbol, so the flag alone does not tell which
                        // of them occurred.
                        res += "X";
                        break;
                    case CommonEventTypeEnum.Shutdown_Equip:
                    case CommonEventTypeEnum.ExternalPowerLack_Equip:
                        // Equipment shutdown and missing external power share this symbol.
                        res += "#";
                        break;
                    case CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo:
                    case CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo:
                    case CommonEventTypeEnum.OutOfSetPoint_Pressure_Lo:
                    case CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Lo:
                    case CommonEventTypeEnum.OutOfSetPoint_Temperature_Lo:
                    case CommonEventTypeEnum.OutOfSetPoint_ThermalEnergy_Lo:
                    case CommonEventTypeEnum.OutOfSetPoint_Volume_Lo:
                        // The entity text itself is appended here, not the bare character.
                        res += "&lt;";
                        break;
                    case CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi:
                    case CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi:
                    case CommonEventTypeEnum.OutOfSetPoint_Pressure_Hi:
                    case CommonEventTypeEnum.OutOfSetPoint_ExpenseVolume_Hi:
                    case CommonEventTypeEnum.OutOfSetPoint_Temperature_Hi:
                    case CommonEventTypeEnum.OutOfSetPoint_ThermalEnergy_Hi:
                    case CommonEventTypeEnum.OutOfSetPoint_Volume_Hi:
                        // High-side measuring range and set-point events, appended as entity text
                        // in the same way as the low side.
                        res += "&gt;";
                        break;
                    case CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo:
                        // The low temperature difference event is the only one with its own
                        // letter; there is no case for a high counterpart.
                        res += "T";
                        break;
                    default:
                        // Event types without a case here add nothing. Every event type named in
                        // the three column tables has a case above.
                        break;
                }
            }
            return res;
        }

        /// <summary>
        /// Fills every section from the archive tables of reportData. Archive supplies one row per
        /// period. Sum and Avg supply the period aggregates. Start and End supply the boundary
        /// readings. Sum, Avg, Start and End are read at Rows[0], so each must hold at least one
        /// row.
        /// </summary>
        internal void Prepare(VspDataSessionBase session, ReportParameters reportParam, ReportDataSetEquip reportData) {
            // Channel types whose fields are kept for lookup. Fields that have no channel at all
            // are kept whatever this set holds.
            var filterChannels = new HashSet<SchemeChannelTypeEnum>();
            Dictionary<string, KeyParam> paramNames;
            // The scheme system type picks both the channels kept and the column set. All TS and
            // refill variants share the refill table. Any type not listed falls back to the
            // heating table.
            switch (reportParam.ReportTableInfo.ReportItem.SystemType.Value) {
                // Hot water keeps only the GVS inlet and outlet channels, so SO and refill channel
                // fields never reach any lookup in this report.
                case SchemeSystemTypeEnum.GVS:
                    filterChannels.Add(SchemeChannelTypeEnum.GVS_in);
                    filterChannels.Add(SchemeChannelTypeEnum.GVS_out);
                    // With this table the V columns come before the G columns, unlike in the other
                    // two tables, so the column order differs by scheme type.
                    paramNames = nameParamsGVS;
                    break;
                case SchemeSystemTypeEnum.TS:
                case SchemeSystemTypeEnum.TS_Refill:
                case SchemeSystemTypeEnum.SV_Refill:
                    filterChannels.Add(SchemeChannelTypeEnum.SO_in);
                    filterChannels.Add(SchemeChannelTypeEnum.SO_out);
                    filterChannels.Add(SchemeChannelTypeEnum.Refill);
                    // The refill channel is kept only in this branch, which is what lets G3, V3,
                    // T3 and P3 find their fields.
                    paramNames = nameParamsITP;
                    break;
                case SchemeSystemTypeEnum.SO:
                case SchemeSystemTypeEnum.SO_GVS:
                default:
                    filterChannels.Add(SchemeChannelTypeEnum.SO_in);
                    filterChannels.Add(SchemeChannelTypeEnum.SO_out);
                    // SO, SO_GVS and any unlisted type keep the SO channels only. A SO_GVS scheme
                    // therefore reports no GVS channel fields, while its fields without a channel
                    // still pass the filter.
                    paramNames = nameParamsTS;
                    break;
            }

            // A null value here turns off flag decoding for the whole report, since the per-cell
            // check below needs it.
            EquipTypeInfo equipTypeInfo = null;
            // ReportObject.Object must be a DbMeasureScheme; the direct cast throws
            // InvalidCastException for anything else.
            var parameters = (DbMeasureScheme)reportParam.ReportObject.Object;

            // Without a node equipment there is no equipment type, so no event flags can be
            // decoded and every flag string stays empty.
            if (parameters.NodeEquipId != null) {
                // The equipment type code stored on the node equipment is cast to
                // EquipTypeCodeEnum and resolved to the type information used later to decode
                // event bits.
                equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)parameters.NodeEquipId.EquipId.EquipTypeId.Code);
            }

            // The scheme definition is read from the file stored under the scheme's SchemeId, and
            // every field lookup below goes through this parser.
            var schemeParser = SchemeInfo.Load(FileStore.FromDatabase(parameters.SchemeId));
            // The field pairs are taken from this class info, so they belong to the archive type
            // requested for the report.
            var xpClassInfo = schemeParser.GetXPClassInfo(session, reportParam.ArchiveType);
            xpClassInfo.GetMember("ArchivePeriod");
            // Called on the same parser before GetFieldPairs, so the field pairs are collected
            // only after this step has run.
            SchemeHelper.LoadMeasureSchemeParams((DbMeasureScheme)reportParam.ReportObject.Object, schemeParser);

            // Keeps fields without a channel plus fields on the chosen channels, then groups them
            // by common parameter type. The first ToDictionary throws if the scheme yields the
            // same SchemeParam twice.
            var dicParamByType = schemeParser.GetFieldPairs(xpClassInfo: xpClassInfo)
                                                            .ToDictionary(c => c.SchemeParam, c => c)
                                                            .Where(it => it.Key.ChannelKey == null || filterChannels.Contains(it.Key.ChannelKey.ChannelType))
                                                            .GroupBy(it => it.Key.CommonParam.Type)
                                                            .ToDictionary(it => it.Key, it => it.ToArray());
            //список всех нужных параметров
            var dicFieldPairBySchemeParam = new Dictionary<SchemeParamInfo, SchemeFieldPairInfo>();
            // Flattens the groups back into one map restricted to Allparam. Lookups below take the
            // first matching entry of this map, so when several fields match, entry order decides
            // which one is shown.
            VspCommonHelper.UpsertRange(dicFieldPairBySchemeParam, dicParamByType.SelectMany(c => c.Value)
                                                                                .Where(c => c.Key.CommonParam != null && Allparam.Contains(c.Key.CommonParam.Type))
                                                                                );

            // These four columns are summed here from the clipped per-row values instead of being
            // read from the Sum table. The sum of raw differences would let negative and positive
            // periods cancel out. Keys must match the column keys exactly.
            var dicTotalExceptedList = new Dictionary<string, double>() { { "dGminus", 0 }, { "dVminus", 0 }, { "dGplus", 0 }, { "dVplus", 0 } };
            // Sized to the column table, so each key gets a caption even when no field matches.
            // Such a caption gets only ID and NAME, plus any override below.
            RECORDS_CAP = new PARAMETER[paramNames.Count];
            //наименования параметров
            var i = 0;
            // A foreach over a dictionary gives no index, so i tracks the slot and must advance
            // exactly once per key.
            foreach (var param in paramNames) {
                // Caption lookup matches on Param only and ignores RelationParams, while the row
                // lookup also accepts RelationParams. A column can therefore get rows but no units
                // or TOTAL flag in its caption. A channel-less entry takes the first field of that
                // type on any channel.
                var fieldPair = param.Value.Channel == null
                    ? dicFieldPairBySchemeParam.Where(c => (c.Key.CommonParam.Type == param.Value.Param)).FirstOrDefault()
                    : dicFieldPairBySchemeParam.Where(c => (c.Key.ChannelKey != null && c.Key.ChannelKey.ChannelType == param.Value.Channel.ChannelType && c.Key.CommonParam.Type == param.Value.Param)).FirstOrDefault();
                RECORDS_CAP[i] = new PARAMETER();
                // The key becomes the caption ID, and the row, sum and total cells reuse the same
                // key, which ties every value to its column.
                RECORDS_CAP[i].ID = param.Key;
                RECORDS_CAP[i].NAME = param.Value.ReportName;
                // FirstOrDefault on the map yields a default pair when nothing matches; a null
                // Value is the "not found" test.
                if (fieldPair.Value != null) {
                    // The indexer expects MeasureUnits to hold the unit group of every matched
                    // parameter.
                    RECORDS_CAP[i].UNITS = reportParam.MeasureUnits[fieldPair.Key.CommonParam.UnitGroup.Type].Name;
                    // TOTAL follows whether the matched field defines a Total. For example, a
                    // field with no Total gives false, and the overrides below then replace the
                    // value for five keys.
                    RECORDS_CAP[i].TOTAL = fieldPair.Value.Total != null;
                }

                // These overrides run after the units from the scheme, so they win. The split
                // columns share a caption name and are told apart only by these UNITS texts.
                if (param.Key == "Time") {
                    // Time never matches a field because its Param is None, so this override is
                    // its only source of a TOTAL value.
                    RECORDS_CAP[i].TOTAL = true;
                } else if (param.Key == "dVminus") {
                    // Each split column is forced to TOTAL false even when its field defines a
                    // Total, because their sums are computed here rather than read.
                    RECORDS_CAP[i].TOTAL = false;
                    RECORDS_CAP[i].UNITS = "Подмес";
                } else if (param.Key == "dVplus") {
                    RECORDS_CAP[i].TOTAL = false;
                    RECORDS_CAP[i].UNITS = "Утечка";
                } else if (param.Key == "dGminus") {
                    RECORDS_CAP[i].TOTAL = false;
                    RECORDS_CAP[i].UNITS = "Подмес";
                } else if (param.Key == "dGplus") {
                    RECORDS_CAP[i].TOTAL = false;
                    RECORDS_CAP[i].UNITS = "Утечка";
                }

                i++;
            }

            //значения параметров за период
            i = 0;
            // One RECORD per archive row, in the table's row order.
            RECORDS = new RECORD[reportData.Archive.Rows.Count];
            // Rows are read in the table's own order, and i is the slot that advances once per
            // row.
            foreach (DataRow dataRow in reportData.Archive.Rows) {
                RECORDS[i] = new RECORD();

                // Reset for every row, so one row's events never carry over into the next.
                BitNumberGroupCollection bitNumberGroupCollection = null;
                // The Events column is optional; rows without it or with DBNull get no flags.
                if ((dataRow.Table.Columns.Contains("Events")) && !(dataRow["Events"] is DBNull)) {
                    // The column holds the bit groups as an object, so a plain cast is used. A
                    // value of any other type would throw InvalidCastException.
                    bitNumberGroupCollection = (BitNumberGroupCollection)dataRow["Events"];
                }

                foreach (var param in paramNames) {
                    // Time is read straight from the row's Time column, not through the field map,
                    // so that column must hold a non-null DateTime in every row.
                    if (param.Key == "Time") {
                        // Only the date is kept, so several rows within one day show the same
                        // label.
                        RECORDS[i].Add("Time", dataRow.Field<DateTime>("Time").ToString("dd.MM.yy"), null);
                    } else {
                        // Columns without a channel accept Param or any type in RelationParams. On
                        // a TS scheme, for example, Q takes whichever of ThermalEnergyConsumedSO
                        // or ThermalEnergyConsumedTS comes first in the map. Columns with a
                        // channel ignore RelationParams.
                        var fieldPair = param.Value.Channel == null
                        ? dicFieldPairBySchemeParam.Where(c => (c.Key.CommonParam.Type == param.Value.Param || (param.Value.RelationParams != null && param.Value.RelationParams.Contains(c.Key.CommonParam.Type)))).FirstOrDefault()
                        : dicFieldPairBySchemeParam.Where(c => (c.Key.ChannelKey != null && c.Key.ChannelKey.ChannelType == param.Value.Channel.ChannelType && c.Key.CommonParam.Type == param.Value.Param)).FirstOrDefault();
                        // The lookup gives the same field for every row, since neither the map nor
                        // the column changes between rows; only the value read from the row
                        // differs.
                        if (fieldPair.Value != null) {
                            // A missing value leaves the cell out of the row entirely rather than
                            // writing an empty cell.
                            var val = ReportViewHelper.GetValue(dataRow, schemeParser, fieldPair.Key.CommonParam.Type, fieldPair.Key.ChannelKey, null, null);
                            if (val != null) {
                                // The minus columns keep only negative differences, as magnitudes;
                                // the plus columns keep only positive ones. For example, -2.5
                                // gives dGminus 2.5 and dGplus 0, and 1.2 gives dGminus 0 and
                                // dGplus 1.2.
                                if (param.Key == "dGminus" || param.Key == "dVminus") {
                                    // A zero value falls to the else branch and stays zero after
                                    // Abs.
                                    if (val.Value > 0) {
                                        val = 0;
                                    } else {
                                        // Abs turns, for example, -0.75 into 0.75, so the minus
                                        // columns are always zero or positive.
                                        val = Math.Abs(val.Value);
                                    }
                                } else if (param.Key == "dGplus" || param.Key == "dVplus") {
                                    // Positive and zero values pass through unchanged.
                                    if (val.Value < 0) {
                                        val = 0;
                                    }
                                }

                                // Accumulated before rounding, so small values still count. Three
                                // periods of 0.0004 sum to 0.0012 and show as 0.001 in SUM, while
                                // each row shows 0.
                                if (dicTotalExceptedList.ContainsKey(param.Key)) {
                                    // Only the four split keys are in this map, so no other column
                                    // is accumulated here.
                                    dicTotalExceptedList[param.Key] += val.Value;
                                }

                                // Values are rounded to three decimals for display and written
                                // with the current culture's number format.
                                val = VspCommonHelper.Round(val, 3);
                                // Declared per cell, so a cell gets flags only when both the row's
                                // events and the equipment type exist.
                                EquipEventBitNumberGroupCollection bitNumber = null;
                                if (bitNumberGroupCollection != null && equipTypeInfo != null) {
                                    // The event decode depends only on the row, yet it is rebuilt
                                    // for every column of that row.
                                    bitNumber = EquipEventBitNumberGroupCollection.FromBitNumberGroupCollection(bitNumberGroupCollection, equipTypeInfo);
                                }
                                // Columns whose KeyParam has no Events get an empty flag string,
                                // because IsEvents returns an empty list for a null events
                                // argument.
                                RECORDS[i].Add(param.Key, val.Value.ToString(), EventsToString(IsEvents(param.Value.Events, bitNumber)));
                            }
                        }
                    }
                }
                i++;
            }

            // Суммы параметров за ПОЛНЫЙ период
            SUM = new RECORDS_SUM();
            // Time has no sum. The four split columns always get a sum from the accumulator, 0
            // when no row contributed, even if the scheme has no matching field.
            foreach (var param in paramNames) {
                if (param.Key == "Time") continue;
                double? valu = null;
                // For the split keys the accumulated clipped values replace the Sum table. For
                // example, rows of -2.5, 1.2 and -0.5 give dGminus 3.0 and dGplus 1.2 instead of
                // one net -1.8.
                if (dicTotalExceptedList.TryGetValue(param.Key, out var valTotal)) {
                    valu = valTotal;
                } else {
                    // Same lookup rule as for the rows, so a column's sum comes from the same
                    // field as its row values.
                    var fieldPair = param.Value.Channel == null
                    ? dicFieldPairBySchemeParam.Where(c => (c.Key.CommonParam.Type == param.Value.Param || (param.Value.RelationParams != null && param.Value.RelationParams.Contains(c.Key.CommonParam.Type)))).FirstOrDefault()
                    : dicFieldPairBySchemeParam.Where(c => (c.Key.ChannelKey != null && c.Key.ChannelKey.ChannelType == param.Value.Channel.ChannelType && c.Key.CommonParam.Type == param.Value.Param)).FirstOrDefault();
                    // A column with no field gets no SUM entry at all.
                    if (fieldPair.Value == null)
                        continue;

                    // The Avg row is the fallback for parameters without a sum, such as
                    // temperature or pressure. A parameter with neither is left out of SUM.
                    valu = ReportViewHelper.GetValue(reportData.Sum.Rows[0], schemeParser, fieldPair.Key.CommonParam.Type, fieldPair.Key.ChannelKey, null, null);
                    if (valu == null) {
                        valu = ReportViewHelper.GetValue(reportData.Avg.Rows[0], schemeParser, fieldPair.Key.CommonParam.Type, fieldPair.Key.ChannelKey, null, null);
                    }
                    if (valu == null)
                        continue;
                }
                // Rounded only after summation, to three decimals, so the split sums keep the
                // precision of the unrounded row values.
                valu = VspCommonHelper.Round(valu, 3);
                // The key matches the caption ID, so each sum sits under the same key as its
                // column's caption and cells.
                SUM.Add(param.Key, valu.Value.ToString());
            }

            //суммы параметров на стартовый момент и конечный момент
            TOTALS = new TOTAL[2];
            // i picks both the slot and the source table: 0 reads End, and 1 reads Start.
            i = 0;
            // The loop variable is unused; the foreach only runs twice, and i picks the slot and
            // the source row.
            foreach (var totaln in TOTALS) {
                TOTALS[i] = new TOTAL();
                foreach (var param in paramNames) {
                    if (param.Key == "Time") {
                        if (i == 0) {
                            // Boundary dates are cut to the day like the row times. End and Start
                            // must each have a non-null Time value in Rows[0].
                            TOTALS[i].Add("Time", reportData.End.Rows[0].Field<DateTime>("Time").ToString("dd.MM.yy"));
                        } else {
                            TOTALS[i].Add("Time", reportData.Start.Rows[0].Field<DateTime>("Time").ToString("dd.MM.yy"));
                        }
                    } else {
                        // Uses the same lookup as the rows, so a boundary reading comes from the
                        // same field as the column's period values.
                        var fieldPair = param.Value.Channel == null
                        ? dicFieldPairBySchemeParam.Where(c => (c.Key.CommonParam.Type == param.Value.Param || (param.Value.RelationParams != null && param.Value.RelationParams.Contains(c.Key.CommonParam.Type)))).FirstOrDefault()
                        : dicFieldPairBySchemeParam.Where(c => (c.Key.ChannelKey != null && c.Key.ChannelKey.ChannelType == param.Value.Channel.ChannelType && c.Key.CommonParam.Type == param.Value.Param)).FirstOrDefault();
                        if (fieldPair.Value != null) {
                            double? valu;
                            if (i == 0) {
                                // The extra true argument is passed only for these boundary
                                // readings, not for period values.
                                valu = ReportViewHelper.GetValue(reportData.End.Rows[0], schemeParser, fieldPair.Key.CommonParam.Type, fieldPair.Key.ChannelKey, null, null, true);
                            } else {
                                // Slot 1 repeats the slot 0 steps with the Start table's first
                                // row.
                                valu = ReportViewHelper.GetValue(reportData.Start.Rows[0], schemeParser, fieldPair.Key.CommonParam.Type, fieldPair.Key.ChannelKey, null, null, true);
                            }
                            // A column with no boundary value is left out of that TOTAL rather
                            // than written empty.
                            if (valu != null) {
                                valu = VspCommonHelper.Round(valu, 3);
                                // Rounded to three decimals and written under the column key, like
                                // the row cells.
                                TOTALS[i].Add(param.Key, valu.Value.ToString());
                            }
                        }
                    }
                }
                i++;
            }
            //работа счетчиков
            i = 0;
            // One COUNTER per entry of nameParamsCounters, always emitted even when no value is
            // found. VALUE and QVALUE then stay unset.
            WORKCOUNTERS = new COUNTER[nameParamsCounters.Count];
            // Iterated in table order, so the counters come out as Twork, Tnar, Tmin, Tmax, Tdt,
            // Tpow and Tother.
            foreach (var param in nameParamsCounters) {

                // Counters match on Param alone, on any channel. Twork uses Param None, which no
                // field has (see Allparam), so it always falls back to the ArchivePeriod column of
                // the Sum row.
                var fieldPair = dicFieldPairBySchemeParam.Where(c => (c.Key.CommonParam.Type == param.Value.Param)).FirstOrDefault();
                // Reused first for the period time and then for the energy value of the same
                // counter.
                double? val = null;
                if (fieldPair.Value == null && param.Key == "Twork")
                    val = ReportViewHelper.GetValue(reportData.Sum.Rows[0], "ArchivePeriod");
                // Every counter except Twork takes its value from the Sum row of its matched
                // field. A counter whose Param has no field keeps VALUE unset.
                if (val == null && fieldPair.Value != null)
                    val = ReportViewHelper.GetValue(reportData.Sum.Rows[0], schemeParser, fieldPair.Key.CommonParam.Type, fieldPair.Key.ChannelKey, null, null);

                WORKCOUNTERS[i] = new COUNTER();
                // ID is the table key and NAME its caption. Both are set whether or not any value
                // is found.
                WORKCOUNTERS[i].ID = param.Key;
                WORKCOUNTERS[i].NAME = param.Value.ReportName;
                if (val != null) {
                    val = VspCommonHelper.Round(val, 3);
                    // Calling ToString on the nullable gives the same text as on its Value here,
                    // since the null case is excluded above.
                    WORKCOUNTERS[i].VALUE = val.ToString();
                }
                // Cleared so the energy value cannot reuse the time value when no relation field
                // is found.
                val = null;
                // Takes whichever field first matches any relation param, so on a scheme with both
                // SO and GVS energy only one of them is shown.
                fieldPair = dicFieldPairBySchemeParam.Where(c => (param.Value.RelationParams != null && param.Value.RelationParams.Contains(c.Key.CommonParam.Type))).FirstOrDefault();
                // Tother has no RelationParams, so its QVALUE always stays unset.
                if (fieldPair.Value != null)
                    val = ReportViewHelper.GetValue(reportData.Sum.Rows[0], schemeParser, fieldPair.Key.CommonParam.Type, fieldPair.Key.ChannelKey, null, null);

                if (val != null) {
                    val = VspCommonHelper.Round(val, 3);
                    // The energy value is rounded to three decimals, like the time value beside
                    // it.
                    WORKCOUNTERS[i].QVALUE = val.ToString();
                }

                i++;
            }
        }
        /// <summary>
        /// Column definition: ReportName is the caption. A null Channel means the field is matched
        /// by parameter type alone. RelationParams are alternative parameter types accepted for
        /// values. Events are the event types turned into flags for this column; null means no
        /// flags.
        /// </summary>
        internal class KeyParam {
            /// <summary>
            /// Leaves RelationParams and Events null, so the column matches on Param alone and
            /// never shows flags. Time, Q2, G3, V3, P3 and the refill table's Tnar are built this
            /// way.
            /// </summary>
            internal KeyParam(string reportName, SchemeChannelKey channel, CommonParamEnum param) {
                ReportName = reportName;
                Channel = channel;
                Param = param;
            }
            /// <summary>
            /// Leaves Events null, so columns built this way, such as the split differences, carry
            /// values but no flags.
            /// </summary>
            internal KeyParam(string reportName, SchemeChannelKey channel, CommonParamEnum param, List<CommonParamEnum> relationParams) {
                ReportName = reportName;
                Channel = channel;
                Param = param;
                RelationParams = relationParams;
            }
            /// <summary>
            /// Full form, used by the measured columns that also show event flags; relationParams
            /// may still be null here.
            /// </summary>
            internal KeyParam(string reportName, SchemeChannelKey channel, CommonParamEnum param, List<CommonParamEnum> relationParams, List<CommonEventTypeEnum> events) {
                ReportName = reportName;
                Channel = channel;
                Param = param;
                RelationParams = relationParams;
                Events = events;
            }

            /// <summary>
            /// Caption text only. Two columns may share one, as the split differences do, so it
            /// cannot serve as a key.
            /// </summary>
            internal string ReportName;
            /// <summary>
            /// Only ChannelType is compared when matching, so the other values passed to
            /// SchemeChannelKey play no part in which field is found.
            /// </summary>
            internal SchemeChannelKey Channel;

            /// <summary>
            /// Param None marks the entries, Time and Twork, that are never found through the field
            /// map.
            /// </summary>
            internal CommonParamEnum Param;

            /// <summary>
            /// Read only by the lookups without a channel for rows, sums and totals, and by the
            /// counters for their energy values.
            /// </summary>
            internal List<CommonParamEnum> RelationParams;
            /// <summary>
            /// Passed to IsEvents for each cell of the column. Its order does not affect the order
            /// of the flags, which follows the bits.
            /// </summary>
            internal List<CommonEventTypeEnum> Events;
        }
    }
}
