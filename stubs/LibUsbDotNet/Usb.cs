// Stand-in for LibUsbDotNet (not the vendor's code): device list, device, endpoint reader/writer; finds no USB device.
using System;
using System.Collections.Generic;
using LibUsbDotNet.Main;

namespace LibUsbDotNet
{
    /// <summary>An opened USB device.</summary>
    public class UsbDevice
    {
        /// <summary>The attached devices: none are found by this stand-in.</summary>
        public static IReadOnlyList<UsbRegistry> AllDevices { get; } = new UsbRegistry[0];

        public UsbDeviceInfo Info { get; } = new UsbDeviceInfo();

        public bool IsOpen { get; private set; } = true;

        public bool Close()
        {
            IsOpen = false;
            return true;
        }

        public UsbEndpointReader OpenEndpointReader(ReadEndpointID readEndpointID) => new UsbEndpointReader();

        public UsbEndpointWriter OpenEndpointWriter(WriteEndpointID writeEndpointID) => new UsbEndpointWriter();
    }

    public class UsbDeviceInfo
    {
        public string SerialString { get; set; }
    }

    /// <summary>A device whose configuration and interfaces can be set.</summary>
    public interface IUsbDevice
    {
        bool SetAutoDetachKernelDriver(bool autoDetach);
        bool DetachKernelDriver(int interfaceId);
        bool SetConfiguration(byte config);
        bool ClaimInterface(int interfaceId);
        bool ReleaseInterface(int interfaceId);
    }

    /// <summary>Reads an endpoint and raises DataReceived while DataReceivedEnabled.</summary>
    public class UsbEndpointReader
    {
        public event EventHandler<EndpointDataEventArgs> DataReceived;

        public bool DataReceivedEnabled { get; set; }
    }

    public class UsbEndpointWriter
    {
        /// <summary>No device stands behind the writer: nothing is sent.</summary>
        public ErrorCode Write(byte[] buffer, int timeout, out int transferLength)
        {
            transferLength = 0;
            return ErrorCode.DeviceNotFound;
        }
    }
}

namespace LibUsbDotNet.Main
{
    /// <summary>An entry of the device list.</summary>
    public class UsbRegistry
    {
        public int Vid { get; }
        public int Pid { get; }
        public string Name { get; }

        /// <summary>No device can be opened here.</summary>
        public bool Open(out UsbDevice usbDevice)
        {
            usbDevice = null;
            return false;
        }
    }

    public enum ReadEndpointID : byte
    {
        Ep01 = 0x81
    }

    public enum WriteEndpointID : byte
    {
        Ep01 = 0x01
    }

    public enum ErrorCode
    {
        None = 0,
        DeviceNotFound
    }

    public class EndpointDataEventArgs : EventArgs
    {
        public byte[] Buffer { get; }
        public int Count { get; }
    }
}
