/*
 * Shows equipment that supports poll data, with three on/off mode columns, and applies mode
 * changes to the selected items. InitTable adds the columns. UpdateDataDict reads each eligible
 * item's current settings into DataDict, and FillDataRow renders them as text. OnOpen drops
 * selected items that have no DataDict entry. For one item it opens that equipment's editor; for
 * several it opens a dialog and packs the returned state with the items. OnProcessResult then
 * writes only the chosen modes to every item in one unit of work.
 */
using DevExpress.Xpo;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers
{
	public class EquipPollDataModeSwitcherFormManager : EquipGroupOperationFormManager<EquipPollDataModeSwitcherDataItem>
	{
		#region Data columns

		DataColumn cPollEnabled;

		DataColumn cControlEnabled;

		DataColumn cAutoCallEnabled;

		#endregion

		public override void InitTable()
		{
			base.InitTable();

			// The columns are string-typed because FillDataRow writes text labels, not booleans.
			cPollEnabled = Table.AddColumn("PollEnabled", "Сбор и рассылка", typeof(string), true, false);
			cControlEnabled = Table.AddColumn("ControlEnabled", "Контроль", typeof(string), true, false);
			cAutoCallEnabled = Table.AddColumn("AutoCallEnabled", "Автовызов", typeof(string), true, false);
		}

		protected override void FillDataRow(DataRow row, DbEquip equip, EquipPollDataModeSwitcherDataItem data)
		{
			base.FillDataRow(row, equip, data);

			// Without a data item, the three mode cells are left unset.
			if (data != null)
			{
				VspDataHelper.SetValue(row, cPollEnabled, GetStringValue(data.IsPollEnabled));
				VspDataHelper.SetValue(row, cControlEnabled, GetStringValue(data.IsControlEnabled));
				VspDataHelper.SetValue(row, cAutoCallEnabled, GetStringValue(data.IsAutoCallEnabled));
			}
		}

		string GetStringValue(bool v)
		{
			if (v == false)
				return "Выкл.";

			return "Вкл.";
		}

		public override Image GetFormIcon() => Resources.Equip_PollData;
		
		protected override void UpdateDataDict()
		{
			// ToHashSet removes duplicate entries, so each equipment item is read only once.
			foreach (DbEquip item in DataSet.Distinct().ToHashSet())
			{
				var et = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)item.EquipTypeId.Code);
				// Equipment of an unknown type, or one allowing no poll data, gets no DataDict
				// entry, which keeps it out of OnOpen's selection.
				if (et == null || et.GetAllowPollData() == PollDataTypeEnum.None)
					continue;

				var pd = PollDataProperties.FromDb(Form.Session, item);

				DataDict[item] = new EquipPollDataModeSwitcherDataItem()
				{
					IsAutoCallEnabled = pd.AutoRequest.Enabled,
					IsControlEnabled = pd.Control.Enabled,
					IsPollEnabled = pd.PollData.Enabled
				};
			}
		}

		public override GroupOperationManagerFormResult OnOpen()
		{
			// Example: three items are selected and one is ineligible, so two remain and the group
			// dialog is used.
			var selectedItems = GetSelectedItems().Where(item => DataDict.ContainsKey(item)).ToArray();

			if (selectedItems.Length > 0)
			{
				if (selectedItems.Length == 1)
				{
					// A single item is edited directly in its own form, and NoResult is returned,
					// so no group processing starts.
					VspFormManager.OpenForm<VspFormEquip>(
						VspFormManager.MainForm,
						VspFormShowTypeEnum.Alone,
						VspFormReasonTypeEnum.Modify,
						selectedItems.First(), "PollData");
				}
				else
				{
					// Only an EquipPollDataModeSwitcherState result leads to processing; null or
					// any other result falls through to NoResult.
					var res = VspFormManager.OpenForm<EquipGroupDataPollModeSwitcherForm>(Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New);
					if (res != null)
					{
						if (res is EquipPollDataModeSwitcherState)
						{
							return new GroupOperationManagerFormResult(new EquipPollDataModeSwitcherManagerFormResult()
							{
								NewState = res as EquipPollDataModeSwitcherState,
								SelectedItems = selectedItems
							}, true);
						}
					}
				}
			}
			return GroupOperationManagerFormResult.NoResult();
		}

		public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker)
		{
			// Null results or results of another type are skipped but still reported as Ok.
			if (result != null && result.Data != null)
			{
				if (result.Data is EquipPollDataModeSwitcherManagerFormResult set)
				{
					using (var uow = VspClient.Default.CreateUnitOfWork(true))
					{
						var state = set.NewState;
						// One timestamp and user are shared by every item's status update.
						var now = uow.GetSystemTimeUtc();
						var user = uow.GetObjectByKey<DbUser>(VspClient.Default.UserId);
		
						int px = 0;

						int[] ids = set.SelectedItems.Select(s => s.Id).ToArray();
						// The equipment is reloaded by id through this unit of work, so the edits
						// are made on objects it tracks.
						var datasource = uow.Query<DbEquip>().Where(s => ids.Contains(s.Id)).ToArray();

						foreach (var item in datasource)
						{
							px++;

							// Example: with four items, progress goes 25, 50, 75, 100.
							var progress = px * 100d / datasource.Length;
							worker.SetProgress((int)progress);

							var pd = PollDataProperties.FromDb(uow, item);

							// A mode is overwritten only when its optional value yields one;
							// otherwise the stored setting stays.
							if (state.IsAutoCallEnabled.TryGetValue(out bool ac))
								pd.AutoRequest.Enabled = ac;

							if (state.IsPollEnabled.TryGetValue(out bool po))
								pd.PollData.Enabled = po;

							if (state.IsControlEnabled.TryGetValue(out bool ct))
								pd.Control.Enabled = ct;

							pd.ToDb(uow, item);

							UpdateItemStatus(item, now, user);
						}
						// The commit happens once, after every item has been written.
						uow.CommitChanges();
					}
				}
			}
			return GroupOperationManagerProcessingResult.Ok();
		}
	}
}
