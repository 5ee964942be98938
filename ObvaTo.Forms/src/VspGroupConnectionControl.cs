/*
 * A DevExpress user control for choosing a group connection's type and editing its settings in the
 * editor for that type. Init builds the service, loads the device list from the server and builds
 * Props from the record. It then creates one item per connection group, places each editor hidden
 * in the scrollable panel, selects the record's group and only then subscribes to combo changes.
 * Choosing another group replaces Props with defaults for that group, and UpdateEditor shows its
 * editor. Setting EquipType narrows the combo to the groups that equipment type allows, and
 * ValidateData and SaveData hand off to the selected editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using ObvaTo.Api;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Services.GroupConnection;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	public class VspGroupConnectionControl : VspUserControl
	{
		/// <summary>
		/// Device list obtained from the server; assigning a different list reference refreshes the
		/// visible editor's data.
		/// </summary>
		private List<DeviceDescription> existDevices;
		private EquipTypeInfo equipTypeInfo;
		private ConnectionTypeEnum connectionType;

		private IContainer components;
		private LabelControl labelConnectionTypes;
		private ImageComboBoxEdit comboConnectionTypes;
		private DevExpress.Utils.ImageCollection images;
		private GroupControl groupSettings;
		private XtraScrollableControl scrollableControl;
		private GroupControl groupMain;

		/// <summary>
		/// Holds one item per group type, filled in Init; the equipment-type filter picks combo
		/// items from it, and UpdateEditor walks it to hide every editor but the selected one.
		/// </summary>
		private Dictionary<ConnectionGroupTypeEnum, VspGroupConnectionItem> connectionGroups = new Dictionary<ConnectionGroupTypeEnum, VspGroupConnectionItem>();

		public GroupConnectionTypeService GroupConnectionTypeService { get; private set; }

		public GroupControl GroupMain
		{
			get { return this.groupMain; }
		}

		internal SerialPortViewOptions SerialPortViewOptions { get; private set; }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public GroupConnectionProps Props { get; private set; }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public EquipTypeInfo EquipType
		{
			get { return this.equipTypeInfo; }
			set
			{
				// Reacts only to a new reference, so reassigning the same instance does not
				// rebuild the combo.
				if (!ReferenceEquals(this.equipTypeInfo, value))
				{
					this.equipTypeInfo = value;
					this.OnEquipTypeChanged();
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<DeviceDescription> ExistDevices
		{
			get { return this.existDevices; }
			set
			{
				if (!ReferenceEquals(this.existDevices, value))
				{
					this.existDevices = value;
					this.OnExistDevicesChanged();
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ConnectionTypeEnum ConnectionType
		{
			get { return this.connectionType; }
			internal set
			{
				// ConnectionTypeChanged fires only on a real change; the internal setter is used
				// by UpdateEditor after an editor loads its data.
				if (this.connectionType != value)
				{
					this.connectionType = value;
					this.ConnectionTypeChanged?.Invoke(this, new VspDataTypeConnectionChangedEventArgs(this.connectionType));
				}
			}
		}

		public event EventHandler<VspDataTypeConnectionChangedEventArgs> ConnectionTypeChanged;

		public VspGroupConnectionControl()
		{
			this.InitializeComponent();

			this.SerialPortViewOptions = new SerialPortViewOptions()
			{
				AllowUseNotExistPort1 = true,
				AllowUseNotExistSelectedPort = true,
			};

			// With no group chosen yet, the settings group box starts hidden.
			this.UpdateEditor(null);
		}

		public void Init(DbGroupConnection group, GroupConnectionTypeServiceOptions options)
		{
			this.SerialPortViewOptions.AllowSelectFirstPort = options.AllowSelectFirstPort;

			// A new service is created on each Init; a null Devices list means the server request
			// failed, and ExistDevices then keeps its previous value.
			this.GroupConnectionTypeService = new GroupConnectionTypeService(VspClient.Default, StatusInfo.Default, options);
			this.GroupConnectionTypeService.Init(group.SystemNodeId.Id);
			if (this.GroupConnectionTypeService.Devices != null)
			{
				this.ExistDevices = this.GroupConnectionTypeService.Devices;
			}
			else
			{
				XtraMessageBox.Show(this, "Не удалось получить перечень устройств с сервера.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// A new record still without a type (Unknown, as a new object has it, or None) gets
			// serial-group defaults and is stamped as SerialRadioModem, so the save path always
			// sees a concrete type.
			if (group.Session.IsNewObject(group) && (group.Type == (Int32)ConnectionTypeEnum.Unknown || group.Type == (Int32)ConnectionTypeEnum.None))
			{
				this.Props = this.GroupConnectionTypeService.ConnectionGroupTypes.First(r => r.Type == ConnectionGroupTypeEnum.Serial).Create(group.SystemNodeId.Id);
				group.Type = (Int32)ConnectionTypeEnum.SerialRadioModem;
			}
			else
			{
				// An existing record maps its stored type to the owning group, and that group's
				// Get reads the current settings from the record.
				this.Props = this.GroupConnectionTypeService.ConnectionGroupTypes.First(r => r.Type == ConnectionTypeHelper.FindConnectionType((ConnectionTypeEnum)group.Type).Group.Type).Get(group);
			}

			foreach (var groupType in this.GroupConnectionTypeService.ConnectionGroupTypes)
			{
				VspGroupConnectionItem connectionGroup;
				// Each group's editor is added hidden and transparent to the same scrollable
				// panel, so UpdateEditor shows one at a time by toggling visibility.
				this.connectionGroups[groupType.Type] = connectionGroup = new VspGroupConnectionItem(groupType);
				this.comboConnectionTypes.Properties.Items.Add(connectionGroup.ComboItem);
				if (connectionGroup.Editor != null)
				{
					connectionGroup.Editor.GroupConnectionControl = this;
					connectionGroup.Editor.Visible = false;
					connectionGroup.Editor.Appearance.BackColor = Color.Transparent;
					connectionGroup.Editor.Appearance.Options.UseBackColor = true;
					this.scrollableControl.Controls.Add(connectionGroup.Editor);
				}
			}

			var v = this.connectionGroups[ConnectionTypeHelper.ConnectionTypes[this.Props.Type].Group.Type];

			this.comboConnectionTypes.SelectedItem = v.ComboItem;
			this.UpdateEditor(v);
			this.comboConnectionTypes.Properties.DropDownRows = this.comboConnectionTypes.Properties.Items.Count;
			// Subscribing only after the initial selection stops that selection from running the
			// handler, which would overwrite the Props just loaded from the record with defaults.
			this.comboConnectionTypes.SelectedValueChanged += this.comboConnectionTypes_SelectedValueChanged;
		}

		private VspGroupConnectionItem GetSelectedGroupItem()
		{
			// The combo item's Value carries the VspGroupConnectionItem; null means nothing is
			// selected.
			var item = this.comboConnectionTypes.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem;
			if (item is null)
			{
				return null;
			}
			return (VspGroupConnectionItem)item.Value;
		}

		private void OnExistDevicesChanged()
		{
			var selectedItem = this.GetSelectedGroupItem();
			if (selectedItem != null && selectedItem.Editor != null)
			{
				// Only the selected group's editor is told to reload its device-dependent part.
				selectedItem.Editor.UpdateDataPart(true);
			}
		}

		private void comboConnectionTypes_SelectedValueChanged(Object sender, EventArgs e)
		{
			var groupItem = this.GetSelectedGroupItem();
			if (groupItem != null)
			{
				// Switching groups discards the current settings: for example, going from Serial
				// to Modem creates default Modem props that keep only the SystemNodeId.
				this.Props = groupItem.GroupType.Create(this.Props.SystemNodeId);
			}
			this.UpdateEditor(groupItem);
		}

		private void UpdateEditor(VspGroupConnectionItem vspGroupConnectionItem)
		{
			if (vspGroupConnectionItem != null && vspGroupConnectionItem.Editor != null)
			{
				foreach (var connectionGroup in this.connectionGroups)
				{
					if (connectionGroup.Value != vspGroupConnectionItem && connectionGroup.Value.Editor != null)
					{
						connectionGroup.Value.Editor.Visible = false;
					}
				}

				// The editor loads Props before it is asked for its connection type, so
				// ConnectionType reflects the loaded settings.
				vspGroupConnectionItem.Editor.LoadData(this.Props, this.GroupConnectionTypeService.Options);
				this.ConnectionType = vspGroupConnectionItem.Editor.GetSelectedConnectionType();
				// The None group still loads data and sets ConnectionType, but the settings box is
				// hidden since it has nothing to show.
				if (vspGroupConnectionItem.Type != ConnectionGroupTypeEnum.None)
				{
					vspGroupConnectionItem.Editor.Visible = true;
					this.groupSettings.Text = vspGroupConnectionItem.Name;
					this.groupSettings.Visible = true;
				}
				else
				{
					this.groupSettings.Visible = false;
				}
			}
			else
			{
				this.groupSettings.Visible = false;
			}
		}


		private void OnEquipTypeChanged()
		{
			// The prior selection is remembered so it can be restored if the new equipment type
			// still allows it.
			var selectedItem = this.comboConnectionTypes.SelectedItem;

			this.comboConnectionTypes.Properties.Items.BeginUpdate();
			this.comboConnectionTypes.Properties.Items.Clear();

			ConnectionGroupTypeEnum[] defaultList = null;

			if (this.equipTypeInfo != null)
			{
				// With a null equipment type no items are added and the combo ends up empty.
				var equipTypeConnectionTypes = ConnectionTypeHelper.GetConnectionTypes(equipTypeInfo, ConnectionTypeCaseEnum.GroupConnection);
				var comboBoxItems = this.connectionGroups.Where(c => equipTypeConnectionTypes.Contains(c.Key)).Select(c => c.Value.ComboItem).ToArray();
				this.comboConnectionTypes.Properties.Items.AddRange(comboBoxItems);
				defaultList = this.connectionGroups.Where(c => equipTypeConnectionTypes.Contains(c.Key)).Select(c => c.Value.Type).ToArray();
			}

			this.comboConnectionTypes.Properties.Items.EndUpdate();

			if (selectedItem != null && this.comboConnectionTypes.Properties.Items.Contains(selectedItem))
			{
				this.comboConnectionTypes.SelectedItem = selectedItem;
				return;
			}

			if (this.comboConnectionTypes.Properties.Items.Count > 0)
			{
				var index = 0;

				if (defaultList != null)
				{
					// defaultList is built by the same filter as the combo items, so its indexes
					// match them; for allowed groups [None, Serial, Modem] index 1 selects Serial,
					// and if only None is allowed the lookup gives -1 and falls back to 0.
					index = Array.FindIndex(defaultList, c => c != ConnectionGroupTypeEnum.None);
					if (index == -1)
					{
						index = 0;
					}
				}
				// Once Init has subscribed, changing the index runs the handler, which creates
				// default props for the chosen group.
				this.comboConnectionTypes.SelectedIndex = index;
			}
			else
			{
				// An empty combo raises no change, so the handler is called directly; it finds no
				// selection and hides the settings box.
				this.comboConnectionTypes_SelectedValueChanged(this, EventArgs.Empty);
			}
		}

		internal Boolean ValidateData(UnitOfWork session)
		{
			// Without a selected group the user is warned and focus returns to the combo.
			if (this.comboConnectionTypes.SelectedItem == null)
			{
				XtraMessageBox.Show(
							this,
							"Не указан тип подключения.",
							VspFormManager.AppCaptionName,
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning
						);
				this.comboConnectionTypes.Focus();
				return false;
			}

			var groupItem = (VspGroupConnectionItem)((DevExpress.XtraEditors.Controls.ImageComboBoxItem)this.comboConnectionTypes.SelectedItem).Value;
			// Fails when the item has no editor; otherwise the outcome rests on the editor's own
			// checks against the session.
			return groupItem != null && groupItem.Editor != null && groupItem.Editor.ValidateData(session);
		}

		internal Boolean SaveData(DbGroupConnection group)
		{
			var groupItem = (VspGroupConnectionItem)((DevExpress.XtraEditors.Controls.ImageComboBoxItem)this.comboConnectionTypes.SelectedItem).Value;
			// The selected group's editor writes its settings into the record, and its result is
			// returned.
			return groupItem != null && groupItem.Editor != null && groupItem.Editor.SaveData(group);
		}

		public void OnUpdateSystemNode(Int32 systemNodeId)
		{
			// Updating Props keeps the node id for later group switches, which build new props
			// from Props.SystemNodeId.
			this.Props.SystemNodeId = systemNodeId;
			var groupItem = (VspGroupConnectionItem)((DevExpress.XtraEditors.Controls.ImageComboBoxItem)this.comboConnectionTypes.SelectedItem).Value;
			groupItem.Editor.OnUpdateSystemNode(systemNodeId);
		}

		protected override void Dispose(Boolean disposing)
		{
			if (disposing && this.components != null)
			{
				// The components container owns the image collection created with it.
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: images 0–6 are the group icons inserted from resources and named by
		/// key, and the combo uses the collection as its SmallImages.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			var resources = new ComponentResourceManager(typeof(VspGroupConnectionControl));
			this.labelConnectionTypes = new LabelControl();
			this.comboConnectionTypes = new ImageComboBoxEdit();
			this.images = new DevExpress.Utils.ImageCollection(this.components);
			this.groupSettings = new GroupControl();
			this.scrollableControl = new XtraScrollableControl();
			this.groupMain = new GroupControl();
			((ISupportInitialize)this.comboConnectionTypes.Properties).BeginInit();
			((ISupportInitialize)this.images).BeginInit();
			((ISupportInitialize)this.groupSettings).BeginInit();
			this.groupSettings.SuspendLayout();
			((ISupportInitialize)this.groupMain).BeginInit();
			this.groupMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelConnectionTypes
			// 
			this.labelConnectionTypes.Location = new Point(10, 34);
			this.labelConnectionTypes.Name = "labelConnectionTypes";
			this.labelConnectionTypes.Size = new Size(95, 13);
			this.labelConnectionTypes.TabIndex = 2;
			this.labelConnectionTypes.Text = "Тип подключения:";
			// 
			// comboConnectionTypes
			// 
			this.comboConnectionTypes.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.comboConnectionTypes.Location = new Point(132, 31);
			this.comboConnectionTypes.Name = "comboConnectionTypes";
			this.comboConnectionTypes.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			this.comboConnectionTypes.Properties.DropDownRows = 10;
			this.comboConnectionTypes.Properties.SmallImages = this.images;
			this.comboConnectionTypes.Size = new Size(274, 20);
			this.comboConnectionTypes.TabIndex = 3;
			// 
			// images
			// 
			this.images.ImageStream = (DevExpress.Utils.ImageCollectionStreamer)resources.GetObject("images.ImageStream");
			this.images.InsertImage(Properties.Resources.GroupConnection_None_16x16, "GroupConnection_None_16x16", typeof(Properties.Resources), 0);
			this.images.Images.SetKeyName(0, "GroupConnection_None_16x16");
			this.images.InsertImage(Properties.Resources.GroupConnection_Serial_16x16, "GroupConnection_Serial_16x16", typeof(Properties.Resources), 1);
			this.images.Images.SetKeyName(1, "GroupConnection_Serial_16x16");
			this.images.InsertImage(Properties.Resources.GroupConnection_Modem_16x16, "GroupConnection_Modem_16x16", typeof(Properties.Resources), 2);
			this.images.Images.SetKeyName(2, "GroupConnection_Modem_16x16");
			this.images.InsertImage(Properties.Resources.GroupConnection_Radio_16x16, "GroupConnection_Radio_16x16", typeof(Properties.Resources), 3);
			this.images.Images.SetKeyName(3, "GroupConnection_Radio_16x16");
			this.images.InsertImage(Properties.Resources.GroupConnection_Opto_16x16, "GroupConnection_Opto_16x16", typeof(Properties.Resources), 4);
			this.images.Images.SetKeyName(4, "GroupConnection_Opto_16x16");
			this.images.InsertImage(Properties.Resources.GroupConnection_ASSV_16x16, "GroupConnection_ASSV_16x16", typeof(Properties.Resources), 5);
			this.images.Images.SetKeyName(5, "GroupConnection_ASSV_16x16");
			this.images.InsertImage(Properties.Resources.GroupConnection_Network_16x16, "GroupConnection_Network_16x16", typeof(Properties.Resources), 6);
			this.images.Images.SetKeyName(6, "GroupConnection_Network_16x16");
			this.images.Images.SetKeyName(7, "logo.png");
			this.images.Images.SetKeyName(8, "teleofis_logo.png");
			this.images.Images.SetKeyName(9, "esco_logo.png");
			this.images.Images.SetKeyName(10, "eldis_logo.png");
			this.images.Images.SetKeyName(11, "bars.png");
			this.images.Images.SetKeyName(12, "USR_IOT.png");
			this.images.Images.SetKeyName(13, "irz_small.png");
			this.images.Images.SetKeyName(14, "bitcord.png");
			this.images.Images.SetKeyName(15, "pulsar.png");
			this.images.Images.SetKeyName(16, "euromobile.png");
			this.images.Images.SetKeyName(17, "ebyte.png");
			this.images.Images.SetKeyName(18, "lers.png");
			this.images.Images.SetKeyName(19, "LoRa.png");
			this.images.Images.SetKeyName(20, "karat902small.png");
			this.images.Images.SetKeyName(21, "Usb.png");
			// 
			// groupSettings
			// 
			this.groupSettings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.groupSettings.Controls.Add(this.scrollableControl);
			this.groupSettings.Location = new Point(10, 58);
			this.groupSettings.Name = "groupSettings";
			this.groupSettings.Size = new Size(396, 210);
			this.groupSettings.TabIndex = 4;
			this.groupSettings.Text = "Параметры";
			// 
			// scrollableControl
			// 
			this.scrollableControl.Appearance.BackColor = Color.Transparent;
			this.scrollableControl.Appearance.Options.UseBackColor = true;
			this.scrollableControl.Dock = DockStyle.Fill;
			this.scrollableControl.Location = new Point(4, 19);
			this.scrollableControl.Name = "scrollableControl";
			this.scrollableControl.Size = new Size(388, 186);
			this.scrollableControl.TabIndex = 0;
			this.scrollableControl.TabStop = false;
			// 
			// groupMain
			// 
			this.groupMain.Controls.Add(this.labelConnectionTypes);
			this.groupMain.Controls.Add(this.groupSettings);
			this.groupMain.Controls.Add(this.comboConnectionTypes);
			this.groupMain.Dock = DockStyle.Fill;
			this.groupMain.Location = new Point(0, 0);
			this.groupMain.Name = "groupMain";
			this.groupMain.Size = new Size(415, 277);
			this.groupMain.TabIndex = 0;
			this.groupMain.Text = "Настройки подключения";
			// 
			// VspGroupConnectionControl
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.Controls.Add(this.groupMain);
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.Name = "VspGroupConnectionControl";
			this.Size = new Size(415, 277);
			((ISupportInitialize)this.comboConnectionTypes.Properties).EndInit();
			((ISupportInitialize)this.images).EndInit();
			((ISupportInitialize)this.groupSettings).EndInit();
			this.groupSettings.ResumeLayout(false);
			((ISupportInitialize)this.groupMain).EndInit();
			this.groupMain.ResumeLayout(false);
			this.groupMain.PerformLayout();
			this.ResumeLayout(false);
		}

	}
}
