/*
 * Holds the settings of the АСЕВ adapter and moves them between a fixed-size binary record and
 * XML. LoadAsevSp3 reads the whole file into a buffer sized to the marshalled AsevSettingsSp3 and
 * turns it into that struct. It then copies each field into this class or its base, turning raw
 * numbers into IPAddress, TimeSpan, bool and enum values. OnToXml adds attributes to Adapter and
 * Connection elements that must already exist in xObject, and appends a new Modem element.
 * OnFromXml reads the same names back and changes only the properties whose attribute has a value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Xml.Linq;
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
		/// <summary>
		/// The setter is private, so the list is only refilled in place: LoadAsevSp3 adds exactly
		/// three entries, and OnFromXml clears and refills it only when a Clients element exists.
		/// </summary>
		internal List<AsevAbonent> Abonents { get; private set; } = new List<AsevAbonent>();
		internal AsevModemTypeEnum ModemType { get; set; }
		internal int ModemSpeed { get; set; }
		internal int TransmitDelay { get; set; }
		internal int AutoAnswer { get; set; }
		internal bool TcpLog { get; set; }
		internal AsevOptionsEnum Options { get; set; }
		/// <summary>
		/// Only LoadAsevSp3 sets the two MAC arrays; neither OnToXml nor OnFromXml writes or reads
		/// them.
		/// </summary>
		internal byte[] bMACCurrent { get; set; }
		internal byte[] bMACFactory { get; set; }

		/// <summary>
		/// Загружает настройки из двоичного файла (.aev) в разметке <see cref="AsevSettingsSp3"/>.
		/// </summary>
		internal static AsevSettings LoadAsevSp3(string filePath, bool throwOnException)
		{
			try
			{
				// The file must be exactly one marshalled AsevSettingsSp3 long, so the buffer size
				// also serves as the expected file length.
				var arrFromFile = new byte[Marshal.SizeOf(typeof(AsevSettingsSp3))];
				using (FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					// A file of any other length raises FormatException, which the catch below
					// turns into null unless throwOnException is set.
					if (fileStream.Length != arrFromFile.Length)
						throw new FormatException(string.Format("Неожиданная длина файла - {0}.", fileStream.Length));
					fileStream.Read(arrFromFile, 0, arrFromFile.Length);
				}
				var sp = VspCommonHelper.StructFromBytes<AsevSettingsSp3>(arrFromFile);
				var settings = new AsevSettings();
				settings.AdapterType = AssvDeviceTypeEnum.Asev;
				// The text runs up to the first zero byte and is decoded with code page 866, so a
				// field with no zero uses its full array length.
				settings.AdapterIdentification = StringHelper.StringFromBytes(866, sp.sIdentification.TakeWhile(c => c != 0).ToArray());
				settings.AdapterPassword = StringHelper.StringFromBytes(866, sp.sPassword.TakeWhile(c => c != 0).ToArray());
				settings.iEquip = sp.iEquip;
				settings.iSpeed = sp.iSpeed;
				settings.iRetry = sp.iRetry;
				settings.iProtocol = sp.iProtocol;
				// The address and password also stop at byte 255, so bytes 0x31 0x32 0xFF 0xFF
				// give "12".
				settings.sDevAddress = StringHelper.StringFromBytes(866, sp.sDevAddress.TakeWhile(c => c != 0 && c != 255).ToArray());
				settings.sDevPassword = StringHelper.StringFromBytes(866, sp.sDevPassword.TakeWhile(c => c != 0 && c != 255).ToArray());
				settings.TaskDate = sp.iDate;
				// The hour and minute bytes become a time of day; for example iSHour 8 and iSMin
				// 30 give 08:30:00.
				settings.TaskAllowStart = new TimeSpan(sp.iSHour, sp.iSMin, 0);
				settings.TaskAllowEnd = new TimeSpan(sp.iEHour, sp.iEMin, 0);
				settings.TaskConnectFirst = new TimeSpan(sp.iFHour, sp.iFMin, 0);
				settings.TaskConnectPeriod = new TimeSpan(sp.iPHour, sp.iPMin, 0);
				settings.TaskStopOnSuccess = sp.bFinOnSucc != 0;
				// Only 0 maps to Ethernet; every other value maps to Modem.
				settings.CommunicationType = sp.InterfaceType == 0 ? AsevCommunicationTypeEnum.Ethernet : AsevCommunicationTypeEnum.Modem;
				settings.SelfIP = new IPAddress(sp.SelfIP);
				settings.SelfPort = sp.SelfPort;
				settings.SelfMask = new IPAddress(sp.SelfMask);
				settings.ServIP = new IPAddress(sp.ServIP).ToString();
				settings.ServerPort = (ushort)sp.ServPort;
				settings.GateIP = new IPAddress(sp.GateIP);
				settings.AbonentLimit = sp.AbonentLimit != 0;
				settings.AbonentTime = sp.AbonentTime;
				// The three fixed slots always produce three entries, in the order 1, 2, 3.
				foreach (var abonent in new[] { sp.Abonent1, sp.Abonent2, sp.Abonent3 })
					settings.Abonents.Add(new AsevAbonent { IPAddress = new IPAddress(abonent) });
				// Only 1 maps to Radio; every other value maps to Modem.
				settings.ModemType = sp.ModemType == 1 ? AsevModemTypeEnum.Radio : AsevModemTypeEnum.Modem;
				settings.ModemSpeed = sp.ModemSpeed;
				settings.TransmitDelay = sp.TransmitDelay;
				settings.AutoAnswer = sp.AutoAnswer;
				settings.RetryTimeout = sp.RetryTimeout;
				settings.TcpLog = sp.TcpLog != 0;
				// Options takes the FiltrRS485 byte as it stands, with no range check on the enum.
				settings.Options = (AsevOptionsEnum)sp.FiltrRS485;
				// The flat array is read row by row into an [8,3] grid, so [i,j] comes from index
				// i*3+j; for example, [2,1] comes from index 7.
				for (int i = 0; i < 8; i++)
					for (int j = 0; j < 3; j++)
						settings.ExternSignals[i, j] = sp.ExternSignals[i * 3 + j];
				// The same row-major layout holds for 800 rows; for example, [10,2] comes from
				// index 32.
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
				// Every failure, such as open, read, length or conversion, is rethrown only on
				// request; otherwise callers get null and must check for it.
				if (throwOnException)
					throw;
				return null;
			}
		}

		/// <inheritdoc/>
		protected override void OnToXml(XElement xObject)
		{
			// Adapter and Connection are expected to be present already; if either is absent, Add
			// is called on null and throws.
			var adapter = xObject.Element("Adapter");
			adapter.Add(new XAttribute("Options", (int)this.Options));
			adapter.Add(new XAttribute("TcpLog", this.TcpLog));

			var connection = xObject.Element("Connection");
			connection.Add(new XAttribute("Type", (int)this.CommunicationType));
			connection.Add(new XAttribute("SelfIPAddress", this.SelfIP.ToStringOrEmpty()));
			connection.Add(new XAttribute("SelfMask", this.SelfMask.ToStringOrEmpty()));
			connection.Add(new XAttribute("GateIPAddress", this.GateIP.ToStringOrEmpty()));
			connection.Add(new XAttribute("SelfPort", this.SelfPort));
			connection.Add(new XAttribute("ClientsLimit", this.AbonentLimit));
			var xAbonents = new XElement("Clients");
			for (int i = 0; i < this.Abonents.Count; i++)
				xAbonents.Add(new XElement("Item", new XAttribute("Number", i + 1), new XAttribute("IPAddress", this.Abonents[i].IPAddress.ToStringOrEmpty())));
			connection.Add(xAbonents);

			xObject.Add(new XElement("Modem",
				new XAttribute("Type", (int)this.ModemType),
				new XAttribute("Speed", this.ModemSpeed),
				new XAttribute("TransmitDelay", this.TransmitDelay),
				new XAttribute("AutoAnswer", this.AutoAnswer)));
		}

		/// <inheritdoc/>
		protected override void OnFromXml(XElement xObject)
		{
			// As in AssvSettings, a missing or blank attribute keeps the default.
			string Value(XElement x, string name) => StringHelper.IsNullOrWhiteSpace(x?.Attribute(name)?.Value) ? null : x.Attribute(name).Value;

			// Value tolerates a null element, so a missing Adapter, Connection or Modem element
			// leaves every related property unchanged.
			var adapter = xObject.Element("Adapter");
			// int.Parse and bool.Parse throw on text that is present but malformed, and the enum
			// casts accept any integer.
			if (Value(adapter, "Options") != null) this.Options = (AsevOptionsEnum)int.Parse(Value(adapter, "Options"));
			if (Value(adapter, "TcpLog") != null) this.TcpLog = bool.Parse(Value(adapter, "TcpLog"));

			var connection = xObject.Element("Connection");
			if (Value(connection, "Type") != null) this.CommunicationType = (AsevCommunicationTypeEnum)int.Parse(Value(connection, "Type"));
			if (Value(connection, "SelfIPAddress") != null) this.SelfIP = IPAddress.Parse(Value(connection, "SelfIPAddress"));
			if (Value(connection, "SelfMask") != null) this.SelfMask = IPAddress.Parse(Value(connection, "SelfMask"));
			if (Value(connection, "GateIPAddress") != null) this.GateIP = IPAddress.Parse(Value(connection, "GateIPAddress"));
			if (Value(connection, "SelfPort") != null) this.SelfPort = int.Parse(Value(connection, "SelfPort"));
			if (Value(connection, "ClientsLimit") != null) this.AbonentLimit = bool.Parse(Value(connection, "ClientsLimit"));
			// If Clients is absent, the existing list is kept; if it is present but empty, the
			// list ends up empty.
			var xAbonents = connection?.Element("Clients");
			if (xAbonents != null)
			{
				// The clients are kept in file order; a client without an address keeps a null one.
				this.Abonents.Clear();
				// The number of clients follows the file and is not fixed at three.
				foreach (var xAbonent in xAbonents.Elements("Item"))
					this.Abonents.Add(new AsevAbonent { IPAddress = Value(xAbonent, "IPAddress") != null ? IPAddress.Parse(Value(xAbonent, "IPAddress")) : null });
			}

			var modem = xObject.Element("Modem");
			if (Value(modem, "Type") != null) this.ModemType = (AsevModemTypeEnum)int.Parse(Value(modem, "Type"));
			if (Value(modem, "Speed") != null) this.ModemSpeed = int.Parse(Value(modem, "Speed"));
			if (Value(modem, "TransmitDelay") != null) this.TransmitDelay = int.Parse(Value(modem, "TransmitDelay"));
			if (Value(modem, "AutoAnswer") != null) this.AutoAnswer = int.Parse(Value(modem, "AutoAnswer"));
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
