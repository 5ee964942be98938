using System;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Динамическая страница для списка с возможностью расширения.
	/// </summary>
	internal class VspFormEquipDynamicPage
	{
		#region Properties
		/// <summary>
		/// Системное имя.
		/// </summary>
		internal string Name { get; private set; }
		/// <summary>
		/// Заголовок страницы.
		/// </summary>
		internal string Caption { get; private set; }
		/// <summary>
		/// Класс (тип) элемента управления, отображаемого на странице.
		/// </summary>
		internal Type ControlType { get; private set; }
		#endregion


		#region Construction and destruction
		/// <summary>
		/// Создает экземпляр VspFormEquipDynamicPage.
		/// </summary>
		internal VspFormEquipDynamicPage(string name, string caption, Type controlType)
		{
			// Values are fixed at construction; the private setters leave no way to change them
			// afterwards.
			Name = name;
			Caption = caption;
			// Only the type is kept here; no control instance is created by this record.
			ControlType = controlType;
		}
		#endregion
	}
}
