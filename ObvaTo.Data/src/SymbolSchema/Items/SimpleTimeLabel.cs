/*
 * A Label that adds no members and inherits all of its behaviour from Label.
 */
using System.ComponentModel.DataAnnotations;
using DevExpress.Xpo;

namespace ObvaTo.Data.SymbolSchema.Items
{
	public class SimpleTimeLabel : Label
	{
		public SimpleTimeLabel()
		{
		}

	}
}
