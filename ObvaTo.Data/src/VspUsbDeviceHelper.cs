/*
 * Finds USB devices through LibUsbDotNet and opens one for reading and writing on endpoint 1.
 * GetExistUsbDevices lists the devices that could be opened. OpenUsbDevice finds a device again by
 * vendor id, product id and serial number and returns it open together with its reader and writer,
 * and CloseUsbDevice releases the interface and closes it. Errors are logged to VspLog.Default,
 * when it is set, and are not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibUsbDotNet;
using LibUsbDotNet.Main;

namespace ObvaTo.Data
{
	public static class VspUsbDeviceHelper
	{
		public static List<VspUsbDeviceInfo> GetExistUsbDevices()
		{
			// The set drops duplicates that share Vid, Pid and SerialNumber, following
			// VspUsbDeviceInfo equality.
			var usbDevices = new HashSet<VspUsbDeviceInfo>();
			try
			{
				foreach (UsbRegistry usbRegistry in UsbDevice.AllDevices)
				{
					// The serial string can only be read from an open device. Devices that fail to
					// open are skipped, and each opened device is closed in finally.
					if (usbRegistry.Open(out var usbDevice))
					{
						try
						{
							usbDevices.Add(
								new VspUsbDeviceInfo
								{
									Vid = usbRegistry.Vid,
									Pid = usbRegistry.Pid,
									SerialNumber = usbDevice.Info.SerialString,
									Name = usbRegistry.Name
								});
						}
						finally
						{
							usbDevice.Close();
						}
					}
				}
			}
			catch (Exception ex)
			{
				// An exception ends the scan, but the devices gathered before it are still
				// returned.
				VspLog.Default?.Write(VspLogMessageType.Error,
									"При получении списка Usb устройств возникла ошибка",
									ex);
			}

			return usbDevices.ToList();
		}


		public static Tuple<UsbDevice, UsbEndpointReader, UsbEndpointWriter>
			OpenUsbDevice(VspUsbDeviceInfo vspUsbDevice)
		{
			try
			{
				foreach (UsbRegistry usbRegistry in UsbDevice.AllDevices)
				{
					if (usbRegistry.Vid == vspUsbDevice.Vid &&
						usbRegistry.Pid == vspUsbDevice.Pid &&
						usbRegistry.Open(out var usbDevice))
					{
						try
						{
							// A serial mismatch or a setup failure falls through to Close, and the
							// search moves on to the next device.
							if (usbDevice.Info.SerialString == vspUsbDevice.SerialNumber)
							{
								if (usbDevice is IUsbDevice wholeUsbDevice)
								{
									// On Linux the kernel driver on interface 0 is detached first;
									// then configuration 1 is selected and interface 0 is claimed.
									if (VspGlobal.IsLinux())
									{
										wholeUsbDevice.SetAutoDetachKernelDriver(true);
										wholeUsbDevice.DetachKernelDriver(0);
									}

									wholeUsbDevice.SetConfiguration(1);
									wholeUsbDevice.ClaimInterface(0);
								}

								UsbEndpointReader reader =
									usbDevice.OpenEndpointReader(ReadEndpointID.Ep01);
								UsbEndpointWriter writer =
									usbDevice.OpenEndpointWriter(WriteEndpointID.Ep01);

								// The device is returned open; the caller owns it and must release
								// it with CloseUsbDevice.
								return new Tuple<UsbDevice, UsbEndpointReader, UsbEndpointWriter>(
									usbDevice,
									reader,
									writer);
							}
						}
						catch (Exception ex)
						{
							VspLog.Default?.Write(VspLogMessageType.Error,
									"При попытке настроить открытое USB-устройство возникла ошибка",
									ex);
						}

						usbDevice.Close();
					}
				}
			}
			catch (Exception ex)
			{
				VspLog.Default?.Write(VspLogMessageType.Error,
									"При попытке открыть USB-устройство возникла ошибка",
									ex);
			}

			// All three items are null when nothing matched or opening failed.
			return new Tuple<UsbDevice, UsbEndpointReader, UsbEndpointWriter>(null, null, null);
		}


		public static void CloseUsbDevice(UsbDevice usbDevice)
		{
			if (usbDevice.IsOpen)
			{
				if (usbDevice is IUsbDevice wholeUsbDevice)
				{
					wholeUsbDevice.ReleaseInterface(0);
				}

				usbDevice.Close();
			}
		}
	}
}
