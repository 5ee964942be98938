using System.Drawing;
using System.Windows.Forms;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Group of elements: a frame with its title at the top; the elements placed in it move with
	/// it and are kept inside it.
	/// </summary>
	public class SchemaItemGroup : SchemaItemLabelValue
	{
		/// <summary>
		/// Scheme the group belongs to.
		/// </summary>
		public VspSymbolScheme FVspSymbolScheme;

		public SchemaItemGroup()
		{
			ItemType = SchemaItemType.ParamGroupBox;
			AllowBorder = true;
			TextAlign = ContentAlignment.TopLeft;
			Size = new Size(200, 100);
			ControlAdded += (s, e) =>
			{
				if (e.Control is SchemaItem item)
				{
					item.IDParentItem = IDItem;
					item.FUzelSchema = FUzelSchema ?? FVspSymbolScheme;
				}
			};
		}

		/// <summary>
		/// The group shows its title only.
		/// </summary>
		public override string GetText()
		{
			if (FUzelSchema is { UseTxtSystemSchema: true } && !StringHelper.IsNullOrWhiteSpace(AsoiText))
				return AsoiText;
			return DefaultText;
		}

		public override void DoAutoSizeChilds()
		{
			if (ElemTextBox == null)
				return;
			ElemTextBox.Bounds = new Rectangle(1, 1, ClientSize.Width - 2, ElemTextBox.Font.Height + 4);
			ElemTextBox.TextAlign = TextAlign;
			ElemTextBox.Text = GetText();
		}
	}
}
