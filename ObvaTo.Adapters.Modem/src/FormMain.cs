/*
 * Configures a modem on a serial port with AT commands so that it works with a chosen instrument
 * type. The user picks a port, an instrument, a modem and a speed. The combos cascade: choosing an
 * instrument filters the modems through ModemHelper.Interfaces, and choosing a modem rebuilds the
 * speeds. The Write and Clear actions check these choices and then send commands through ChangeOK
 * or Change into ChangeInternal. ChangeInternal opens, or reuses, the single SerialPort kept in
 * serialPortBag by BumbConnection. Once an action has opened the port, it calls BreakConnection
 * before returning, so successive commands share one open port and nothing stays open afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;
using ObvaTo.Drivers;
using ObvaTo.Forms;

namespace ObvaTo.Adapters.Modem
{
	public partial class FormMain : VspForm
	{
		/// <summary>
		/// Bit i of a ModemSpeedInfo.SpeedMask stands for baud rate tabSpeed[i]; for example bit 0
		/// is 300 and bit 6 is 19200. Mask bits 7 and above have no entry here and are ignored by
		/// UpdateSpeeds.
		/// </summary>
		private static readonly int[] tabSpeed = { 300, 600, 1200, 2400, 4800, 9600, 19200 };

		/// <summary>
		/// Performs the request/response exchange for ChangeInternal. It is created once and reused
		/// for every command.
		/// </summary>
		private readonly AsReader asReader;
		/// <summary>
		/// Holds the one SerialPort shared by all exchanges, or null when no port is open. Every
		/// access goes through a write ticket, so opening, reuse and closing are serialized.
		/// </summary>
		private readonly LockObject<System.IO.Ports.SerialPort> serialPortBag;

		public FormMain() : base()
		{
			asReader = new AsReader();
			serialPortBag = new LockObject<System.IO.Ports.SerialPort>("SerialPortBag");
			InitializeComponent();
		}

		protected override void OnLoadData()
		{
			// Forces the bar links to exist before the skin menu is filled, because UpdateMenus
			// decides from barDesign.ItemLinks.Count.
			barManager.ForceLinkCreate();

			VspFormManager.InitSkinMenu(barDesign);

			UpdateMenus();

			// Lists the serial ports found on the machine. If none exist, the port editor stays
			// empty and ValidateCommonData later refuses to write.
			foreach (var c in SerialPortHelper.GetExistSerialPorts())
			{
				repositoryItemSerialPorts.Items.Add(new ImageComboBoxItem(c, c));
			}
			if (repositoryItemSerialPorts.Items.Count > 0)
			{
				// Restores the port saved under the "SerialPortName" setting, but only if that
				// port is still present; otherwise the first listed port is used.
				var portName = this.FormConfiguration.GetSettingValue<string>("SerialPortName", null);
				if (portName != null &&
					repositoryItemSerialPorts.Items.GetItem(portName) != null)
				{
					barEditSerialPorts.EditValue = portName;
				}
				else
				{
					barEditSerialPorts.EditValue = repositoryItemSerialPorts.Items[0].Value;
				}
			}

			foreach (var c in ModemHelper.Equips)
			{
				comboEquips.Properties.Items.Add(new ImageComboBoxItem(c.Name, c));
			}

			// Preselects the instrument with driver type 7. Changing the selection raises
			// comboEquips_SelectedIndexChanged, which fills the modem and speed combos. If no
			// instrument has that id, nothing is selected and both stay empty.
			comboEquips.SelectedItem = comboEquips.Properties.Items.FirstOrDefault(c => ((ModemEquipInfo)c.Value).DriverTypeId == 7);
		}

		protected override void OnFormLoaded()
		{
			// Sets the client area back to the same 375×320 size that the designer uses, once
			// loading has finished.
			this.ClientSize = new System.Drawing.Size(375, 320);
		}

		private string GetSerialPortName()
		{
			// Passes the port editor's value through SerialPortHelper. A null result is treated by
			// ValidateCommonData as "no port chosen".
			return SerialPortHelper.GetSerialPortName(barEditSerialPorts.EditValue as string);
		}

		private ModemEquipInfo GetEquipType()
		{
			var found = comboEquips.SelectedItem as ImageComboBoxItem;
			if (found == null) return null;

			return (ModemEquipInfo)found.Value;
		}

		private ModemInfo GetModemType()
		{
			var found = comboModems.SelectedItem as ImageComboBoxItem;
			if (found == null) return null;

			return (ModemInfo)found.Value;
		}

		/// <summary>
		/// Each speed item stores a pair of the baud rate and the ModemSpeedInfo whose AT strings
		/// set that rate. The result is null when nothing is selected.
		/// </summary>
		private KeyValuePair<int, ModemSpeedInfo>? GetSpeedPair()
		{
			var found = comboEquipSpeeds.SelectedItem as ImageComboBoxItem;
			if (found == null) return null;

			return (KeyValuePair<int, ModemSpeedInfo>)found.Value;
		}

		private int? GetSpeed()
		{
			return GetSpeedPair()?.Key;
		}

		private void UpdateMenus()
		{
			// The skin menu is disabled when InitSkinMenu added no entries to it.
			barDesign.Enabled = barDesign.ItemLinks.Count > 0;
		}

		private void barMenuExit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			Close();
		}

		private void barOpenUserPath_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			VspFormCommonHelper.ShowFileExplorer(this, VspPathStoreEnum.User);
		}

		private void barOpenCommonPath_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			VspFormCommonHelper.ShowFileExplorer(this, VspPathStoreEnum.Common);
		}

		private void barHelpSp_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			VspGlobal.ShowWebHelp();
		}

		private void barHelpAsdv_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// Opens the modem help file, built as the normalized program help folder plus the .chm
			// file name.
			VspFormCommonHelper.ShowChmHelp(this, VspUtils.NormalizePath(VspGlobal.GetPath(VspPathEnum.Help, VspPathStoreEnum.Program), true) + "ObvaTo.Adapters.Modem.chm");
		}

		private void barHelpWeb_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			VspGlobal.ShowWebGalleza();
		}

		private void barHelpForum_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			VspGlobal.ShowWebForum();
		}

		private void barHelpInfo_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			VspFormManager.OpenForm<VspFormAbout>(this, VspFormShowTypeEnum.ShowDialog, VspFormReasonTypeEnum.Show, this);
		}

		private void comboEquips_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Remembers the current modem so that it can be reselected if the new instrument still
			// supports it.
			var selectedModem = GetModemType();
			comboModems.Properties.BeginUpdate();
			comboModems.Properties.Items.Clear();

			// This is the default number of rings before auto-answer (ATS0). Driver types 24, 14
			// and 19 force it to 0 and lock the spinner.
			int timeout = 2;
			var equipInfo = GetEquipType();
			if (equipInfo != null)
			{
				if (equipInfo.DriverTypeId == 24 || equipInfo.DriverTypeId == 14 || equipInfo.DriverTypeId == 19)
				{
					timeout = 0;
				}

				// Instruments with interface type Null get an empty modem list. The other
				// instruments get every modem that has an interface record with the same interface
				// type, sorted by name.
				if (equipInfo.InterfaceType != ModemInterface.Null)
				{
					var interfaces = ModemHelper.Interfaces.Where(c => c.InterfaceType == equipInfo.InterfaceType).ToArray();
					var modems = ModemHelper.Modems.Where(c => interfaces.Any(intf => intf.ModemType == c.ModemType)).OrderBy(c => c.Name).ToArray();
					foreach (var c in modems)
					{
						comboModems.Properties.Items.Add(c.Name, c, -1);
					}
					// Keeps the earlier modem if it is still in the filtered list; otherwise the
					// first modem is taken.
					if (selectedModem != null && modems.Contains(selectedModem))
					{
						comboModems.SelectedItem = comboModems.Properties.Items.FirstOrDefault(c => (ModemInfo)c.Value == selectedModem);
					}
					else if (comboModems.Properties.Items.Count > 0)
					{
						comboModems.SelectedIndex = 0;
					}
				}
			}
			comboModems.Properties.EndUpdate();

			spinEdit1.Value = timeout;
			spinEdit1.Enabled = timeout != 0;

			// Also called here because, when the modem list ends up empty, no modem selection
			// change occurs, and the speeds and warning would otherwise stay stale.
			UpdateSpeeds(true);
		}

		private void comboModems_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateSpeeds(true);
		}

		/// <summary>
		/// Rebuilds the speed list for the current instrument and modem pair. It also sets the PIN
		/// editor's state and the warning label. With makeMaxSpeed true, the previous speed is
		/// ignored and the highest speed is selected; otherwise the previous speed is kept if it is
		/// still offered.
		/// </summary>
		private void UpdateSpeeds(bool makeMaxSpeed)
		{
			// Read before Clear() below, because clearing the items loses the selection.
			int? selectedSpeed = makeMaxSpeed ? (int?)null : GetSpeed();

			comboEquipSpeeds.Properties.BeginUpdate();
			comboEquipSpeeds.Properties.Items.Clear();

			bool isGsm = false;
			string warning = null;
			var modemInfo = GetModemType();
			if (modemInfo != null)
			{
				isGsm = modemInfo.ModemType == ModemTypeEnum.Gsm;
				var equipInfo = GetEquipType();
				if (equipInfo != null)
				{
					// An instrument and modem are paired through the interface record that matches
					// both the instrument's interface type and the modem type. With no such
					// record, the speed list stays empty and the label shows the default text.
					var modemInterface = ModemHelper.Interfaces.FirstOrDefault(c => c.InterfaceType == equipInfo.InterfaceType && c.ModemType == modemInfo.ModemType);
					if (modemInterface != null)
					{
						warning = modemInterface.Warning;

						// Создадим список
						var dict = new Dictionary<int, ModemSpeedInfo>();
						// Every speed record of this interface contributes one entry per set mask
						// bit. For example, SpeedMask 0x60 sets bits 5 and 6, giving 9600 and
						// 19200. When two records cover the same rate, the later one overwrites
						// the earlier one in dict.
						foreach (var c in ModemHelper.Speeds)
						{
							if (c.InterfaceId == modemInterface.Id)
							{
								for (int i = 0; i < 32; i++)
								{
									var mask = 1 << i;
									if ((c.SpeedMask & mask) > 0)
									{
										// For driver type 15, only the bit that maps to 19200 is
										// kept, so at most one speed is offered.
										if (equipInfo.DriverTypeId != 15 || (i < tabSpeed.Length && tabSpeed[i] == 19200))
										{
											if (i < tabSpeed.Length)
											{
												dict[tabSpeed[i]] = c;
											}
										}
									}
								}
							}
						}

						// Добавляем в комбо
						foreach (var c in dict.OrderBy(c => c.Key))
						{
							// The item value is the whole KeyValuePair, which is what GetSpeedPair
							// and SearchAndSetSpeed cast back.
							comboEquipSpeeds.Properties.Items.Add(new ImageComboBoxItem(c.Key.ToString(), c));
						}

						if (selectedSpeed != null && dict.ContainsKey(selectedSpeed.Value))
						{
							comboEquipSpeeds.SelectedItem = comboEquipSpeeds.Properties.Items.FirstOrDefault(c => ((KeyValuePair<int, ModemSpeedInfo>)c.Value).Key == selectedSpeed.Value);
						}
						else if (comboEquipSpeeds.Properties.Items.Count > 0)
						{
							// Falls back to the last item, which is the highest rate, since items
							// were added in ascending order.
							comboEquipSpeeds.SelectedIndex = comboEquipSpeeds.Properties.Items.Count - 1;
						}
					}
				}
			}

			comboEquipSpeeds.Properties.EndUpdate();

			// The PIN is only used for GSM modems, so the PIN box is editable only for them.
			textPin.Enabled = isGsm;

			// Shows the interface's warning, or the default no-restrictions text when there is no
			// interface or its warning is blank.
			labelWarning.Text = !warning.IsNullOrWhiteSpace() ? warning : "Без ограничений";
		}

		/// <summary>
		/// Checks the choices in the order port, speed, instrument, modem. At the first missing
		/// choice it shows a message and returns false. Every out value is assigned up front, so
		/// callers can rely only on values that precede the failing check.
		/// </summary>
		private bool ValidateCommonData(out string portName, out KeyValuePair<int, ModemSpeedInfo>? portSpeed, out ModemEquipInfo modemEquipInfo, out ModemInfo modemInfo)
		{
			portName = "";
			portSpeed = null;
			modemEquipInfo = null;
			modemInfo = null;

			// Проверим выбор COM-порта
			var p = GetSerialPortName();
			if (p == null)
			{
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Необходимо выбрать порт.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}
			portName = p;

			// Проверим выбор скорости интерфейса
			var speedPair = portSpeed = GetSpeedPair();
			if (speedPair == null)
			{
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Необходимо выбрать скорость.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			// Проверим выбор типа прибора
			if ((modemEquipInfo = GetEquipType()) == null)
			{
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Необходимо выбрать тип прибора.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			// Проверим выбор типа модема
			if ((modemInfo = GetModemType()) == null)
			{
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Необходимо выбрать тип модема.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Restores factory settings. For a GSM modem, it first finds a rate the modem answers on
		/// and sends AT+IPR=0 (the standard automatic rate setting). It then sends AT&amp;F&amp;W0,
		/// which loads factory defaults and stores them in profile 0.
		/// </summary>
		private void barMenuClear_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if (!ValidateCommonData(out var portName, out var portSpeed, out var modemEquipInfo, out var modemInfo))
			{
				return;
			}

			int retCode;

			if (modemInfo.ModemType == ModemTypeEnum.Gsm)
			{
				if ((retCode = SearchAndSetSpeed(portName, portSpeed.Value.Key)) != 0)
				{
					if (retCode < 0)
					{
						DevExpress.XtraEditors.XtraMessageBox.Show(this, "Не удалось открыть COM-порт.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					else
					{
						DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем не отвечает.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					return;
				}
			}

			// The port is closed whatever the result. A failure here is reported as a single "not
			// done" message, without telling an open failure from a missing reply.
			retCode = ChangeOK(portName, portSpeed.Value.Key, "AT&F&w0\r", 1000);
			BreakConnection();
			if (retCode == 0)
			{
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Выполнен возврат заводских настроек.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Возврат не выполнен.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Runs the full write sequence. It sends a factory reset, an optional identity check and,
		/// for GSM, PIN entry and PIN-lock removal. Then come the modem strings 1 and 2, interface
		/// strings 1 to 3, speed strings 1 and 2 and ATS0, and finally modem String3 to store the
		/// settings. Each stored string is prefixed with "AT" and ended with a carriage return. Any
		/// failure closes the port and stops.
		/// </summary>
		private void barMenuWrite_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if (!ValidateCommonData(out var portName, out var portSpeed, out var modemEquipInfo, out var modemInfo))
			{
				return;
			}

			// The same lookup as in UpdateSpeeds. A null result means the loaded interface
			// descriptions do not pair this instrument and modem.
			var modemInterface = ModemHelper.Interfaces.FirstOrDefault(c => c.InterfaceType == modemEquipInfo.InterfaceType && c.ModemType == modemInfo.ModemType);
			if (modemInterface == null)
			{
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Нарушена структура файла описания интерфейсов.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			if (DevExpress.XtraEditors.XtraMessageBox.Show(this, string.Format("Прибор: {0}\nМодем: {1}\nСкорость: {2}.", modemEquipInfo.Name, modemInfo.Name, portSpeed.Value.Key), VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.OK)
			{
				return;
			}

			// This is the same pair as portSpeed; its ModemSpeedInfo supplies the speed strings
			// used below.
			var speedInfo = GetSpeedPair().Value.Value;

			int retCode;

			if (modemInfo.ModemType == ModemTypeEnum.Gsm)
			{
				// The PIN is checked before the port is touched. It must be non-blank and made of
				// digits only; the editor caps it at 8 characters.
				if (textPin.Text.IsNullOrWhiteSpace())
				{
					DevExpress.XtraEditors.XtraMessageBox.Show(this, "PIN-код не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				if (!textPin.Text.All(char.IsDigit))
				{
					DevExpress.XtraEditors.XtraMessageBox.Show(this, "Не указан или неверно указан PIN-код для SIM-карты.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				// The GSM modem is first set to automatic rate detection at whatever rate it
				// answers on (see SearchAndSetSpeed). Only after that are the following commands
				// sent at the chosen rate.
				if ((retCode = SearchAndSetSpeed(portName, portSpeed.Value.Key)) != 0)
				{
					if (retCode < 0)
					{
						DevExpress.XtraEditors.XtraMessageBox.Show(this, "Не удалось открыть COM-порт.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					else
					{
						DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем не отвечает.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					return;
				}
			}

			// The ModemYU3320Fr type gets its own factory-reset variant; every other modem gets
			// AT&F.
			retCode = ChangeOK(portName, portSpeed.Value.Key, modemInfo.ModemType == ModemTypeEnum.ModemYU3320Fr ? "AT&f1\r" : "AT&f\r", 1000);
			if (retCode != 0)
			{
				BreakConnection();
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем не выполняет возврат заводских настроек.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// The identity check runs only when both the request and the expected reply are
			// configured. It uses Change instead of ChangeOK, because the reply text matters, not
			// just OK.
			if (!modemInfo.IdentRequest.IsNullOrEmpty() && !modemInfo.IdentResponse.IsNullOrEmpty())
			{
				retCode = Change(portName, portSpeed.Value.Key, "AT" + modemInfo.IdentRequest + "\r", 1000, out var responses);
				if (retCode != 0)
				{
					BreakConnection();
					DevExpress.XtraEditors.XtraMessageBox.Show(this, "Ошибки при обмене с модемом.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				if (responses[0].IsNullOrEmpty())
				{
					BreakConnection();
					DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем не отвечает на запрос идентификации.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				// A mismatch is not fatal: the user sees the first reply line and the expected
				// text and may go on writing. Cancelling closes the port.
				if (!responses.Any(c => c.IndexOf(modemInfo.IdentResponse) >= 0))
				{
					var content = "Неверный тип модема.\r\n\r\n";
					content += "Получено: " + responses[0] + "\n";
					content += "Ожидается: " + modemInfo.IdentResponse + "\n\n";
					content += "Продолжить запись установок?";
					if (DevExpress.XtraEditors.XtraMessageBox.Show(this, content, VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
					{
						BreakConnection();
						return;
					}
				}
			}

			if (modemInfo.ModemType == ModemTypeEnum.Gsm)
			{
				// A CPIN reply of either OK (0) or ERROR (2) leads on to AT+CLCK="SC",0,<pin>,
				// which turns off the SIM PIN request. A CPIN reply with neither OK nor ERROR (3),
				// an exchange error (1) or a port failure (-1) aborts the write.
				switch (retCode = ChangeOK(portName, portSpeed.Value.Key, "AT+CPIN=" + textPin.Text + "\r", 20000))
				{
					case 0:
					case 2:
						retCode = ChangeOK(portName, portSpeed.Value.Key, "AT+CLCK=\"SC\",0," + textPin.Text + "\r", 5000);
						if (retCode != 0)
						{
							BreakConnection();
							DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем не подтверждает PIN-код.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
							return;
						}
						break;
					default:
						BreakConnection();
						if (retCode < 0)
						{
							DevExpress.XtraEditors.XtraMessageBox.Show(this, "Не удалось открыть COM-порт.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
						else
						{
							DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем не отвечает.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}
						return;
				}
			}

			if (!modemInfo.String1.IsNullOrEmpty())
			{
				retCode = ChangeOK(portName, portSpeed.Value.Key, "AT" + modemInfo.String1 + "\r", 2000);
				if (retCode != 0)
				{
					BreakConnection();
					DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем не выполняет запись общих настроек.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			if (!modemInfo.String2.IsNullOrEmpty())
			{
				retCode = ChangeOK(portName, portSpeed.Value.Key, "AT" + modemInfo.String2 + "\r", 2000);
				if (retCode != 0)
				{
					BreakConnection();
					DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем не выполняет запись общих настроек.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			if (!modemInterface.String1.IsNullOrEmpty())
			{
				retCode = ChangeOK(portName, portSpeed.Value.Key, "AT" + modemInterface.String1 + "\r", 2000);
				if (retCode != 0)
				{
					BreakConnection();
					DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем не выполняет запись настроек интерфейса.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			if (!modemInterface.String2.IsNullOrEmpty())
			{
				retCode = ChangeOK(portName, portSpeed.Value.Key, "AT" + modemInterface.String2 + "\r", 2000);
				if (retCode != 0)
				{
					BreakConnection();
					DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем не выполняет запись настроек интерфейса.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			if (!modemInterface.String3.IsNullOrEmpty())
			{
				retCode = ChangeOK(portName, portSpeed.Value.Key, "AT" + modemInterface.String3 + "\r", 2000);
				if (retCode != 0)
				{
					BreakConnection();
					DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем не выполняет запись настроек интерфейса.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}

			// Скорость
			if (!speedInfo.String1.IsNullOrEmpty())
			{
				retCode = ChangeOK(portName, portSpeed.Value.Key, "AT" + speedInfo.String1 + "\r", 2000);
				if (retCode != 0)
				{
					BreakConnection();
					DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем не выполняет запись настроек скорости.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			if (!speedInfo.String2.IsNullOrEmpty())
			{
				retCode = ChangeOK(portName, portSpeed.Value.Key, "AT" + speedInfo.String2 + "\r", 2000);
				if (retCode != 0)
				{
					BreakConnection();
					DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем не выполняет запись настроек скорости.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}

			// Количество звонков до автоответа
			retCode = ChangeOK(portName, portSpeed.Value.Key, string.Format("ATS0={0}\r", (int)spinEdit1.Value), 2000);
			if (retCode != 0)
			{
				BreakConnection();
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем не выполняет запись количества звонков.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// Фиксирование установок
			if (!modemInfo.String3.IsNullOrEmpty())
			{
				retCode = ChangeOK(portName, portSpeed.Value.Key, "AT" + modemInfo.String3 + "\r", 2000);
				if (retCode != 0)
				{
					BreakConnection();
					DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем не выполняет фиксацию настроек.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			BreakConnection();
			DevExpress.XtraEditors.XtraMessageBox.Show(this, "Запись настроек завершена.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void BreakConnection()
		{
			// Closes and forgets the shared port under the write lock. Close exceptions are
			// swallowed, so this never throws and can be called when nothing is open.
			using (var lockTicket = serialPortBag.Write())
			{
				if (lockTicket.Object != null)
				{
					try
					{
						lockTicket.Object.Close();
					}
					catch
					{
					}

					lockTicket.Object = null;
				}
			}
		}

		/// <summary>
		/// Returns the shared open port configured for the given name and rate, creating it when
		/// none exists or the name differs. The settings are 8 data bits, no parity, one stop bit,
		/// no handshake, DTR and RTS on, a carriage return as NewLine and 2-second timeouts.
		/// Returns null after reporting any failure.
		/// </summary>
		private System.IO.Ports.SerialPort BumbConnection(string serialPortName, int serialPortSpeed, int isDirka)
		{
			using (var lockTicket = serialPortBag.Write())
			{
				try
				{
					if (lockTicket.Object == null || lockTicket.Object.PortName != SerialPortHelper.GetSerialPortName(serialPortName))
					{
						if (lockTicket.Object != null)
						{
							BreakConnection();
						}

						lockTicket.Object = new System.IO.Ports.SerialPort();
						lockTicket.Object.ReadTimeout = 2000;
						lockTicket.Object.WriteTimeout = 2000;
						lockTicket.Object.PortName = SerialPortHelper.GetSerialPortName(serialPortName);

						lockTicket.Object.Parity = System.IO.Ports.Parity.None;
						lockTicket.Object.StopBits = System.IO.Ports.StopBits.One;
						lockTicket.Object.DataBits = 8;
						lockTicket.Object.Handshake = System.IO.Ports.Handshake.None;
						lockTicket.Object.NewLine = "\r";
						lockTicket.Object.DtrEnable = true;
						lockTicket.Object.RtsEnable = true;
					}
					// The baud rate is applied on every call, so one reused port can be switched
					// between rates, as SearchAndSetSpeed does.
					lockTicket.Object.BaudRate = serialPortSpeed;

					if (!lockTicket.Object.IsOpen) lockTicket.Object.Open();
					// A zero isDirka adds a 500 ms pause after opening; ChangeInternal passes 1,
					// so its calls get no pause.
					if (isDirka == 0) VspThread.Sleep(500);

					return lockTicket.Object;
				}
				catch
				{
					// Any failure while creating, configuring or opening the port drops it, so the
					// next call starts fresh.
					BreakConnection();
					DevExpress.XtraEditors.XtraMessageBox.Show(this, "Невозможно использовать COM-порт.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return null;
				}
			}
		}

		/// <summary>
		/// Tries each offered speed in ascending order, sending AT+IPR=0 and closing the port after
		/// each attempt. Returns at the first OK (0) or port failure (-1); replies of ERROR, no OK
		/// or an exchange error move on to the next speed. Returns 1 if no speed got OK. Each
		/// exchange error also shows its own message box.
		/// </summary>
		private int SearchAndSetSpeed(string serialPortName, int serialPortSpeed)
		{
			int retCode;
			var command = "AT+ipr=0\r";

			foreach (var c in comboEquipSpeeds.Properties.Items.Select(c => (KeyValuePair<int, ModemSpeedInfo>)c.Value).OrderBy(c => c.Key).ToArray())
			{
				retCode = ChangeOK(serialPortName, c.Key, command, 1000);
				BreakConnection();
				if (retCode < 0)
				{
					return retCode;
				}
				else if (retCode == 0)
				{
					return 0;
				}
			}

			return 1;
		}

		/// <summary>
		/// Return codes are -1 when the port could not be used, 1 when the exchange failed or gave
		/// no lines, 0 when a reply line contains "ok", 2 when a line contains "error" and 3
		/// otherwise. Both checks ignore case and match substrings.
		/// </summary>
		private int ChangeOK(string serialPortName, int serialPortSpeed, string retLine, uint timeout)
		{
			int retCode;
			if ((retCode = ChangeInternal(serialPortName, serialPortSpeed, retLine, timeout, out var responses)) != 0)
			{
				return retCode;
			}

			//                2 - ошибка (ERROR)
			//                3 - "OK" не найден в ответе
			if (responses.Any(c => c.IndexOf("ok", StringComparison.InvariantCultureIgnoreCase) >= 0))
			{
				return 0;
			}
			if (responses.Any(c => c.IndexOf("error", StringComparison.InvariantCultureIgnoreCase) >= 0))
			{
				return 2;
			}
			return 3;
		}

		/// <summary>
		/// Returns the raw response lines for callers that inspect the reply text. On success the
		/// list holds at least one line.
		/// </summary>
		private int Change(string serialPortName, int serialPortSpeed, string retLine, uint timeout, out List<string> responses)
		{
			return ChangeInternal(serialPortName, serialPortSpeed, retLine, timeout, out responses);
		}

		/// <summary>
		/// Sends the command as ASCII and splits the reply into lines. Returns 1 on an exchange
		/// error or when no lines are left once the echo is removed.
		/// </summary>
		private int ChangeInternal(string serialPortName, int serialPortSpeed, string retLine, uint timeout, out List<string> responses)
		{
			System.IO.Ports.SerialPort serialPort;
			if ((serialPort = BumbConnection(serialPortName, serialPortSpeed, 1)) == null)
			{
				responses = null;
				return -1;
			}

			var result = this.asReader.ProcessRequestAck(serialPort, System.Text.Encoding.ASCII.GetBytes(retLine), timeout, null, AsReaderWaitAckEnum.ModemResponse, true);
			if (result.Error != ErrorEnum.Ok)
			{
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Ошибка обмена. Проверьте подключение модема.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				responses = null;
				return 1;
			}

			responses = new List<string>();
			var buffer = System.Text.Encoding.ASCII.GetString(result.Buffer);
			int index;
			// Each carriage return ends a line, and the run of \r and \n after it is consumed with
			// it. For example, "AT&f\r\r\nOK\r\n" yields "AT&f" and "OK". Blank lines are dropped,
			// and text after the last carriage return is not kept.
			while ((index = buffer.IndexOf("\r")) >= 0)
			{
				// Скушаем все r\n
				var line = buffer.Substring(0, index);
				var cnt = 1;
				for (int i = index + 1; i < buffer.Length; i++)
				{
					if (buffer[i] != '\r' && buffer[i] != '\n') break;
					cnt++;
				}
				buffer = buffer.Remove(0, index + cnt);
				if (!line.IsNullOrWhiteSpace()) responses.Add(line);
			}

			// Удалим строку самого запроса, если она находиту в ответе
			if (responses.Count > 0 && !retLine.IsNullOrEmpty())
			{
				// Drops the modem's echo of the command. Continuing the example above, "AT&f"
				// matches the sent command without its carriage return, so only "OK" remains.
				if (responses[0] == retLine.Replace("\r", "").Replace("\n", ""))
				{
					responses.RemoveAt(0);
				}
			}

			return responses.Count < 1 ? 1 : 0;
		}
	}
}
