/*
 * Edits one measure-scheme group inside a unit of work that the form opens and owns. OnLoadData
 * builds the wrapper around either a fetched group or nothing, which means a new group. It fills
 * the name and note editors and passes that same session and the wrapper's item list to the items
 * control, which then loads them. OnOk checks the name, writes the editors back through the
 * wrapper, saves it into the shared session and commits once, so the group fields and the item
 * edits are stored together; the saved object's Id becomes the result.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Группа точек учета: наименование, примечание и упорядоченный список точек.
	/// Результат - Id сохраненной группы.
	/// </summary>
	public class VspFormMeasureSchemeGroup : VspFormDialog
	{
		private WrapMeasureSchemeGroup group;
		private readonly TextEdit textName;
		private readonly MemoEdit memoNote;
		private readonly VspDataControlMeasureSchemeGroupItems itemsControl;

		public VspFormMeasureSchemeGroup()
		{
			Text = "Группа точек учета";
			textName = AddField("Наименование:", new TextEdit());
			memoNote = AddField("Примечание:", new MemoEdit { Height = 40 });
			itemsControl = new VspDataControlMeasureSchemeGroupItems { Dock = DockStyle.Bottom, Height = 300, Name = "itemsControl" };
			Controls.Add(itemsControl);
			// Child index 1 puts the items control second in the z-order, and that order decides
			// how docked controls share the form's space.
			Controls.SetChildIndex(itemsControl, 1);
			FormBorderStyle = FormBorderStyle.Sizable;
			ClientSize = new Size(640, 480);
		}

		protected override void OnLoadData()
		{
			Session = VspClient.Default.CreateUnitOfWork(true);
			var obj = Params.Objects.OfType<DbMeasureSchemeGroup>().FirstOrDefault();
			// A New reason always starts an empty group, even when an object was passed; otherwise
			// the passed group is reloaded into this form's own session.
			group = new WrapMeasureSchemeGroup(Params.ReasonType == VspFormReasonTypeEnum.New || obj == null ? null : Session.GetObjectByKey<DbMeasureSchemeGroup>(obj.Id, true));
			textName.Text = group.Name;
			memoNote.Text = group.Note;
			itemsControl.Session = Session;
			// The form keeps this session and commits through it in OnOk, so the items control
			// must not dispose it.
			itemsControl.SessionDontDispose = true;
			itemsControl.Items = group.Items;
			itemsControl.LoadData();
		}

		protected override bool OnOk()
		{
			if (StringHelper.IsNullOrWhiteSpace(textName.Text))
				return Warn(textName, "Наименование не может быть пустым.");
			group.Name = textName.Text;
			group.Note = memoNote.Text;
			group.SaveData(Session, false);
			// The commit follows SaveData, so the wrapper's changes and the item edits are written
			// together.
			Session.CommitChanges();
			Params.Result = group.Object.Id;
			return true;
		}
	}
}
