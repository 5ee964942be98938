/*
 * Describes a report form and moves it between two stores: an XML file with a VspReportBag root,
 * and a DbReport record with its DbReportItem and DbReportChannel rows. Load and Save choose the
 * path from the FileStore type, and both stores carry the same header fields, items and template
 * bytes. The object owns the template stream, rewinds it whenever it is read, and closes it in
 * Dispose. Crc holds the checksum of the serialized content and is set when a file is loaded and
 * when the report is saved to the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Отчетная форма: описание (тип отчета, объект, источник данных, элементы) и макет отчета.
    /// Хранится в файле (*.vspr) или в базе данных (DbReport с элементами DbReportItem).
    /// </summary>
    public class ReportInfo : IReportInfo, IDisposable
    {
        /// <summary>
        /// Guid базовой отчетной формы (основа для новых отчетов).
        /// </summary>
        public static readonly Guid ReportBaseGuid = new Guid("6c1f4a7e-2d7b-4f3e-9a51-0b8d3e2c5f10");

        public Guid Guid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsSystem { get; set; }
        public ReportTypeEnum ReportType { get; set; }
        public ReportObjectTypeEnum ReportObjectType { get; set; }
        public ReportDataSourceEnum DataSource { get; set; }
        public List<ReportItemInfo> ReportItems { get; set; } = new List<ReportItemInfo>();
        public int? Crc { get; set; }

        /// <summary>
        /// Макет отчета (XML макета XtraReport).
        /// </summary>
        public Stream Template { get; set; }

        /// <summary>
        /// Returns the first item, or null when the list is empty.
        /// </summary>
        public ReportItemInfo ReportItem => ReportItems.FirstOrDefault();

        public bool IsBase => Guid == ReportBaseGuid;

        /// <summary>
        /// New instances come only from Create, which assigns a fresh Guid, or from the loaders,
        /// which read the stored one.
        /// </summary>
        private ReportInfo() { }

        public static ReportInfo Create()
        {
            return new ReportInfo() { Guid = Guid.NewGuid() };
        }

        public static ReportInfo Load(FileStore store)
        {
            switch (store.Type)
            {
                case FileStoreTypeEnum.File:
                    // For a file the source is a path string, and for a database it is a DbReport;
                    // any other type throws.
                    return LoadFromFile((string)store.Source);
                case FileStoreTypeEnum.Database:
                    return LoadFromDb((DbReport)store.Source);
                default:
                    throw new Exception(string.Format("Неизвестный FileStoreTypeEnum - {0}", store.Type.ToString()));
            }
        }

        public void Save(FileStore store)
        {
            switch (store.Type)
            {
                case FileStoreTypeEnum.File:
                    // FileMode.Create replaces an existing file.
                    using (var fs = new FileStream((string)store.Source, FileMode.Create, FileAccess.Write))
                    using (var sw = new StreamWriter(fs, System.Text.Encoding.UTF8))
                        sw.Write(ToXml().ToString());
                    break;
                case FileStoreTypeEnum.Database:
                    SaveToDb((DbReport)store.Source);
                    break;
            }
        }

        private byte[] GetTemplateBytes()
        {
            // A missing template is saved as zero bytes, which loads back as an empty stream
            // rather than null.
            if (Template == null)
                return new byte[0];
            // Rewinding before and after the copy leaves the stream at its start for the next
            // reader, which requires a seekable stream.
            Template.Position = 0;
            using (var ms = new MemoryStream())
            {
                Template.CopyTo(ms);
                Template.Position = 0;
                return ms.ToArray();
            }
        }

        private static ReportInfo LoadFromFile(string filePath)
        {
            ReportInfo result;
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                result = FromXml(XElement.Load(fs));
                result.Crc = ZipHelper.GetCrc32(fs);
            }
            // A blank name falls back to the file name, e.g. the path Reports\Heat.vspr gives
            // Heat.
            if (result.Name.IsNullOrWhiteSpace())
                result.Name = Path.GetFileNameWithoutExtension(filePath);
            return result;
        }

        private static ReportInfo LoadFromDb(DbReport dbReport)
        {
            var result = new ReportInfo()
            {
                Guid = Guid.ParseExact(dbReport.Guid, "D"),
                Name = dbReport.Name,
                Description = dbReport.Description,
                IsSystem = dbReport.IsSystem,
                ReportType = (ReportTypeEnum)dbReport.ReportType,
                ReportObjectType = (ReportObjectTypeEnum)dbReport.ReportObjectType,
                DataSource = (ReportDataSourceEnum)dbReport.DataSource,
                Crc = dbReport.Crc,
                Template = new MemoryStream(dbReport.Template ?? new byte[0]),
            };
            // Items are ordered by Number, which SaveToDb sets to the list index, so the order
            // survives a save and load.
            result.ReportItems = dbReport.ReportItems.OrderBy(it => it.Number).Select(ReportItemInfo.FromDb).ToList();
            return result;
        }

        private void SaveToDb(DbReport dbReport)
        {
            // The checksum covers the same XML text a file save would write, including the base64
            // template. Flush must run before GetCrc32 so that the stream holds all the bytes.
            using (var ms = new MemoryStream())
            {
                using (var sw = new StreamWriter(ms, System.Text.Encoding.UTF8))
                {
                    sw.Write(ToXml().ToString());
                    sw.Flush();
                    Crc = ZipHelper.GetCrc32(ms);
                }
            }

            var session = dbReport.Session;
            dbReport.Guid = Guid.ToString("D");
            dbReport.Name = Name;
            dbReport.Description = Description;
            dbReport.IsSystem = IsSystem;
            dbReport.ReportType = (int)ReportType;
            dbReport.ReportObjectType = (int)ReportObjectType;
            dbReport.DataSource = (int)DataSource;
            // Crc was set just above, so Value is always present here.
            dbReport.Crc = Crc.Value;
            dbReport.Template = GetTemplateBytes();

            // Old items are replaced rather than matched: each item's channels are deleted first,
            // then the item itself, and all items are rebuilt from ReportItems.
            foreach (var dbItem in dbReport.ReportItems.ToArray())
            {
                foreach (var dbChannel in session.Query<DbReportChannel>().Where(it => it.ReportItemId == dbItem).ToArray())
                    dbChannel.Delete();
                dbItem.Delete();
            }
            for (int i = 0; i < ReportItems.Count; i++)
            {
                var item = ReportItems[i];
                var dbItem = new DbReportItem(session)
                {
                    Number = i,
                    Events = item.Events,
                    SystemType = (int?)item.SystemType,
                    IsOpenScheme = item.IsOpenScheme,
                };
                if (item.EquipTypeCode.HasValue)
                {
                    int code = (int)item.EquipTypeCode.Value;
                    // An equipment type code with no matching record leaves EquipTypeId null.
                    dbItem.EquipTypeId = session.Query<DbEquipType>().FirstOrDefault(it => it.Code == code);
                }
                dbReport.ReportItems.Add(dbItem);
                foreach (var channel in item.Channels)
                {
                    // The channel is linked to its item only through ReportItemId and is not added
                    // to any collection here.
                    new DbReportChannel(session)
                    {
                        ReportItemId = dbItem,
                        ChannelType = (int)channel.ChannelType,
                        Number = channel.Number,
                        IsExclude = channel.IsExclude,
                    };
                }
            }
        }

        private XElement ToXml()
        {
            // Crc is not written to the XML; it is computed from the content when a file is
            // loaded.
            var xResult = new XElement("VspReportBag", new XAttribute("Version", "1.0"));
            var xHeader = new XElement("Header");
            xHeader.Add(new XElement("Guid", Guid.ToString("D")));
            xHeader.Add(new XElement("Name", Name ?? string.Empty));
            xHeader.Add(new XElement("Description", Description ?? string.Empty));
            xHeader.Add(new XElement("IsSystem", IsSystem));
            xHeader.Add(new XElement("ReportType", (int)ReportType));
            xHeader.Add(new XElement("ReportObjectType", (int)ReportObjectType));
            xHeader.Add(new XElement("DataSource", (int)DataSource));
            xResult.Add(xHeader);
            xResult.Add(new XElement("ReportItems", ReportItems.Select(it => it.ToXml("ReportItem"))));
            // The template is embedded as base64 text.
            xResult.Add(new XElement("Template", Convert.ToBase64String(GetTemplateBytes())));
            return xResult;
        }

        private static ReportInfo FromXml(XElement xObject)
        {
            // Any other root element throws UserException.
            if (xObject.Name != "VspReportBag")
                throw new UserException("Не верный формат файла");
            var xHeader = xObject.Element("Header");
            var result = new ReportInfo()
            {
                Guid = Guid.ParseExact(xHeader.Element("Guid").Value, "D"),
                Name = xHeader.Element("Name").Value,
                Description = xHeader.Element("Description")?.Value,
                IsSystem = bool.Parse(xHeader.Element("IsSystem").Value),
                ReportType = (ReportTypeEnum)int.Parse(xHeader.Element("ReportType").Value),
                ReportObjectType = (ReportObjectTypeEnum)int.Parse(xHeader.Element("ReportObjectType").Value),
                DataSource = (ReportDataSourceEnum)int.Parse(xHeader.Element("DataSource").Value),
                Template = new MemoryStream(Convert.FromBase64String(xObject.Element("Template")?.Value ?? string.Empty)),
            };
            var xItems = xObject.Element("ReportItems");
            // Without a ReportItems element, the list keeps its empty default.
            if (xItems != null)
                result.ReportItems = xItems.Elements("ReportItem").Select(ReportItemInfo.FromXml).ToList();
            return result;
        }

        public void Dispose()
        {
            // After this call the template is closed and cannot be read again.
            Template?.Dispose();
        }
    }
}
