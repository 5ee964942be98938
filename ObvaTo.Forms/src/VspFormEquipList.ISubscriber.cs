/*
 * Implements ISubscriber.IsDisposed explicitly by returning the form's own IsDisposed flag, so the
 * member is reachable only through the interface type.
 */
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using ObvaTo.Data;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Форма-список оборудования.
	/// </summary>
	public partial class VspFormEquipList : VspForm, ISubscriberToCollection
	{
		#region Interface ISubscriber
		/// <summary>
		/// Captured ViewModel disposed?
		/// </summary>
		bool ISubscriber.IsDisposed
		{
			get
			{
				return IsDisposed;
			}
		}
		#endregion

	}
}
