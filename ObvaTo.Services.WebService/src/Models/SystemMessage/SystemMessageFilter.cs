/*
 * Filter fields for system messages with paging: an id, an optional object id and type, and a
 * confirmation flag. It also has nullable start and end bounds for receive and event times, text
 * fields for object type, object, message, status and source, and PageInfo.
 */
using System;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Models.SystemMessage
{
    [System.Reflection.Obfuscation(Exclude = false)]
    public class SystemMessageFilter
    {
        public Int32 Id { get; set; }

        public Int32? ObjectId { get; set; }

        public String ObjectType { get; set; }

        public Boolean IsConfirm { get; set; }

        public DateTime? TimeRecieveStart { get; set; }

        public DateTime? TimeRecieveEnd { get; set; }

        public String ObjectTypeText { get; set; }

        public String ObjectText { get; set; }

        public String Message { get; set; }

        public String Status { get; set; }

        public DateTime? TimeEventStart { get; set; }

        public DateTime? TimeEventEnd { get; set; }

        public String SourceText { get; set; }


        public PageInfo PageInfo { get; set; }
    }
}
