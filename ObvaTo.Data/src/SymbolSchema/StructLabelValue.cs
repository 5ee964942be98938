/*
 * A value type holding one parameter reading for display or checking: ids of item, parameter and
 * equipment, the value text, its time, status and unit; copies happen on assignment.
 */
using System;
using DevExpress.Xpo;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Data.SymbolSchema
{
    #region Структура данных для отображения
    /// <summary>
    /// Структура для отображения/проверки данных
    /// </summary>
    public struct StructLabelValue
    {
        public int idItem;
        public int idParam;
        public string nameParam;
        public int idEquipAsoi;
        public string value;
        public DateTime timeVal;
        public SchemaItemStatus statusVal;
        public string unit;
        public string separator; //разделитель записей
        public string fullEquipName; //Розетка - полное название прибора
    }
    #endregion
}
