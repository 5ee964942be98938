using System;
using System.Drawing;

namespace ObvaTo.Data
{
    /// <summary>
    /// Поле (колонка таблицы и линия графика) данных анализа.
    /// </summary>
    public class AnalysisFieldInfo
    {
        public string Name { get; private set; }
        public string Caption { get; private set; }
        public Type Type { get; private set; }
        public MeasureUnitInfo MeasureUnit { get; private set; }

        /// <summary>
        /// Поле уставки (граница), а не измеренное значение.
        /// </summary>
        public bool IsSetPoint { get; private set; }

        public Color Color { get; set; } = Color.Empty;

        public TypeCode TypeCode => Type.GetTypeCode(Nullable.GetUnderlyingType(Type) ?? Type);

        /// <summary>
        /// Заголовок с единицей измерения, например "t1, °C".
        /// </summary>
        public string CaptionMU => MeasureUnit == null || StringHelper.IsNullOrWhiteSpace(MeasureUnit.Name) ? Caption : string.Format("{0}, {1}", Caption, MeasureUnit.Name);

        public AnalysisFieldInfo(string name, string caption, Type type, MeasureUnitInfo measureUnit = null, bool isSetPoint = false)
        {
            Name = name;
            Caption = caption;
            Type = type;
            MeasureUnit = measureUnit;
            IsSetPoint = isSetPoint;
        }

        public override string ToString()
        {
            return CaptionMU;
        }
    }

    /// <summary>
    /// Выдает по очереди различимые цвета для линий графика.
    /// </summary>
    public class ColorGenerator
    {
        private static readonly Color[] Colors =
        {
            Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Purple, Color.Brown,
            Color.DarkCyan, Color.Magenta, Color.Olive, Color.Navy, Color.Maroon, Color.Teal,
        };

        private int index;

        public Color GetNext()
        {
            return Colors[index++ % Colors.Length];
        }
    }
}
