/*
 * Defines a named list of equipment ids and a Poll request that pairs an array of ids with poll
 * data settings; both are plain property holders.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using ObvaTo.Services.WebService.Infrastructure.Model;

namespace ObvaTo.Services.WebService.Models.EquipList
{
    [Obfuscation]
    public class EquipList
    {
        public int? Id { get; set; }

        public string Name { get; set; }

        public int[] Equips { get; set; }
    }

    [Obfuscation]
    public class Poll
    {
        public int[] Ids { get; set; }

        public PollDataSettings Settings { get; set; }
    }
}
