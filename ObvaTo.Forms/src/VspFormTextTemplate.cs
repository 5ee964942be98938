/*
 * Lets the user edit a text template in a dialog. OnLoadData takes the first
 * VspFormTextTemplateParams from Params.Objects and fills the memo and the parameter list, and
 * OnOk writes the memo text to Params.Result. Picking a parameter inserts its key in braces at the
 * memo's caret or selection.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Параметры окна правки шаблона текста: заголовок, шаблон, шаблон по умолчанию, параметры {Имя}.
	/// </summary>
	public class VspFormTextTemplateParams
	{
		public string WindowText { get; set; }
		public string Template { get; set; }
		public string DefaultTemplate { get; set; }
		public int TemplateMaxLength { get; set; }
		/// <summary>
		/// Each pair is key then caption: the key goes into the template in braces, and the caption
		/// only appears in the list.
		/// </summary>
		public List<KeyValuePair<string, string>> Parametrs { get; } = new List<KeyValuePair<string, string>>();
		public bool AllowMultiLines { get; set; }
	}

	/// <summary>
	/// Правка шаблона текста: параметр из списка вставляется как {Имя}, "По умолчанию" возвращает
	/// шаблон по умолчанию. Результат - текст шаблона.
	/// </summary>
	public class VspFormTextTemplate : VspFormDialog
	{
		private VspFormTextTemplateParams parameters;
		private readonly MemoEdit memoTemplate;
		private readonly ComboBoxEdit comboParams;

		public VspFormTextTemplate()
		{
			memoTemplate = AddField("Шаблон:", new MemoEdit { Height = 60 });
			comboParams = AddField("Вставить параметр:", new ComboBoxEdit());
			comboParams.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			var butDefault = AddField(null, new SimpleButton { Text = "По умолчанию" });
			comboParams.SelectedIndexChanged += (s, e) =>
			{
				if (comboParams.SelectedItem is ParamItem item)
				{
					memoTemplate.SelectedText = "{" + item.Key + "}";
					// Clearing the selection lets the same parameter be picked again; the type
					// check above skips the null item this reset produces.
					comboParams.SelectedIndex = -1;
				}
			};
			// The ?. covers a click before OnLoadData has set parameters.
			butDefault.Click += (s, e) => memoTemplate.Text = parameters?.DefaultTemplate;
			ClientSize = new System.Drawing.Size(520, 200);
		}

		protected override void OnLoadData()
		{
			// First throws if no such object was passed in Params.Objects.
			parameters = Params.Objects.OfType<VspFormTextTemplateParams>().First();
			Text = parameters.WindowText;
			memoTemplate.Text = parameters.Template;
			// Zero or a negative value keeps the editor's own MaxLength.
			if (parameters.TemplateMaxLength > 0)
				memoTemplate.Properties.MaxLength = parameters.TemplateMaxLength;
			memoTemplate.Properties.AcceptsReturn = parameters.AllowMultiLines;
			comboParams.Properties.Items.AddRange(parameters.Parametrs.Select(c => new ParamItem(c.Key, c.Value)).ToArray());
		}

		protected override bool OnOk()
		{
			// Text that is only whitespace is refused, and Warn's return value becomes OnOk's
			// result.
			if (StringHelper.IsNullOrWhiteSpace(memoTemplate.Text))
				return Warn(memoTemplate, "Шаблон не может быть пустым.");
			Params.Result = memoTemplate.Text;
			return true;
		}

		private class ParamItem
		{
			public string Key { get; }
			private readonly string caption;

			public ParamItem(string key, string caption)
			{
				Key = key;
				this.caption = caption;
			}

			/// <summary>
			/// Key "D" with caption "Date" shows in the list as "Date {D}".
			/// </summary>
			public override string ToString() => caption + " {" + Key + "}";
		}
	}
}
