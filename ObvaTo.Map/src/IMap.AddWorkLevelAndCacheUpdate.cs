/*
 * Declares the handler signature for work-level add events and the kinds of change applied to a
 * cached item: add, update or remove.
 */
using System.Windows.Forms;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;


namespace ObvaTo.Map
{
    #region События
    public delegate void AddWorkLevelHandler(object sendet, WorkLevelEventArgs e);
    #endregion События


    /// <summary>
    /// Обновление элемента в кэше
    /// </summary>
    public enum CacheUpdateTypeEnum
    {
        Add,
        Update,
        Remove
    }

}
