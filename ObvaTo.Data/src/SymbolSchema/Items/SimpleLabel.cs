/*
 * A Label with no members of its own; it reads and holds exactly what Label does.
 */
namespace ObvaTo.Data.SymbolSchema.Items;
public class SimpleLabel : Label
{
	public SimpleLabel()
	{
	}
}
