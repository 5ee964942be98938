/*
 * Holds the objects passed as parameters; a call with no arguments gives an empty array.
 */
namespace ObvaTo.Forms
{
	public class VspDataControlParams
	{
		public object[] Objects { get; internal set; }

		public VspDataControlParams(params object[] objects)
		{
			Objects = objects;
		}
	}
}
