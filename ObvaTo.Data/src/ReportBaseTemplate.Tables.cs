using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObvaTo.Data
{
    public partial class ReportBaseTemplate
    {
        /// <summary>
        /// Каталог предопределенных таблиц отчетов (вызовы DefineEquipTable / DefineMsTable /
        /// DefineSummaryTable). Описаний таблиц в исходных текстах нет, поэтому каталог пуст и
        /// отчеты строятся по динамическим таблицам (GetDynamicReportTable).
        /// </summary>
        private static ReadOnlyCollection<ReportTableInfoMaker> InitReportTables()
        {
            var tableMakers = new List<ReportTableInfoMaker>();
            return new ReadOnlyCollection<ReportTableInfoMaker>(tableMakers);
        }
    }
}
