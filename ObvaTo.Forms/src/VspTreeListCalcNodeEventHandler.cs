namespace ObvaTo.Forms
{
	/// <summary>
	/// Событие запрашивающее метод родителя, показывать или нет узел дерева
	/// </summary>
	public delegate void VspTreeListCalcNodeEventHandler(object sender, VspTreeListCalcNodeEventArgs e);
}
