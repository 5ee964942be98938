using DevExpress.Xpo;
using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Схема: Параметр - общий в группе параметров - информация о типе
    /// </summary>
    public class CommonParamInfo
    {
        /// <summary>
        /// Группа общих параметров, к которой относится данная информация о типе общего параметра
        /// Задается во время построения типов
        /// </summary>
        public CommonParamGroupInfo CommonParamGroup { get; internal set; }

        #region Параметры конструктора

        /// <summary>
        /// Тип общего параметра
        /// </summary>
        public CommonParamEnum Type { get; private set; }
        /// <summary>
        /// Системное имя (дублирует Type.ToString())
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Короткое имя (используется в формуле)
        /// </summary>
        public string ShortName { get; private set; }
        /// <summary>
        /// Описание (русское)
        /// </summary>
        public string Description { get; private set; }
        /// <summary>
        /// Группа единиц измерения
        /// </summary>
        public MeasureUnitGroupInfo UnitGroup { get; private set; }
        /// <summary>
        /// Тип источника события для архива по умолчанию
        /// </summary>
        public CommonEventSourceTypeEnum SourceType { get; private set; }
        /// <summary>
        /// Тип данных в таблице в базе данных
        /// </summary>
        public TableFieldDataType DataType { get; private set; }

        #endregion

        /// <summary>
        /// Builds the type description of a common parameter; CommonParamGroup stays null until the
        /// group is assigned while the types are built.
        /// </summary>
        public CommonParamInfo(
            CommonParamEnum type,
			string shortName,
            MeasureUnitGroupTypeEnum unitGroup,
            CommonEventSourceTypeEnum sourceType,
			TableFieldDataType dataType
		)
        {
            Type = type;
            Name = type.ToString();
            ShortName = shortName;
            // Description comes from the enum member, so renaming or redescribing a
            // CommonParamEnum value changes the text shown here.
            Description = VspCommonHelper.GetDescription(type);
            // With None the unit group is left null, so code reading UnitGroup must allow for null
            // (ExistTotal does so with ?.).
            if (unitGroup != MeasureUnitGroupTypeEnum.None)
                UnitGroup = MeasureUnitHelper.MeasureUnitGroups[unitGroup];
            SourceType = sourceType;
			DataType = dataType;
		}

		#region Общие характеристики

		public bool ExistDelta
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// True only for unit groups that accumulate (energy, weight, volume, time span); a null
        /// UnitGroup gives false.
        /// </summary>
        public bool ExistTotal
        {
            get
            {
                switch (UnitGroup?.Type)
                {
                    // - если разница интересует
                    case MeasureUnitGroupTypeEnum.TimeSpan: 
                    // - если есть Total
                    case MeasureUnitGroupTypeEnum.ThermalEnergy:
                    case MeasureUnitGroupTypeEnum.ElectricEnergyActive:
                    case MeasureUnitGroupTypeEnum.ElectricEnergyReactive:
                    case MeasureUnitGroupTypeEnum.Weight:
                    case MeasureUnitGroupTypeEnum.Volume:
						return true;
                }
                return false;
            }
        }

		#endregion

		/// <summary>
		/// Maps only temperature, pressure and the two flow kinds to a sensor; every other
		/// parameter gets None, and both volume flow parameters share one sensor kind.
		/// </summary>
		public SensorTypeEnum Sensor
        {
            get
            {
                switch (Type)
                {
                    case CommonParamEnum.Temperature:
                        return SensorTypeEnum.Temperature;
                    case CommonParamEnum.Pressure:
                        return SensorTypeEnum.Pressure;
                    case CommonParamEnum.ExpenseVolume:
                    case CommonParamEnum.ExpenseVolumeWork:
                        return SensorTypeEnum.ExpenseVolume;
                    case CommonParamEnum.ExpenseWeight:
                        return SensorTypeEnum.ExpenseWeight;
                }
                return SensorTypeEnum.None;
            }
        }

    }
}
