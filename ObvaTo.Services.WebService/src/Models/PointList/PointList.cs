/*
 * Defines a named list of point ids and a Poll request pairing ids with poll data settings, with
 * the same shape as the equipment list models.
 */
using System.Reflection;
using ObvaTo.Services.WebService.Infrastructure.Model;

namespace ObvaTo.Services.WebService.Models.PointList
{
    [Obfuscation]
    public class PointList
    {
        public int? Id { get; set; }

        public string Name { get; set; }

        public int[] Points { get; set; }
    }

    [Obfuscation]
    public class Poll
    {
        public int[] Ids { get; set; }

        public PollDataSettings Settings { get; set; }
    }
}
