/*
 * Driver for the tachometric flowmeter. Every request is a single zero byte, and the reply is read
 * as ASCII hex text, in one of two 8-character fields chosen by the parameter id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using ObvaTo.Data;
using System.IO.Ports;

namespace ObvaTo.Drivers
{
	public class Galleza_Tachometric_FlowmeterDriver : Driver
	{
		public static bool RoleDevicesLoaded;

		/// <summary>
		/// Nothing needs to happen when a request finishes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCompleteRequestData(ProcessRequestData data)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnProcessRequest(ProcessRequestData data)
		{
			EquipTask equipTask = data.EquipTask;
			// A control task with no value to write fails with ErrorDataSize before any request
			// bytes are built.
			if (equipTask.RequestType == RequestTypeEnum.ControlTask && equipTask.ValueWrite == null)
			{
				data.Error = ErrorEnum.ErrorDataSize;
				return;
			}

			var bytes = new List<byte>();
			bytes.Add(0);
			data.RequestData = new byte[bytes.Count];
			bytes.CopyTo(data.RequestData);
			data.Error = ErrorEnum.Ok;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnProcessResponse(ProcessResponseData data)
		{
			// For parameter 106901 characters 0 to 7 are parsed as hex; for any other parameter,
			// characters 8 to 15. For example, "0000001A" gives 26 and the value "0000001Ah 26.00
			// Cnt10".
			if (data.EquipTask.ReqParam.Id == 106901)
			{
				var org = Convert.ToInt32(Encoding.UTF8.GetString(data.ResponseData, 0, 8), 16);
				data.Value = string.Format("{0:X8}h {0:F} Cnt10", org);
			}
			else
			{
				var org = Convert.ToInt32(Encoding.UTF8.GetString(data.ResponseData, 8, 8), 16);
				data.Value = string.Format("{0:X8}h {0:F} Cnt10", org);
			}
			data.Error = ErrorEnum.Ok;
		}
	}
}
