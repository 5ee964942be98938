namespace ObvaTo.Forms
{
	/// <summary>
	/// Kind of a step recorded in the scheme's undo list (VspSymbolScheme.AddUndoRedoUzelSchemaEditorList):
	/// elements removed, changed or added.
	/// </summary>
	public enum UzelSchAction
	{
		ItemRemove = -1,
		ItemChange = 0,
		ItemAdd = 1,
	}
}
