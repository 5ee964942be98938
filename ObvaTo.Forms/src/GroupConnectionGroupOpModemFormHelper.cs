/*
 * Fills and reads the port and speed pickers of a group connection dialog, and keeps no state of
 * its own between calls. CreateModemPortsControl attaches a popup list of modems and ports to the
 * edit. UpdateSerialPorts rebuilds the port list from the service's devices and keeps the current
 * choice. UpdateSerialPortSpeeds fills the speed combo from whatever is now selected. GetPort and
 * GetSpeed turn the final choices into a Port and a nullable int. Speeds depend on the port
 * selection, so callers update ports before speeds.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Api.Services.GroupConnection;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Хелпер для групповой работы с порта опроса
	/// </summary>
	public class GroupConnectionGroupOpModemFormHelper
	{
		/// <summary>
		/// Создать контрол с выбором комм. порта и модема
		/// </summary>
		public void CreateModemPortsControl(VspFormEngine engine, GroupConnectionTypeService service, VspPopupContainerEdit modemPortEdit)
		{
			// An existing popup is kept, so calling this again on each load does not replace the
			// control or its data.
			if (modemPortEdit.Properties.PopupControl != null)
			{
				return;
			}
			// SystemNodeId.Value is read directly, so the service is expected to carry a node id
			// by this point.
			VspObjectModemPortsControl c = new VspObjectModemPortsControl
			{
				Name = "modemPortsControl",
				SystemNodeId = service.SystemNodeId.Value
			};
			modemPortEdit.Properties.PopupControl = engine.CreateDataControlPopupContainer(c);
			// The popup is as wide as the edit and 240 pixels tall.
			modemPortEdit.Properties.PopupFormSize = new System.Drawing.Size(modemPortEdit.Width, 240);
			modemPortEdit.Properties.CloseOnLostFocus = true;
			modemPortEdit.Properties.CloseOnOuterMouseClick = true;
		}

		/// <summary>
		/// Обновить список доступных COM-портов
		/// </summary>
		public void UpdateSerialPorts(GroupConnectionTypeService service, VspPopupContainerEdit modemPortEdit)
		{
			SerialPortViewOptions viewOpt = new SerialPortViewOptions { AllowUseNotExistPort1 = true, AllowUseNotExistSelectedPort = true };
			
			// The current selection is kept: a modem, pool or "AnyModem" as it is, a COM port by its
			// name through the rebuilt list.
			object oldSelected = modemPortEdit.EditValue;
			// Only a selected COM port passes its name on. A modem, pool or string selection
			// passes null.
			SerialPortContext context = SerialPortHelper.GetSerialPorts(service.Devices, (oldSelected as SerialPortInfo)?.PortName, viewOpt);
			// With no selection or a COM port, the selection becomes the rebuilt context's
			// Selected entry, which was looked up from the old port name.
			if (oldSelected == null || oldSelected is SerialPortInfo)
			{
				oldSelected = context.Selected;
			}

			// The popup is absent if CreateModemPortsControl has not run. Then only EditValue is
			// reassigned.
			VspObjectModemPortsControl p = modemPortEdit.Properties.GetDataControl() as VspObjectModemPortsControl;
			if (p != null)
			{
				p.SerialPortContext = context;
				p.LoadData();
			}
			
			modemPortEdit.EditValue = modemPortEdit.Properties.ToEditValue(oldSelected);
		}

		/// <summary>
		/// Обновить список доступных скоростей COM-порта
		/// </summary>
		public void UpdateSerialPortSpeeds(UnitOfWork session, GroupConnectionTypeService service, VspPopupContainerEdit modemPortEdit, DevExpress.XtraEditors.ComboBoxEdit comboComPortSpeed)
		{
			List<ComPortSpeedEnum> speeds;
			// FromEditValue uses the session to turn the edit value into an object, which is then
			// matched as a COM port, modem, pool or the "AnyModem" string.
			object portInfo = modemPortEdit.Properties.FromEditValue(session, modemPortEdit.EditValue);
			if (portInfo is SerialPortInfo)
			{
				speeds = SerialPortHelper.ComPortSpeeds.ToList();
			}
			else if (portInfo is DbModem)
			{
				DbModem modem = (DbModem)portInfo;
				// A modem whose ComSpeeds is blank falls back to the full standard list.
				speeds = !StringHelper.IsNullOrWhiteSpace(modem.ComSpeeds) ? SerialPortHelper.UnpackSpeedsFromString(modem.ComSpeeds) : SerialPortHelper.ComPortSpeeds.ToList();
			}
			else if (portInfo is DbModemPool || (portInfo is string && (string)portInfo == "AnyModem"))
			{
				DbModemPool modempool = portInfo as DbModemPool;
				// Ищем всё множество модемов из заданного пула
				DbModem[] modems;
				if (modempool != null)
				{
					modems = new XPQuery<DbModem>(session).Where(c => c.ModemPoolId == modempool).ToArray();
				}
				else
				{
					// Если нет пула (например для типа опроса "По графику"), то все модем узла
					modems = new XPQuery<DbModem>(session).Where(c => c.SystemNodeId.Id == service.SystemNodeId.Value).ToArray();
				}
				// If no modems are found, or any one of them has no speed list, the result is the
				// full standard set.
				if (modems.Length == 0 || modems.Any(c => StringHelper.IsNullOrWhiteSpace(c.ComSpeeds)))
				{
					speeds = SerialPortHelper.ComPortSpeeds.ToList();
				}
				else
				{
					speeds = new List<ComPortSpeedEnum>();
					// Each modem's unpacked speeds are merged into the shared list through
					// UpsertRange.
					VspCommonHelper.ForEach(modems, c => speeds.UpsertRange(SerialPortHelper.UnpackSpeedsFromString(c.ComSpeeds)));
				}
			}
			else
			{
				speeds = SerialPortHelper.ComPortSpeeds.ToList();
			}

			// The sort orders speeds by their enum values, whichever branch built the list.
			speeds.Sort();
	
			comboComPortSpeed.Properties.Items.Clear();
			foreach (ComPortSpeedEnum ss in speeds)
			{
				// Items are stored as int, which GetSpeed later unboxes.
				comboComPortSpeed.Properties.Items.Add((int)ss);
			}
			// The selection is cleared after each rebuild, so a speed has to be picked again.
			comboComPortSpeed.SelectedItem = null;
		}

		/// <summary>
		/// Получить порт опроса
		/// </summary>
		public Port GetPort(VspPopupContainerEdit modemPortEdit)
		{
			// Stays null when EditValue is none of the handled types, including when it is null.
			Port port = null;
			SerialPortInfo serial = modemPortEdit.EditValue as SerialPortInfo;
			if (serial != null)
			{
				port = new Port
				{
					Type = Api.Services.Enums.PortType.Com,
					Name = serial.ToString()
				};
			}
			else
			{
				DbModem modem = modemPortEdit.EditValue as DbModem;
				if (modem != null)
				{
					port = new Port
					{
						Type = Api.Services.Enums.PortType.Modem,
						Id = modem.Id,
						Name = modem.Name
					};
				}
				else
				{
					DbModemPool modempool = modemPortEdit.EditValue as DbModemPool;
					if (modempool != null)
					{
						port = new Port
						{
							Type = Api.Services.Enums.PortType.Pool,
							Id = modempool.Id,
							Name = modempool.Name
						};
					}
					else if (modemPortEdit.EditValue is string)
					{
						// Any string value becomes an AnyModem port named by the enum's
						// description.
						port = new Port
						{
							Type = Api.Services.Enums.PortType.AnyModem,
							Name = Api.Services.Enums.PortType.AnyModem.GetDescription()
						};
					}
				}
			}
			return port;
		}

		/// <summary>
		/// Получить скорость COM-порта
		/// </summary>
		public int? GetSpeed(DevExpress.XtraEditors.ComboBoxEdit cb)
		{
			// Works because the items are boxed ints. Yields null when nothing is selected.
			return (int?)cb.SelectedItem;
		}
	}
}
