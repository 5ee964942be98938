/*
 * Maps a device model code and channel number to the archive fields that channel carries, each a
 * header name ending in the channel number plus its position in the Irga2AS485 package.
 * GetIrga2AS485ArchiveFieldsByChannel builds that list and GetIrga2AS485ArchiveFieldHeaders
 * reduces it to names. GetIntersectionOfArchiveFieldsByVersion then keeps the caller's table
 * fields whose names match those headers. GetPositionByName looks up a position in such a list by
 * header name. No state is shared, since each call builds a fresh array.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using System.Linq;
using System.IO.Ports;
using ObvaTo.Guardant;
using System.Net.Sockets;

namespace ObvaTo.Drivers
{
    public class Irga2AS485Field 
    {
        private string name { get; }
        private int position { get; }
        /// <summary>
        /// Lookups compare fields by name, so a null name is rejected here, while position is
        /// stored without any range check.
        /// </summary>
        public Irga2AS485Field(string name, int position)
        {
            this.name = name ?? throw new ArgumentNullException(nameof(name));
            this.position = position;
        }

        /// <summary>
        /// The result follows the order of the headers, not of fields. Headers with no table field
        /// are dropped, and if several table fields share a name only the first is kept. An unknown
        /// model yields no headers and so an empty list.
        /// </summary>
        public static List<TableFieldInfo> GetIntersectionOfArchiveFieldsByVersion(ProcessRequestData data, IEnumerable<TableFieldInfo> fields, int chModel, int chNumber)
        {
            List<TableFieldInfo> l = new List<TableFieldInfo>();
            string[] headers = GetIrga2AS485ArchiveFieldHeaders(data, chModel, chNumber);
            if (headers == null)
            {
                return null;
            }
            foreach (string header in headers)
            {
                TableFieldInfo f = fields.FirstOrDefault(f => f.Name == header); // f ==null when not found
                if(f!=null)
                    l.Add(f);
            }
            return l;
        }
        public static string[] GetIrga2AS485ArchiveFieldHeaders(ProcessRequestData data, int chModel, int chNumber)
        {
            Irga2AS485Field[] fields = GetIrga2AS485ArchiveFieldsByChannel(data, chModel, chNumber);
            string[] names = GetAllNames(fields);
            return names;
        }
        /// <summary>
        /// The channel number is appended as text, so with ch 3 and model 0x56 the first entries
        /// are "P3" at 0 and "T3" at 4.
        /// </summary>
        public static Irga2AS485Field[] GetIrga2AS485ArchiveFieldsByChannel(ProcessRequestData data, int chModel, int ch)
        {
            switch (chModel)
            {
                case 0x56:// DT-86AS485-37-HART
                    return new Irga2AS485Field[]{
                        new Irga2AS485Field("P" + ch, 0),
                        new Irga2AS485Field("T" + ch, 4),
                        new Irga2AS485Field("VгазРУ" + ch, 6),
                        new Irga2AS485Field("VгазСУ" + ch, 10),
                        new Irga2AS485Field("Tост_пит" + ch, 20),
                        new Irga2AS485Field("Tнеиспр_датч" + ch, 22),
                        new Irga2AS485Field("Tвых_диап" + ch, 24)
                    };
                case 0x44:// DT-68AS485-37-HART
                    return new Irga2AS485Field[]{
                        new Irga2AS485Field("P" + ch, 0),
                        new Irga2AS485Field("T" + ch, 4),
                        new Irga2AS485Field("Pдиф" + ch, 6),
                        new Irga2AS485Field("VгазСУ" + ch, 10),
                        new Irga2AS485Field("Tост_пит" + ch, 20),
                        new Irga2AS485Field("Tнеиспр_датч" + ch, 22),
                        new Irga2AS485Field("Tвых_диап" + ch, 24)
                    };
                case 0x53:
                // Both model codes share one layout, which adds Mпар, Vконд, Tподп and E to the
                // common fields.
                case 0x51:
                    return new Irga2AS485Field[]{
                        new Irga2AS485Field("P" + ch, 0),
                        new Irga2AS485Field("T" + ch, 4),
                        new Irga2AS485Field("Mпар" + ch, 6),
                        new Irga2AS485Field("Vконд" + ch, 10),
                        new Irga2AS485Field("Tподп" + ch, 14),
                        new Irga2AS485Field("E" + ch, 16),
                        new Irga2AS485Field("Tост_пит" + ch, 20),
                        new Irga2AS485Field("Tнеиспр_датч" + ch, 22),
                        new Irga2AS485Field("Tвых_диап" + ch, 24)
                    };
            }
            // An unrecognised model gets an empty array, not null, so GetAllNames and the header
            // lookup still receive an array.
            return new Irga2AS485Field[0];
        }

        static string[] GetAllNames(IEnumerable<Irga2AS485Field> fields)
        {
            // Names keep the order of the field list.
            return fields.Select(f => f.name).ToArray();
        }

        /// <summary>
        /// Returns position in the Irga2AS485 package for header name. Field positions and names are got from the table above.
        /// </summary>
        /// <param name="name">Header name</param>
        /// <returns>Position in Irga package</returns>
        public static int GetPositionByName(IEnumerable<Irga2AS485Field> fields, string name)
        {
            // Names are compared with ordinal, case-sensitive equality. The first match wins, and
            // -1 means no field has that name.
            Irga2AS485Field f = fields.FirstOrDefault(f => f.name == name);
            if (f != null)
                return f.position;
            return -1;
        }
    }
}
