/*
 * Filter and paging settings for a file list: id, name, type, an optional change time and a file
 * type.
 */
using System;
using System.Reflection;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Models.File
{
    [Obfuscation]
    public class FileListFilter
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public DateTime? TimeChanged { get; set; }

        public string FileType { get; set; }

        public PageInfo PageInfo { get; set; }
    }
}
