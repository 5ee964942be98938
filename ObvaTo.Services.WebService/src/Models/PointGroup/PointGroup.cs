/*
 * Describes a named group of points; each PointGroupProp pairs a point id with an integer Number.
 */
using System.Collections.Generic;
using System.Reflection;

namespace ObvaTo.Services.WebService.Models.PointGroup
{
    [Obfuscation]
    public class PointGroup
    {
        public int? Id { get; set; }

        public string Name { get; set; }

        public string Note { get; set; }

        public List<PointGroupProp> Points { get; set; }
    }

    [Obfuscation]
    public class PointGroupProp
    {
        public int Id { get; set; }

        public int Number { get; set; }
    }
}
