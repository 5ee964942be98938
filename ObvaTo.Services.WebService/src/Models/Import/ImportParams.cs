/*
 * Parameters for an import. FileParams gives a size and a GUID, ImportDataParams carries a user
 * name, password and optional system node, and ImportParams names a GUID, a system node and the
 * items, each an id with its ItemType.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ObvaTo.Api.Services.Enums;

namespace ObvaTo.Services.WebService.Models.Import
{
    [Obfuscation]
    public class FileParams
    {
        public int Size { get; set; }

        public Guid Guid { get; set; }
    }

    [Obfuscation]
    public class ImportDataParams
    {
        public string User { get; set; }

        public string Password { get; set; }

        public int? SystemNode { get; set; }
    }

    [Obfuscation]
    public class ImportParams
    {
        public Guid Guid { get; set; }

        public int SystemNode { get; set; }

        public IEnumerable<Item> Items { get; set; }
    }

    [Obfuscation]
    public class Item
    {
        public int Id { get; set; }

        public ItemType Type { get; set; }
    }
}
