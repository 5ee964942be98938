/*
 * Builds the port choices for a system node. The serial ports come from the devices that VspClient
 * reports. The extended list adds an "any modem" entry, free modems, modem pools and pooled modems
 * read from the database. Each GetPorts call also raises SelectedPort with the entry to preselect,
 * so subscribers must attach before calling.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Services.Ports
{
    public class PortHelper
    {
        private VspClient MisarenClient { get; set; }

        public PortHelper(VspClient client)
        {
            MisarenClient = client;
        }

        public event EventHandler<PortEventArgs> SelectedPort;

        /// <summary>
        /// comPortName is the saved port, or null when only the list is needed.
        /// </summary>
        private SerialPortContext GetSerialPorts(string comPortName, int systemNodeId, CancellationToken ct)
        {
            var devices = MisarenClient.GetDevices(systemNodeId, ct);

            var viewOptions = new SerialPortViewOptions()
            {
                AllowSelectFirstPort = true,
                AllowUseNotExistPort1 = true,
                AllowUseNotExistSelectedPort = true,
            };
            return ObvaTo.Data.SerialPortHelper.GetSerialPorts(devices, comPortName, viewOptions);
        }

        /// <summary>
        /// The order is fixed: AnyModem, then modems outside any pool, then pools, then modems
        /// inside pools. The database entries are added only while the client is open; otherwise
        /// the list holds just AnyModem.
        /// </summary>
        private IEnumerable<Port> GetExtendedPorts(int systemNodeId)
        {
            var result = new List<Port>
            {
                new Port()
                {
                    Name = PortType.AnyModem.GetDescription(),
                    Type = PortType.AnyModem
                }
            };

            if (MisarenClient != null && MisarenClient.IsOpened)
            {
                using (var uow = MisarenClient.CreateUnitOfWork(true))
                {
                    // ToArray runs the query first, so the name concatenation in Select runs in
                    // memory.
                    result.AddRange(uow.Query<DbModem>().Where(r => r.SystemNodeId.Id == systemNodeId && r.ModemPoolId == null).ToArray().Select(r => new Port()
                    {
                        Id = r.Id,
                        Name = r.Name + " - " + r.ComPortName,
                        Type = PortType.Modem
                    }));
                    result.AddRange(uow.Query<DbModemPool>().Where(c => c.SystemNodeId.Id == systemNodeId).ToArray().Select(r => new Port()
                    {
                        Id = r.Id,
                        Name = r.Name,
                        Type = PortType.Pool
                    }));
                    // Pooled modems are labelled with their pool's name and COM port.
                    result.AddRange(uow.Query<DbModem>().Where(r => r.SystemNodeId.Id == systemNodeId && r.ModemPoolId != null).ToArray().Select(r => new Port()
                    {
                        Id = r.Id,
                        Name = r.ModemPoolId.Name + " - " + r.ComPortName,
                        Type = PortType.Modem
                    }));
                }
            }

            return result;
        }

        public IEnumerable<Port> GetPorts(int systemNodeId, bool extended = false, CancellationToken ct = default)
        {
            var serialPort = GetSerialPorts(null, systemNodeId, ct);

            var result = serialPort.SerialPorts.Select(c => new Port()
            {
                Name = c.ToString(),
                Type = PortType.Com,
                Number = c.Number
            }).ToList();

            if (extended)
            {
                result.AddRange(GetExtendedPorts(systemNodeId));
            }

            // First needs a Com entry whose name equals the text of the helper's Selected port;
            // otherwise it throws. The event fires only when someone has subscribed.
            SelectedPort?.Invoke(this, new PortEventArgs(result.First(r => r.Name == serialPort.Selected.ToString() && r.Type == PortType.Com)));

            return result;
        }

        public IEnumerable<Port> GetPorts(DbGroupConnection group, bool extended = false, CancellationToken ct = default)
        {
            // Unlike the node overload, Number is not filled here.
            var serialPorts = GetSerialPorts(group.ComPortName, group.SystemNodeId.Id, ct).SerialPorts;

            List<Port> result = serialPorts.Select(c => new Port()
            {
                Name = c.ToString(),
                Type = PortType.Com
            }).ToList();

            if (extended)
            {
                result.AddRange(GetExtendedPorts(group.SystemNodeId.Id));
            }

            // The preselected entry is chosen in this order: modem, then pool, then saved COM
            // name, then AnyModem. The modem and pool branches fire only when extended is true,
            // because only then does the list hold those entries.
            if (group.ModemId != null)
            {
                if (extended)
                {
                    SelectedPort?.Invoke(this, new PortEventArgs(result.First(r => r.Id == group.ModemId.Id && r.Type == PortType.Modem)));
                }
            }
            else if (group.ModemPoolId != null)
            {
                if (extended)
                {
                    SelectedPort?.Invoke(this, new PortEventArgs(result.First(r => r.Id == group.ModemPoolId.Id && r.Type == PortType.Pool)));
                }
            }
            else if (!group.ComPortName.IsNullOrWhiteSpace())
            {
                // Matches by prefix, since the listed name may carry more text after the port
                // name.
                SelectedPort?.Invoke(this, new PortEventArgs(result.First(r => r.Name.StartsWith(group.ComPortName) && r.Type == PortType.Com)));
            }
            else if (extended)
            {
                SelectedPort?.Invoke(this, new PortEventArgs(result.First(r => r.Type == PortType.AnyModem)));
            }

            return result;
        }
    }

    /// <summary>
    /// Carries the port chosen for preselection to SelectedPort subscribers.
    /// </summary>
    public class PortEventArgs : EventArgs
    {
        public Port Port { get; set; }

        public PortEventArgs(Port port)
        {
            Port = port;
        }
    }
}
