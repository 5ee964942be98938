namespace ObvaTo.Data.SymbolSchema.Items;
/// <summary>
/// Группа элементов мнемосхемы (рамка с заголовком); свойства читаются как у надписи.
/// </summary>
public class ParamGroupBox : Label
{
	public ParamGroupBox()
	{
	}
}
