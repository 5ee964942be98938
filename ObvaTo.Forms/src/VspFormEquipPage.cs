using DevExpress.XtraTab;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Страница списка с его редактором.
	/// </summary>
	internal class VspFormEquipPage
	{
		#region Properties
		/// <summary>
		/// Страница.
		/// </summary>
		internal XtraTabPage Page { get; private set; }
		/// <summary>
		/// Редактор.
		/// </summary>
		internal object Editor { get; private set; }
		#endregion

		#region Construction and destruction
		/// <summary>
		/// Создает экземпляр VspFormEquipPage.
		/// </summary>
		internal VspFormEquipPage(XtraTabPage page, object editor)
		{
			// The editor is kept as an untyped object, so callers must cast it to the type they
			// expect.
			Page = page;
			Editor = editor;
		}
		#endregion
	}
}
