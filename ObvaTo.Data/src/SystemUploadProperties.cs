/*
 * Loads the Upload.MaxFileSize, Upload.MaxFileNameLength and Upload.Extensions system properties
 * into a SystemUploadProperties object, writes them back, and checks file names against the
 * allowed extensions. FromDb creates a scope and loads it from a session. OnLoad replaces the
 * whole properties object each time, so a reference taken from GetProperties before a reload keeps
 * the old values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    /// <summary>
    /// Ограничения загружаемых файлов (файлы приборов, точек учета и узлов).
    /// </summary>
    public class SystemUploadProperties
    {
        /// <summary>Наибольший размер файла, байт.</summary>
        public long MaxFileSize { get; set; } = long.MaxValue;

        /// <summary>Наибольшая длина имени файла (колонка Name файлов - 512 символов).</summary>
        public int MaxFileNameLength { get; set; } = 512;

        /// <summary>Допустимые расширения; пустой список - любые.</summary>
        public List<string> Extensions { get; set; } = new List<string>();

        public bool ValidateExtension(string fileName)
        {
            // Extensions are compared without the leading dot and with case ignored: "Report.PDF"
            // gives "PDF", which matches a listed "pdf" or ".pdf". A null name, or a name with no
            // extension, gives an empty string.
            string extension = Path.GetExtension(fileName ?? string.Empty).TrimStart('.');
            return Extensions.Count == 0 || Extensions.Any(it => string.Equals(it.TrimStart('.'), extension, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// Системные свойства "Upload.*": ограничения загружаемых файлов.
    /// </summary>
    public class SystemUploadPropertiesScope : SystemPropertiesScope
    {
        public const string Prefix = "Upload";

        private SystemUploadProperties properties = new SystemUploadProperties();

        public SystemUploadPropertiesScope() : base(Prefix, true) { }

        public SystemUploadProperties GetProperties() => properties;

        protected override void OnLoad(Dictionary<string, string> values)
        {
            properties = new SystemUploadProperties();
            // A missing or blank key keeps the default of the new object; a value that is present
            // but not a number makes Parse throw.
            if (values.TryGetValue(Prefix + ".MaxFileSize", out var s) && !string.IsNullOrWhiteSpace(s))
                properties.MaxFileSize = long.Parse(s);
            if (values.TryGetValue(Prefix + ".MaxFileNameLength", out s) && !string.IsNullOrWhiteSpace(s))
                properties.MaxFileNameLength = int.Parse(s);
            if (values.TryGetValue(Prefix + ".Extensions", out s) && !string.IsNullOrWhiteSpace(s))
                properties.Extensions = s.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(it => it.Trim()).ToList();
        }

        protected override bool OnSave(Dictionary<string, string> values)
        {
            // All three keys are always written; an empty extension list is saved as an empty
            // string, which OnLoad reads back as no restriction.
            values.Clear();
            values[Prefix + ".MaxFileSize"] = properties.MaxFileSize.ToString();
            values[Prefix + ".MaxFileNameLength"] = properties.MaxFileNameLength.ToString();
            values[Prefix + ".Extensions"] = string.Join(";", properties.Extensions);
            return true;
        }

        public static SystemUploadPropertiesScope FromDb(Session session)
        {
            var scope = new SystemUploadPropertiesScope();
            scope.Load(session);
            return scope;
        }
    }
}
