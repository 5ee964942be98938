/*
 * Holds the settings of an ASSV device on top of the shared AsSettings fields: server address, two
 * SIM profiles, three client slots, four pulse counters and SMS values. It moves them between
 * three forms. The constructor fills in defaults. LoadAssvSp3 rebuilds an instance from a binary
 * settings file, picking a byte layout by file length and using the second-SIM fields to decide
 * whether the device is Assv or Assv2. OnToXml and OnFromXml write and read the XML form, where
 * AdapterType decides whether OnToXml emits the second SIM and the counters, while OnFromXml reads
 * them whenever they are present.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Drivers;

namespace ObvaTo.Adapters.Setup
{
	/// <summary>
	/// Предоставляет параметры входов вычислителя АССВ.
	/// </summary>
	internal class AssvSettings : AsSettings
	{
		#region Channels

		/// <summary>
		/// Возвращает настройки абонентов.
		/// </summary>
		internal List<AssvAbonent> Abonents { get; private set; }

		/// <summary>
		/// Тип подключения устройства к серверу.
		/// </summary>
		internal AssvCommunicationTypeEnum CommunicationType { get; set; } = AssvCommunicationTypeEnum.GPRS;
		/// <summary>
		/// Defaults to Sp5. The binary loader overwrites it only for second-generation file
		/// lengths, and resets it to Sp5 when the second-SIM data fails validation.
		/// </summary>
		internal AdapterModeEnum AdapterMode { get; set; } = AdapterModeEnum.Sp5;
		/// <summary>
		/// Defaults to DailyReboot. The binary loader fills it by casting the struct's FiltrRS485
		/// field, and XML stores it as the Options attribute of the Adapter element.
		/// </summary>
		internal AssvOptionsEnum Options { get; set; } = AssvOptionsEnum.DailyReboot;

		internal string IMEI;
		/// <summary>
		/// Возвращает или задает IP-адрес сервера, к которому подключается устройство.
		/// </summary>
		internal IPAddress IpAddress;
		/// <summary>
		/// Stored in XML as the Connection attribute ServerPhoneNumber, which is written only when
		/// this is non-empty.
		/// </summary>
		internal string sSMSPhone;
		/// <summary>
		/// Holds the enum's zero value until loaded. The binary loader sets None when the
		/// second-SIM data is invalid.
		/// </summary>
		internal AssvDioModeEnum DioMode;

		/// <summary>
		/// Включение второй сим-карты АССВ.
		/// </summary>
		internal bool EnableSim2;
		/// <summary>
		/// PIN-код SIM-карты.
		/// </summary>
		internal string Pin1;
		/// <summary>
		/// Имя точки доступа GPRS.
		/// </summary>
		internal string sOperName1;
		/// <summary>
		/// Имя пользователя GPRS.
		/// </summary>
		internal string sAbonName1;
		/// <summary>
		/// Пароль пользователя GPRS.
		/// </summary>
		internal string sAbonPsw1;
		/// <summary>
		/// Номер СМС-центра.
		/// </summary>
		internal string sSMSCPhone1;

		/// <summary>
		/// PIN-код SIM-карты.
		/// </summary>
		internal string Pin2;
		/// <summary>
		/// Имя точки доступа GPRS.
		/// </summary>
		internal string sOperName2;
		/// <summary>
		/// Имя пользователя GPRS.
		/// </summary>
		internal string sAbonName2;
		/// <summary>
		/// Пароль пользователя GPRS.
		/// </summary>
		internal string sAbonPsw2;
		/// <summary>
		/// Номер СМС-центра.
		/// </summary>
		internal string sSMSCPhone2;


		/// <summary>
		/// Cчетчики
		/// </summary>
		internal bool[] m_CounterOn { get; private set; } = new bool[4];
		/// <summary>
		/// Нач значения
		/// </summary>
		internal bool[] m_initValue { get; private set; } = new bool[4];
		/// <summary>
		/// The four counter arrays have a fixed length of four, and the loader and both XML methods
		/// index them 0 to 3 as counter number minus one, so that length must not change. The
		/// setter is private, but the elements stay writable.
		/// </summary>
		internal double[] m_startValue { get; private set; } = new double[4];
		/// <summary>
		/// Прирост за импульс
		/// </summary>
		internal float[] m_impulseWeght { get; private set; } = new float[4];
		/// <summary>
		/// Ед измерения
		/// </summary>
		internal int[] m_Unit { get; private set; } = new int[4];
		/// <summary>
		/// Текущие значения
		/// </summary>
		internal double[] m_CurrentValue { get; private set; } = new double[4];

		/// <summary>
		/// These three SMS values come only from the binary file; neither XML method reads or
		/// writes them.
		/// </summary>
		internal int iSMSHran;
		internal int iSMSInterval;
		internal int iSMSRetry;

		#endregion

		#region ctor

		/// <summary>
		/// Создает экземпляр класса и инициализирует его свойства.
		/// </summary>
		internal AssvSettings() : base()
		{
			// Creates three client slots with port 2060. LoadAssvSp3 and OnFromXml, whenever they
			// replace the list, also rebuild it with exactly three entries, so slots 0 to 2 always
			// exist.
			Abonents = new List<AssvAbonent>();
			for (int i = 0; i < 3; i++)
			{
				Abonents.Add(new AssvAbonent()
				{
					Port = 2060,
				});
			}

			// Counter defaults are: disabled, no initial value, start and current value 0, one
			// unit per pulse, unit code 5.
			for (int i = 0; i < 4; i++)
			{
				m_CounterOn[i] = false;
				m_initValue[i] = false;
				m_startValue[i] = 0.0;
				m_impulseWeght[i] = 1.0f;
				m_Unit[i] = 5;
				m_CurrentValue[i] = 0.0;
			}
		}

		#endregion

		/// <summary>
		/// Загружает настройки порта из файла на диске.
		/// </summary>
		/// <param name="filePath">Путь к файлу с настройками порта.</param>
		/// <param name="throwOnException">Возбуждать исключение, если оно возникло. </param>
		internal static AssvSettings LoadAssvSp3(string filePath, bool throwOnException)
		{
			// Any exception, including the length FormatException below, reaches the catch, which
			// rethrows it or returns null according to throwOnException.
			try
			{
				// Opened read-only with FileShare.Read, so other readers may open the file at the
				// same time.
				using (FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					// The buffer is sized to the whole struct and starts zeroed, so struct fields
					// that a shorter layout does not supply read as zero after conversion.
					byte[] arrFromFile = new byte[Marshal.SizeOf(typeof(AssvSettingsSp3))];
					AssvSettings settings = new AssvSettings();
					bool incorrectAssv1Data;
					bool incorrectAssv2Data;
					bool isAssv2;
					bool isAssv2Extension;

					// The file length selects the layout: exactly 10332 bytes is the
					// first-generation form, lengths up to 10672, 10684 and 10696 are longer
					// second-generation forms, and lengths up to 10864 are the extended form read
					// as is; any other length is rejected.
					if (fileStream.Length < 10332)
						throw new FormatException(string.Format("Неожиданная длина файла - {0}.", fileStream.Length));
					else if (fileStream.Length == 10332)
					{
						isAssv2 = false;
						isAssv2Extension = false;
						fileStream.Seek(0, SeekOrigin.Begin);
						// For the 10332-byte layout, file pieces are copied to shifted struct
						// offsets: 0–55 to 0, 56–495 to 76, 496–519 to 540, and 520 onward to 564.
						// The buffer gaps 56–75 and 516–539 stay zero, and the last piece ends at
						// 520 + 9812 = 10332.
						fileStream.Read(arrFromFile, 0, 56);
						fileStream.Seek(56, SeekOrigin.Begin);
						fileStream.Read(arrFromFile, 76, 440);
						fileStream.Seek(496, SeekOrigin.Begin);
						fileStream.Read(arrFromFile, 540, 24);
						fileStream.Seek(520, SeekOrigin.Begin);
						fileStream.Read(arrFromFile, 564, 9812);
					}
					else if (fileStream.Length <= 10672)
					{
						isAssv2 = true;
						isAssv2Extension = false;
						fileStream.Seek(0, SeekOrigin.Begin);
						// Same shifting, but with a 60-byte head: file pieces starting at 0, 60
						// and 500 land at 0, 76 and 540. Then 10148 bytes from offset 524 land at
						// 564, ending at 10672; a shorter file leaves the tail of the buffer zero.
						fileStream.Read(arrFromFile, 0, 60);
						fileStream.Seek(60, SeekOrigin.Begin);
						fileStream.Read(arrFromFile, 76, 440);
						fileStream.Seek(500, SeekOrigin.Begin);
						fileStream.Read(arrFromFile, 540, 24);
						fileStream.Seek(524, SeekOrigin.Begin);
						fileStream.Read(arrFromFile, 564, 10148);
					}
					else if (fileStream.Length <= 10684)
					{
						isAssv2 = true;
						isAssv2Extension = false;
						fileStream.Seek(0, SeekOrigin.Begin);
						// Here the 36 bytes at file offset 500 go to 528 instead of 540, so the
						// final block starts at file offset 536, and 536 + 10148 = 10684.
						fileStream.Read(arrFromFile, 0, 60);
						fileStream.Seek(60, SeekOrigin.Begin);
						fileStream.Read(arrFromFile, 76, 440);
						fileStream.Seek(500, SeekOrigin.Begin);
						fileStream.Read(arrFromFile, 528, 36);
						fileStream.Seek(536, SeekOrigin.Begin);
						fileStream.Read(arrFromFile, 564, 10148);
					}
					else if (fileStream.Length <= 10696)
					{
						isAssv2 = true;
						isAssv2Extension = false;
						fileStream.Seek(0, SeekOrigin.Begin);
						// Only the gap at struct offsets 60–75 is inserted; the remaining 10636
						// bytes follow directly, ending at 60 + 10636 = 10696.
						fileStream.Read(arrFromFile, 0, 60);
						fileStream.Seek(60, SeekOrigin.Begin);
						fileStream.Read(arrFromFile, 76, 10636);
					}
					else if (fileStream.Length <=10864)
					{
						// isAssv2Extension is set only here, so sDevAddress and sDevPassword are
						// read only from files of 10697 to 10864 bytes.
						isAssv2 = true;
						isAssv2Extension = true;
						fileStream.Seek(0, SeekOrigin.Begin);
						// The extended layout is copied without any shifting, in one piece from
						// offset 0.
						fileStream.Read(arrFromFile, 0, Marshal.SizeOf(typeof(AssvSettingsSp3)));
					}
					else
						throw new FormatException(string.Format("Неожиданная длина файла - {0}.", fileStream.Length));

					// Converts the assembled bytes into the struct. Each string field below is
					// then decoded with code page 866 and cut at the first zero byte.
					var spSettings = VspCommonHelper.StructFromBytes<AssvSettingsSp3>(arrFromFile);


					settings.AdapterIdentification = StringHelper.StringFromBytes(866, spSettings.sIdentification.TakeWhile(c => c != 0).ToArray());
					settings.AdapterPassword = StringHelper.StringFromBytes(866, spSettings.sPassword.TakeWhile(c => c != 0).ToArray());
					settings.Pin1 = StringHelper.StringFromBytes(866, spSettings.sPin.TakeWhile(c => c != 0).ToArray());

					// Only zero maps to CSD. Every other value is treated as GPRS.
					settings.CommunicationType = spSettings.iGSM == 0 ? AssvCommunicationTypeEnum.CSD : AssvCommunicationTypeEnum.GPRS;

					settings.IpAddress = new IPAddress(spSettings.IpAddress);

					settings.iEquip = spSettings.iEquip;
					settings.iSpeed = spSettings.iSpeed;
					settings.iRetry = spSettings.iRetry;
					settings.iProtocol = spSettings.iProtocol;

					settings.TaskDate = spSettings.iDate;
					// Each hour/minute pair is accepted only when the hour is 0–23 and the minute
					// 0–59. Otherwise a default is used: start 00:00, end 23:59, first connection
					// 00:00, period 4 hours. For example, iPHour 24 with iPMin 0 gives a period of
					// 4:00.
					if (0 <= spSettings.iSHour && spSettings.iSHour <= 23 && 0 <= spSettings.iSMin && spSettings.iSMin <= 59)
						settings.TaskAllowStart = new TimeSpan(spSettings.iSHour, spSettings.iSMin, 0);
					else
						settings.TaskAllowStart = new TimeSpan(0, 0, 0);
					if (0 <= spSettings.iEHour && spSettings.iEHour <= 23 && 0 <= spSettings.iEMin && spSettings.iEMin <= 59)
						settings.TaskAllowEnd = new TimeSpan(spSettings.iEHour, spSettings.iEMin, 0);
					else
						settings.TaskAllowEnd = new TimeSpan(23, 59, 0);
					if (0 <= spSettings.iFHour && spSettings.iFHour <= 23 && 0 <= spSettings.iFMin && spSettings.iFMin <= 59)
						settings.TaskConnectFirst = new TimeSpan(spSettings.iFHour, spSettings.iFMin, 0);
					else
						settings.TaskConnectFirst = new TimeSpan(0, 0, 0);
					if (0 <= spSettings.iPHour && spSettings.iPHour <= 23 && 0 <= spSettings.iPMin && spSettings.iPMin <= 59)
						settings.TaskConnectPeriod = new TimeSpan(spSettings.iPHour, spSettings.iPMin, 0);
					else
						settings.TaskConnectPeriod = new TimeSpan(4, 0, 0);
					// Any non-zero byte counts as true, as for the other byte flags below.
					settings.TaskStopOnSuccess = spSettings.bFinOnSucc != 0;

					settings.sOperName1 = StringHelper.StringFromBytes(866, spSettings.sOperName.TakeWhile(c => c != 0).ToArray());
					settings.sAbonName1 = StringHelper.StringFromBytes(866, spSettings.sAbonName.TakeWhile(c => c != 0).ToArray());
					settings.sAbonPsw1 = StringHelper.StringFromBytes(866, spSettings.sAbonPsw.TakeWhile(c => c != 0).ToArray());

					settings.iSMSHran = spSettings.iSMSHran;
					settings.sSMSCPhone1 = StringHelper.StringFromBytes(866, spSettings.sSMSCPhone.TakeWhile(c => c != 0).ToArray());
					settings.iSMSInterval = spSettings.iSMSInterval;
					settings.sSMSPhone = StringHelper.StringFromBytes(866, spSettings.sSMSPhone.TakeWhile(c => c != 0).ToArray());
					settings.iSMSRetry = spSettings.iSMSRetry;

					// Signals are stored flat, three per row, so row i, column j comes from index
					// i*3+j; row 2, column 1 reads element 7. The loop also stops at the target
					// array's dimensions, so a smaller array takes only its part.
					for (int i = 0; i < 8 && i < settings.ExternSignals.GetLength(0); i++)
					{
						for (int j = 0; j < 3 && j < settings.ExternSignals.GetLength(1); j++)
						{
							settings.ExternSignals[i, j] = spSettings.ExternSignals[i * 3 + j];
						}
					}

					// The same flat-to-grid copy, for up to 800 rows.
					for (int i = 0; i < 800 && i < settings.AbnormalSignals.GetLength(0); i++)
					{
						for (int j = 0; j < 3 && j < settings.AbnormalSignals.GetLength(1); j++)
						{
							settings.AbnormalSignals[i, j] = spSettings.AbnormalSignals[i * 3 + j];
						}
					}

					settings.DopBlock = spSettings.bDopBlock != 0;
					settings.iPollPeriod = spSettings.iPollPeriod;
					settings.ServerPort = spSettings.iTCPPort;
					settings.iSysFail = spSettings.iSysFail;
					settings.iSysFailExt = spSettings.iSysFailExt;
					settings.RetryTimeout = spSettings.RetryTimeout;
					// Both casts take the raw numbers without range checks, so values outside the
					// enum are kept as unnamed members.
					settings.Control = (ControlEnum)spSettings.cControl;
					settings.Options = (AssvOptionsEnum)spSettings.FiltrRS485;
					settings.AbonentTime = spSettings.AbonentTime;

					// The constructor's three default slots are dropped and replaced by the file's
					// three entries.
					settings.Abonents.Clear();
					for (int j = 0; j < 3; j++)
					{
						AssvAbonent a = new AssvAbonent();
						a.PhoneNumber = StringHelper.StringFromBytes(866, spSettings.Abonents[j].PhoneNumber.TakeWhile(c => c != 0).ToArray());
						a.IPAddress = new IPAddress(spSettings.Abonents[j].IPAddress);
						a.Port = spSettings.Abonents[j].Port;
						settings.Abonents.Add(a);
					}

					settings.ServIP = StringHelper.StringFromBytes(866, spSettings.ServIP.TakeWhile(c => c != 0).ToArray());

					// The second-SIM fields decide the final type. A field that fails its check (a
					// PIN with a non-digit, or text with a control character) marks the bytes as
					// not second-generation data, and the checks stop at the first failure. If
					// every field passes, incorrectAssv2Data ends true only when at least one
					// field is non-empty, and that value becomes isAssv2.
					if (isAssv2)
					{
						incorrectAssv1Data = false;
						incorrectAssv2Data = false;
						settings.AdapterMode = (AdapterModeEnum)spSettings.AdapterMode;
						settings.DioMode = (AssvDioModeEnum)spSettings.DioMode;
						settings.EnableSim2 = spSettings.EnableSim2 != 0;

						if (!incorrectAssv1Data)
						{
							settings.Pin2 = StringHelper.StringFromBytes(866, spSettings.sPin2.TakeWhile(c => c != 0).ToArray());
							// An empty PIN passes this check, because Any is false on an empty
							// string.
							if (settings.Pin2.Any(c => !char.IsDigit(c)))
								incorrectAssv1Data = true;
							else if (settings.Pin2 != "")
								incorrectAssv2Data = true;
						}

						if (!incorrectAssv1Data)
						{
							settings.sOperName2 = StringHelper.StringFromBytes(866, spSettings.sOperName2.TakeWhile(c => c != 0).ToArray());
							if (settings.sOperName2.Any(c => char.IsControl(c)))
								incorrectAssv1Data = true;
							else if (settings.sOperName2 != "")
								incorrectAssv2Data = true;
						}

						if (!incorrectAssv1Data)
						{
							settings.sAbonName2 = StringHelper.StringFromBytes(866, spSettings.sAbonName2.TakeWhile(c => c != 0).ToArray());
							if (settings.sAbonName2.Any(c => char.IsControl(c)))
								incorrectAssv1Data = true;
							else if (settings.sAbonName2 != "")
								incorrectAssv2Data = true;
						}

						if (!incorrectAssv1Data)
						{
							settings.sAbonPsw2 = StringHelper.StringFromBytes(866, spSettings.sAbonPsw2.TakeWhile(c => c != 0).ToArray());
							if (settings.sAbonPsw2.Any(c => char.IsControl(c)))
								incorrectAssv1Data = true;
							else if (settings.sAbonPsw2 != "")
								incorrectAssv2Data = true;
						}

						if (!incorrectAssv1Data)
						{
							settings.sSMSCPhone2 = StringHelper.StringFromBytes(866, spSettings.sSMSCPhone2.TakeWhile(c => c != 0).ToArray());
							if (settings.sSMSCPhone2.Any(c => char.IsControl(c)))
								incorrectAssv1Data = true;
							else if (settings.sSMSCPhone2 != "")
								incorrectAssv2Data = true;
						}

						if (!incorrectAssv1Data)
						{
							// Counters are copied only when every second-SIM field passed;
							// otherwise the constructor defaults remain.
							for (int i = 0; i < settings.m_CounterOn.Length; i++)
							{
								settings.m_CounterOn[i] = spSettings.m_CounterOn[i] != 0;
								settings.m_impulseWeght[i] = spSettings.m_impulseWeght[i];
								settings.m_startValue[i] = spSettings.m_startValue[i];
								settings.m_Unit[i] = spSettings.m_Unit[i];
								settings.m_initValue[i] = spSettings.m_initValue[i] != 0;
								settings.m_CurrentValue[i] = spSettings.m_CurrentValue[i];
							}
						}

						// For example, if all five second-SIM strings are empty and valid, isAssv2
						// becomes false and the device is typed Assv, even though AdapterMode,
						// DioMode, EnableSim2 and the counters were taken from the file.
						if (!incorrectAssv1Data)
							isAssv2 = incorrectAssv2Data;
						else
						{
							// On invalid data the second-generation values are reset, including
							// SIM fields that were never read because an earlier check failed.
							isAssv2 = false;
							settings.AdapterMode = AdapterModeEnum.Sp5;
							settings.DioMode = AssvDioModeEnum.None;
							settings.EnableSim2 = false;

							settings.Pin2 = "";
							settings.sOperName2 = "";
							settings.sAbonName2 = "";
							settings.sAbonPsw2 = "";
							settings.sSMSCPhone2 = "";
						}

						// incorrectAssv2Data is reused here as the validity flag for the device
						// address and password, which are both cut at a zero or 255 byte; a
						// control character in either one clears both.
						if (isAssv2 && isAssv2Extension)
						{
							incorrectAssv2Data = false;

							settings.sDevAddress = (StringHelper.StringFromBytes(866, spSettings.sDevAddress.TakeWhile(c => c != 0 && c != 255).ToArray()) ?? "");
							if (settings.sDevAddress.Any(c => char.IsControl(c)))
								incorrectAssv2Data = true;

							if (!incorrectAssv2Data)
							{
								settings.sDevPassword = (StringHelper.StringFromBytes(866, spSettings.sDevPassword.TakeWhile(c => c != 0 && c != 255).ToArray()) ?? "");
								if (settings.sDevPassword.Any(c => char.IsControl(c)))
									incorrectAssv2Data = true;
							}

							if (incorrectAssv2Data)
							{
								settings.sDevAddress = "";
								settings.sDevPassword = "";
							}
						}
					}

					// AdapterType drives OnToXml, which writes the second SIM and the counters
					// only for Assv2.
					settings.AdapterType = isAssv2 ? Data.AssvDeviceTypeEnum.Assv2 : Data.AssvDeviceTypeEnum.Assv;

					return settings;
				}
			}
			catch
			{
				// With throwOnException false, the caller gets null for every failure, including a
				// missing file or an unexpected length.
				if (throwOnException)
					throw;
				else
					return null;
			}
		}

		/// <inheritdoc/>
		protected override void OnToXml(System.Xml.Linq.XElement xObject)
		{
			// Attributes are added to the Adapter and Connection elements that already exist in
			// xObject. If either is missing, Element returns null and the Add call throws.
			var adapter = xObject.Element("Adapter");
			adapter.Add(new System.Xml.Linq.XAttribute("Options", (int)this.Options));
			adapter.Add(new System.Xml.Linq.XAttribute("Mode", (int)this.AdapterMode));
			adapter.Add(new System.Xml.Linq.XAttribute("DioMode", (int)this.DioMode));

			var connection = xObject.Element("Connection");
			connection.Add(new System.Xml.Linq.XAttribute("Type", (int)this.CommunicationType));
			connection.Add(new System.Xml.Linq.XAttribute("EnableSim2", this.EnableSim2));
			// Optional values are left out rather than written empty: a null address or an empty
			// phone number produces no attribute.
			if (this.IpAddress != null)
				connection.Add(new System.Xml.Linq.XAttribute("ServerIPAddress", this.IpAddress.ToStringOrEmpty()));
			if (!StringHelper.IsNullOrEmpty(this.sSMSPhone))
				connection.Add(new System.Xml.Linq.XAttribute("ServerPhoneNumber", this.sSMSPhone));

			// SIM 1 is always written. Null strings become empty attributes, which OnFromXml
			// skips, so its current values are kept.
			var xSims = new System.Xml.Linq.XElement("Sims");
			System.Xml.Linq.XElement xSim;
			xSim = new System.Xml.Linq.XElement("Sim");
			xSim.Add(new System.Xml.Linq.XAttribute("Number", 1));
			xSim.Add(new System.Xml.Linq.XAttribute("ApnUrl", this.sOperName1 ?? string.Empty));
			xSim.Add(new System.Xml.Linq.XAttribute("ApnUser", this.sAbonName1 ?? string.Empty));
			xSim.Add(new System.Xml.Linq.XAttribute("ApnPassword", this.sAbonPsw1 ?? string.Empty));
			xSim.Add(new System.Xml.Linq.XAttribute("Pin", this.Pin1 ?? string.Empty));
			xSim.Add(new System.Xml.Linq.XAttribute("SmsCenter", this.sSMSCPhone1 ?? string.Empty));
			xSims.Add(xSim);
			// SIM 2 is written only for Assv2 device types, even when its fields hold data.
			if (this.AdapterType.HasAssv2())
			{
				xSim = new System.Xml.Linq.XElement("Sim");
				xSim.Add(new System.Xml.Linq.XAttribute("Number", 2));
				xSim.Add(new System.Xml.Linq.XAttribute("ApnUrl", this.sOperName2 ?? string.Empty));
				xSim.Add(new System.Xml.Linq.XAttribute("ApnUser", this.sAbonName2 ?? string.Empty));
				xSim.Add(new System.Xml.Linq.XAttribute("ApnPassword", this.sAbonPsw2 ?? string.Empty));
				xSim.Add(new System.Xml.Linq.XAttribute("Pin", this.Pin2 ?? string.Empty));
				xSim.Add(new System.Xml.Linq.XAttribute("SmsCenter", this.sSMSCPhone2 ?? string.Empty));
				xSims.Add(xSim);
			}
			connection.Add(xSims);
			var xAbonents = new System.Xml.Linq.XElement("Clients");
			// Each client's Number is its list position plus one, so a null slot is skipped
			// without renumbering the rest. OnFromXml uses that number to put each client back
			// into its slot.
			for (int i = 0; i < this.Abonents.Count; i++)
			{
				if (this.Abonents[i] != null)
				{
					System.Xml.Linq.XElement xAbonent = new System.Xml.Linq.XElement("Item");
					xAbonent.Add(new System.Xml.Linq.XAttribute("Number", i + 1));
					xAbonent.Add(new System.Xml.Linq.XAttribute("PhoneNumber", this.Abonents[i].PhoneNumber ?? string.Empty));
					xAbonent.Add(new System.Xml.Linq.XAttribute("IPAddress", this.Abonents[i].IPAddress.ToStringOrEmpty()));
					xAbonent.Add(new System.Xml.Linq.XAttribute("Port", this.Abonents[i].Port));
					xAbonents.Add(xAbonent);
				}
			}
			connection.Add(xAbonents);

			if (this.AdapterType.HasAssv2())
			{
				// Counters go directly under xObject, not under Connection, and only for Assv2.
				// Values use the round-trip format with invariant culture, so a start value such
				// as 0.1 reads back as the same double; current values are not written.
				var xCounters = new System.Xml.Linq.XElement("Counters");
				System.Xml.Linq.XElement xCounter;
				for (int i = 0; i < 4; i++)
				{
					xCounter = new System.Xml.Linq.XElement("Item");
					xCounter.Add(new System.Xml.Linq.XAttribute("Number", i + 1));
					xCounter.Add(new System.Xml.Linq.XAttribute("Enabled", this.m_CounterOn[i]));
					xCounter.Add(new System.Xml.Linq.XAttribute("InitValue", this.m_initValue[i]));
					xCounter.Add(new System.Xml.Linq.XAttribute("StartValue", this.m_startValue[i].ToString("R", System.Globalization.CultureInfo.InvariantCulture)));
					xCounter.Add(new System.Xml.Linq.XAttribute("ImpulseWeight", this.m_impulseWeght[i].ToString("R", System.Globalization.CultureInfo.InvariantCulture)));
					xCounter.Add(new System.Xml.Linq.XAttribute("MeasureUnit", this.m_Unit[i]));
					xCounters.Add(xCounter);
				}
				xObject.Add(xCounters);
			}
		}

		/// <inheritdoc/>
		protected override void OnFromXml(System.Xml.Linq.XElement xObject)
		{
			// When an attribute is missing, the ?? expression yields an empty value, so missing
			// and blank attributes both leave the current field unchanged. Present values go
			// through Parse methods that throw on malformed text. The Adapter element is used
			// without a null check.
			var adapter = xObject.Element("Adapter");
			if (!StringHelper.IsNullOrWhiteSpace((adapter.Attribute("Options") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
				this.Options = (AssvOptionsEnum)int.Parse(adapter.Attribute("Options").Value);
			if (!StringHelper.IsNullOrWhiteSpace((adapter.Attribute("Mode") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
				this.AdapterMode = (AdapterModeEnum)int.Parse(adapter.Attribute("Mode").Value);
			if (!StringHelper.IsNullOrWhiteSpace((adapter.Attribute("DioMode") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
				this.DioMode = (AssvDioModeEnum)int.Parse(adapter.Attribute("DioMode").Value);

			// The SIM, client and counter loops all share number as their TryParse target.
			int number;

			// Connection is optional; without it, the communication settings keep their current
			// values.
			var connection = xObject.Element("Connection");
			if (connection != null)
			{
				if (!StringHelper.IsNullOrWhiteSpace((connection.Attribute("Type") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
					this.CommunicationType = (AssvCommunicationTypeEnum)int.Parse(connection.Attribute("Type").Value);
				if (!StringHelper.IsNullOrWhiteSpace((connection.Attribute("EnableSim2") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
					this.EnableSim2 = bool.Parse(connection.Attribute("EnableSim2").Value);
				if (!StringHelper.IsNullOrWhiteSpace((connection.Attribute("ServerIPAddress") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
					this.IpAddress = IPAddress.Parse(connection.Attribute("ServerIPAddress").Value);
				if (!StringHelper.IsNullOrWhiteSpace((connection.Attribute("ServerPhoneNumber") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
					this.sSMSPhone = connection.Attribute("ServerPhoneNumber").Value;
				var xSims = connection.Element("Sims");
				if (xSims != null)
				{
					// Only SIMs numbered 1 and 2 are applied; other or unparsable numbers are
					// ignored. SIM 2 is read regardless of the device type.
					foreach (var xSim in xSims.Elements("Sim"))
					{
						// пропускаем SIM если он без номера
						if (!StringHelper.IsNullOrWhiteSpace((xSim.Attribute("Number") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value) &&
							int.TryParse(xSim.Attribute("Number").Value, out number))
						{
							// SIM1
							if (number == 1)
							{
								if (!StringHelper.IsNullOrWhiteSpace((xSim.Attribute("ApnUrl") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
									this.sOperName1 = xSim.Attribute("ApnUrl").Value;
								if (!StringHelper.IsNullOrWhiteSpace((xSim.Attribute("ApnUser") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
									this.sAbonName1 = xSim.Attribute("ApnUser").Value;
								if (!StringHelper.IsNullOrWhiteSpace((xSim.Attribute("ApnPassword") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
									this.sAbonPsw1 = xSim.Attribute("ApnPassword").Value;
								if (!StringHelper.IsNullOrWhiteSpace((xSim.Attribute("Pin") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
									this.Pin1 = xSim.Attribute("Pin").Value;
								if (!StringHelper.IsNullOrWhiteSpace((xSim.Attribute("SmsCenter") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
									this.sSMSCPhone1 = xSim.Attribute("SmsCenter").Value;
							}
							// SIM2
							else if (number == 2)
							{
								if (!StringHelper.IsNullOrWhiteSpace((xSim.Attribute("ApnUrl") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
									this.sOperName2 = xSim.Attribute("ApnUrl").Value;
								if (!StringHelper.IsNullOrWhiteSpace((xSim.Attribute("ApnUser") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
									this.sAbonName2 = xSim.Attribute("ApnUser").Value;
								if (!StringHelper.IsNullOrWhiteSpace((xSim.Attribute("ApnPassword") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
									this.sAbonPsw2 = xSim.Attribute("ApnPassword").Value;
								if (!StringHelper.IsNullOrWhiteSpace((xSim.Attribute("Pin") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
									this.Pin2 = xSim.Attribute("Pin").Value;
								if (!StringHelper.IsNullOrWhiteSpace((xSim.Attribute("SmsCenter") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
									this.sSMSCPhone2 = xSim.Attribute("SmsCenter").Value;
							}
						}
					}
				}

				// A Clients element resets all three slots to new AssvAbonent objects before
				// filling them. A slot missing from the XML therefore loses its earlier values,
				// such as the constructor's port 2060, and keeps only what AssvAbonent's own
				// constructor sets.
				var xAbonents = connection.Element("Clients");
				if (xAbonents != null)
				{
					this.Abonents.Clear();
					for (int i = 0; i < 3; i++)
						this.Abonents.Add(new AssvAbonent());
					// Items without a number or numbered outside 1–3 are skipped. Number n fills
					// slot n−1, and a later duplicate number overwrites the non-blank attributes
					// of the earlier one.
					foreach (var xAbonent in xAbonents.Elements("Item"))
					{
						// пропускаем TCP клиента если он без номера
						if (!StringHelper.IsNullOrWhiteSpace((xAbonent.Attribute("Number") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value) &&
							int.TryParse(xAbonent.Attribute("Number").Value, out number) && 1<=number && number<=3)
						{
							if (!StringHelper.IsNullOrWhiteSpace((xAbonent.Attribute("PhoneNumber") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
								this.Abonents[number - 1].PhoneNumber = xAbonent.Attribute("PhoneNumber").Value;
							if (!StringHelper.IsNullOrWhiteSpace((xAbonent.Attribute("IPAddress") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
								this.Abonents[number - 1].IPAddress = System.Net.IPAddress.Parse(xAbonent.Attribute("IPAddress").Value);
							if (!StringHelper.IsNullOrWhiteSpace((xAbonent.Attribute("Port") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
								this.Abonents[number - 1].Port = int.Parse(xAbonent.Attribute("Port").Value);
						}
					}
				}
			}

			// Counters are read whenever present, with numbers 1–4 going to indexes 0–3. Values
			// are parsed with invariant culture to match OnToXml, and the current value is not
			// read.
			var xCounters = xObject.Element("Counters");
			if (xCounters != null)
			{
				foreach (var xCounter in xCounters.Elements("Item"))
				{
					if (!StringHelper.IsNullOrWhiteSpace((xCounter.Attribute("Number") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value) &&
						int.TryParse(xCounter.Attribute("Number").Value, out number) && 1 <= number && number <= 4)
					{
						if (!StringHelper.IsNullOrWhiteSpace((xCounter.Attribute("Enabled") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
							this.m_CounterOn[number - 1] = bool.Parse(xCounter.Attribute("Enabled").Value);
						if (!StringHelper.IsNullOrWhiteSpace((xCounter.Attribute("InitValue") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
							this.m_initValue[number - 1] = bool.Parse(xCounter.Attribute("InitValue").Value);
						if (!StringHelper.IsNullOrWhiteSpace((xCounter.Attribute("StartValue") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
							this.m_startValue[number - 1] = double.Parse(xCounter.Attribute("StartValue").Value, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
						if (!StringHelper.IsNullOrWhiteSpace((xCounter.Attribute("ImpulseWeight") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
							this.m_impulseWeght[number - 1] = float.Parse(xCounter.Attribute("ImpulseWeight").Value, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
						if (!StringHelper.IsNullOrWhiteSpace((xCounter.Attribute("MeasureUnit") ?? new System.Xml.Linq.XAttribute("dummy", "")).Value))
							this.m_Unit[number - 1] = int.Parse(xCounter.Attribute("MeasureUnit").Value);
					}
				}
			}
		}
	}
}
