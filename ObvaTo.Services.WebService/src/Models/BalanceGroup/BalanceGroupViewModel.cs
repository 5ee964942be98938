/*
 * View model for a balance group: a nullable Id, a name and its items, each item being an Id and
 * ItemType with an IsSource flag and an optional subgroup number.
 */
using System.Collections.Generic;
using System.Reflection;
using ObvaTo.Api.Services.Enums;

namespace ObvaTo.Services.WebService.Models.BalanceGroup
{
    [Obfuscation(Exclude = false, Feature = "-rename")]
    public class BalanceGroup
    {
        public int? Id { get; set; }

        public string Name { get; set; }

        public IEnumerable<BalanceGroupItem> Items { get; set; }
    }

    [Obfuscation(Exclude = false, Feature = "-rename")]
    public class BalanceGroupItem
    {
        public int Id { get; set; }

        public ItemType Type { get; set; }

        public bool IsSource { get; set; }

        public int? SubGroup { get; set; }
    }
}
