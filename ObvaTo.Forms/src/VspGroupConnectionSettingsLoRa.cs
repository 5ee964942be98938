/*
 * Edits LoRa connection settings, which are a LoRa server choice, a hex DevEUI identifier and a
 * timeout shown as days, hours, minutes and seconds. OnLoadData copies Props into the editors and
 * then subscribes to DbLoRaServer data events. Update writes them back, storing the timeout as
 * whole seconds. DataEventToObject adds, renames or drops combo items as servers are saved or
 * removed. A combo item holds either a LoraServer model from Props or a DbLoRaServer from a save
 * event, so Id lookups test both.
 */
using System;
using System.ComponentModel;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    internal partial class VspGroupConnectionSettingsLoRa : VspGroupConnectionSettings, ISubscriberToObject
    {
        public VspGroupConnectionSettingsLoRa()
        {
            // Builds the child controls only; values arrive through OnLoadData.
            this.InitializeComponent();
        }

        /// <inheritdoc />
        protected override void OnLoadData()
        {
            // Clearing before AddRange stops a reload from duplicating entries.
            this.serverLoRa.Properties.Items.Clear();
            this.serverLoRa.Properties.Items.AddRange(
                this.Props.LoraServers.Select(r => new DevExpress.XtraEditors.Controls.ImageComboBoxItem(r.Name, r, 0))
                    .ToArray()
            );
            // EditValue becomes the matching LoraServer, or null when no item's Id equals
            // Props.ServerLoRa.
            this.serverLoRa.EditValue = this.serverLoRa.Properties.Items.FirstOrDefault(
                r => ((Api.Models.GroupConnection.LoraServer) r.Value).Id == this.Props.ServerLoRa
            )?.Value;
            // With the hex mask this allows up to 16 hex digits for the DevEUI.
            this.adapter.Properties.MaxLength = 16;
            this.adapter.Text = this.Props.Adapter;
            // Props.TimeOut counts seconds, for example 93784 is shown as 1.02:03:04.
            this.timeOut.TimeSpan = TimeSpan.FromSeconds(this.Props.TimeOut);
            // Subscribing last means events are delivered only once the editors hold their loaded
            // values.
            VspClient.Default.SubscribeToDataEvents(this.Session, this, SubscriberTarget.ToObject, VspDataHelper.XpoClasses.DbLoRaServer);
        }

        /// <inheritdoc />
        protected override void Update()
        {
            this.Props.Type = ConnectionTypeEnum.LoRa;
            this.Props.Adapter = this.adapter.Text;
            // SelectedIndex -1 stores null; a DbLoRaServer gives its own Id, and any other value
            // is treated as a LoraServer.
            this.Props.ServerLoRa = this.serverLoRa.SelectedIndex == -1 ? (int?)null : (this.serverLoRa.EditValue is DbLoRaServer dbServer ? dbServer.Id : ((Api.Models.GroupConnection.LoraServer) this.serverLoRa.EditValue).Id);
            // TotalSeconds is cut to an int, so 1.02:03:04 saves as 86400 + 7200 + 180 + 4 =
            // 93784.
            this.Props.TimeOut = (int) this.timeOut.TimeSpan.TotalSeconds;
        }

        /// <inheritdoc />
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            // A call from another thread is queued onto the UI thread with BeginInvoke, and this
            // call returns at once.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DataEventToObjectEventHandler(this.DataEventToObject), sender, args);
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbLoRaServer)
            {
                // Compares Ids for both item kinds; null means the server is not in the list.
                var item = this.serverLoRa.Properties.Items.Cast<DevExpress.XtraEditors.Controls.ImageComboBoxItem>().FirstOrDefault(it => it.Value is DbLoRaServer db ? db.Id == args.Id : ((Api.Models.GroupConnection.LoraServer)it.Value).Id == args.Id);
                switch (args.EventType)
                {
                    case DataEventTypeEnum.Save:
                        // A server missing from the session ends the Save case with no change.
                        var server = this.Session.GetObjectByKey<DbLoRaServer>(args.Id, true);
                        if(server == null)
                            break;
                        // Only servers on this connection's system node stay listed; a matching
                        // one is added or renamed, and any other is removed.
                        if (server.SystemNodeId.Id == this.Props.SystemNodeId)
                        {
                            if (item == null)
                            {
                                this.serverLoRa.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(server.Name, server, 0));
                            }
                            else
                            {
                                item.Description = server.Name;
                            }
                        }
                        else
                        {
                            this.serverLoRa.Properties.Items.Remove(item);
                        }
                        break;
                    case DataEventTypeEnum.Remove:
                        if (item != null)
                        {
                            // Deselects first, so the removed item does not stay as the editor's
                            // value.
                            if (this.serverLoRa.SelectedItem == item)
                            {
                                this.serverLoRa.SelectedItem = null;
                            }

                            this.serverLoRa.Properties.Items.Remove(item);
                        }
            
                        break;
                    // Event types other than Save and Remove are ignored.
                    default:
                        return;
                }
            }
        }

        #region ISubscriber

        /// <inheritdoc />
        bool ISubscriber.IsDisposed => this.IsDisposed;

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspGroupConnectionSettingsLoRa));
            this.adapter = new DevExpress.XtraEditors.TextEdit();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.images = new DevExpress.Utils.ImageCollection(this.components);
            this.labLoRaServer = new DevExpress.XtraEditors.LabelControl();
            this.serverLoRa = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.timeOut = new DevExpress.XtraEditors.TimeSpanEdit();
            ((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.images)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverLoRa.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // adapter
            // 
            this.adapter.CausesValidation = false;
            this.adapter.Location = new System.Drawing.Point(174, 43);
            this.adapter.Name = "adapter";
            this.adapter.Properties.BeepOnError = false;
            this.adapter.Properties.MaskSettings.Set("MaskManagerType", typeof(DevExpress.Data.Mask.RegExpMaskManager));
            this.adapter.Properties.MaskSettings.Set("mask", "[0-9A-Fa-f]+");
            this.adapter.Size = new System.Drawing.Size(169, 20);
            this.adapter.TabIndex = 3;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(10, 46);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(154, 13);
            this.labelControl6.TabIndex = 2;
            this.labelControl6.Text = "Идентификатор DevEUI (hex):";
            // 
            // images
            // 
            this.images.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("images.ImageStream")));
            this.images.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_LoRa_16x16, "GroupConnection_LoRa_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.images.Images.SetKeyName(0, "GroupConnection_LoRa_16x16");
            // 
            // labLoRaServer
            // 
            this.labLoRaServer.Location = new System.Drawing.Point(10, 20);
            this.labLoRaServer.Name = "labLoRaServer";
            this.labLoRaServer.Size = new System.Drawing.Size(68, 13);
            this.labLoRaServer.TabIndex = 0;
            this.labLoRaServer.Text = "Сервер LoRa:";
            // 
            // serverLoRa
            // 
            this.serverLoRa.Location = new System.Drawing.Point(84, 17);
            this.serverLoRa.Name = "serverLoRa";
            this.serverLoRa.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.serverLoRa.Properties.SmallImages = this.images;
            this.serverLoRa.Properties.Sorted = true;
            this.serverLoRa.Size = new System.Drawing.Size(259, 20);
            this.serverLoRa.TabIndex = 1;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(195, 72);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(59, 13);
            this.labelControl4.TabIndex = 6;
            this.labelControl4.Text = "дн.чч:мн:сс";
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(10, 72);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(50, 13);
            this.labelControl3.TabIndex = 4;
            this.labelControl3.Text = "Тайм-аут:";
            // 
            // timeOut
            // 
            this.timeOut.EditValue = System.TimeSpan.Parse("00:00:00");
            this.timeOut.Location = new System.Drawing.Point(84, 69);
            this.timeOut.Name = "timeOut";
            this.timeOut.Properties.BeepOnError = false;
            this.timeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeOut.Properties.DisplayFormat.FormatString = "dd.hh:mm:ss";
            this.timeOut.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.timeOut.Properties.EditFormat.FormatString = "dd.hh:mm:ss";
            this.timeOut.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.timeOut.Properties.MaskSettings.Set("mask", "dd.hh:mm:ss");
            this.timeOut.Properties.MaskSettings.Set("allowNegativeValues", false);
            this.timeOut.Size = new System.Drawing.Size(103, 20);
            this.timeOut.TabIndex = 5;
            // 
            // VspGroupConnectionSettingsLoRa
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.timeOut);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.serverLoRa);
            this.Controls.Add(this.labLoRaServer);
            this.Controls.Add(this.adapter);
            this.Controls.Add(this.labelControl6);
            this.Name = "VspGroupConnectionSettingsLoRa";
            this.Size = new System.Drawing.Size(346, 106);
            ((System.ComponentModel.ISupportInitialize)(this.adapter.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.images)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverLoRa.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        /// <summary>
        /// DevEUI text, limited by its mask to hexadecimal digits.
        /// </summary>
        private DevExpress.XtraEditors.TextEdit adapter;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.Utils.ImageCollection images;
        private DevExpress.XtraEditors.LabelControl labLoRaServer;
        private DevExpress.XtraEditors.ImageComboBoxEdit serverLoRa;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        /// <summary>
        /// Shows the timeout as dd.hh:mm:ss and rejects negative values; it starts at zero until
        /// OnLoadData sets it.
        /// </summary>
        private DevExpress.XtraEditors.TimeSpanEdit timeOut;
    }
}
