using DevExpress.Xpo;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SpData;

namespace ObvaTo.Data
{
    public static partial class ReportViewHelper
    {
    }
}
