/*
 * Builds the mapping between column names in an imported Excel sheet and field names in a scheme's
 * archive table. AlritroExcelFieldHelper takes a scheme and one measurement system in its
 * constructor. It reads all scheme fields once, then tries a fixed list of Excel columns for the
 * chosen system, each tied to a channel key and a parameter type. Only columns whose scheme field
 * is found become AlritroExcelField entries in Fields, so the list can be shorter than the fixed
 * list or empty. An entry also carries the Excel and scheme units when its values need unit
 * conversion.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.External.AlritroExcel
{
    /// <summary>
    /// Поле импорта в формате Excel.
    /// </summary>
    public class AlritroExcelField
    {
        #region Properties

        /// <summary>
        /// Имя поля в Excel.
        /// </summary>
        public string ExcelFieldName { get; set; }

        /// <summary>
        /// Единица измерения в Excel.
        /// </summary>
        public MeasureUnitInfo ExcelMeasureUnit { get; set; }

        /// <summary>
        /// Имя поля в архивной таблице.
        /// </summary>
        public string SchemeFieldName { get; set; }

        /// <summary>
        /// Единица измерения в архивной таблице.
        /// </summary>
        public MeasureUnitInfo SchemeMeasureUnit { get; set; }

        #endregion Properties

        #region Construction and destruction

        /// <summary>
        /// Конструктор.
        /// </summary>
        public AlritroExcelField() { }

        #endregion Construction and destruction
    }

    /// <summary>
    /// Вспомогательный класс: набор полей импорта в формате Excel.
    /// </summary>
    public class AlritroExcelFieldHelper
    {
        #region Properties

        /// <summary>
        /// Схема, в которой формируется набор полей.
        /// </summary>
        private SchemeInfo Scheme;

        /// <summary>
        /// Система в схеме, по которой формируется набор полей.
        /// </summary>
        private SchemeSystemTypeEnum SourceSystemType;

        /// <summary>
        /// Поля схемы.
        /// </summary>
        private List<SchemeFieldInfo> SchemeFields;

        /// <summary>
        /// Поля импорта в формате Excel.
        /// </summary>
        public List<AlritroExcelField> Fields { get; private set; }

        #endregion Properties

        #region Construction and destruction

        /// <summary>
        /// Конструктор.
        /// </summary>
        public AlritroExcelFieldHelper(SchemeInfo scheme, SchemeSystemTypeEnum sourceSystemType)
        {
            // Both fields must be set before Init runs, because Init reads them to choose and look
            // up the fields.
            Scheme = scheme;
            SourceSystemType = sourceSystemType;
            Init();
        }

        #endregion Construction and destruction

        #region Others

        /// <summary>
        /// Инициализация параметров.
        /// </summary>
        private void Init()
        {
            // All scheme fields are fetched once here, and every AddField call searches this list.
            SchemeFields = Scheme.GetFields("", null);
            Fields = new List<AlritroExcelField>();
            // A case applies only when the requested system is also among the scheme's own system
            // flags. If it is not, no case matches and Fields stays empty.
            switch (SourceSystemType)
            {
                case SchemeSystemTypeEnum.I when Scheme.SystemType.HasFlag(SchemeSystemTypeEnum.I):

                    // Канал ИП №1
                    AddField(new SchemeChannelKey(SchemeChannelTypeEnum.Ip1LinkMeasureT1ChannelInput11), CommonParamEnum.T, false, "T1");
                    AddField(new SchemeChannelKey(SchemeChannelTypeEnum.Ip1LinkMeasureT1ChannelInput11), CommonParamEnum.V, false, "V1");
                    AddField(new SchemeChannelKey(SchemeChannelTypeEnum.Ip1LinkMeasureT1ChannelInput11), CommonParamEnum.M, false, "M1");

                    // Канал ИП №2
                    AddField(new SchemeChannelKey(SchemeChannelTypeEnum.Ip1LinkMeasureT8ChannelInput11), CommonParamEnum.T, false, "T2");
                    AddField(new SchemeChannelKey(SchemeChannelTypeEnum.Ip1LinkMeasureT8ChannelInput11), CommonParamEnum.V, false, "V2");
                    AddField(new SchemeChannelKey(SchemeChannelTypeEnum.Ip1LinkMeasureT8ChannelInput11), CommonParamEnum.M, false, "M2");

                    // Cистема расчета
                    AddField(null, CommonParamEnum.MeasureTime, false, "TimeWork", MeasureUnitTypeEnum.Hour);
                    // Both time columns are declared in hours. AddField therefore records units,
                    // and the loader converts these values into the base unit of the scheme field.
                    AddField(null, CommonParamEnum.MeasureTimeOn, false, "TimeIdle", MeasureUnitTypeEnum.Hour);

                    // Open schemes and independent schemes take the plain V1, M1 and Q1
                    // parameters, while a closed dependent scheme takes the pulse parameters. In
                    // both branches the Excel columns are named dV, dM and Q.
                    if (Scheme.IsOpen || !Scheme.IsDependent)
                    {
                        AddField(null, CommonParamEnum.V1, false, "dV");
                        AddField(null, CommonParamEnum.M1, false, "dM");
                        AddField(null, CommonParamEnum.Q1, false, "Q");
                    }
                    else
                    {
                        AddField(null, CommonParamEnum.VPulse, false, "dV");
                        AddField(null, CommonParamEnum.MPulse, false, "dM");
                        AddField(null, CommonParamEnum.QPulse, false, "Q");
                    }
                    break;

                // System II uses the Ip2 channel keys and the parameters with the 2 suffix. It has
                // no open or dependent branch.
                case SchemeSystemTypeEnum.II when Scheme.SystemType.HasFlag(SchemeSystemTypeEnum.II):

                    // Канал ИП №1
                    AddField(new SchemeChannelKey(SchemeChannelTypeEnum.Ip2LinkMeasureT1ChannelInput11), CommonParamEnum.T, false, "T1");
                    AddField(new SchemeChannelKey(SchemeChannelTypeEnum.Ip2LinkMeasureT1ChannelInput11), CommonParamEnum.V, false, "V1");
                    AddField(new SchemeChannelKey(SchemeChannelTypeEnum.Ip2LinkMeasureT1ChannelInput11), CommonParamEnum.M, false, "M1");

                    // Канал ИП №2
                    AddField(new SchemeChannelKey(SchemeChannelTypeEnum.Ip2LinkMeasureT2ChannelInput11), CommonParamEnum.T, false, "T2");
                    AddField(new SchemeChannelKey(SchemeChannelTypeEnum.Ip2LinkMeasureT2ChannelInput11), CommonParamEnum.V, false, "V2");
                    AddField(new SchemeChannelKey(SchemeChannelTypeEnum.Ip2LinkMeasureT2ChannelInput11), CommonParamEnum.M, false, "M2");

                    // Cистема расчета
                    AddField(null, CommonParamEnum.MeasureTime2, false, "TimeWork", MeasureUnitTypeEnum.Hour);
                    AddField(null, CommonParamEnum.MeasureTimeOn2, false, "TimeIdle", MeasureUnitTypeEnum.Hour);
                    AddField(null, CommonParamEnum.V2, false, "dV");
                    AddField(null, CommonParamEnum.M2, false, "dM");
                    AddField(null, CommonParamEnum.Q2, false, "Q");
                    break;
            }
        }

        // Функция добавляет в Fields только если будет найден параметр SchemeFieldInfo с указанными параметрами
        private void AddField(SchemeChannelKey channel, CommonParamEnum param, bool isTotal, string fieldName, MeasureUnitTypeEnum measureUnit = MeasureUnitTypeEnum.NotDefined)
        {
            // A field must match channel key, parameter type and the total flag together. A null
            // channel matches parameters whose ChannelKey compares equal to null. The first match
            // wins, so if several scheme fields share these values only one of them is mapped.
            var foundSchemeField = SchemeFields.FirstOrDefault(it => it.SchemeParam != null && it.SchemeParam.ChannelKey == channel && it.SchemeParam.CommonParam.Type == param && it.IsTotal == isTotal);
            // When nothing matches, the column is dropped without any error, so later code must
            // not expect every Excel name to appear in Fields.
            if (foundSchemeField != null)
            {
                // Units are filled only when a unit was passed. For NotDefined both units stay
                // null, which tells the loader to copy values unchanged. The scheme side takes the
                // base unit of the parameter's unit group, and it can still be null when there is
                // no group.
                Fields.Add(new AlritroExcelField
                {
                    ExcelFieldName = fieldName,
                    ExcelMeasureUnit = measureUnit == MeasureUnitTypeEnum.NotDefined ? null : MeasureUnitHelper.MeasureUnits[measureUnit],
                    SchemeFieldName = foundSchemeField.Name,
                    SchemeMeasureUnit = measureUnit == MeasureUnitTypeEnum.NotDefined ? null : foundSchemeField.SchemeParam.CommonParam.UnitGroup?.BaseMeasureUnit
                });
            }
        }

        #endregion Others
    }
}
