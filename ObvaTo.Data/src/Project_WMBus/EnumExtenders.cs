using System;
using System.Reflection;
using System.ComponentModel;

namespace Project_WMBus
{
    /// <summary>
    /// Атрибут, добавляющий DescriptionRu к enum-переменной.
    /// </summary>
    public class DescTranslate : Attribute
    {

        public DescTranslate(string descriptionru)
        {
            Descriptionru = descriptionru;
        }

        public string Descriptionru { get; private set; }
    }

    /// <summary>
    /// Атрибут, добавляющий DescriptionMeasure к enum-переменной.
    /// </summary>
    public class DescMeasure : Attribute
    {

        public DescMeasure(string descriptionmeasure)
        {
            DescriptionMeasure = descriptionmeasure;
        }

        public string DescriptionMeasure { get; private set; }

    }

    /// <summary>
    /// Атрибут, добавляющий DescriptionMeasureRu к enum-переменной.
    /// </summary>
    public class DescMeasureTranslate : Attribute
    {

        public DescMeasureTranslate(string descriptionmeasureru)
        {
            DescriptionMeasureRu = descriptionmeasureru;
        }

        public string DescriptionMeasureRu { get; private set; }

    }

    /// <summary>
    /// Расширения для работы с enum-перемеными.
    /// Добавляем к enum значения DescriptionRu
    /// </summary>
    public static class EnumExtenders
    {
        /// <summary>
        ///  Получить атрибут значения enum-переменной
        /// </summary>
        /// <param name="enumerate">Экземпляр enum'а</param>
        /// <returns>Значения для значения переменной enum'а или само enum-значение</returns>
        public static string ToStringX(this Enum enumerate)
        {
            // Looks up the field named by ToString(); for a combined flags value or an undefined
            // number that name matches no field, so the plain ToString() text is returned.
            FieldInfo fi = enumerate.GetType().GetField(enumerate.ToString());
            if (fi == null) return enumerate.ToString();
            // Only the first Description attribute is used; inherited attributes are not searched.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length == 0) return enumerate.ToString();
            return attributes[0].Description;
        }

        /// <summary>
        /// Получить атрибут DescriptionRu значения enum-переменной
        /// </summary>
        /// <param name="enumerate">Экземпляр enum'а</param>
        /// <returns>Значения для значения переменной enum'а или само enum-значение</returns>
        public static string ToStringXTranslate(this Enum enumerate)
        {
            // Falls back to the Description text when no DescTranslate attribute is present, and
            // then to the enum name.
            FieldInfo fi = enumerate.GetType().GetField(enumerate.ToString());
            if (fi == null) return ToStringX(enumerate);
            DescTranslate[] attributes = (DescTranslate[])fi.GetCustomAttributes(typeof(DescTranslate), false);
            if (attributes.Length == 0) return ToStringX(enumerate);
            return attributes[0].Descriptionru;
        }

        /// <summary>
        /// Получить атрибут DesiptionMeasure значения enum-переменной
        /// </summary>
        /// <param name="enumerate">Экземпляр enum'а</param>
        /// <returns>Значения для значения переменной enum'а или само enum-значение</returns>
        public static string ToStringXMeasure(this Enum enumerate)
        {
            // Unlike the translated variants, this one falls back straight to the enum name, not
            // to Description.
            FieldInfo fi = enumerate.GetType().GetField(enumerate.ToString());
            if (fi == null) return enumerate.ToString();
            DescMeasure[] attributes = (DescMeasure[])fi.GetCustomAttributes(typeof(DescMeasure), false);
            if (attributes.Length == 0) return enumerate.ToString();
            return attributes[0].DescriptionMeasure;
        }

        /// <summary>
        /// Получить атрибут DesiptionMeasureRu значения enum-переменной
        /// </summary>
        /// <param name="enumerate">Экземпляр enum'а</param>
        /// <returns>Значения для значения переменной enum'а или само enum-значение</returns>
        public static string ToStringXMeasureTranslate(this Enum enumerate)
        {
            FieldInfo fi = enumerate.GetType().GetField(enumerate.ToString());
            // Falls back to the DescMeasure text and then to the enum name, so callers always get
            // a non-null string.
            if (fi == null) return ToStringXMeasure(enumerate);
            DescMeasureTranslate[] attributes = (DescMeasureTranslate[])fi.GetCustomAttributes(typeof(DescMeasureTranslate), false);
            if (attributes.Length == 0) return ToStringXMeasure(enumerate);
            return attributes[0].DescriptionMeasureRu;
        }
    }
}
