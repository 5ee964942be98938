/*
 * Describes one measured parameter: its name, an optional device parameter id, an optional channel
 * or system, and the common parameter meanings it carries. Every constructor overload passes its
 * arguments to Init, which turns a zero id into null, builds a comma-joined description and
 * expands common parameter groups into a de-duplicated read-only list. EquipTypeInfo and
 * EventGroup are filled in after construction through internal setters. Type reads EquipTypeInfo's
 * tables, so it can only be read once EquipTypeInfo is set. MeasureChannel and MeasureSystem work
 * out the channel or its owning system from Channel each time they are read.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// A measured parameter of an equipment type, optionally tied to a channel or system, with
    /// common parameter meanings.
    /// </summary>
    public class MeasureParam
    {
        /// <summary>
        /// Fixed parameter names, kept as constants so that callers compare Name against a single
        /// spelling; the non-ASCII ones must be matched exactly as written.
        /// </summary>
        public const string NameOfTime = "Time";
        public const string NameOfIndex = "Index";
        public const string NameOfContractMonth = "ContractMonth";
        public const string NameOfContractDay = "ContractDay";
        public const string NameOfContractTime = "ContractTime";
        public const string NameOfSerialNumber = "SerialNumber";
        public const string NameOfCrcSettings = "КС";
        public const string NameOfCrcSoftware = "КСПО";
        public const string NameOfCrcCalibration = "КСК";
        public const string NameOfSetDataTemperatureColdWater = "tхв.удал";
        public const string NameOfSetDataPressureColdWater = "Pхв.удал";

        /// <summary>
        /// Null until assigned from inside the assembly; reading Type before then throws
        /// NullReferenceException.
        /// </summary>
        public EquipTypeInfo EquipTypeInfo { get; internal set; }
        public MeasureChannelBase Channel { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public int? EquipTypeParamId { get; private set; }
        public StatusWordFormatEnum StatusWordFormatCurrent { get; private set; }
        /// <summary>
        /// Null unless one of the overloads that take storeCurrent was used.
        /// </summary>
        public bool? StoreCurrent { get; private set; }
        /// <summary>
        /// False after construction; only SetIsNoDefault turns it on.
        /// </summary>
        public bool IsNoDefault { get; private set; }
        /// <summary>
        /// Archive when any table field uses this parameter, Current when it has a device parameter
        /// id; needs EquipTypeInfo set.
        /// </summary>
        public MeasureTypeEnum Type
        {
            get
            {
                // The result is a flags value, so both bits can be set: a parameter with id 5 that
                // is also referenced by a table field gives Archive | Current, and one with
                // neither gives None.
                var res = MeasureTypeEnum.None;
                // Compares by reference, so only fields holding this exact instance count.
                if (this.EquipTypeInfo.Tables.Values.Any(it => it.Fields.Any(it2 => it2.MeasureParam == this)))
                    res |= MeasureTypeEnum.Archive;
                // Because Init stores a zero id as null, an id of 0 never sets Current here.
                if (!this.EquipTypeParamId.IsNullOrDefaultValue())
                    res |= MeasureTypeEnum.Current;

                return res;
            }
        }
        /// <summary>
        /// Built once in Init from the expanded groups plus the single parameters; callers cannot
        /// change it.
        /// </summary>
        public ReadOnlyCollection<CommonParamEnum> CommonParams { get; private set; }
        /// <summary>
        /// Assigned after construction through the internal setter; it stays null until then.
        /// </summary>
        public EquipEventGroup EventGroup { get; internal set; }
        public MeasureChannel MeasureChannel
        {
            get
            {
                // Gives null both when there is no channel and when Channel is a MeasureSystem.
                if (Channel != null && Channel is MeasureChannel)
                    return (MeasureChannel)Channel;
                else
                    return null;
            }
        }
        public MeasureSystem MeasureSystem
        {
            get
            {
                // A system is returned directly; a channel yields its owning system.
                if (Channel != null)
                {
                    if (Channel is MeasureSystem)
                        return (MeasureSystem)Channel;
                    else if (Channel is MeasureChannel)
                        return ((MeasureChannel)Channel).System;
                }

                // Reached when there is no channel, or when Channel is some other subclass of
                // MeasureChannelBase.
                return null;
            }
        }


        private void Init(MeasureChannelBase channel, string name, int? equipTypeParamId, bool? storeCurrent, StatusWordFormatEnum statusWordFormatCurrent,
            CommonParamGroupEnum[] commonParamGroups, CommonParamEnum[] commonParams)
        {
            this.Channel = channel;
            this.Name = name;
            // Built before CommonParams and from the same arrays, so Description names groups as
            // groups, while CommonParams lists each group's expanded members.
            this.Description = GetDescription(commonParamGroups, commonParams);
            // Zero is stored as null, so Type treats it as having no current parameter.
            this.EquipTypeParamId = equipTypeParamId == default || equipTypeParamId == 0 ? default : equipTypeParamId;
            this.StoreCurrent = storeCurrent;
            this.StatusWordFormatCurrent = statusWordFormatCurrent;
            this.CommonParams = new ReadOnlyCollection<CommonParamEnum>(GetCommonParams(commonParamGroups, commonParams));
        }

        /// <summary>
        /// Overloads without an id pass null, overloads without storeCurrent pass null, and
        /// overloads without a status word format pass Unknown; these become the defaults of the
        /// properties.
        /// </summary>
        internal MeasureParam(string name) { Init(null, name, default, default, StatusWordFormatEnum.Unknown, default, default); }
        internal MeasureParam(string name, int equipTypeParamId) { Init(null, name, equipTypeParamId, default, StatusWordFormatEnum.Unknown, default, default); }
        internal MeasureParam(MeasureChannelBase channel, string name) { Init(channel, name, default, default, StatusWordFormatEnum.Unknown, default, default); }
        internal MeasureParam(MeasureChannelBase channel, string name, int equipTypeParamId) { Init(channel, name, equipTypeParamId, default, StatusWordFormatEnum.Unknown, default, default); }

        /// <summary>
        /// A params array of CommonParamEnum, with no groups.
        /// </summary>
        internal MeasureParam(string name, params CommonParamEnum[] commonParams) { Init(null, name, default, default, StatusWordFormatEnum.Unknown, default, commonParams); }
        internal MeasureParam(string name, int equipTypeParamId, params CommonParamEnum[] commonParams) { Init(null, name, equipTypeParamId, default, StatusWordFormatEnum.Unknown, default, commonParams); }
        internal MeasureParam(string name, int equipTypeParamId, bool storeCurrent, StatusWordFormatEnum statusWordFormatCurrent, params CommonParamEnum[] commonParams) { Init(null, name, equipTypeParamId, storeCurrent, statusWordFormatCurrent, default, commonParams); }
        internal MeasureParam(MeasureChannelBase channel, string name, params CommonParamEnum[] commonParams) { Init(channel, name, default, default, StatusWordFormatEnum.Unknown, default, commonParams); }
        internal MeasureParam(MeasureChannelBase channel, string name, int equipTypeParamId, params CommonParamEnum[] commonParams) { Init(channel, name, equipTypeParamId, default, StatusWordFormatEnum.Unknown, default, commonParams); }
        internal MeasureParam(MeasureChannelBase channel, string name, int equipTypeParamId, bool storeCurrent, StatusWordFormatEnum statusWordFormatCurrent, params CommonParamEnum[] commonParams) { Init(channel, name, equipTypeParamId, storeCurrent, statusWordFormatCurrent, default, commonParams); }
        internal MeasureParam(MeasureChannelBase channel, string name, bool storeCurrent, StatusWordFormatEnum statusWordFormatCurrent, params CommonParamEnum[] commonParams) { Init(channel, name, default, storeCurrent, statusWordFormatCurrent, default, commonParams); }

        /// <summary>
        /// A params array of groups, with no single parameters; each group is expanded in
        /// GetCommonParams.
        /// </summary>
        internal MeasureParam(string name, params CommonParamGroupEnum[] commonParamGroups) { Init(null, name, default, default, StatusWordFormatEnum.Unknown, commonParamGroups, default); }
        internal MeasureParam(string name, int equipTypeParamId, params CommonParamGroupEnum[] commonParamGroups) { Init(null, name, equipTypeParamId, default, StatusWordFormatEnum.Unknown, commonParamGroups, default); }
        internal MeasureParam(MeasureChannelBase channel, string name, params CommonParamGroupEnum[] commonParamGroups) { Init(channel, name, default, default, StatusWordFormatEnum.Unknown, commonParamGroups, default); }
        internal MeasureParam(MeasureChannelBase channel, string name, int equipTypeParamId, params CommonParamGroupEnum[] commonParamGroups) { Init(channel, name, equipTypeParamId, default, StatusWordFormatEnum.Unknown, commonParamGroups, default); }

        /// <summary>
        /// Groups are passed as an explicit array, so the trailing params array can carry single
        /// parameters next to them.
        /// </summary>
        internal MeasureParam(string name, CommonParamGroupEnum[] commonParamGroups, params CommonParamEnum[] commonParams) { Init(null, name, default, default, StatusWordFormatEnum.Unknown, commonParamGroups, commonParams); }
        internal MeasureParam(string name, int equipTypeParamId, CommonParamGroupEnum[] commonParamGroups, params CommonParamEnum[] commonParams) { Init(null, name, equipTypeParamId, default, StatusWordFormatEnum.Unknown, commonParamGroups, commonParams); }
        internal MeasureParam(MeasureChannelBase channel, string name, CommonParamGroupEnum[] commonParamGroups, params CommonParamEnum[] commonParams) { Init(channel, name, default, default, StatusWordFormatEnum.Unknown, commonParamGroups, commonParams); }
        internal MeasureParam(MeasureChannelBase channel, string name, int equipTypeParamId, CommonParamGroupEnum[] commonParamGroups, params CommonParamEnum[] commonParams) { Init(channel, name, equipTypeParamId, default, StatusWordFormatEnum.Unknown, commonParamGroups, commonParams); }
        /// <summary>
        /// A single group is wrapped into a one-element array, so Init always receives arrays.
        /// </summary>
        internal MeasureParam(MeasureChannelBase channel, string name, CommonParamGroupEnum commonParamGroup, params CommonParamEnum[] commonParams) { Init(channel, name, default, default, StatusWordFormatEnum.Unknown, new[] { commonParamGroup }, commonParams); }
        internal MeasureParam(MeasureChannelBase channel, string name, int equipTypeParamId, CommonParamGroupEnum commonParamGroup, params CommonParamEnum[] commonParams) { Init(channel, name, equipTypeParamId, default, StatusWordFormatEnum.Unknown, new[] { commonParamGroup }, commonParams); }

        /// <summary>
        /// Group descriptions come first, then single parameters, joined with commas.
        /// </summary>
        private string GetDescription(CommonParamGroupEnum[] commonParamGroups, CommonParamEnum[] commonParams)
        {
            var res = new List<string>();

            // A null array is skipped, so when both arrays are null an empty list is joined.
            if (commonParamGroups != default)
	            res.AddRange(commonParamGroups.Select(it => it.GetDescription()));
            if (commonParams != default)
	            res.AddRange(commonParams.Select(it => it.GetDescription()));
            // Example: one group and the single parameters P1 and P2 give "group description, P1
            // description, P2 description".
            return StringHelper.Concat(res, ", ", false);
        }
        /// <summary>
        /// Expands each group into its system parameter types; the set drops duplicates between
        /// groups and single parameters.
        /// </summary>
        private CommonParamEnum[] GetCommonParams(CommonParamGroupEnum[] commonParamGroups, CommonParamEnum[] commonParams)
        {
            var res = new HashSet<CommonParamEnum>();
            if (commonParamGroups != default)
            {
                // Each group is looked up in CommonParamHelper.CommonParamGroups, and every system
                // parameter's Type is added.
                foreach (var it in commonParamGroups)
                    res.AddRange(CommonParamHelper.CommonParamGroups[it].SystemParams.Values.Select(it2 => it2.Type));
            }
            if (commonParams != default)
                res.AddRange(commonParams);
            // The order of the array follows the set's enumeration, not the order in which the
            // inputs were given.
            return res.ToArray();
        }

        /// <summary>
        /// Returns this for chaining onto construction.
        /// </summary>
        internal MeasureParam SetIsNoDefault()
        {
            IsNoDefault = true;
            return this;
        }

        /// <summary>
        /// With a channel, the result is the channel's text, then " - ", then Name; without one, it
        /// is just Name.
        /// </summary>
        public override string ToString()
        {
            if (Channel != null)
	            return $"{Channel.ToString()} - {Name}";
            return Name;
        }
    }
}
