/*
 * Equipment list task kinds, mostly on and off pairs; None is zero.
 */
namespace ObvaTo.Forms
{
	public enum EquipListTaskEnum
	{
		None                  = 0,
		PollData              = 1,
		SetAssvControlOn      = 2,
		SetAssvControlOff     = 3,
		SetAutoRequestOn      = 4,
		SetAutoRequestOff     = 5,
		DeletePollData        = 6,
		ChangeAdressAssv      = 7
	}
}
