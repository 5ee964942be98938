/*
 * Holds the criteria for a state query as plain settable properties: the text fields Type, Obj,
 * ObjType, Message and Source, three optional date ranges and paging, with no logic of its own.
 */
using System;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Infrastructure.SystemMessage
{
    [System.Reflection.Obfuscation]
    public class StateFilter
    {
        public int Id { get; set; }

        public string Type { get; set; }

        public string Obj { get; set; }

        public string ObjType { get; set; }

        public string Message { get; set; }

        public string Source { get; set; }

        /// <summary>
        /// Each From/To pair is nullable, so either end of a range can be left without a value.
        /// </summary>
        public DateTime? RecieveFrom { get; set; }

        public DateTime? RecieveTo { get; set; }

        public DateTime? EventFrom { get; set; }

        public DateTime? EventTo { get; set; }

        public DateTime? LastEventFrom { get; set; }

        public DateTime? LastEventTo { get; set; }

        public PageInfo PageInfo { get;  set; }

    }
}
