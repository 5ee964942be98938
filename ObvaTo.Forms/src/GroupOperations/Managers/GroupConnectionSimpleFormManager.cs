/*
 * Abstract manager for editing one setting across several group connections. UpdateDataDict keeps
 * only connections accepted by Filter. For each one it records the group flag, timeout,
 * forced-disconnect flag and type info, which FillDataRow shows in the type, group and value
 * columns. OnOpen opens the editor of a single selected connection, or for several passes their
 * common values to the subclass dialog and wraps its answer. OnProcessResult then reloads those
 * connections in a new unit of work, applies each value that is present, reports progress and
 * commits.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers {
	/// <summary>
	/// In GetCommonValues, None marks a value that differs across the selection; in
	/// OnProcessResult, a None value is left unchanged on every connection.
	/// </summary>
	public class GroupConnectionSimpleFormManagerOptionalValues {
		public VspOptional<bool> ForcedDisconnect { get; set; }
		public VspOptional<System.TimeSpan> Timeout { get; set; }
	}

	/// <summary>
	/// Adds the connections the settings apply to, carried from OnOpen to OnProcessResult.
	/// </summary>
	public class GroupConnectionSimpleManagerFormResult : GroupConnectionSimpleFormManagerOptionalValues {
		public IEnumerable<DbGroupConnection> SelectedConnections { get; set; }
	}

	public abstract class GroupConnectionSimpleFormManager : GroupConnectionGroupOperationFormManager<GroupConnectionSimpleFormManagerDataItem> {
		// Columns
		private DataColumn cIsGroup;
		private DataColumn cValueColumn;
		private DataColumn cConnectionType;

		protected abstract string GetValueColumnName();

		protected abstract string GetValueColumnCaption();

		protected abstract string GetValueColumnValue(DbGroupConnection item, GroupConnectionSimpleFormManagerDataItem dataItem);

		/// <summary>
		/// Connections rejected here never enter DataDict, so OnOpen ignores them even when
		/// selected.
		/// </summary>
		protected abstract bool Filter(DbGroupConnection connection);

		protected abstract object OpenForm(GroupConnectionSimpleFormManagerOptionalValues settings);


		public override void InitTable() {
			base.InitTable();

			cConnectionType = Table.AddColumn("ConnectionType", "Тип", typeof(string), true);
			cIsGroup = Table.AddColumn("IsGroup", "Группа?", typeof(string), true);
			// Name and caption come from the subclass, so each manager shows its own setting in
			// this column.
			cValueColumn = Table.AddColumn(GetValueColumnName(), GetValueColumnCaption(), typeof(string), true);
		}

		protected override void FillDataRow(DataRow row, DbGroupConnection item, GroupConnectionSimpleFormManagerDataItem dataItem) {
			base.FillDataRow(row, item, dataItem);
			// ConnectionType
			row.SetValue(cConnectionType, dataItem.ConnTypeInfo.Group.Type.GetDescription());
			// IsGroup
			row.SetValue(cIsGroup, VspBoolHelper.GetString(dataItem.IsGroup));
			// ValueColumn
			row.SetValue(cValueColumn, GetValueColumnValue(item, dataItem));
		}

		protected override void UpdateDataDict() {
			HashSet<DbGroupConnection> allConnections = DataSet.Distinct().ToHashSet();
			Dictionary<int, int> connCountMap = GetConnectionCountMap(allConnections);

			foreach (DbGroupConnection connection in allConnections) {
				if (!Filter(connection))
					continue;

				// Connections with no equipment are missing from the map and count as zero.
				int connectionCount = connCountMap.ContainsKey(connection.Id) ? connCountMap[connection.Id] : 0;

				// A connection counts as a group unless it is marked alone and has exactly one
				// equipment; e.g. an alone connection with 0 or 2 equipments is still a group.
				// TimeOut is stored in whole seconds.
				DataDict[connection] = new GroupConnectionSimpleFormManagerDataItem {
					IsGroup = !connection.IsAlone || connectionCount != 1,
					Timeout = System.TimeSpan.FromSeconds(connection.TimeOut),
					ForcedDisconnect = HasForcedDisconnectFlag(connection),
					ConnTypeInfo = ConnectionTypeHelper.FindConnectionType(connection)
				};
			}
		}

		/// <summary>
		/// Reads only the SessionDisconnect bit of the stored property flags.
		/// </summary>
		private bool HasForcedDisconnectFlag(DbGroupConnection connection) => ((DbGroupConnectionPropertyEnum)connection.Properties).HasFlag(DbGroupConnectionPropertyEnum.SessionDisconnect);

		protected virtual GroupConnectionSimpleFormManagerOptionalValues GetCommonValues(IEnumerable<DbGroupConnection> items) {
			// A field gets Some only when exactly one distinct value exists; e.g. timeouts 30, 30,
			// 60 give None for Timeout.
			int[] tOuts = items.Select(i => i.TimeOut).Distinct().ToArray();
			bool[] discs = items.Select(HasForcedDisconnectFlag).Distinct().ToArray();

			return new GroupConnectionSimpleFormManagerOptionalValues {
				Timeout = tOuts.Length == 1 ? VspOptional.Some(System.TimeSpan.FromSeconds(tOuts.First())) : VspOptional.None<System.TimeSpan>(),
				ForcedDisconnect = discs.Length == 1 ? VspOptional.Some(discs.First()) : VspOptional.None<bool>()
			};
		}

		public override GroupOperationManagerFormResult OnOpen() {
			// Keeps only selected connections that passed Filter, since DataDict is indexed with
			// them below.
			DbGroupConnection[] selectedItems = GetSelectedItems().Where(connection => DataDict.ContainsKey(connection)).ToArray();
			if (selectedItems.Length == 0) {
				return GroupOperationManagerFormResult.NoResult();
			}

			if (selectedItems.Length == 1) { // Если только 1 item выбран, то редактируем непосредственно эту группу подключения
				DbGroupConnection connection = selectedItems.First();
				// A group opens the connection editor; a lone connection opens its first
				// equipment's editor instead, or nothing if it has none.
				if (DataDict[connection].IsGroup) {
					VspFormManager.OpenForm<VspFormGroupConnection>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, connection);
				} else {
					DbEquip equip = connection.Equips.FirstOrDefault();
					if (equip != null) {
						VspFormManager.OpenForm<VspFormEquip>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, equip);
					}
				}
			} else { // Если больше 1 item выбрано, если редактируем соединения параметром из параметра
				GroupConnectionSimpleFormManagerOptionalValues commonValues = GetCommonValues(selectedItems);
				object result = OpenForm(commonValues);
				// A null result or one of another type from the dialog falls through to NoResult.
				if (result != null) {
					if (result is GroupConnectionSimpleFormManagerOptionalValues settings) {
						return new GroupOperationManagerFormResult(new GroupConnectionSimpleManagerFormResult {
							Timeout = settings.Timeout, ForcedDisconnect = settings.ForcedDisconnect, SelectedConnections = selectedItems
						}, true);
					}
				}
			}

			return GroupOperationManagerFormResult.NoResult();
		}

		public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker) {
			if (result != null && result.Data != null) {
				if (result.Data is GroupConnectionSimpleManagerFormResult settings) {
					using (var uow = VspClient.Default.CreateUnitOfWork(true)) {
						int[] ids = settings.SelectedConnections.Select(s => s.Id).ToArray();

						// Connections are reloaded by id inside this unit of work, so the edits
						// are made on objects it owns and commits.
						DbGroupConnection[] selectedConnections = uow.Query<DbGroupConnection>().Where(s => ids.Contains(s.Id)).ToArray();
						int i = 0;
						foreach (DbGroupConnection connection in selectedConnections) {
							i++;
							// Integer percent after each item; e.g. 3 of 4 gives 75 and the last
							// gives 100. The body never runs for an empty array, so there is no
							// division by zero.
							int progress = i * 100 / selectedConnections.Length;

							if (settings.Timeout.TryGetValue(out System.TimeSpan timeout)) {
								// The cast drops fractional seconds; e.g. 90.7 seconds is stored
								// as 90.
								connection.TimeOut = (int) timeout.TotalSeconds;
							}
							if (settings.ForcedDisconnect.TryGetValue(out bool forcedDisconnect)) {
								// Only the SessionDisconnect bit is set or cleared; other property
								// bits keep their values.
								DbGroupConnectionPropertyEnum properties = (DbGroupConnectionPropertyEnum)connection.Properties;
								if (forcedDisconnect) {
									properties |= DbGroupConnectionPropertyEnum.SessionDisconnect;
								} else {
									properties &= ~DbGroupConnectionPropertyEnum.SessionDisconnect;
								}
								connection.Properties = (int)properties;
							}

							worker.SetProgress(progress);
						}
						// Commits once, after every connection has been changed.
						uow.CommitChanges();
					}
				}
			}
			// Ok is returned even when the result or its data is missing or of another type.
			return GroupOperationManagerProcessingResult.Ok();
		}
	}
}
