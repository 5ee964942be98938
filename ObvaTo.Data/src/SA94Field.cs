/*
 * Holds a field's name, byte position and size, with static lookups over a sequence of fields. The
 * first field whose name matches supplies its position or size, and -1 means no match. The
 * special-format constructor leaves the name null and position and size zero;
 * IsSpecialDataFormatField is set only there.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public class SA94Field
    {
        private string name { get; }
        private int position { get; }
        private int size { get; }
        public bool IsSpecialDataFormatField { get; private set; }

        public SA94Field(string name, int position, int size)
        {
            this.name = name ?? throw new ArgumentNullException(nameof(name));
            this.position = position;
            this.size = size;
        }

        public SA94Field(bool isSpecialField)
        {
            IsSpecialDataFormatField = isSpecialField;
        }

        /// <summary>
        /// Passing a null name matches special-format fields, whose name is null, and returns their
        /// position 0.
        /// </summary>
        public static int GetPositionByName(IEnumerable<SA94Field> fields, string name)
        {
            SA94Field field;
            if ((field = fields.FirstOrDefault(f => f.name == name)) != null)
            {
                return field.position;
            }

            return -1;
        }

        public static int GetSizeByName(IEnumerable<SA94Field> fields, string name)
        {
            SA94Field field;
            if ((field = fields.FirstOrDefault(f => f.name == name)) != null)
            {
                return field.size;
            }

            return -1;
        }

        public static string[] GetAllNames(IEnumerable<SA94Field> fields)
        {
            return fields.Select(f => f.name).ToArray();
        }
    }
}
