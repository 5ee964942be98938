using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ObvaTo.Adapters.Setup.Properties;
using ObvaTo.Data;
using ObvaTo.Drivers;
using static ObvaTo.Drivers.Protocols;
using ObvaTo.Forms;
using ObvaTo.Services;

namespace ObvaTo.Adapters.Setup
{
	public partial class FormMain : VspForm
	{
		private void barMenuWrite_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if (!CheckCurrentEditorValue(true)) return;
			string portName;
			if (Program.StartData == null)
			{
				portName = GetSerialPortName();
				if (portName == null)
				{
					XtraMessageBox.Show(this, "Необходимо выбрать порт.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
			}
			else
			{
				// With StartData set, the port name is never used; remote work relies on
				// workInfo.StartData instead.
				portName = "";
			}
			ValidateDataResult validateDataResult = SaveAdapterSettings(true, out AsSettings asSettings);
			if (!validateDataResult.IsValid)
			{
				ShowMessages(validateDataResult);
				if (validateDataResult.Control != null) ShowControl(validateDataResult.Control);
				return;
			}
			if (!IsAllowEquipType(asSettings))
			{
				XtraMessageBox.Show(this, VspCommonHelper.GetDescriptionWithDot(ErrorEnum.DeviceNotSupportedForAdapter), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			DialCom dc;
			if ((dc = ReadAllParams()) == null) return;

			bool needWriteKernel = false;
			// A zero start code byte or an unknown model means the kernel image on the device
			// cannot be relied on. The checksum tests below lead to the same result.
			if (dc.pStartCodeArea[0] == 0 || dc.pStartCodeArea[1] == 0 || dc.model == null)
			{
				needWriteKernel = true;
			}
			else if (dc.model.AdapterType.HasAnyAssv())
			{
				//Проверка контрольной суммы.
				if (!SpData.CheckSum(dc.pEepromKernArea,
					Marshal.SizeOf<ASSV_SYSSTS>(),
					Marshal.OffsetOf<ASSV_SYSPAR>("cs").ToInt32() + 2))
				{
					needWriteKernel = true;
				}
			}
			else if (dc.model.AdapterType.HasAnyAsev())
			{
				//Проверка контрольной суммы.
				if (!SpData.CheckSum(dc.pEepromKernArea,
					Marshal.SizeOf<ASEV_SYSSTS>(),
					Marshal.OffsetOf<ASEV_SYSPAR>("cs").ToInt32() + 2))
				{
					needWriteKernel = true;
				}
			}

			AdapterModel adapterModel;
			//Имя файла прошивки.
			string kernelFileName;
			// Even when a kernel rewrite is needed, writing stops here unless four version parts,
			// a non-zero major part and a known type were read. The kernel file name is built from
			// those same values.
			if (dc.model?.VersionParts != null && dc.model.VersionParts.Count >= 4
				&& dc.model.VersionParts[0] > 0
				&& dc.model.AdapterType != AssvDeviceTypeEnum.Unknown)
			{
				adapterModel = dc.model;
#if ASSV_KERNEL_FILE_NAMES
				kernelFileName = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Firmware, VspPathStoreEnum.AppData), AssvHelper.GetCoreFileName(dc.model.AdapterType, dc.model.VersionParts));
#else
				// No rule in the code names the kernel file of an adapter's type and version (the kernel
				// open dialog names only the families vzljotgp*.hex and vzljotet*.hex), so the write
				// stops here as it does for an adapter version that cannot be set up.
				XtraMessageBox.Show(this, $"Невозможно выполнить настройку адаптера данной версии ({adapterModel}).", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
#endif
			}
			else
			{
				XtraMessageBox.Show(this, "Внимание! Не удалось определить тип и версию адаптера.\r\nПеред изменением конфигурации требуется выполнить запись ядра.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			if (adapterModel.IsNotSupportedAdapter())
			{
				XtraMessageBox.Show(this, $"Невозможно выполнить настройку адаптера данной версии ({adapterModel}).", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			if (Program.StartData != null)
			{
				//Запрещаем запись в удаленном режиме при не определенной версии.
				if (adapterModel == null || adapterModel.IsNoVersion())
				{
					XtraMessageBox.Show(this, "Не удалось определить тип и версию адаптера.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
				else if (adapterModel.IsNotSupportedRemoteUpdate())
				{
					XtraMessageBox.Show(this, $"Невозможно выполнить удаленную настройку адаптера данного исполнения ({adapterModel}).", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
				else if (adapterModel.IsBadRemoteKernel())
				{
					XtraMessageBox.Show(this, $"Невозможно выполнить удаленную настройку адаптера данной версии ({adapterModel}).", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
			}
			//Проверяем имеется ли файл прошивки.
			DialCom dialCom = new DialCom();
			// The kernel file must parse even when no kernel write follows, because its model is
			// needed for the comparisons below.
			ValidateDataResult kernelFileResult = dialCom.TranslateFileIntoLines(kernelFileName, out WorkInfoPart kernelFilePart);
			if (!kernelFileResult.IsValid)
			{
				ShowMessages(kernelFileResult);
				return;
			}
			AdapterModel kernelFileModel = null;
			// The adapter model is looked for at two offsets in the kernel file, and the first one
			// that gives a known type wins. The file is rejected only when both fail.
			if ((kernelFileModel = AdapterModel.FromCodeArea(kernelFilePart.Data, 140, AssvDeviceTypeEnum.Unknown)).AdapterType == AssvDeviceTypeEnum.Unknown
				&& (kernelFileModel = AdapterModel.FromCodeArea(kernelFilePart.Data, 392, AssvDeviceTypeEnum.Unknown)).AdapterType == AssvDeviceTypeEnum.Unknown)
			{
				XtraMessageBox.Show(this, "Ошибка формата файла.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			// Only the high byte of the type has to match. For example, 0x1234 in the file and
			// 0x12AB in the settings pass, but 0x1334 does not.
			if (((int)kernelFileModel.AdapterType & 0xFF00) != ((int)asSettings.AdapterType & 0xFF00))
			{
				XtraMessageBox.Show(this, $"Несоответствующий тип адаптера - 0x{(int)kernelFileModel.AdapterType:X4}/0x{(int)asSettings.AdapterType:X4}.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			if (asSettings is AssvSettings assv)
			{
				// The extra abonents are cleared and the write goes on, rather than stopping.
				if (kernelFileModel.AdapterType.HasFlag(AssvDeviceTypeEnum.GsmModemSim300) && kernelFileModel.KernelRelease < 3
					&& assv.CommunicationType == AssvCommunicationTypeEnum.GPRS)
				{
					if (assv.Abonents.Any(c => c.IPAddress != null || !StringHelper.IsNullOrWhiteSpace(c.PhoneNumber)))
					{
						XtraMessageBox.Show(this, "Внимание! Дополнительные абоненты не поддерживаются данной версией адаптера.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
						assv.Abonents.ForEach(c => { c.IPAddress = null; c.PhoneNumber = ""; });
					}
				}
				// This check uses the model read from the device, not the one read from the kernel
				// file.
				if (adapterModel.AdapterType == AssvDeviceTypeEnum.IN16VFactoryFlag_IP && assv.CommunicationType == AssvCommunicationTypeEnum.CSD)
				{
					XtraMessageBox.Show(this, "Услуга передачи данных CSD не доступна для адаптера с модулем SIM800F.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}
			}



			if (!AssvHelper.Drivers.TryGetValue(asSettings.iEquip, out AssvDriverInfo driverInfo))
			{
				XtraMessageBox.Show(this, "Неподдерживаемый тип прибора.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			string driverFileName = driverInfo.GetFileName(asSettings.AdapterType);
			if (StringHelper.IsNullOrWhiteSpace(driverFileName))
			{
				XtraMessageBox.Show(this, "В выбранном типе адаптера отсутствует поддержка указанного типа прибора.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			driverFileName = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Firmware, VspPathStoreEnum.AppData), driverFileName);

			if (!needWriteKernel)
			{
				bool needUpdate = false;
				if (adapterModel != null && adapterModel.KernelRelease < kernelFileModel.KernelRelease)
				{
					needUpdate = true;
				}
				else
				{
					// A device kernel newer than the bundled file stops the write. Only equal
					// releases go on to the driver comparison.
					if (adapterModel == null || kernelFileModel.KernelRelease < adapterModel.KernelRelease)
					{
						XtraMessageBox.Show(this, "Внимание! Изменение конфигурации невозможно. Обновите программу настройки с нашего сайта (www.galleza.example).", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
						return;
					}
					ValidateDataResult driverFileResult = dialCom.TranslateFileIntoLines(driverFileName, out WorkInfoPart driverWorkInfoPart);
					if (!driverFileResult.IsValid)
					{
						ShowMessages(driverFileResult);
						return;
					}
					if (adapterModel != null)
					{
						int[] driverTypeAndVersion = dc.model.GetDriverTypeAndVersionFromCodeArea(in dc.pCodeArea);
						int currentDriverType = driverTypeAndVersion[0];
						int currentDriverVersion = driverTypeAndVersion[1];
						int fileDriverType, fileDriverVersion;
						if (kernelFileModel.AdapterType.HasAssv2())
						{
							// The driver type and version sit at fixed byte positions. In ASSV2
							// files they are bytes 4 and 5; otherwise they are counted from the
							// end of the image.
							fileDriverType = driverWorkInfoPart.Data[4];
							fileDriverVersion = driverWorkInfoPart.Data[5];
						}
						else
						{
							fileDriverType = driverWorkInfoPart.Data[driverWorkInfoPart.Length - 6];
							fileDriverVersion = driverWorkInfoPart.Data[driverWorkInfoPart.Length - 5];
							// A type byte of 250 switches to 16-bit little-endian fields. For
							// example, bytes 0x34, 0x12 give 0x1234.
							if (fileDriverType == 250)
							{
								fileDriverType = driverWorkInfoPart.Data[driverWorkInfoPart.Length - 10] + (driverWorkInfoPart.Data[driverWorkInfoPart.Length - 9] << 8);
								fileDriverVersion = driverWorkInfoPart.Data[driverWorkInfoPart.Length - 8] + (driverWorkInfoPart.Data[driverWorkInfoPart.Length - 7] << 8);
							}
						}
						// A different driver type on the device forces a full kernel and driver
						// write. A lower version only marks an update.
						if (fileDriverType != currentDriverType)
						{
							needWriteKernel = true;
						}
						else if (currentDriverVersion < fileDriverVersion)
						{
							needUpdate = true;
						}
					}
				}
				if (!needWriteKernel && needUpdate)
				{
					// Over the serial port the update is applied without asking. With StartData
					// set, the user chooses: No writes the settings only, and Cancel aborts before
					// anything is sent.
					if (Program.StartData == null)
					{
						needWriteKernel = true;
					}
					else
					{
						DialogResult dialogResult = XtraMessageBox.Show(this, "Доступна новая версия ПО для адаптера. Выполнить обновление сейчас?\r\nДа - будет произведено обновление ПО и запись настроек;\r\nНет - будет произведена только запись настроек;\r\nОтмена - будет выполнена отмена операции записи.", VspFormManager.AppCaptionName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
						if (dialogResult == DialogResult.Cancel) return;
						needWriteKernel = dialogResult == DialogResult.Yes;
					}
				}
			}

			//Дополнительные запросы обновления, для корректного формирования агрегированного запроса.
			List<WorkInfoPart> workInfoParts = new List<WorkInfoPart>();
			WorkInfoPart zeroedStartCodePart = null;
			//Восстановленные данные на случай обрыва записи.
			byte[] originalData = new byte[2];

			//Обработка прошивки.
			if (needWriteKernel)
			{
				//Файл прошивки ядра.
				DialCom kernelDialCom = new DialCom();
				{
					ValidateDataResult kernelPartResult = kernelDialCom.TranslateFileIntoLines(kernelFileName, out WorkInfoPart kernelPart);
					if (!kernelPartResult.IsValid)
					{
						ShowMessages(kernelPartResult);
						return;
					}
					if (Program.StartData == null && !kernelFileModel.AdapterType.HasAnyNewAdapter())
					{
						// On a serial link with an older adapter, the first two bytes of the
						// kernel image are written as zero and restored only in a final step after
						// the driver. If the write breaks off, the next read sees a zero start
						// code, and the start code check above forces a kernel rewrite.
						zeroedStartCodePart = kernelPart;
						originalData[0] = zeroedStartCodePart.Data[0];
						originalData[1] = zeroedStartCodePart.Data[1];
						zeroedStartCodePart.Data[0] = 0;
						zeroedStartCodePart.Data[1] = 0;
					}
					kernelPart.Message = "Выполняется запись ядра...";
					workInfoParts.Add(kernelPart);
				}
				//Файл прошивки драйвера.
				DialCom driverDialCom = new DialCom();
				{
					ValidateDataResult driverPartResult = driverDialCom.TranslateFileIntoLines(driverFileName, out WorkInfoPart driverPart);
					if (!driverPartResult.IsValid)
					{
						ShowMessages(driverPartResult);
						return;
					}
					driverPart.Message = "Выполняется запись драйвера...";
					workInfoParts.Add(driverPart);
				}
				//Фиксация прошивки.
				if (zeroedStartCodePart != null)
				{
					// ToArray copies the image, so restoring the two bytes here leaves the zeroed
					// copy queued above unchanged. This part rewrites only the first 256 bytes,
					// and it is queued after the driver.
					WorkInfoPart startCodeRestorePart = new WorkInfoPart(zeroedStartCodePart.Store, zeroedStartCodePart.Data.ToArray(), 0, 256);
					startCodeRestorePart.Data[0] = originalData[0];
					startCodeRestorePart.Data[1] = originalData[1];
					startCodeRestorePart.Message = "Выполняется фиксация кода ядра...";
					workInfoParts.Add(startCodeRestorePart);
				}
			}

			// Failure counters are written as zero, so every settings write also clears the stored
			// errors.
			asSettings.iSysFail = 0;
			asSettings.iSysFailExt = 0;

			// The flag is true only when StartData is set and firmware is part of this write.
			ErrorEnum setAdapterSettingsResult = SetAdapterSettings(dc, asSettings, Program.StartData != null && needWriteKernel, workInfoParts);
			if (setAdapterSettingsResult != ErrorEnum.Ok)
			{
				XtraMessageBox.Show(this, VspCommonHelper.GetDescriptionWithDot(setAdapterSettingsResult), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// Settings parts go after the firmware parts, so the order sent is kernel, driver,
			// start code restore, then EEPROM settings.
			workInfoParts.AddRange(WriteEepromGetParts(dc, asSettings));

			WorkInfo workInfo = new WorkInfo(dc, GetSelectedAdapterType(), WorkTypeEnum.Write);
			workInfo.Parts.AddRange(workInfoParts);

			if (Program.StartData != null)
			{
				workInfo.StartData = Program.StartData;
				//Время должно быть больше, т.к. может быть конфигурация + прошивка.
				workInfo.TimeOut = 3000;
				object resultDoWorker = DoWorker("Запись конфигурации...", workInfo);
				if (ProcessResult(resultDoWorker)) return;
			}
			else
			{
				CancellationToken cancellationToken = CancellationToken.None;
				using var driverTicket = assvReaderBag.Write(ref cancellationToken);
				workInfo.PortName = portName;
				workInfo.AssvReader = driverTicket.Object;
				workInfo.TimeOut = 1500;
				object resultDoWorker = DoWorker("Запись конфигурации...", workInfo);
				if (ProcessResult(resultDoWorker)) return;
			}

			// The readback happens only over the serial port; after a write with StartData set,
			// the form keeps the settings it had.
			if (Program.StartData == null)
			{
				dc = ReadAllParams();
				if (dc == null) return;
				LoadFromDialCom(dc);
			}

			XtraMessageBox.Show(this, "Настройка устройства успешно завершена.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void barMenuWriteKernel_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			string portName = GetSerialPortName();
			if (portName == null)
			{
				XtraMessageBox.Show(this, "Необходимо выбрать порт.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			string fileName;
			if (StringHelper.IsNullOrEmpty(fileName = GetFileNameFromDialog(InitPathOfDrivers, false))) return;
			if (!File.Exists(fileName))
			{
				XtraMessageBox.Show(this, $"Не удалось найти файл - \"{fileName}\".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			DialCom dialCom = new DialCom();
			{
				ValidateDataResult validateDataResult = dialCom.TranslateFileIntoLines(fileName, out WorkInfoPart workInfoPart);
				if (!validateDataResult.IsValid)
				{
					ShowMessages(validateDataResult);
					return;
				}
				CancellationToken cancellationToken = CancellationToken.None;
				using var driverTicket = assvReaderBag.Write(ref cancellationToken);
				workInfoPart.Message = "Выполняется запись ядра...";
				WorkInfo workInfo = new WorkInfo(dialCom, GetSelectedAdapterType(), WorkTypeEnum.Write);
				workInfo.Parts.Add(workInfoPart);
				workInfo.PortName = portName;
				workInfo.AssvReader = driverTicket.Object;
				workInfo.TimeOut = 1500;
				object resultDoWorker = DoWorker("Запись конфигурации...", workInfo);
				if (ProcessResult(resultDoWorker)) return;
			}

			DialCom dc;
			if ((dc = ReadAllParams()) == null) return;
			LoadFromDialCom(dc);

			XtraMessageBox.Show(this, "Запись ядра выполнена успешно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void barMenuWriteDriver_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			string portName = GetSerialPortName();
			if (portName == null)
			{
				XtraMessageBox.Show(this, "Необходимо выбрать порт.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			// A four-part kernel version in the label means a kernel has been written and read
			// back. A driver write without it is refused.
			List<int> versions = EquipTypeInfo.GetVersionParts(labelKernelVersion.Text, 4, 4);
			if (versions == null || versions.Count < 4)
			{
				XtraMessageBox.Show(this, "Необходимо предварительно выполнить запись ядра и выполнить чтение настроек.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			AssvDeviceTypeEnum adapterType = GetSelectedAdapterType();
			if (adapterType == AssvDeviceTypeEnum.Unknown)
			{
				XtraMessageBox.Show(this, "Необходимо выбрать тип адаптера.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			AssvDriverInfo assvDriverInfo = comboEquips.EditValue as AssvDriverInfo;
			if (assvDriverInfo == null)
			{
				XtraMessageBox.Show(this, "Необходимо выбрать тип прибора.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			string fileName = assvDriverInfo.GetFileName(adapterType);
			if (StringHelper.IsNullOrWhiteSpace(fileName))
			{
				XtraMessageBox.Show(this, "В выбранном типе адаптера отсутствует поддержка указанного типа прибора.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			fileName = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Firmware, VspPathStoreEnum.AppData), fileName);
			if (!File.Exists(fileName))
			{
				XtraMessageBox.Show(this, $"Не удалось найти файл драйвера - \"{fileName}\".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			DialCom dialCom = new DialCom();
			{
				ValidateDataResult validateDataResult = dialCom.TranslateFileIntoLines(fileName, out WorkInfoPart workInfoPart);
				if (!validateDataResult.IsValid)
				{
					ShowMessages(validateDataResult);
					return;
				}
				CancellationToken cancellationToken = CancellationToken.None;
				using var driverTicket = assvReaderBag.Write(ref cancellationToken);
				workInfoPart.Message = "Выполняется запись драйвера...";
				WorkInfo workInfo = new WorkInfo(dialCom, GetSelectedAdapterType(), WorkTypeEnum.Write);
				workInfo.Parts.Add(workInfoPart);
				workInfo.PortName = portName;
				workInfo.AssvReader = driverTicket.Object;
				workInfo.TimeOut = 1500;
				object resultDoWorker = DoWorker("Запись конфигурации...", workInfo);
				if (ProcessResult(resultDoWorker)) return;
			}
			DialCom dc;
			if ((dc = ReadAllParams()) == null) return;
			LoadFromDialCom(dc);

			XtraMessageBox.Show(this, "Запись драйвера выполнена успешно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void butErrorReset_Click(object sender, EventArgs e)
		{
			// Error reset works only over the serial port; with StartData set, the button does
			// nothing.
			if (Program.StartData != null) return;
			var portName = GetSerialPortName();
			if (portName == null)
			{
				XtraMessageBox.Show(this, "Необходимо выбрать порт.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			DialCom dc = ReadAllParams();
			if (dc == null || dc.model == null) return;

			int offset;
			byte[] data;
			WorkInfoPart workInfoPart;
			if (dc.model.AdapterType.HasAnyAssv())
			{
				var buff = VspCommonHelper.StructFromBytes<ASSV_EEPROM_KERNEL>(dc.pEepromKernArea);
				buff.SysSts.SysFail = 0;
				buff.SysSts.SysFailExt = 0;
				data = VspCommonHelper.StructToBytes(buff);
				offset = Marshal.OffsetOf<ASSV_EEPROM_KERNEL>("SysSts").ToInt32();
				offset += Marshal.OffsetOf<ASSV_SYSSTS>("SysFail").ToInt32();
				// Only the two bytes starting at SysFail are sent. The rest of the serialized
				// struct serves only to find the offset and to refresh the local copy.
				workInfoPart = new WorkInfoPart(MemoryStoreEnum.Eeprom, data.Skip(offset).Take(2).ToArray(), 256 + offset, 2);
			}
			else
			{
				var buff = VspCommonHelper.StructFromBytes<ASEV_EEPROM_KERNEL>(dc.pEepromKernArea);
				buff.SysSts.SysFail = 0;
				buff.SysSts.SysFailExt = 0;
				data = VspCommonHelper.StructToBytes(buff);
				offset = Marshal.OffsetOf<ASEV_EEPROM_KERNEL>("SysSts").ToInt32();
				offset += Marshal.OffsetOf<ASEV_SYSSTS>("SysFail").ToInt32();
				workInfoPart = new WorkInfoPart(MemoryStoreEnum.Eeprom, data.Skip(offset).Take(2).ToArray(), 256 + offset, 2);
			}
			CancellationToken cancellationToken = CancellationToken.None;
			using (var driverTicket = assvReaderBag.Write(ref cancellationToken))
			{
				WorkInfo workInfo = new WorkInfo(dc, GetSelectedAdapterType(), WorkTypeEnum.Write);
				workInfoPart.Message = "Выполняется сброс ошибок...";
				workInfo.Parts.Add(workInfoPart);
				workInfo.PortName = portName;
				workInfo.AssvReader = driverTicket.Object;
				workInfo.TimeOut = 1500;
				object resultDoWorker = DoWorker("Сброс ошибок...", workInfo);
				if (ProcessResult(resultDoWorker)) return;
			}
			// The form is refreshed from the cleared local copy instead of reading the device
			// again.
			dc.pEepromKernArea = data;
			LoadFromDialCom(dc);
			XtraMessageBox.Show(this, "Сброс выполнен успешно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void butAsevWriteMac_Click(object sender, EventArgs e)
		{
			var portName = GetSerialPortName();
			if (portName == null)
			{
				XtraMessageBox.Show(this, "Необходимо выбрать порт.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			byte[] segment, host;
			try
			{
				var buff = textAsevMacC1.Text;
				segment = HexString.ToBytes(ref buff);
				// Throwing here sends wrong lengths to the same catch as parse errors, so both
				// show one message.
				if (segment.Length != 1) throw new Exception();
				buff = textAsevMacC2.Text;
				host = HexString.ToBytes(ref buff);
				if (host.Length != 5) throw new Exception();
			}
			catch
			{
				XtraMessageBox.Show(this, "Неверно указан MAC-адрес.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			byte[] macAddress = new byte[6];
			Array.Copy(segment, 0, macAddress, 0, segment.Length);
			Array.Copy(host, 0, macAddress, 1, host.Length);
			// Byte 0 comes from the first field, which must parse as a single byte. Bytes 1 to 5
			// come from the second field.
			macAddress[0] = segment[0];

			DialCom dc;
			if ((dc = ReadAllParams()) == null) return;
			// For non-ASEV adapters, or when the model is unknown, the method returns without a
			// message.
			if (dc.model == null || !dc.model.AdapterType.HasAnyAsev()) return;
			// The MAC is passed to the worker through pEepromArea, replacing the area just read.
			dc.pEepromArea = macAddress;
			CancellationToken cancellationToken = CancellationToken.None;
			using (var driverTicket = assvReaderBag.Write(ref cancellationToken))
			{
				WorkInfo workInfo = new WorkInfo(dc, GetSelectedAdapterType(), WorkTypeEnum.WriteAsevMac);
				workInfo.AssvReader = driverTicket.Object;
				workInfo.PortName = portName;
				workInfo.TimeOut = 1500;
				object resultDoWorker = DoWorker("Запись MAC-адреса...", workInfo);
				if (ProcessResult(resultDoWorker)) return;
			}
			XtraMessageBox.Show(this, "Запись MAC-адреса выполнена успешно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
