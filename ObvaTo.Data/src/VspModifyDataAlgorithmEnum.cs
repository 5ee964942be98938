/*
 * Internal enum, visible only within this assembly, numbering four data modification algorithms 0
 * to 3.
 */
namespace ObvaTo.Data
{
    /// <summary>
    /// Алгоритм изменения данных
    /// </summary>
    internal enum VspModifyDataAlgorithmEnum
    {
        BaseProcessModifyData = 0,
        BulkCopyInsert = 1,
        BulkCopyInsertIdentity = 2,
        BulkCopyUpdate = 3
    }
}
