using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using System.Collections.Generic;
using DevExpress.XtraReports.UI;

namespace ObvaTo.Forms
{

    /// <summary>
    /// оболочка для передачи списка файлов отчетов на формирование, формируется в соответствии с системными параметрами
    /// </summary>
    internal class VspFormReportFilesWork
    {
        /// <summary>
        /// параметры подписания отчетов
        /// </summary>
        internal ReportParameters ReportParameters { get; private set; }
        /// <summary>
        /// список файлов, описывющих отчеты к формированию
        /// </summary>
		internal List<VspFormReportFilesWorkItem> Items { get; private set; }
		/// <summary>
		/// The holder is created with a non-null set of signing parameters and an empty list of
		/// items; callers fill Items afterwards.
		/// </summary>
		internal VspFormReportFilesWork(ReportParameters reportParameters)
        {
			// A null argument is rejected here, so ReportParameters is never null after
			// construction.
			ReportParameters = reportParameters ?? throw new ArgumentNullException("ReportParameters");
			Items = new List<VspFormReportFilesWorkItem>();
        }
    }

    /// <summary>
    /// данные по файлу отчета
    /// </summary>
    internal class VspFormReportFilesWorkItem
    {
        /// <summary>
        /// описание файла отчета
        /// </summary>
        internal DbReportFile ReportFile { get; private set; }
        /// <summary>
        /// результат 
        /// </summary>
        internal ErrorEnum Error { get; set; }
        /// <summary>
        /// сообщение об ошибке
        /// </summary>
        internal string ErrorMessage { get; set; }
        /// <summary>
        /// сообщение о ходе исполнения
        /// </summary>
        internal string ProcessMessage { get; set; }
        /// <summary>
        /// заголовок отчета в навигаторе
        /// </summary>
        internal string DocumentName { get; set; }
        /// <summary>
        /// имя файла
        /// </summary>
        internal string FileName { get; set; }
        /// <summary>файл</summary>
        internal XtraReport DevReport { get; set; }
		/// <summary>
		/// Each item describes one report file; outcome fields start empty and are set while the
		/// file is generated.
		/// </summary>
		internal VspFormReportFilesWorkItem(DbReportFile reportFile)
        {
			// A null report file is rejected, so ReportFile is never null.
			ReportFile = reportFile ?? throw new ArgumentNullException("ReportFile");
			// Starts as Unknown until generation records an actual result.
			Error = ErrorEnum.Unknown;
        }
	}

}
