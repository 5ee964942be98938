/*
 * Describes a point with its node, an optional time span, and schema, equipment and system ids,
 * plus parameter entries and custom property values. Each nested Param pairs an integer type with
 * archive and current strings and an optional channel, and CustomProps reuse CustomProp with its
 * ValueToString formatting.
 */
using System;
using System.Reflection;
using ObvaTo.Services.WebService.Models.CustomProp;

namespace ObvaTo.Services.WebService.Models.Point
{
    [Obfuscation]
    public class Point
    {
        public int? Id { get; set; }

        public int? NodeId { get; set; }

        public string Name { get; set; }

        public string Note { get; set; }

        public DateTime? TimeStart { get; set; }

        public DateTime? TimeEnd { get; set; }

        public int? SchemaId { get; set; }

        public int? EquipId { get; set; }

        public int? System { get; set; }

        public Param[] Params { get; set; }

        public CustomProp.CustomProp[] CustomProps { get; set; }

        public class Param
        {
            public int Type { get; set; }

            public string Archive { get; set; }

            public string Current { get; set; }
            
            public int? Channel { get; set; }
        }
    }
}
