/*
 * Dialog for creating or editing one modem: its name, serial port, allowed exchange speeds and
 * init string. OnLoadData takes the system node, the modem or pool and the sibling modem list out
 * of Params.Objects, then fills the controls. For a saved node it first asks the server for
 * existing devices. UpdateSerialPorts builds the port list from those devices and
 * SerialPortViewOptions, so both must be set before it runs. butOk_Click checks the input against
 * the sibling modems, writes the values into Modem and hands it back through Params.Result.
 */
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	public class VspFormModem : VspForm
	{
		/// <summary>
		/// Required: OnLoadData throws ArgumentNullException when Params carries no DbSystemNode.
		/// </summary>
		private DbSystemNode SystemNode = null;
		/// <summary>
		/// Sibling modems consulted by the name and port uniqueness checks in butOk_Click.
		/// </summary>
		private List<WrapModem> Modems = null;
		private List<WrapModemPool> ModemPools = null;
		/// <summary>
		/// The modem being edited. In New mode OnLoadData replaces it with a fresh WrapModem bound
		/// to ModemPool.
		/// </summary>
		private WrapModem Modem = null;
		private WrapModemPool ModemPool = null;
		/// <summary>
		/// Devices reported by the server for the node. It stays null for an unsaved node or a
		/// failed request, and is passed as is to SerialPortHelper.GetSerialPorts.
		/// </summary>
		private List<ObvaTo.Data.Transport.DeviceDescription> ExistDevices = null;
		/// <summary>
		/// Built in OnLoadData just before the first UpdateSerialPorts call, which depends on it.
		/// </summary>
		private SerialPortViewOptions SerialPortViewOptions;

		private IContainer components = null;
		private DevExpress.XtraEditors.PanelControl panelControl1;
		private DevExpress.XtraEditors.SimpleButton butOk;
		private DevExpress.XtraEditors.SimpleButton butCancel;
		private DevExpress.XtraEditors.ComboBoxEdit comboComPortNumber;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.CheckedListBoxControl checkedListSpeed;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.CheckEdit checkSpeedAll;
		private DevExpress.XtraEditors.CheckEdit checkSpeedSelected;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.TextEdit textInitString;
		private DevExpress.XtraEditors.TextEdit textName;
		private DevExpress.XtraEditors.LabelControl labelControl4;

		/// <summary>
		/// Конструктор.
		/// </summary>
		public VspFormModem() : base()
		{
			InitializeComponent();

			// Limits typed text to the mapped column sizes of DbModem.Name and ModemInitString.
			textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbModem.FindMember("Name").MappingFieldSize;
			textInitString.Properties.MaxLength = VspDataHelper.XpoClasses.DbModem.FindMember("ModemInitString").MappingFieldSize;
		}
		/// <summary>
		/// Загрузка параметров при инициализации окна.
		/// </summary>
		protected override void OnLoadData()
		{
			// Matches exact runtime types, so subclasses are ignored. A later object of the same
			// type overwrites an earlier one.
			foreach (var obj in Params.Objects.Where(obj => (obj != null)))
			{
				if (obj.GetType() == typeof(DbSystemNode))
				{
					SystemNode = (DbSystemNode)obj;
				}
				else if (obj.GetType() == typeof(WrapModem))
				{
					Modem = (WrapModem)obj;
				}
				else if (obj.GetType() == typeof(WrapModemPool))
				{
					ModemPool = (WrapModemPool)obj;
				}
				else if (obj.GetType() == typeof(List<WrapModem>))
				{
					Modems = (List<WrapModem>)obj;
				}
				else if (obj.GetType() == typeof(List<WrapModemPool>))
				{
					ModemPools = (List<WrapModemPool>)obj;
				}
			}

			if (SystemNode == null)
			{
				throw new ArgumentNullException("SystemNode");
			}

			switch (Params.ReasonType)
			{
				case VspFormReasonTypeEnum.New:
				{
					// The new modem goes into ModemPool, which is null if Params passed no pool.
					// Edit mode keeps the modem that was passed in.
					Modem = new WrapModem(null, ModemPool);
					break;
				}
				case VspFormReasonTypeEnum.Edit:
				{
					break;
				}
			}

			// Only a node already persisted in its session is queried. For a new node ExistDevices
			// stays null.
			if (!SystemNode.Session.IsNewObject(SystemNode))
			{
				var devices = VspClient.Default.GetDevices(SystemNode.Id, CancellationToken.None);
				if (devices != null)
				{
					ExistDevices = devices;
				}
				else
				{
					ExistDevices = null;
					DevExpress.XtraEditors.XtraMessageBox.Show(this, "Не удалось получить перечень устройств с сервера."
						, VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK
						, System.Windows.Forms.MessageBoxIcon.Warning);
				}
			}

			//Тексты.
			textName.Text = Modem.Name;
			// A whitespace-only init string is shown as empty.
			textInitString.Text = !StringHelper.IsNullOrWhiteSpace(Modem.ModemInitString) ? Modem.ModemInitString : "";

			// AllowSelectFirstPort is true only in New mode. The other two flags are always on.
			SerialPortViewOptions = new SerialPortViewOptions
			{
				AllowUseNotExistPort1 = true,
				AllowUseNotExistSelectedPort = true,
				AllowSelectFirstPort = (Params.ReasonType == VspFormReasonTypeEnum.New),
			};
			// Forces the modem's stored port as the selection. A null ComPort falls back to the
			// combo's current item.
			UpdateSerialPorts(Modem.ComPort);

			//Скорости.
			foreach (ComPortSpeedEnum speed in SerialPortHelper.ComPortSpeeds)
			{
				// The item value is the enum and the text is its integer value, so a speed whose
				// value is 9600 shows as "9600".
				CheckedListBoxItem item = new CheckedListBoxItem(speed, ((int)speed).ToString());
				checkedListSpeed.Items.Add(item);
			}
			// An empty ComSpeeds means no restriction, so "all" is chosen. Stored speeds missing
			// from the list are skipped.
			if (Modem.ComSpeeds.Count == 0)
			{
				//Разрешено все.
				checkSpeedAll.Checked = true;
			}
			else
			{
				checkSpeedSelected.Checked = true;
				foreach (ComPortSpeedEnum speed in Modem.ComSpeeds)
				{
					CheckedListBoxItem item = checkedListSpeed.Items.FirstOrDefault(c => (ComPortSpeedEnum)(c.Value) == speed);
					if (item != null)
					{
						item.CheckState = System.Windows.Forms.CheckState.Checked;
					}
				}
			}
		}
		/// <summary>
		/// Заполнить список доступных на этом устройстве портов.
		/// </summary>
		/// <param name="portToSelect">Порт для принудительного выбора, Null - текущий выбранный.</param>
		public void UpdateSerialPorts(string portToSelect)
		{
			// With null, the current combo choice is kept across the refresh.
			portToSelect = portToSelect ?? SerialPortHelper.GetSerialPortName(comboComPortNumber.SelectedItem as string);

			//Список портов (в т.ч. заблокированные и по параметрам диалога).
			var context = SerialPortHelper.GetSerialPorts(ExistDevices, portToSelect, SerialPortViewOptions);

			//Вывести список.
			comboComPortNumber.Properties.Items.Clear();
			comboComPortNumber.Properties.Items.AddRange(
				context.SerialPorts.Select(c => c.ToString()).ToList()
			);
			// When the context has no selection, the null-conditional leaves nothing selected.
			comboComPortNumber.SelectedItem = context.Selected?.ToString();
		}

		private void checkSpeedAll_CheckedChanged(object sender, EventArgs e)
		{
			// Both radio buttons share this handler. The speed list can be edited only in
			// "selected" mode.
			checkedListSpeed.Enabled = checkSpeedSelected.Checked;
		}
		private void butOk_Click(object sender, EventArgs e)
		{
			//Проверка наименования.
			if (StringHelper.IsNullOrWhiteSpace(textName.Text))
			{
				textName.Focus(); DevExpress.XtraEditors.XtraMessageBox.Show(this, "Наименование не может быть пустым."
					, VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK
					, System.Windows.Forms.MessageBoxIcon.Warning); return;
			}
			// Non-removed siblings are compared by StringHelper.EqualCompareICTrimEnd. The edited
			// modem is excluded by reference.
			if (Modems.Any(it => (it.IsRemoved == false) && (it != Modem) && StringHelper.EqualCompareICTrimEnd(it.Name, textName.Text)))
			{
				textName.Focus(); DevExpress.XtraEditors.XtraMessageBox.Show(this, "Наименование должно быть уникальным."
					, VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK
					, System.Windows.Forms.MessageBoxIcon.Warning); return;
			}

			//Проверка порта.
			if (comboComPortNumber.SelectedIndex == -1)
			{
				comboComPortNumber.Focus();
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Не задан порт."
					, VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK
					, System.Windows.Forms.MessageBoxIcon.Information);
				return;
			}
			// Combo items are display strings. GetSerialPortName turns the chosen one back into
			// the port name stored in ComPort.
			var comPort = SerialPortHelper.GetSerialPortName((string)comboComPortNumber.SelectedItem);
			// Siblings with a null ComPort never conflict.
			if (Modems.Any(it => !it.IsRemoved && it != Modem && (it.ComPort != null) && (it.ComPort == comPort)))
			{
				comboComPortNumber.Focus();
				DevExpress.XtraEditors.XtraMessageBox.Show(this, "Модем с указанным портом уже существует."
					, VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK
					, System.Windows.Forms.MessageBoxIcon.Information);
				return;
			}

			//Проверка скоростей.
			if (checkSpeedSelected.Checked)
			{
				// "Selected" mode needs at least one checked speed, because an empty ComSpeeds
				// would be read back as "all".
				if (!(
					checkedListSpeed.Items.Any(c => c.CheckState == System.Windows.Forms.CheckState.Checked)
					))
				{
					checkedListSpeed.Focus();
					DevExpress.XtraEditors.XtraMessageBox.Show(this, "Необходимо выбрать хотя бы одну скорость обмена."
					, VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK
					, System.Windows.Forms.MessageBoxIcon.Information);
					return;
				}
			}

			//Перенести параметры в Modem.
			Modem.Name = textName.Text;
			Modem.ComPort = comPort;
			// A blank init string is stored as null.
			Modem.ModemInitString = !StringHelper.IsNullOrWhiteSpace(textInitString.Text) ? textInitString.Text : null;
			// ComSpeeds is rebuilt from scratch. In "all" mode it stays empty, which stands for no
			// restriction.
			Modem.ComSpeeds.Clear();
			if (checkSpeedSelected.Checked)
			{
				foreach (CheckedListBoxItem item in checkedListSpeed.Items)
				{
					if (item.CheckState == System.Windows.Forms.CheckState.Checked)
					{
						Modem.ComSpeeds.Upsert((ComPortSpeedEnum)(item.Value));
					}
				}
			}

			// Only a successful save sets Params.Result. Cancel closes without setting it.
			Params.Result = Modem;
			Close();
		}
		private void butCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			// Frees the designer components container, if one was created.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The two speed CheckEdits are radio-styled with RadioGroupIndex 0, so
		/// checking one unchecks the other. AcceptButton and CancelButton bind Enter and Esc to
		/// Save and Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(VspFormModem));
			this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
			this.butOk = new DevExpress.XtraEditors.SimpleButton();
			this.butCancel = new DevExpress.XtraEditors.SimpleButton();
			this.comboComPortNumber = new DevExpress.XtraEditors.ComboBoxEdit();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.checkedListSpeed = new DevExpress.XtraEditors.CheckedListBoxControl();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.checkSpeedAll = new DevExpress.XtraEditors.CheckEdit();
			this.checkSpeedSelected = new DevExpress.XtraEditors.CheckEdit();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.textInitString = new DevExpress.XtraEditors.TextEdit();
			this.textName = new DevExpress.XtraEditors.TextEdit();
			this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
			((ISupportInitialize)(this.panelControl1)).BeginInit();
			this.panelControl1.SuspendLayout();
			((ISupportInitialize)(this.comboComPortNumber.Properties)).BeginInit();
			((ISupportInitialize)(this.checkedListSpeed)).BeginInit();
			((ISupportInitialize)(this.checkSpeedAll.Properties)).BeginInit();
			((ISupportInitialize)(this.checkSpeedSelected.Properties)).BeginInit();
			((ISupportInitialize)(this.textInitString.Properties)).BeginInit();
			((ISupportInitialize)(this.textName.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// panelControl1
			// 
			this.panelControl1.Controls.Add(this.butOk);
			this.panelControl1.Controls.Add(this.butCancel);
			this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelControl1.Location = new System.Drawing.Point(0, 287);
			this.panelControl1.Name = "panelControl1";
			this.panelControl1.Size = new System.Drawing.Size(393, 45);
			this.panelControl1.TabIndex = 10;
			// 
			// butOk
			// 
			this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.butOk.ImageOptions.Image = Properties.Resources.Action_Save;
			this.butOk.Location = new System.Drawing.Point(175, 10);
			this.butOk.Name = "butOk";
			this.butOk.Size = new System.Drawing.Size(100, 23);
			this.butOk.TabIndex = 0;
			this.butOk.Text = "Сохранить";
			this.butOk.Click += new System.EventHandler(this.butOk_Click);
			// 
			// butCancel
			// 
			this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.butCancel.ImageOptions.Image = Properties.Resources.Action_Cancel;
			this.butCancel.Location = new System.Drawing.Point(281, 10);
			this.butCancel.Name = "butCancel";
			this.butCancel.Size = new System.Drawing.Size(100, 23);
			this.butCancel.TabIndex = 1;
			this.butCancel.Text = "Отмена";
			this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
			// 
			// comboComPortNumber
			// 
			this.comboComPortNumber.Location = new System.Drawing.Point(99, 35);
			this.comboComPortNumber.Name = "comboComPortNumber";
			this.comboComPortNumber.Properties.Buttons.AddRange(new EditorButton[] {
			new EditorButton(ButtonPredefines.Combo)});
			this.comboComPortNumber.Properties.DropDownRows = 13;
			this.comboComPortNumber.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
			this.comboComPortNumber.Size = new System.Drawing.Size(124, 20);
			this.comboComPortNumber.TabIndex = 3;
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(15, 38);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(29, 13);
			this.labelControl1.TabIndex = 2;
			this.labelControl1.Text = "Порт:";
			// 
			// checkedListSpeed
			// 
			this.checkedListSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.checkedListSpeed.CheckOnClick = true;
			this.checkedListSpeed.Location = new System.Drawing.Point(16, 82);
			this.checkedListSpeed.Name = "checkedListSpeed";
			this.checkedListSpeed.Size = new System.Drawing.Size(365, 143);
			this.checkedListSpeed.TabIndex = 7;
			// 
			// labelControl2
			// 
			this.labelControl2.Location = new System.Drawing.Point(16, 61);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(161, 13);
			this.labelControl2.TabIndex = 4;
			this.labelControl2.Text = "Разрешенные скорости обмена:";
			// 
			// checkSpeedAll
			// 
			this.checkSpeedAll.Location = new System.Drawing.Point(191, 59);
			this.checkSpeedAll.Name = "checkSpeedAll";
			this.checkSpeedAll.Properties.AutoWidth = true;
			this.checkSpeedAll.Properties.Caption = "все";
			this.checkSpeedAll.Properties.CheckBoxOptions.Style = CheckBoxStyle.Radio;
			this.checkSpeedAll.Properties.RadioGroupIndex = 0;
			this.checkSpeedAll.Size = new System.Drawing.Size(37, 17);
			this.checkSpeedAll.TabIndex = 5;
			this.checkSpeedAll.TabStop = false;
			this.checkSpeedAll.CheckedChanged += new System.EventHandler(this.checkSpeedAll_CheckedChanged);
			// 
			// checkSpeedSelected
			// 
			this.checkSpeedSelected.Location = new System.Drawing.Point(247, 59);
			this.checkSpeedSelected.Name = "checkSpeedSelected";
			this.checkSpeedSelected.Properties.AutoWidth = true;
			this.checkSpeedSelected.Properties.Caption = "только выделенные";
			this.checkSpeedSelected.Properties.CheckBoxOptions.Style = CheckBoxStyle.Radio;
			this.checkSpeedSelected.Properties.RadioGroupIndex = 0;
			this.checkSpeedSelected.Size = new System.Drawing.Size(124, 17);
			this.checkSpeedSelected.TabIndex = 6;
			this.checkSpeedSelected.TabStop = false;
			this.checkSpeedSelected.CheckedChanged += new System.EventHandler(this.checkSpeedAll_CheckedChanged);
			// 
			// labelControl3
			// 
			this.labelControl3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelControl3.Location = new System.Drawing.Point(16, 237);
			this.labelControl3.Name = "labelControl3";
			this.labelControl3.Size = new System.Drawing.Size(161, 13);
			this.labelControl3.TabIndex = 8;
			this.labelControl3.Text = "Строка инициализации модема:";
			// 
			// textInitString
			// 
			this.textInitString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textInitString.Location = new System.Drawing.Point(16, 257);
			this.textInitString.Name = "textInitString";
			this.textInitString.Size = new System.Drawing.Size(365, 20);
			this.textInitString.TabIndex = 9;
			// 
			// textName
			// 
			this.textName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textName.Location = new System.Drawing.Point(99, 9);
			this.textName.Name = "textName";
			this.textName.Size = new System.Drawing.Size(282, 20);
			this.textName.TabIndex = 1;
			// 
			// labelControl4
			// 
			this.labelControl4.Location = new System.Drawing.Point(16, 12);
			this.labelControl4.Name = "labelControl4";
			this.labelControl4.Size = new System.Drawing.Size(77, 13);
			this.labelControl4.TabIndex = 0;
			this.labelControl4.Text = "Наименование:";
			// 
			// VspFormModem
			// 
			this.AcceptButton = this.butOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.butCancel;
			this.ClientSize = new System.Drawing.Size(393, 332);
			this.Controls.Add(this.textName);
			this.Controls.Add(this.labelControl4);
			this.Controls.Add(this.textInitString);
			this.Controls.Add(this.checkSpeedSelected);
			this.Controls.Add(this.checkSpeedAll);
			this.Controls.Add(this.checkedListSpeed);
			this.Controls.Add(this.comboComPortNumber);
			this.Controls.Add(this.labelControl2);
			this.Controls.Add(this.labelControl3);
			this.Controls.Add(this.labelControl1);
			this.Controls.Add(this.panelControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.IconOptions.Image = Properties.Resources.GroupConnection_Modem_16x16;
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.MaximizeBox = false;
			this.Name = "VspFormModem";
			this.Text = "Модем";
			((ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			((ISupportInitialize)(this.comboComPortNumber.Properties)).EndInit();
			((ISupportInitialize)(this.checkedListSpeed)).EndInit();
			((ISupportInitialize)(this.checkSpeedAll.Properties)).EndInit();
			((ISupportInitialize)(this.checkSpeedSelected.Properties)).EndInit();
			((ISupportInitialize)(this.textInitString.Properties)).EndInit();
			((ISupportInitialize)(this.textName.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
