/*
 * Describes an action a data control can carry out, as an action kind plus an optional user
 * object. The static constructor builds shared ready-made instances for item get, new, open,
 * delete and filter, so callers can pass these without creating new objects.
 */
namespace ObvaTo.Forms
{
	public class VspDataControlAction
	{
		public VspDataControlActionEnum ActionType { get; private set; }
		public object UserObject { get; private set; }

		static VspDataControlAction()
		{
			ActionItemGet = new VspDataControlAction(VspDataControlActionEnum.ItemGet);
			ActionItemNew = new VspDataControlAction(VspDataControlActionEnum.ItemNew);
			ActionItemOpen = new VspDataControlAction(VspDataControlActionEnum.ItemOpen);
			ActionItemDelete = new VspDataControlAction(VspDataControlActionEnum.ItemDelete);
			ActionFilter = new VspDataControlAction(VspDataControlActionEnum.Filter);
		}

		public VspDataControlAction(VspDataControlActionEnum actionType)
		{
			ActionType = actionType;
		}

		/// <summary>
		/// UserObject carries caller data alongside the kind; the single-argument constructor
		/// leaves it null.
		/// </summary>
		public VspDataControlAction(VspDataControlActionEnum actionType, object userObject)
		{
			ActionType = actionType;
			UserObject = userObject;
		}

		public static VspDataControlAction ActionItemGet { get; private set; }
		public static VspDataControlAction ActionItemNew { get; private set; }
		public static VspDataControlAction ActionItemOpen { get; private set; }
		public static VspDataControlAction ActionItemDelete { get; private set; }
		public static VspDataControlAction ActionFilter { get; private set; }
		public static VspDataControlAction ActionItemArchiveOpen { get; private set; }
	}
}
