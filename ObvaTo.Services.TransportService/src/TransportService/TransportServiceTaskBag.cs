/*
 * Holds the shared mutable state for transport work: client tasks, communication sessions, modem
 * and SIP configuration, and per-port and per-account usage records. Usage records are created
 * lazily on first lookup, so callers always get an instance back. The count of always-online
 * sessions stays as it is until UpdateStatistics is called again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services.TransportService
{
	class ListenSocketBag
	{
		internal ListenSocket ListenSocket { get; private set; }
		internal HashSet<object> Services { get; private set; }

		internal ListenSocketBag(ListenSocket listenSocket)
		{
			// A null socket is rejected here, so ListenSocket is never null afterwards.
			ListenSocket = listenSocket ?? throw new ArgumentNullException(nameof(listenSocket));
			Services = new HashSet<object>();
		}
	}

	class SerialPortUsing
	{
		internal uint? LastActiveTime { get; set; }
		internal uint? BlockTime { get; set; }
		internal uint? OkTime { get; set; }

		internal DateTime? GetLastActiveTime()
		{
			if (LastActiveTime == null) return null;
			// Each getter turns a stored tick stamp into wall-clock time by subtracting the
			// VspCommonHelper.GetTickCountDiff result, as milliseconds, from DateTime.Now.
			return DateTime.Now.AddMilliseconds(-VspCommonHelper.GetTickCountDiff(LastActiveTime.Value));
		}

		internal DateTime? GetLastBlockTime()
		{
			if (BlockTime == null) return null;
			return DateTime.Now.AddMilliseconds(-VspCommonHelper.GetTickCountDiff(BlockTime.Value));
		}

		internal DateTime? GetLastOkTime()
		{
			if (OkTime == null) return null;
			return DateTime.Now.AddMilliseconds(-VspCommonHelper.GetTickCountDiff(OkTime.Value));
		}

		internal string GetStatus()
		{
			const uint BLOCK_MS = 600000U;	// 10 минут

			// Only the newer of the two stamps counts, and only for ten minutes; for example
			// BlockTime 5000, OkTime 3000 and a diff of 1000 gives "Недоступен".
			if (BlockTime != null && (OkTime == null || OkTime < BlockTime) && VspCommonHelper.GetTickCountDiff(BlockTime.Value) < BLOCK_MS) return "Недоступен";
			if (OkTime != null && (BlockTime == null || BlockTime < OkTime) && VspCommonHelper.GetTickCountDiff(OkTime.Value) < BLOCK_MS) return "Ok";
			// The empty string is returned when neither stamp is set or the newer one is older
			// than BLOCK_MS.
			return "";
		}
	}

	class SipAccountUsing
	{
		internal uint? LastActiveTime;
		internal uint? BlockTime;
		internal SipCaller Caller;
	}

	class TransportServiceTaskBag
	{
		internal List<TsClientContent> ClientTasks { get; private set; } = new List<TsClientContent>();
		internal List<TsSession> CommSessions { get; private set; } = new List<TsSession>();
		internal Dictionary<int, ModemPoolDef> ModemPools { get; private set; } = new Dictionary<int, ModemPoolDef>();
		internal Dictionary<int, ModemDef> Modems { get; private set; } = new Dictionary<int, ModemDef>();
		internal Dictionary<int, SipAccountDef> SipAccounts { get; private set; } = new Dictionary<int, SipAccountDef>();
		internal Dictionary<string, SerialPortUsing> SerialPortUsings { get; private set; } = new Dictionary<string, SerialPortUsing>();
		internal Dictionary<int, SipAccountUsing> SipAccountUsings { get; private set; } = new Dictionary<int, SipAccountUsing>();
		internal int CountAlwaysConnection { get; private set; }

		internal int lastIdClientTask, lastIdCommunicationSession, lastIdEquipUnique;
		

		internal SerialPortUsing GetSerialPortUsing(string serialPortName)
		{
			// The usage record is created on the first request, and later calls return that same
			// instance.
			if (!SerialPortUsings.TryGetValue(serialPortName, out var usedSessNums))
			{
				SerialPortUsings.Add(serialPortName, usedSessNums = new SerialPortUsing());
			}
			return usedSessNums;
		}

		internal SipAccountUsing GetSipAccountUsing(int sipAccountId)
		{
			if (!SipAccountUsings.TryGetValue(sipAccountId, out var usedSessNums))
			{
				SipAccountUsings.Add(sipAccountId, usedSessNums = new SipAccountUsing());
			}
			return usedSessNums;
		}

		internal SipCallStateEnum GetCallState(TsSession tsSession)
		{
			SipCaller sipCaller;
			// Looking up the account creates its usage record as a side effect, even when the
			// result is None.
			if (tsSession.UsedSipAccount == null || tsSession.ActivePhoneNumber.IsNullOrWhiteSpace() || (sipCaller = GetSipAccountUsing(tsSession.UsedSipAccount.Id).Caller) == null)
				return SipCallStateEnum.None;

			// The number is normalised first, so the caller's lookup uses the same form whatever
			// formatting the session holds.
			var phoneCh = VspCommonHelper.GetNormalisedPhoneNumber(tsSession.ActivePhoneNumber);
			return sipCaller.GetCallState(phoneCh);
		}

		internal void UpdateStatistics()
		{
			// This is a snapshot that is recomputed only here, so it goes stale when CommSessions
			// changes.
			CountAlwaysConnection = CommSessions.Where(c => c.GroupConnection.IsAlwaysOnlineConnectionType).Count();
		}
	}
}
