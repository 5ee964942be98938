/*
 * Small dialogs that each collect one setting for a group operation on connection groups: the
 * modem port and speed, the VoIP SIP account, the timeout and forced disconnect. Each dialog reads
 * its input from Params.Objects in OnLoadData and prefills its editor. In OnOk it stores the
 * chosen value in Params.Result for the calling operation manager.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Api.Services.GroupConnection;
using ObvaTo.Forms.GroupOperations.Managers;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Режим вызова через модем для выбранных групп подключения: порт опроса (или пул) и скорость.
	/// Результат - GroupConnectionGroupOpModemFormResult.
	/// </summary>
	public class GroupConnectionGroupOpModemForm : VspFormDialog
	{
		private GroupConnectionTypeService service;
		private readonly GroupConnectionGroupOpModemFormHelper helper = new GroupConnectionGroupOpModemFormHelper();
		private readonly VspPopupContainerEdit comPort;
		private readonly ComboBoxEdit comSpeed;

		public GroupConnectionGroupOpModemForm()
		{
			Text = "Режим вызова через модем";
			comPort = AddField("Порт опроса:", new VspPopupContainerEdit());
			comSpeed = AddField("Скорость:", new ComboBoxEdit());
			comSpeed.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
			ButOk.Text = "Установить";
		}

		protected override void OnLoadData()
		{
			// A session is created only when none was supplied; the speed list is filled through
			// it.
			if (Session == null)
				Session = VspClient.Default.CreateUnitOfWork(true);
			service = Params.Objects.OfType<GroupConnectionTypeService>().FirstOrDefault();
			// Without a GroupConnectionTypeService both editors stay empty, and OnOk then warns
			// because both values are null.
			if (service == null)
				return;
			// The port editor is built and filled with ports first, and is then passed to the
			// speed update together with the speed combo.
			helper.CreateModemPortsControl(Engine, service, comPort);
			helper.UpdateSerialPorts(service, comPort);
			helper.UpdateSerialPortSpeeds(Session, service, comPort, comSpeed);
		}

		protected override bool OnOk()
		{
			if (comPort.EditValue == null || comSpeed.SelectedItem == null)
				return Warn(comPort, "Необходимо выбрать порт опроса и скорость!");
			Params.Result = new GroupConnectionGroupOpModemFormResult { ComPort = helper.GetPort(comPort), ComSpeed = helper.GetSpeed(comSpeed) };
			return true;
		}
	}

	/// <summary>
	/// Режим вызова через VoIP для выбранных групп подключения: SIP-аккаунт узла (или любой).
	/// Результат - VspOptional&lt;int?&gt; с Id аккаунта (null - любой).
	/// </summary>
	public class GroupConnectionGroupOpVoIPForm : VspFormDialog
	{
		private readonly ImageComboBoxEdit comboSip;

		public GroupConnectionGroupOpVoIPForm()
		{
			Text = "Режим вызова через VoIP";
			comboSip = AddField("SIP-аккаунт:", new ImageComboBoxEdit());
			ButOk.Text = "Установить";
		}

		protected override void OnLoadData()
		{
			var service = Params.Objects.OfType<GroupConnectionTypeService>().FirstOrDefault();
			if (service != null)
				foreach (var sip in service.Sips)
					comboSip.Properties.Items.Add(new ImageComboBoxItem(sip.Name, sip.Id));
			// The first account is preselected when any exist.
			if (comboSip.Properties.Items.Count > 0)
				comboSip.SelectedIndex = 0;
		}

		protected override bool OnOk()
		{
			if (comboSip.SelectedItem == null)
				return Warn(comboSip, "Необходимо выбрать SIP-аккаунт!");
			// The selected item's Id is wrapped as an optional nullable int.
			Params.Result = VspOptional.Some((int?)comboSip.EditValue);
			return true;
		}
	}

	/// <summary>
	/// Значение тайм-аута выбранных групп подключения (заполнено общим значением).
	/// Результат - GroupConnectionSimpleFormManagerOptionalValues с тайм-аутом.
	/// </summary>
	public class GroupConnectionGroupOpTimeoutForm : VspFormDialog
	{
		private readonly SpinEdit spinTimeout;

		public GroupConnectionGroupOpTimeoutForm()
		{
			Text = "Значение тайм-аута";
			spinTimeout = AddField("Тайм-аут (сек.):", new SpinEdit());
			spinTimeout.Properties.IsFloatValue = false;
			// Whole seconds only, from 1 second up to one day.
			spinTimeout.Properties.MinValue = 1;
			spinTimeout.Properties.MaxValue = 86400;
			ButOk.Text = "Установить";
		}

		protected override void OnLoadData()
		{
			var settings = Params.Objects.OfType<GroupConnectionSimpleFormManagerOptionalValues>().FirstOrDefault();
			// A common timeout of the selected groups is shown in seconds, so 2 minutes appears as
			// 120; with no settings or no common value the field starts at 60.
			spinTimeout.Value = settings != null && settings.Timeout.TryGetValue(out var timeout) ? (decimal)timeout.TotalSeconds : 60;
		}

		protected override bool OnOk()
		{
			// Only Timeout is filled in; ForcedDisconnect is left None in the result.
			Params.Result = new GroupConnectionSimpleFormManagerOptionalValues
			{
				Timeout = VspOptional.Some(TimeSpan.FromSeconds((double)spinTimeout.Value)),
				ForcedDisconnect = VspOptional.None<bool>()
			};
			return true;
		}
	}

	/// <summary>Значение тайм-аута (LoRa) выбранных групп подключения.</summary>
	public class GroupConnectionGroupOpLoRaTimeoutForm : GroupConnectionGroupOpTimeoutForm
	{
		/// <summary>
		/// The dialog differs from its base only in its title.
		/// </summary>
		public GroupConnectionGroupOpLoRaTimeoutForm()
		{
			Text = "Значение тайм-аута (LoRa)";
		}
	}

	/// <summary>
	/// Принудительный разрыв соединения при отсутствии задач для выбранных групп подключения.
	/// Результат - GroupConnectionSimpleFormManagerOptionalValues с этим признаком.
	/// </summary>
	public class GroupConnectionGroupOpForcedDisconnectForm : VspFormDialog
	{
		private readonly CheckEdit checkForcedDisconnect;

		public GroupConnectionGroupOpForcedDisconnectForm()
		{
			Text = "Принудительный разрыв соединения";
			checkForcedDisconnect = AddField(null, new CheckEdit { Text = "Разрывать соединение при отсутствии задач" });
			ButOk.Text = "Установить";
		}

		protected override void OnLoadData()
		{
			var settings = Params.Objects.OfType<GroupConnectionSimpleFormManagerOptionalValues>().FirstOrDefault();
			// The box is checked only when a common value exists and is true; a missing value
			// shows it unchecked.
			checkForcedDisconnect.Checked = settings != null && settings.ForcedDisconnect.TryGetValue(out var value) && value;
		}

		protected override bool OnOk()
		{
			// The mirror of the timeout dialog: ForcedDisconnect is set and Timeout is left None.
			Params.Result = new GroupConnectionSimpleFormManagerOptionalValues
			{
				Timeout = VspOptional.None<TimeSpan>(),
				ForcedDisconnect = VspOptional.Some(checkForcedDisconnect.Checked)
			};
			return true;
		}
	}
}
