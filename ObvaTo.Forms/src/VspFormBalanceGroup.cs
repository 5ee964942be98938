/*
 * Dialog that edits one balance group. OnLoadData opens a unit of work, loads or creates the
 * group, splits its items into sources and consumers and hands both lists to two item controls
 * that use the form's session. OnOk checks the name, writes every item through that session,
 * commits once and returns the group's Id as the result.
 */
using System.Collections.Generic;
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
	/// Балансовая группа: наименование, источники и потребители. Результат - Id сохраненной группы.
	/// </summary>
	public class VspFormBalanceGroup : VspFormDialog
	{
		private DbBalanceGroup balanceGroup;
		private List<WrapBalanceGroupItem> sources;
		private List<WrapBalanceGroupItem> consumers;
		private readonly TextEdit textName;
		private readonly VspBalanceGroupItemControl sourcesControl;
		private readonly VspBalanceGroupItemControl consumersControl;

		public VspFormBalanceGroup()
		{
			Text = "Балансовая группа";
			textName = AddField("Наименование:", new TextEdit());
			// The split docks at the bottom. SetChildIndex sets its place in the z-order, which
			// decides the order in which docked controls take their space.
			var split = new VspSplitContainerControl { Dock = DockStyle.Bottom, Height = 380, Horizontal = false, Name = "splitItems" };
			sourcesControl = new VspBalanceGroupItemControl { Dock = DockStyle.Fill, Name = "sourcesControl", SourceState = true };
			consumersControl = new VspBalanceGroupItemControl { Dock = DockStyle.Fill, Name = "consumersControl", SourceState = false };
			split.Panel1.Text = "Источники";
			split.Panel2.Text = "Потребители";
			split.Panel1.Controls.Add(sourcesControl);
			split.Panel2.Controls.Add(consumersControl);
			Controls.Add(split);
			Controls.SetChildIndex(split, 1);
			FormBorderStyle = FormBorderStyle.Sizable;
			ClientSize = new Size(640, 480);
		}

		protected override void OnLoadData()
		{
			Session = VspClient.Default.CreateUnitOfWork(true);
			var obj = Params.Objects.OfType<DbBalanceGroup>().FirstOrDefault();
			// A New launch, or one with no DbBalanceGroup among the objects, creates a fresh
			// group. Otherwise the group is loaded by Id into this newly created session, so edits
			// go to this session's copy.
			balanceGroup = Params.ReasonType == VspFormReasonTypeEnum.New || obj == null ? new DbBalanceGroup(Session) : Session.GetObjectByKey<DbBalanceGroup>(obj.Id, true);
			var items = balanceGroup.BalanceGroupItems.Select(it => new WrapBalanceGroupItem(it)).ToList();
			sources = items.Where(it => it.IsSource).ToList();
			consumers = items.Where(it => !it.IsSource).ToList();
			textName.Text = balanceGroup.Name;
			// Each control gets its own list and the opposite list as BalanceGroupItemsSecond.
			// These are the same list objects that OnOk later saves.
			foreach (var (control, own, second) in new[] { (sourcesControl, sources, consumers), (consumersControl, consumers, sources) })
			{
				control.Session = Session;
				control.SessionDontDispose = true;
				control.BalanceGroup = balanceGroup;
				control.BalanceGroupItems = own;
				control.BalanceGroupItemsSecond = second;
				control.LoadData();
			}
		}

		protected override bool OnOk()
		{
			if (StringHelper.IsNullOrWhiteSpace(textName.Text))
				return Warn(textName, "Наименование не может быть пустым.");
			balanceGroup.Name = textName.Text;
			// Sources and consumers are written into the one session and committed together.
			// Result is read only after the commit.
			foreach (var item in sources.Concat(consumers))
				item.SaveData(Session, false, balanceGroup);
			Session.CommitChanges();
			Params.Result = balanceGroup.Id;
			return true;
		}
	}
}
