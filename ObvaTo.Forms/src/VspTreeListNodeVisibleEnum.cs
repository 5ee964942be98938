namespace ObvaTo.Forms
{
	public enum VspTreeListNodeVisibleEnum
	{
		/// <summary>
		/// ShowIfHasVisibleChildren needs the children resolved before the parent's visibility is
		/// decided.
		/// </summary>
		Unknown							=	0,

		/// <summary>
		/// Узел дерева отобразить
		/// </summary>
		Show							=	1,

		/// <summary>
		/// Узел отобразить только если у него есть хотя бы один видимый потомок
		/// </summary>
		ShowIfHasVisibleChildren		=	2,

		/// <summary>
		/// Узел дерева скрыть
		/// </summary>
		Hide							=	3
	}
}
