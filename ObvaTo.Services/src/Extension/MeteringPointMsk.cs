namespace ObvaTo.Services.Extension
{
    /// <summary>
    /// Точка учета системы отображения данных
    /// </summary>
    public class MeteringPointMsk : MeteringPointBase
    {
        /// <summary>
        /// Код точки учета не совпадает с кодом точки измерения но по параметрам выделяются в тот же класс
        /// </summary>
        public int MeteringPointCode { get => GetIntValue(nameof(MeteringPointCode)) ?? default; set => SetIntValue(nameof(MeteringPointCode), value); }

        /// <summary>
        /// Тип (вида) измерений
        /// </summary>
        public string MeteringType { get => this[nameof(MeteringType)]; set => this[nameof(MeteringType)] = value; }

        /// <summary>
        /// Тип вычислителя
        /// </summary>
        public string UnitType { get => this[nameof(UnitType)]; set => this[nameof(UnitType)] = value; }

        /// <summary>
        /// Номер вычислителя
        /// </summary>
        public string NumberUnitType { get => this[nameof(NumberUnitType)]; set => this[nameof(NumberUnitType)] = value; }

        /// <summary>
        /// Название устройства измерения
        /// </summary>
        public string NameDevice { get => this[nameof(NameDevice)]; set => this[nameof(NameDevice)] = value; }

        /// <summary>
        /// Номер устройства измерения
        /// </summary>
        public string NumberDevice { get => this[nameof(NumberDevice)]; set => this[nameof(NumberDevice)] = value; }

        /// <summary>
        /// Расположение вычислителя
        /// </summary>
        public string Location { get => this[nameof(Location)]; set => this[nameof(Location)] = value; }

        /// <summary>
        /// Название точки измерения
        /// </summary>
        public string NameMeteringPoint { get => this[nameof(NameMeteringPoint)]; set => this[nameof(NameMeteringPoint)] = value; }


        /// <summary>
        /// Код точки учета
        /// </summary>
        public override int Id { get => MeteringPointCode; }
    }
}
