/*
 * Binds an ASEV group-connection settings panel to its Props object. OnLoadData copies the stored
 * values into the editors, and Update writes them back. The redirect-endpoint controls, their item
 * list and a data-event subscription are set up only when the registry internal flags contain
 * AllowRedirectEndpoints. OnUpdateSystemNode rebuilds the endpoint list after the system node
 * changes. DataEventToObject keeps that list in step as endpoint records are put or removed, first
 * moving any off-thread event onto the UI thread.
 */
using System;
using System.Linq;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
	internal partial class VspGroupConnectionSettingsASEV : VspGroupConnectionSettings, ISubscriberToObject
	{
		public VspGroupConnectionSettingsASEV()
		{
			InitializeComponent();
		}

		protected override void OnLoadData()
		{
			networkAddress.Text = Props.NetworkAddress;

			adapter.Properties.MaxLength = 8;
			adapter.Text = Props.Adapter;

			password.Properties.MaxLength = 6;
			password.Text = Props.Password;

			checkDirectEquipRequests.Checked = Props.Properties.HasFlag(DbGroupConnectionPropertyEnum.DirectEquipRequestsOnly);

			int top;

			// The stored timeout and port are used only when Props already has type ASEV. Any
			// other type gets 15 seconds and port 3060, which Update then saves along with the
			// switch to ASEV.
			if (Props.Type == ConnectionTypeEnum.ASEV)
			{
				timeOut.Value = Props.TimeOut;
				networkPort.Text = Props.NetworkPort.ToString();
			}
			else
			{
				timeOut.Value = 15;
				networkPort.Text = @"3060";
			}

			if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints"))
			{
				checkRedirectEndpoints.Checked = Props.Redirect;

				endPoint.Properties.Items.Clear();
				endPoint.Properties.Items.AddRange(
					Props.EndPoints.Select(
						r => new ImageComboBoxItem(r.Name, r, r.Image)
					).ToArray()
				);

				// Selects the item whose value is the endpoint with Id equal to Props.EndPoint;
				// FirstOrDefault yields null when none matches.
				endPoint.SelectedItem = endPoint.Properties.Items.GetItem(Props.EndPoints.FirstOrDefault(r => r.Id == Props.EndPoint));

				UpdateEnabled_RedirectEndpoints();

				ObvaTo.Services.Clients.VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Data,
					VspDataHelper.XpoClasses.DbRedirectEndpoint);
			}

			// The redirect row is shown only outside search mode. When it is hidden, the checkbox
			// is cleared so that Update stores Redirect as false and the endpoint as null.
			if (!Options.MustBeInSearch && VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints"))
			{
				checkRedirectEndpoints.Visible =
					endPoint.Visible = true;

				top = endPoint.Bottom + 4;
			}
			else
			{
				checkRedirectEndpoints.Checked = false;
				checkRedirectEndpoints.Visible =
					endPoint.Visible = false;

				top = timeOut.Bottom + 4;
			}

			// An undocked panel shrinks to end 4 pixels below its last visible row.
			if (Dock == System.Windows.Forms.DockStyle.None)
			{
				Height = top;
			}
		}

		private void checkRedirectEndpoints_CheckedChanged(object sender, EventArgs e)
		{
			UpdateEnabled_RedirectEndpoints();
		}

		private void UpdateEnabled_RedirectEndpoints()
		{
			endPoint.Enabled = checkRedirectEndpoints.Checked;
		}

		protected override void Update()
		{
			Props.Type = ConnectionTypeEnum.ASEV;
			Props.Adapter = adapter.Text;
			Props.NetworkAddress = networkAddress.Text;
			// A blank port is stored as null. Otherwise int.Parse relies on the port mask, which
			// accepts only 1 to 65535: "3060" parses, while "65536" cannot be typed.
			Props.NetworkPort = ObvaTo.StringHelper.IsNullOrWhiteSpace(networkPort.Text)
				? null
				: int.Parse(networkPort.Text);
			Props.Password = password.Text;
			Props.TimeOut = (int)timeOut.Value;
			// Assigns the whole flag value, so only DirectEquipRequestsOnly or None is stored.
			Props.Properties = checkDirectEquipRequests.Checked
				? DbGroupConnectionPropertyEnum.DirectEquipRequestsOnly
				: DbGroupConnectionPropertyEnum.None;

			if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints"))
			{
				Props.Redirect = checkRedirectEndpoints.Checked;
				// The endpoint id is kept only while redirect is checked; an edit value that is
				// not an EndPoint gives null.
				Props.EndPoint = checkRedirectEndpoints.Checked
					? (endPoint.EditValue as EndPoint)?.Id
					: null;
			}
		}

		internal override void OnUpdateSystemNode(int systemNodeId)
		{
			base.OnUpdateSystemNode(systemNodeId);

			if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints"))
			{
				// Clears the chosen endpoint and reloads the list from the group type, so no
				// endpoint of the previous node stays selected.
				Props.EndPoint = null;
				Props.EndPoints = GroupConnectionItem.GroupType.EndPoints;

				endPoint.Properties.Items.Clear();
				endPoint.Properties.Items.AddRange(
					Props.EndPoints.Select(
						r => new ImageComboBoxItem(r.Name, r, r.Image)
					).ToArray()
				);

				endPoint.SelectedItem = endPoint.Properties.Items.GetItem(Props.EndPoints.FirstOrDefault(r => r.Id == Props.EndPoint));
			}
		}

		public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
		{
			// Events may arrive on another thread; the call is re-posted to the UI thread and this
			// invocation returns.
			if (InvokeRequired)
			{
				BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), sender, args);
				return;
			}

			if (args.ClassInfo == VspDataHelper.XpoClasses.DbRedirectEndpoint)
			{
				var item = endPoint.Properties.Items.FirstOrDefault(r => ((EndPoint)r.Value).Id == args.Id);

				switch (args.EventType)
				{
					case DataEventTypeEnum.PutObject:
						var target = Session.GetObjectByKey<ObvaTo.Data.SpDef.DbRedirectEndpoint>(args.Id, true);
						// Skips records that fail to load or that belong to a system node other
						// than Props.SystemNodeId.
						if (target == null || target.SystemNodeId.Id != Props.SystemNodeId) break;

						if (item == null)
						{
							// An unknown endpoint is added with image index 0; an endpoint already
							// listed only has its caption renamed.
							endPoint.Properties.Items.Add(new ImageComboBoxItem(target.Name, new EndPoint
							{
								Id = target.Id,
								Name = target.Name,
								Image = 0
							}, 0));
						}
						else
						{
							item.Description = target.Name;
						}
						break;

					case DataEventTypeEnum.RemoveObject:
						if (item != null)
						{
							var wasSelected = endPoint.SelectedItem == item;
							endPoint.Properties.Items.Remove(item);
							// Removing the selected item falls back to the first remaining one, or
							// none when the list is empty.
							if (wasSelected)
								endPoint.SelectedItem = endPoint.Properties.Items.FirstOrDefault();
						}
						break;
				}
			}
		}

		/// <summary>
		/// Maps the subscriber's IsDisposed onto the control's own disposed state.
		/// </summary>
		bool ISubscriber.IsDisposed
		{
			get { return base.IsDisposed; }
		}

	}
}
