/*
 * Search request: the text with case-sensitive and whole-word options, the item types to include,
 * and paging by page number and page size.
 */
using ObvaTo.Api.Services.Enums;
using System.Reflection;

namespace ObvaTo.Services.WebService.Models
{
    [Obfuscation(Exclude = true)]
    public class SearchFilter
    {
        public string Text { get; set; }

        public ItemType[] Types { get; set; }

        public bool CaseSensitive { get; set; }

        public bool WholeWord { get; set; }

        public int Page { get; set; }

        public int PageSize { get; set; }
    }
}
