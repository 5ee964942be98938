using System;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Text element that shows its text followed by the current date and time; the viewer's timer
	/// refreshes it every second (UpdateText).
	/// </summary>
	public class SchemaItemLabelTime : SchemaItemLabel
	{
		public SchemaItemLabelTime()
		{
			ItemType = SchemaItemType.SimpleTimeLabel;
		}

		public override string GetText()
		{
			if (EditMode)
				return base.GetText();
			string time = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
			string text = base.GetText();
			return StringHelper.IsNullOrWhiteSpace(text) ? time : text + " " + time;
		}

		/// <summary>
		/// Shows the current time.
		/// </summary>
		public void UpdateText()
		{
			ElemTextBox.Text = GetText();
		}
	}
}
