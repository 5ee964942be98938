using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о поле таблицы параметров измерений
    /// </summary>
    public class SchemeFieldInfo
    {
        /// <summary>
        /// Наименование поля таблицы БД
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Параметр схемы
        /// </summary>
        public SchemeParamInfo SchemeParam { get; private set; }

        /// <summary>
        /// Признак интегральных параметров
        /// </summary>
        public bool IsTotal { get; private set; }

        /// <summary>
        /// XPO member that holds this field's value in a persistent object; it may be null, and
        /// GetValue then returns null.
        /// </summary>
        public DevExpress.Xpo.Metadata.XPMemberInfo Member { get; private set; }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="schemeParam"></param>
        /// <param name="isTotal"></param>
        /// <param name="member"></param>
        public SchemeFieldInfo(string name, SchemeParamInfo schemeParam, bool isTotal, DevExpress.Xpo.Metadata.XPMemberInfo member)
        {
            Name = name;
            SchemeParam = schemeParam;
            IsTotal = isTotal;
            Member = member;
        }

        /// <summary>
        /// Возвращает строковое представление объекта
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Name;
        }

        public object GetValue(DevExpress.Xpo.PersistentBase theObject)
        {
            return Member?.GetValue(theObject);
        }
    }

    /// <summary>
    /// Информация о паре полей таблицы измерений (интегральных и дельта)
    /// </summary>
    public class SchemeFieldPairInfo
    {
        /// <summary>
        /// Информация о поле таблицы параметров измерений дельта
        /// </summary>
        public SchemeFieldInfo Delta { get; private set; }

        /// <summary>
        /// Информация о поле таблицы параметров измерений интегральных
        /// </summary>
        public SchemeFieldInfo Total { get; private set; }

        /// <summary>
        /// Параметр схемы
        /// </summary>
        public SchemeParamInfo SchemeParam { get { return Delta?.SchemeParam ?? Total?.SchemeParam; } }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="delta"></param>
        /// <param name="total"></param>
        public SchemeFieldPairInfo(SchemeFieldInfo delta, SchemeFieldInfo total)
        {
            // At least one of the two fields is required; SchemeParam prefers the delta field's
            // parameter.
            if (delta == null && total == null) throw new ArgumentNullException();

            Delta = delta;
            Total = total;
        }

        public SchemeFieldInfo[] GetFields()
        {
            // Cannot be reached after the constructor check, since both fields are set only there.
            if (Delta == null && Total == null) return new SchemeFieldInfo[] { };
            if (Delta != null && Total != null) return new[] { Delta, Total };
            if (Delta != null) return new[] { Delta };
            return new[] { Total };
        }

        /// <summary>
        /// Returns null when the requested kind of field is missing, without using the other kind.
        /// </summary>
        public object GetValue(DevExpress.Xpo.PersistentBase theObject, bool isTotal = false)
        {
            if (isTotal)
            {
                return Total?.GetValue(theObject);
            }
            else
            {
                return Delta?.GetValue(theObject);
            }
        }
    }
}
