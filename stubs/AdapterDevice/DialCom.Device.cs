// Stand-in for the adapter device (ASSV/ASEV over a serial line, TCP or the application service; not the vendor's code): no adapter answers.
using System.IO.Ports;
using ObvaTo.Data;
using ObvaTo.Forms;

namespace ObvaTo.Adapters.Setup
{
	internal partial class DialCom
	{
		internal void PreTranslateMessage(SerialPort serialPort, WorkInfo workInfo, VspFormWorkerWorkEventArgs<VspThreadWorkEventArgs> e, int message)
		{
			SetError(e, ErrorEnum.Err530);
		}

		internal void TestRS(VspFormWorkerWorkEventArgs<VspThreadWorkEventArgs> e, SerialPort serialPort)
		{
			SetError(e, ErrorEnum.Err530);
		}

		internal void TestTcp(VspFormWorkerWorkEventArgs<VspThreadWorkEventArgs> e)
		{
			SetError(e, ErrorEnum.Err54);
		}

		internal ErrorEnum Remote_Process(VspFormWorkerWorkEventArgs<VspThreadWorkEventArgs> e)
		{
			return ErrorEnum.Err126;
		}
	}
}
