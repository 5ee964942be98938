/*
 * Framing for the tachometric flowmeter. The address, checksum and data checks always pass, the
 * address and sum builders each return one zero byte, and only the reply length decides when a
 * response is complete.
 */
using System.Runtime.CompilerServices;
using ObvaTo.Data;
using System.IO;

namespace ObvaTo.Drivers
{
	public class Galleza_Tachometric_Flowmeter_Protocol : Protocol
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Galleza_Tachometric_Flowmeter_Protocol()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool CheckAddress(byte[] buffer, int address)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] GetAddress(int address)
		{
			return new byte[1];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool CheckSum(byte[] buffer)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] GetSum(byte[] buffer, int offset, int count)
		{
			return new byte[1];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool CheckData(byte[] buffer)
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ResponseStreamInfo FindResponse(MemoryStream stream, EquipRequest equipRequest)
		{
			// An empty ResponseStreamInfo means no response yet, so more bytes are waited for.
			var responseStreamInfo = new ResponseStreamInfo();
			if (stream.Length > 2)
			{
				// The third byte plus 5 is the expected frame length. For example, if byte 2 is 3,
				// then n is 8, and with 10 bytes buffered all 10 are taken as one response
				// starting at offset 0. GetBuffer is safe to index here because Length is above 2.
				var n = stream.GetBuffer()[2] + 5;
				if (stream.Length >= n)
				{
					responseStreamInfo.ReviewedBytes = (int)stream.Length;
					responseStreamInfo.ResponseLink = new ResponseLink(0, (int)stream.Length);
				}
			}

			return responseStreamInfo;
		}
	}
}
