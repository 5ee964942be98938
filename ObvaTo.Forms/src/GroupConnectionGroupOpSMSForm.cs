/*
 * A dialog that collects a polling port, a speed and a call text for a group SMS-call operation
 * and returns them in Params.Result. OnLoadData takes the first GroupConnectionTypeService among
 * the params. It then creates the port popup, loads the ports and fills the speeds through the
 * shared helper, in that order. Ok checks all three fields before building the result, and Cancel
 * only closes.
 */
using System;
using System.Windows.Forms;
using DevExpress.Xpo;
using ObvaTo.Api.Services.GroupConnection;
using ObvaTo.Forms.GroupOperations.Managers;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	public partial class GroupConnectionGroupOpSMSForm : VspForm
	{
		private GroupConnectionTypeService _service;
		private GroupConnectionGroupOpModemFormHelper _helper;
		
		public GroupConnectionGroupOpSMSForm()
		{
			InitializeComponent();

			_helper = new GroupConnectionGroupOpModemFormHelper();
		}

		protected override void OnLoadData()
		{
			// A unit of work is created when none was supplied, because the speed lookup queries
			// modems through it.
			if (Session == null)
			{
				Session = VspClient.Default.CreateUnitOfWork(true);
			}

			// The first non-null service found wins, and the rest are ignored.
			foreach (object o in Params.Objects)
			{
				if (o != null)
				{
					GroupConnectionTypeService service = o as GroupConnectionTypeService;
					if (service != null)
					{
						_service = service;
						break;
					}
				}
			}
			// Without a service the pickers stay unfilled and the dialog still opens.
			if (_service == null)
			{
				return;
			}

			_helper.CreateModemPortsControl(Engine, _service, comPort);
			_helper.UpdateSerialPorts(_service, comPort);
			_helper.UpdateSerialPortSpeeds(Session, _service, comPort, comSpeed);
		}

		private void butCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void butOk_Click(object sender, EventArgs e)
		{
			if (comPort.EditValue == null || comSpeed.SelectedItem == null)
			{
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Необходимо выбрать порт опроса и скорость!", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			if (string.IsNullOrWhiteSpace(callText.Text))
			{
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Не задан текст вызова.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// Result is assigned only after both checks pass, so closing through Cancel leaves it
			// as it was.
			Params.Result = new GroupConnectionGroupOpSMSFormResult
			{
				ComPort = _helper.GetPort(comPort),
				ComSpeed = _helper.GetSpeed(comSpeed),
				CallText = callText.Text
			};
			Close();
		}
	}
}
