/*
 * Edits the consumer, type and hidden flag of nodes as a group. Rows show these values from
 * DataDict. OnOpen opens the node form for a single node. For several nodes, it marks which
 * settings are identical across all of them and passes these optionals to the dialog.
 * OnProcessResult reloads the nodes in a new unit of work, applies only the settings that carry a
 * value and commits once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers
{
	public class NodeSettingsFormManagerDataItem
	{
		public DbConsumer Consumer { get; set; }
		public NodeTypeEnum NodeType { get; set; }
		public bool Hidden { get; set; }
	}

	public class NodeSettingsFormManagerOptionalValues
	{
		public VspOptional<DbConsumer> Consumer { get; set; }
		public VspOptional<NodeTypeEnum> NodeType { get; set; }
		public VspOptional<bool> Hidden { get; set; }
	}

	public class NodeSettingsManagerFormResult : NodeSettingsFormManagerOptionalValues
	{
		public IEnumerable<DbNode> SelectedNodes { get; set; }
	}


	public class NodeSettingsFormManager : NodeGroupOperationFormManager<NodeSettingsFormManagerDataItem>
	{
		private DataColumn cConsumer;
		private DataColumn cType;
		private DataColumn cShow;

		public override void InitTable()
		{
			base.InitTable();
			cType = VspDataHelper.AddColumn(Table, "Type", "Тип", typeof(string), true, false);
			cConsumer = VspDataHelper.AddColumn(Table, "Consumer", "Потребитель", typeof(string), true, false);
			cShow = VspDataHelper.AddColumn(Table, "Show", "Не отображать в адресе?", typeof(string), true, false);
		}

		protected override void FillDataRow(DataRow row, DbNode Node, NodeSettingsFormManagerDataItem dataItem)
		{
			string consumerStr = string.Empty;
			string typeStr = string.Empty;
			string showStr = string.Empty;
			base.FillDataRow(row, Node, dataItem);
			// Without data for the node, all three columns are set to empty strings. A node
			// without a consumer gets a null consumer name.
			if (dataItem != null)
			{
				consumerStr = dataItem.Consumer?.Name;
				typeStr = VspCommonHelper.GetDescription(dataItem.NodeType);
				showStr = VspBoolHelper.GetString(dataItem.Hidden);
			}

			VspDataHelper.SetValue(row, cType, typeStr);
			VspDataHelper.SetValue(row, cConsumer, consumerStr);
			VspDataHelper.SetValue(row, cShow, showStr);
		}

		protected override void UpdateDataDict()
		{
			var nodes = DataSet.Distinct().ToHashSet();
			foreach (var node in nodes)
			{
				DataDict[node] = new NodeSettingsFormManagerDataItem {Consumer = node.ConsumerId, Hidden = node.Hidden, NodeType = (NodeTypeEnum) node.Type};
			}
		}

		public override GroupOperationManagerFormResult OnOpen()
		{
			// Only nodes that have an entry in DataDict are edited.
			var nodes = GetSelectedItems().Where(node => DataDict.ContainsKey(node)).ToArray();

			if (nodes.Length != 0)
			{
				if (nodes.Length == 1)
				{
					var node = nodes.First();

					VspFormManager.OpenForm<VspFormNode>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, node);
				}
				else
				{
					//compute shared values
					var nodeTypes = nodes.Select(n => DataDict[n].NodeType).Distinct().ToArray();
					// For example, hidden flags true, true, false give two distinct values, so
					// Hidden becomes None and the dialog shows no shared value. Nodes that all
					// lack a consumer share null, which becomes Some(null).
					var visibilities = nodes.Select(n => DataDict[n].Hidden).Distinct().ToArray();
					var consumers = nodes.Select(n => DataDict[n].Consumer).Distinct().ToArray();
					var optionals = new NodeSettingsFormManagerOptionalValues
					{
						Hidden = visibilities.Length == 1
							? VspOptional.Some(visibilities[0])
							: VspOptional.None<bool>(),
						NodeType = nodeTypes.Length == 1
							? VspOptional.Some(nodeTypes[0])
							: VspOptional.None<NodeTypeEnum>(),
						Consumer = consumers.Length == 1
							? VspOptional.Some(consumers[0])
							: VspOptional.None<DbConsumer>()
					};

					var formResult = VspFormManager.OpenForm<NodeSettingsGroupOpForm>(
						Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, optionals);
					// Any return value other than NodeSettingsFormManagerOptionalValues yields no
					// result.
					if (formResult != null)
					{
						if (formResult is NodeSettingsFormManagerOptionalValues result)
						{
							return new GroupOperationManagerFormResult(new NodeSettingsManagerFormResult
							{
								Hidden = result.Hidden, Consumer = result.Consumer, NodeType = result.NodeType,
								SelectedNodes = nodes
							}, true);
						}
					}
				}
			}

			return GroupOperationManagerFormResult.NoResult();
		}

		public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker)
		{
			if (result != null && result.Data != null)
			{
				if (result.Data is NodeSettingsManagerFormResult nodeSettings)
				{
					using (var uow = VspClient.Default.CreateUnitOfWork(true))
					{
						var ids = nodeSettings.SelectedNodes.Select(s => s.Id).ToArray();
						// The nodes are reloaded by id so that the changes belong to this unit of
						// work. Ids that no longer exist are skipped.
						var nodes = uow.Query<DbNode>().Where(s => ids.Contains(s.Id)).ToArray();

						DbConsumer consumer = null;

						// A present value may be null, which clears the consumer on every node.
						var hasConsumer = nodeSettings.Consumer.TryGetValue(out consumer);
						if (hasConsumer)
						{
							if (consumer != null)
							{
								// The chosen consumer is fetched again in this unit of work. If it
								// is gone, an error is returned before any node is changed.
								consumer = uow.GetObjectByKey<DbConsumer>(consumer.Id);
								if (consumer == null)
									return GroupOperationManagerProcessingResult.Error("Ошибка при обновлении данных: выбранный потребитель не найден!", null);
							}
						}

						var index = 0;
						foreach (var node in nodes)
						{
							index++;
							var progress = index * 100.0 / nodes.Length;
							if (hasConsumer)
							{
								node.ConsumerId = consumer;
							}

							// Settings left as None in the dialog leave the node's current value
							// untouched.
							if (nodeSettings.NodeType.TryGetValue(out var type))
							{
								node.Type = (int) type;
							}

							if (nodeSettings.Hidden.TryGetValue(out var isHidden))
							{
								node.Hidden = isHidden;
							}
	
							worker.SetProgress((int) progress);
						}

						// All node changes are stored in this one commit.
						uow.CommitChanges();
					}
				}
			}

			return GroupOperationManagerProcessingResult.Ok();
		}

		public override Image GetFormIcon()
		{
			return Properties.Resources.GrOp_Menu_Node;
		}
	}
}
