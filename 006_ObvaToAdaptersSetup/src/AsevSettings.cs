using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using ObvaTo.Data;

namespace ObvaTo.Adapters.Setup
{
	/// <summary>
	/// Параметры адаптера АСЕВ.
	/// </summary>
	internal class AsevSettings : AsSettings
	{
		internal AsevCommunicationTypeEnum CommunicationType { get; set; }
		internal IPAddress SelfIP { get; set; }
		internal IPAddress SelfMask { get; set; }
		internal IPAddress GateIP { get; set; }
		internal int SelfPort { get; set; }
		internal bool AbonentLimit { get; set; }
		internal List<AsevAbonent> Abonents { get; private set; } = new List<AsevAbonent>();
		internal AsevModemTypeEnum ModemType { get; set; }
		internal int ModemSpeed { get; set; }
		internal int TransmitDelay { get; set; }
		internal int AutoAnswer { get; set; }
		internal bool TcpLog { get; set; }
		internal AsevOptionsEnum Options { get; set; }
		internal byte[] bMACCurrent { get; set; }
		internal byte[] bMACFactory { get; set; }

		/// <summary>
		/// Загружает настройки из двоичного файла (.aev) в разметке <see cref="AsevSettingsSp3"/>.
		/// </summary>
		internal static AsevSettings LoadAsevSp3(string filePath, bool throwOnException)
		{
			try
			{
				var arrFromFile = new byte[Marshal.SizeOf(typeof(AsevSettingsSp3))];
				using (FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					if (fileStream.Length != arrFromFile.Length)
						throw new FormatException(string.Format("Неожиданная длина файла - {0}.", fileStream.Length));
					fileStream.Read(arrFromFile, 0, arrFromFile.Length);
				}
				var sp = VspCommonHelper.StructFromBytes<AsevSettingsSp3>(arrFromFile);
				var settings = new AsevSettings();
				settings.AdapterType = AssvDeviceTypeEnum.Asev;
				settings.AdapterIdentification = StringHelper.StringFromBytes(866, sp.sIdentification.TakeWhile(c => c != 0).ToArray());
				settings.AdapterPassword = StringHelper.StringFromBytes(866, sp.sPassword.TakeWhile(c => c != 0).ToArray());
				settings.iEquip = sp.iEquip;
				settings.iSpeed = sp.iSpeed;
				settings.iRetry = sp.iRetry;
				settings.iProtocol = sp.iProtocol;
				settings.sDevAddress = StringHelper.StringFromBytes(866, sp.sDevAddress.TakeWhile(c => c != 0 && c != 255).ToArray());
				settings.sDevPassword = StringHelper.StringFromBytes(866, sp.sDevPassword.TakeWhile(c => c != 0 && c != 255).ToArray());
				settings.TaskDate = sp.iDate;
				settings.TaskAllowStart = new TimeSpan(sp.iSHour, sp.iSMin, 0);
				settings.TaskAllowEnd = new TimeSpan(sp.iEHour, sp.iEMin, 0);
				settings.TaskConnectFirst = new TimeSpan(sp.iFHour, sp.iFMin, 0);
				settings.TaskConnectPeriod = new TimeSpan(sp.iPHour, sp.iPMin, 0);
				settings.TaskStopOnSuccess = sp.bFinOnSucc != 0;
				settings.CommunicationType = (AsevCommunicationTypeEnum)(sp.InterfaceType == 0 ? 0 : 1);
				settings.SelfIP = new IPAddress(sp.SelfIP);
				settings.SelfPort = sp.SelfPort;
				settings.SelfMask = new IPAddress(sp.SelfMask);
				settings.ServIP = new IPAddress(sp.ServIP).ToString();
				settings.ServerPort = (ushort)sp.ServPort;
				settings.GateIP = new IPAddress(sp.GateIP);
				settings.AbonentLimit = sp.AbonentLimit != 0;
				settings.AbonentTime = sp.AbonentTime;
				foreach (var abonent in new[] { sp.Abonent1, sp.Abonent2, sp.Abonent3 })
					settings.Abonents.Add(new AsevAbonent { IPAddress = new IPAddress(abonent) });
				settings.ModemType = (AsevModemTypeEnum)(sp.ModemType == 1 ? 1 : 0);
				settings.ModemSpeed = sp.ModemSpeed;
				settings.TransmitDelay = sp.TransmitDelay;
				settings.AutoAnswer = sp.AutoAnswer;
				settings.RetryTimeout = sp.RetryTimeout;
				settings.TcpLog = sp.TcpLog != 0;
				settings.Options = (AsevOptionsEnum)sp.FiltrRS485;
				for (int i = 0; i < 8; i++)
					for (int j = 0; j < 3; j++)
						settings.ExternSignals[i, j] = sp.ExternSignals[i * 3 + j];
				for (int i = 0; i < 800; i++)
					for (int j = 0; j < 3; j++)
						settings.AbnormalSignals[i, j] = sp.AbnormalSignals[i * 3 + j];
				settings.DopBlock = sp.bDopBlock != 0;
				settings.iPollPeriod = sp.iPollPeriod;
				settings.iSysFail = sp.iSysFail;
				settings.iSysFailExt = sp.iSysFailExt;
				settings.bMACCurrent = sp.bMACCurrent;
				settings.bMACFactory = sp.bMACFactory;
				settings.Control = (ControlEnum)sp.cControl;
				return settings;
			}
			catch
			{
				if (throwOnException)
					throw;
				return null;
			}
		}
	}

	/// <summary>
	/// Абонент Ethernet адаптера АСЕВ.
	/// </summary>
	internal class AsevAbonent
	{
		internal IPAddress IPAddress { get; set; }
	}
}
