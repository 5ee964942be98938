/*
 * Holds the dispatcher connection settings, made up of a source type and optional data source
 * details, and writes them to or reads them from XML. The source type is always stored. The
 * DataSource element is written and read only when the type is not Auto, so an Auto setting
 * carries no connection details. Password values pass through CryptHelper both ways, with the
 * second argument false when writing and true when reading.
 */
using System.Xml.Linq;
using ObvaTo.Services;

namespace ObvaTo.External.GallezaDispatcher
{
    /// <summary>
    /// Параметры подключения для диспетчера.
    /// </summary>
    [VspContentIdent("Connection:GallezaDispatcher")]
    public class ExternalConnectionSettingsGallezaDispatcher : ExternalConnectionSettings
    {
        #region Properties

        /// <summary>
        /// Источник данных диспетчера.
        /// </summary>
        public GallezaDispatcherSourceTypeEnum SourceType { get; set; }

        /// <summary>
        /// Настройки подключения к источнику данных.
        /// </summary>
        public DataSourceConfiguration DataSource { get; set; }

        #endregion Properties

        #region Construction and destruction

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ExternalConnectionSettingsGallezaDispatcher() : base(ExternalConnectionTypeEnum.GallezaDispatcher)
        {
            // Auto is the default, and with it no data source is serialized.
            SourceType = GallezaDispatcherSourceTypeEnum.Auto;
        }

        #endregion Construction and destruction

        #region OnXxx

        protected override void OnToXml(XElement xObject)
        {
            base.OnToXml(xObject);
            xObject.Add(new XAttribute("SourceType", (int)SourceType));
            if ((SourceType != GallezaDispatcherSourceTypeEnum.Auto) && (DataSource != null))
            {
                xObject.Add(DataSourceToXml(DataSource, "DataSource"));
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            base.OnFromXml(xObject);
            // SourceType is required here, so a missing attribute or a non-integer value makes
            // reading throw.
            SourceType = (GallezaDispatcherSourceTypeEnum)int.Parse(xObject.Attribute("SourceType").Value);
            if (SourceType != GallezaDispatcherSourceTypeEnum.Auto)
            {
                XElement xElement;
                if ((xElement = xObject.Element("DataSource")) != null)
                {
                    // If the element is absent, DataSource keeps its current value.
                    DataSource = DataSourceFromXml(xElement, SourceType);
                }
            }
        }

        #endregion OnXxx

        #region XML

        /// <summary>
        /// Сформировать xml по настройкам подключения к источнику данных.
        /// </summary>
        /// <param name="dataSource">Подключение к источнику данных.</param>
        /// <param name="name">Имя xml-элемента.</param>
        /// <returns>Результат в формате xml.</returns>
        private XElement DataSourceToXml(DataSourceConfiguration dataSource, string name)
        {
            XElement xObj = new XElement(name);
            // Blank values are omitted. When an attribute is absent, DataSourceFromXml leaves the
            // matching property as a new DataSourceConfiguration has it.
            if (!StringHelper.IsNullOrWhiteSpace(dataSource.Server))
            {
                xObj.Add(new XAttribute("Server", dataSource.Server));
            }
            if (!StringHelper.IsNullOrWhiteSpace(dataSource.Database))
            {
                xObj.Add(new XAttribute("Database", dataSource.Database));
            }
            if (!StringHelper.IsNullOrWhiteSpace(dataSource.User))
            {
                xObj.Add(new XAttribute("User", dataSource.User));
            }
            if (!StringHelper.IsNullOrWhiteSpace(dataSource.Password))
            {
                xObj.Add(new XAttribute("Password", CryptHelper.CryptStringToStringUTF8(dataSource.Password, false, true, null)));
            }
            return xObj;
        }

        /// <summary>
        /// Создать настройки подключения к источнику данных по xml-элементу.
        /// </summary>
        /// <param name="xElement">xml-элемент.</param>
        /// <param name="sourceType">Тип источника данных.</param>
        /// <returns>Результат.</returns>
        private DataSourceConfiguration DataSourceFromXml(XElement xElement, GallezaDispatcherSourceTypeEnum sourceType)
        {
            XAttribute xAttr;
            DataSourceConfiguration dataSource = new DataSourceConfiguration();
            // Provider is set only for the MsSql source type. For other types it keeps whatever
            // value the new object starts with.
            if (sourceType == GallezaDispatcherSourceTypeEnum.MsSql)
            {
                dataSource.Provider = "MSSqlServer";
            }
            if ((xAttr = xElement.Attribute("Server")) != null)
            {
                dataSource.Server = xAttr.Value;
            }
            if ((xAttr = xElement.Attribute("Database")) != null)
            {
                dataSource.Database = xAttr.Value;
            }
            if ((xAttr = xElement.Attribute("User")) != null)
            {
                dataSource.User = xAttr.Value;
            }
            if ((xAttr = xElement.Attribute("Password")) != null)
            {
                // This mirrors the write in DataSourceToXml with the second argument true instead
                // of false.
                dataSource.Password = CryptHelper.CryptStringToStringUTF8(xAttr.Value, true, true, null);
            }
            return dataSource;
        }

        #endregion XML
    }
}
