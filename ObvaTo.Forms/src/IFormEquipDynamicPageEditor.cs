namespace ObvaTo.Forms
{
	/// <summary>
	/// Предоставляет доступ к панелям динамической страницы FormEquips
	/// </summary>
	/// <remarks>Интерфейс нужен в случае, если дизайн панели разрабатывается в конкретном контроле,
	/// а не может содержаться в динамической странице</remarks>
	internal interface IFormEquipDynamicPageEditor
	{
		/// <summary>
		/// Fills the editor from the form's equipment.
		/// </summary>
		void LoadData(VspFormEquip formEquip);
		/// <summary>
		/// Returns false when the data could not be saved.
		/// </summary>
		bool SaveData(VspFormEquip formEquip);
	}
}
