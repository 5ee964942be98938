using System.Xml.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Настройка анализа по событию схемы: включена ли и (в наследниках) значение настройки,
    /// хранимое в DbMeasureSchemeAnalysisSetting.Value.
    /// </summary>
    public class AnalysisSetting
    {
        public SchemeEventMeaning SchemeEvent { get; private set; }

        /// <summary>
        /// Простые настройки (без значения) включены по умолчанию; настройки со значением
        /// включаются пользователем.
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// Архивы, по которым выполняется анализ события.
        /// </summary>
        public PollDataTypeEnum PollData => SchemeEvent.CommonEvent.PollDataForAnalyse;

        public AnalysisSetting(SchemeEventMeaning schemeEvent)
        {
            SchemeEvent = schemeEvent;
            Enable = GetType() == typeof(AnalysisSetting);
        }

        public void LoadData(DbMeasureSchemeAnalysisSetting dbSetting)
        {
            Enable = dbSetting.Enable;
            if (!StringHelper.IsNullOrWhiteSpace(dbSetting.Value))
                OnLoadData(dbSetting.Value);
        }

        public void SaveData(DbMeasureSchemeAnalysisSetting dbSetting)
        {
            dbSetting.Enable = Enable;
            dbSetting.Value = OnSaveData();
        }

        /// <summary>
        /// Из XML: элементы Enable и Value (значение настройки, как в базе данных).
        /// </summary>
        public void FromXml(XElement xObject)
        {
            if (xObject.TryGetElement("Enable", out var xEnable))
                Enable = bool.Parse(xEnable.Value);
            if (xObject.TryGetElement("Value", out var xValue) && !StringHelper.IsNullOrWhiteSpace(xValue.Value))
                OnLoadData(xValue.Value);
        }

        public void ToXml(XElement xObject)
        {
            xObject.Add(new XElement("Enable", Enable));
            var value = OnSaveData();
            if (value != null)
                xObject.Add(new XElement("Value", value));
        }

        protected virtual void OnLoadData(string value) { }

        protected virtual string OnSaveData()
        {
            return null;
        }

        public virtual string GetValueText()
        {
            return string.Empty;
        }

        public override string ToString()
        {
            return SchemeEvent.Name;
        }
    }
}
