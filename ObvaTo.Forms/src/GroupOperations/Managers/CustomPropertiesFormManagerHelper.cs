/*
 * Runs a group edit of custom properties for the selected items of a grid. OnOpen opens TForm for
 * a single selected item; for several, it gathers the property values that the selection shares
 * and shows the group dialog. The dialog's list and the selection travel in a HelperFormResult to
 * OnProcessResult. OnProcessResult passes the item ids to Update, which in one unit of work
 * overwrites or creates property rows, stamps each item's change time and user, reports progress
 * and commits once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers
{
	/// <summary>
	///  задачи:
	///  0) вывести нужную форму ввода,  если выделена одна запись - то показать окошко, в котором можно добавлять/удалять записи, если же выделено больше 1 записи - выводить форму с общими для всех записей свойствами.
	///  1) начать транзакцию, сохранить кастом пропертис в бд - для всех выделенных записей.
	/// </summary>
	public class CustomPropertiesFormManagerHelper<TItem, TForm, TDbItem> where TItem : IIdProvider where TForm : Form, new() where TDbItem : IObjectCustomProperty
	{
		//получаем с базы кастом пропертис, которые есть у всех объектов
		public List<WrapObjectCustomProperty> GetCommonCustomProperties(ICustomPropertiesFormManager<TItem, TDbItem> manager, CustomPropertiesGridHelper gridHelper)
		{
			//first, group for custom property
			var allGroups = manager.GetSavedPropertiesForSelectedItems()
				.GroupBy(
					p => p.CustomPropertyId, 
					(p, pg) => new {p, values = pg.Select(i => i.Value).Distinct().ToArray()});

			//second, find all common with all selected items
			var allCommon = allGroups.Where(g => g.values.Length == 1);

			//convert to list
			return allCommon.Select(g =>
					new WrapObjectCustomProperty(
						new GroupOperationCustomPropertyObject
						{
							CustomPropertyId = g.p,
							Value = g.values.First()
						}))
				.ToList();
		}

		/// <summary>
		/// сохранить кастом пропертис для выбранных записей
		/// </summary>
		public void Update(ICustomPropertiesFormManager<TItem, TDbItem> manager, CustomPropertiesGridHelper gridHelper, List<WrapObjectCustomProperty> properties, int[] selectedIds, VspThread worker)
		{
			// Nothing reaches the database until CommitChanges at the end of this block.
			using (var uow = VspClient.Default.CreateUnitOfWork(true))
			{
				// One timestamp is read once and shared by every item stamped below.
				var now = uow.GetSystemTimeUtc();
				var user = uow.GetObjectByKey<DbUser>(VspClient.Default.UserId);

				// The whole table is read, then filtered in memory to definitions whose
				// ObjectTypes flags include the grid's object type. Only these can be used to
				// create new rows.
				var allCustomProperties =
					uow.Query<DbCustomProperty>().ToArray()
						.Where(it => ((CustomPropertyObjectTypeEnum) it.ObjectTypes).HasFlag(gridHelper.ObjectType))
						.ToArray();

				// Existing property rows are filtered the same way and serve as the lookup for
				// FindSavedProperty.
				var allObjectCustomProperties =
					uow.Query<TDbItem>().ToArray()
						.Where(it => ((CustomPropertyObjectTypeEnum) it.CustomPropertyId.ObjectTypes).HasFlag(gridHelper.ObjectType))
						.ToArray();

				// Selected ids that match no item are simply not processed.
				var all = uow.Query<TItem>().Where(t => selectedIds.Contains(t.Id)).ToArray();

				var index = 0;
				foreach (var edit in all)
				{
					index++;
					// With 4 items, progress goes 25, 50, 75, 100.
					var progress = index * 100.0 / all.Length;
					worker.SetProgress((int) progress);

					foreach (var property in properties)
					{
						var item = manager.FindSavedProperty(allObjectCustomProperties, edit, property.CustomPropertyId);
						// An existing row for this item and property gets the new value; otherwise
						// a new row is created.
						if (item != null)
						{
							item.Value = property.Value;
						}
						else
						{
							var type = allCustomProperties.FirstOrDefault(it => it.Id == property.CustomPropertyId);
							// A property id with no matching definition among the filtered ones is
							// skipped without error.
							if (type != null)
							{
								var newProperty = manager.NewDbItem(uow);
								manager.Assign(newProperty, edit);
								newProperty.CustomPropertyId = type;
								newProperty.Value = property.Value;
							}
						}
					}

					//update the item change time and user
					manager.UpdateItemStatus(edit, now, user);
				}

				// A single commit, after all items are processed, stores every change together.
				uow.CommitChanges();
			}
		}

		public GroupOperationManagerProcessingResult OnProcessResult(ICustomPropertiesFormManager<TItem, TDbItem> manager, 
			CustomPropertiesGridHelper gridHelper, GroupOperationManagerFormResult result, VspThread worker)
		{
			// Expects the HelperFormResult that OnOpen builds.
			var data = result.Data as HelperFormResult;

			var ids = data.Selected.Select(t => t.Id).ToArray();
			Update(manager, gridHelper, data.Properties, ids, worker);
			return GroupOperationManagerProcessingResult.Ok();
		}


		public GroupOperationManagerFormResult OnOpen(ICustomPropertiesFormManager<TItem, TDbItem> manager, Form parentForm, CustomPropertiesGridHelper gridHelper)
		{
			var selected = manager.GetSelectedItems();
			var selectedCount = selected.Count();

			// With no selection, or when the single-item form is opened, the method falls through
			// and returns an empty result, so there is nothing to process.
			if (selectedCount > 0)
			{
				if (selectedCount == 1)
				{
					var item = selected.First();
					VspFormManager.OpenForm<TForm>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, item, "CustomProperties");
				}
				else
				{
					var properties = GetCommonCustomProperties(manager, gridHelper);

					//обрабатываем несколько записей
					if (
						VspFormManager.OpenForm<CustomPropertiesGroupOperationForm>(parentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, gridHelper, properties) is
						List<WrapObjectCustomProperty> customProperties)
					{
						return new GroupOperationManagerFormResult(new HelperFormResult {Selected = selected, Properties = customProperties}, true);
					}
				}
			}

			return new GroupOperationManagerFormResult(null, false);
		}

		/// <summary>
		/// Carries the selection and the edited property list from OnOpen to OnProcessResult.
		/// </summary>
		internal class HelperFormResult
		{
			internal List<WrapObjectCustomProperty> Properties { get; set; }
			internal IEnumerable<TItem> Selected { get; set; }
		}
	}

	public class CustomPropertiesFormManagerData
	{
		public DbCustomProperty Property { get; set; }
		public string Value { get; set; }
	}
}
