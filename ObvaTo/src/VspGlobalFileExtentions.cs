using System;

namespace ObvaTo
{
    /// <summary>
    /// Класс, получения расширения файлов проекта.
    /// </summary>
    public class VspGlobalFileExtentions
    {
        /// <summary>
        /// Файл шаблона отчета
        /// </summary>
        public readonly String ReportTemplate = "vspr";
        /// <summary>
        /// Файл документа отчета
        /// </summary>
        public readonly String ReportDocument = "sprd";
        /// <summary>
        /// Файл схемы объекта
        /// </summary>
        public readonly String SchemeFile = "sch";
        /// <summary>
        /// АСД файл
        /// </summary>
        public readonly String Asd = "asd";
        /// <summary>
        /// АСТ файл
        /// </summary>
        public readonly String Ast = "ast";
        /// <summary>
        /// АСЛ файл
        /// </summary>
        public readonly String Asl = "asl";
        /// <summary>
        /// АСПДЛ файл
        /// </summary>
        public readonly String Aspdl = "aspdl";
        /// <summary>
        /// АСДП файл
        /// </summary>
        public readonly String Asdp = "asdp";
        /// <summary>
        /// Log файл
        /// </summary>
        public readonly String Log = "log";
        /// <summary>
        /// Log событий файл
        /// </summary>
        public readonly String Event = "log";
        /// <summary>
        /// Zip архив файл
        /// </summary>
        public readonly String Zip = "zip";
        /// <summary>
        /// Файл с внешними данными ('.sped')
        /// </summary>
        public readonly String ExternalData = "sped";
        /// <summary>
        /// Файл с внешними данными ('.spedt')
        /// </summary>
        public readonly String ExternalDataTable = "spedt";
        /// <summary>
        /// Файл настроек Symbol's Adapter (VSCH)
        /// </summary>
        public readonly String SymbolScheme = "vsch";
        /// <summary>
        /// Файл шаблона Symbol's Adapter (VSCH)
        /// </summary>
        public readonly String AdapterTemplate = "aset";

        #region allocate

        /// <summary>
        /// Создает новый экземпляр класса VspGlobalFileExtentions.
        /// </summary>
        internal VspGlobalFileExtentions()
        {

        }

        #endregion
    }
}
