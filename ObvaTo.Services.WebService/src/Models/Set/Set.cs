/*
 * Models a parameter set and its entries. Set holds the set's flags, the linked equipment ids and
 * its SetParam entries. A SetParam is built either from a stored set parameter or from an
 * equipment type parameter. Both paths resolve a display name for the equipment or its type, a
 * channel number from the parameter definition, and a measure unit with a data type that this unit
 * allows. The stored choice comes first, then the defaults.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Models.Set
{
    [System.Reflection.Obfuscation(Exclude = false)]
    public class Set
    {
        public Int32? Id { get; set; }

        public Int32 Type { get; set; }

        public Int32? EquipId { get; set; }

        public Int32? EquipTypeId { get; set; }

        public String Name { get; set; }

        public Boolean IsOpcAllowed { get; set; }

        public Boolean IsPollAllowed { get; set; }

        public Boolean AvailableForAll { get; set; }

        public Boolean IsCustomizing { get; set; }

        /// <summary>
        /// Привязанное оборудование
        /// </summary>
        public Int32[] Equips { get; set; }

        public SetParam[] Parameters { get; set; }
    }

    [System.Reflection.Obfuscation(Exclude = false)]
    [Newtonsoft.Json.JsonObject(NamingStrategyType = typeof(Newtonsoft.Json.Serialization.CamelCaseNamingStrategy))]
    public class SetParam
    {
        /// <summary>
        /// Leaves every property at its default, so Mu has the enum default and DataType is null.
        /// </summary>
        public SetParam()
        {

        }

        public SetParam(Data.SpDef.DbSetParam param)
        {
            // Stays empty for set types other than EquipType and Equip. It becomes null when the
            // lookup finds no maker or no equipment.
            var equipTypeName = "";
            var type = (SetTypeEnum)param.SetId.Type;
            EquipTypeDef equipType;
            switch (type)
            {
                case SetTypeEnum.EquipType:
                    // For an equipment-type set, the name is that of the type's maker, found by
                    // the type's code.
                    equipType = EquipTypeDef.FromDb(param.SetId.EquipTypeId);
                    if (equipType != null)
                    {
                        equipTypeName = EquipTypeHelper.FindEquipTypeMaker(equipType.Code)?.Name;
                    }

                    break;
                case SetTypeEnum.Equip:
                    if (param.EquipId != null)
                    {
                        // For an equipment set, the name is the full name of the linked equipment,
                        // loaded by key through the parameter's session.
                        equipTypeName = param.Session.GetObjectByKey<Data.SpDef.DbEquip>(param.EquipId.Id)?.FullName;
                    }

                    break;
                default:
                    break;
            }

            this.Id = param.Id;
            this.EquipId = param.EquipId?.Id;
            // The parameter's EquipTypeParamId and that link's EquipTypeId are used with no null
            // check, so both links must be set.
            this.EquipTypeParamId = param.EquipTypeParamId.Id;
            this.EquipTypeId = param.EquipTypeParamId.EquipTypeId.Id;
            this.Name = param.Name;
            this.EquipTypeName = equipTypeName;
            this.EquipTypeParamName = param.EquipTypeParamId.Name;
            this.Value = param.Value;
            this.ReadCode = param.ReadCode;
            this.WriteCode = param.WriteCode;
            // This definition supplies the channel, the parameter number, the measure unit, the
            // unit group and the default data type.
            var ParamDef = Data.Transport.ParamDef.FromDb(param.EquipTypeParamId);
            // A channel stored on the parameter wins. Otherwise the definition's channel is used
            // only when it is below 1024, or ChannelNumber stays null; for example, a definition
            // channel of 2000 leaves it null.
            if (param.ChannelNumber != null)
            {
                this.ChannelNumber = param.ChannelNumber.Value;
            }
            else if (ParamDef.ChannelNumber < 1024)
            {
                this.ChannelNumber = ParamDef.ChannelNumber;
            }

            // A parameter number outside 1000..3000 overrides any channel chosen above: number 500
            // sets ChannelNumber to 500 even with a stored channel of 3.
            if (ParamDef.ParamNumber < 1000 || ParamDef.ParamNumber > 3000)
            {
                this.ChannelNumber = ParamDef.ParamNumber;
            }

            // If no unit is found here, no data type is chosen and Mu keeps its default.
            var mu = ParamDef.MeasureUnitCode.FindMeasureUnit(false);
            DataTypeInfo dataType = null;
            if (mu != null)
            {
                // A replaceable unit is swapped for the default view unit of the definition's unit
                // group, when that group exists.
                if (mu.Type.IsForReplace() && ParamDef.MeasureUnitGroup.HasValue)
                {
                    var muGroup = ParamDef.MeasureUnitGroup.Value.FindMeasureUnitGroup(false);
                    if (muGroup != null)
                    {
                        mu = muGroup.GetDefaultMeasureUnitForView();
                    }
                }

                // The unit stored on the parameter replaces the current unit if the current one is
                // replaceable or in the same group. A unit from another group is ignored.
                if (param.MeasureUnit != null)
                {
                    var muParam = param.MeasureUnit.Value.FindMeasureUnit(false);
                    if (muParam != null)
                    {
                        if (mu.Type.IsForReplace())
                        {
                            mu = muParam;
                        }
                        else if (mu.IsSameGroup(muParam))
                        {
                            mu = muParam;
                        }
                    }
                }

                // The data type must be one the final unit allows. The stored type is tried first,
                // then the unit's default for the definition's type; if neither is allowed,
                // DataType stays null.
                var dataTypes = mu.GetDataTypesByMeasureUnit();
                if (param.DataType != null)
                {
                    var dataTypeParam = DataTypeInfo.FindDataType(param.DataType.Value, false);
                    if (dataTypeParam != null && dataTypes.Contains(dataTypeParam))
                    {
                        dataType = dataTypeParam;
                    }
                }

                if (dataType == null)
                {
                    var dataTypeTarget = mu.GetDataTypeDefaultByMeasureUnit(DataTypeInfo.FindDataType(ParamDef.DataType, false));
                    if (dataTypeTarget != null && dataTypes.Contains(dataTypeTarget))
                    {
                        dataType = dataTypeTarget;
                    }
                }
            }

            if (dataType != null)
            {
                this.DataType = dataType.TypeCode;
            }

            if (mu != null)
            {
                this.Mu = mu.Type;
            }

        }

        /// <summary>
        /// Follows the same unit and data type steps as the constructor above, with no stored unit
        /// or channel. The name comes from the type's maker, and Property is copied.
        /// </summary>
        public SetParam(Data.SpDef.DbEquipTypeParam param)
        {
            this.EquipTypeId = param.EquipTypeId.Id;
            this.EquipTypeParamId = param.Id;
            this.Name = param.Name;
            this.Property = param.Property;
            this.ReadCode = param.ReadCode;
            this.WriteCode = param.WriteCode;
            this.EquipTypeParamName = param.Name;
            var equipType = EquipTypeDef.FromDb(param.EquipTypeId);
            if (equipType != null)
            {
                this.EquipTypeName = EquipTypeHelper.FindEquipTypeMaker(equipType.Code)?.Name;
            }

            var ParamDef = Data.Transport.ParamDef.FromDb(param);
            // This path has no 1024 limit, so a definition channel of 2000 is kept unless the
            // parameter-number override below replaces it.
            this.ChannelNumber = ParamDef.ChannelNumber;
            if (ParamDef.ParamNumber < 1000 || ParamDef.ParamNumber > 3000)
            {
                this.ChannelNumber = ParamDef.ParamNumber;
            }

            var mu = ParamDef.MeasureUnitCode.FindMeasureUnit(false);
            DataTypeInfo dataType = null;
            if (mu != null)
            {
                if (mu.Type.IsForReplace() && ParamDef.MeasureUnitGroup.HasValue)
                {
                    var muGroup = ParamDef.MeasureUnitGroup.Value.FindMeasureUnitGroup(false);
                    if (muGroup != null)
                    {
                        mu = muGroup.GetDefaultMeasureUnitForView();
                    }
                }

                // Here param.DataType is the equipment type parameter's own data type, tried
                // before the unit's default.
                var dataTypes = mu.GetDataTypesByMeasureUnit();
                if (param.DataType != null)
                {
                    var dataTypeParam = DataTypeInfo.FindDataType(param.DataType.Value, false);
                    if (dataTypeParam != null && dataTypes.Contains(dataTypeParam))
                    {
                        dataType = dataTypeParam;
                    }
                }

                if (dataType == null)
                {
                    var dataTypeTarget = mu.GetDataTypeDefaultByMeasureUnit(DataTypeInfo.FindDataType(ParamDef.DataType, false));
                    if (dataTypeTarget != null && dataTypes.Contains(dataTypeTarget))
                    {
                        dataType = dataTypeTarget;
                    }
                }
            }

            if (dataType != null)
            {
                this.DataType = dataType.TypeCode;
            }

            if (mu != null)
            {
                this.Mu = mu.Type;
            }

        }



        /// <summary>
        /// Has no setter and holds the same sub-entity value on every instance.
        /// </summary>
        public int Type { get; } = (int)SubEntityEnum.EquipTypeParam;

        public Int32? Id { get; set; }

        public Int32? EquipId { get; set; }

        public Int32 EquipTypeParamId { get; set; }

        public Int32 EquipTypeId { get; set; }

        public String Name { get; set; }
        /// <summary>
        /// Copies Name, so the serialized output carries the same string under both keys.
        /// </summary>
        public String Text => Name;

        public String EquipTypeName { get; set; }

        public String EquipTypeParamName { get; set; }

        public Int32 Property { get; set; }

        public String Value { get; set; }

        public Int32? ChannelNumber { get; set; }

        public MeasureUnitTypeEnum Mu { get; set; }


        /// <summary>
        /// Тип данных из перечисления System.TypeCode названия в игнорируемом регистре
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter), typeof(CamelCaseNamingStrategy))]
        public TypeCode? DataType { get; set; }

        public Int32? ReadCode { get; set; }

        public Int32? WriteCode { get; set; }

    }
}
