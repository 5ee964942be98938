namespace ObvaTo.Forms
{
	/// <summary>
	/// Событие запрашивающее метод родителя, показывать или нет узел дерева
	/// </summary>
	public delegate void EquipsTreeVisibleNodeEventHandler(object sender, EquipsTreeVisibleNodeEventArgs e);
}
