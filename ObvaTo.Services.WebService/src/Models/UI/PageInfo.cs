/*
 * Carries paging state: page, page size and item count.
 */
namespace ObvaTo.Services.WebService.Models.UI
{
    public class PageInfo
    {
        public int Page { get; set; }

        public int Size { get; set; }

        public int Items { get; set; }
    }
}
