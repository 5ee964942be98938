/*
 * Accepts only DbNodeEquip records whose node id equals NodeId and whose equipment passes the
 * nested EquipFilter. Anything else, including null, is rejected.
 */
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
	public class NodeEquipFilter : ObjectFilter
	{
		private int nodeId;
		private EquipFilter equip;

		public int NodeId
		{
			get { return nodeId; }
			set { nodeId = value; }
		}
		public EquipFilter Equip
		{
			get { return equip; }
			private set { equip = value; }
		}

		public override bool AllowObject(object obj)
		{
			var o = obj as DbNodeEquip;
			if (o == null) return false;
			if (o.NodeId.Id != NodeId) return false;
			if (!Equip.AllowObject(o.EquipId)) return false;
			return true;
		}

		/// <summary>
		/// Equip has a private setter and is created only here, so AllowObject can use it without a
		/// null check.
		/// </summary>
		public NodeEquipFilter()
		{
			equip = new EquipFilter();
		}
	}
}
