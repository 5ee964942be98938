/*
 * Describes a node with an optional address id, a name and note, a NodeTypeEnum type, a Hidden
 * flag, an optional consumer id and an array of equipment ids.
 */
using System.Reflection;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Models.Node
{
    [Obfuscation]
    public class Node
    {
        public int? Id { get; set; }

        public int? AddressId { get; set; }

        public string Name { get; set; }

        public string Note { get; set; }

        public NodeTypeEnum Type { get; set; }

        public bool Hidden { get; set; }

        public int? Consumer { get; set; }

        public int[] Equips { get; set; }
    }
}
