/*
 * Edits the connection settings for the IOT_Vega_Server type, which are a LoRa server choice and a
 * timeout in whole seconds. OnLoadData fills the server combo from Props.LoraServers, selects the
 * stored server and subscribes to DbLoRaServer data events. Update writes the type, timeout and
 * selected server Id back into Props. DataEventToObject keeps the combo in step with server saves
 * and removals, on the UI thread. Combo items may hold either a LoraServer model or a DbLoRaServer
 * object, so every Id lookup handles both.
 */
#region

using System;
using System.ComponentModel;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Services.Clients;
using ObvaTo.Data.SpDef;

#endregion

namespace ObvaTo.Forms
{
    internal partial class VspGroupConnectionSettingsIOT_Vega_Server : VspGroupConnectionSettings, ISubscriberToObject
    {
        public VspGroupConnectionSettingsIOT_Vega_Server()
        {
            // Only builds the child controls; the combo and timeout are filled later by
            // OnLoadData.
            this.InitializeComponent();
        }

        /// <inheritdoc />
        protected override void OnLoadData()
        {
            // Clearing first keeps a repeated load from listing the same servers twice.
            this.serverLoRa.Properties.Items.Clear();
            this.serverLoRa.Properties.Items.AddRange(
                this.Props.LoraServers.Select(r => new DevExpress.XtraEditors.Controls.ImageComboBoxItem(r.Name, r, 0))
                    .ToArray()
            );
            // With this control as the target, later saves and removals of DbLoRaServer records
            // come back through DataEventToObject.
            VspClient.Default.SubscribeToDataEvents(
                this.Session,
                this,
                SubscriberTarget.ToObject,
                VspDataHelper.XpoClasses.DbLoRaServer
            );            
            // Selects the item whose Id equals Props.ServerLoRa; with no match, or a null
            // ServerLoRa, EditValue becomes null and nothing is selected.
            this.serverLoRa.EditValue = this.serverLoRa.Properties.Items.FirstOrDefault(
                r => ((Api.Models.GroupConnection.LoraServer) r.Value).Id == this.Props.ServerLoRa
            )?.Value;
            // The stored timeout is kept only when these settings already have this type; settings
            // of another type start at 3 seconds, inside the spin editor's 1 to 1000 range.
            this.timeOut.Value = this.Props.Type == ConnectionTypeEnum.IOT_Vega_Server
                ? this.Props.TimeOut
                : 3;
        }
        
        /// <inheritdoc />
        protected override void Update()
        {
            this.Props.Type = ConnectionTypeEnum.IOT_Vega_Server;
            this.Props.TimeOut = (int)this.timeOut.Value;
            // SelectedIndex -1 stores null; otherwise the Id comes from a DbLoRaServer added by a
            // save event, or else from a LoraServer loaded from Props.
            this.Props.ServerLoRa = this.serverLoRa.SelectedIndex == -1 ? (int?)null : (this.serverLoRa.EditValue as DbLoRaServer)?.Id ?? ((Api.Models.GroupConnection.LoraServer) this.serverLoRa.EditValue).Id;
        }

        /// <inheritdoc />
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args)
        {
            // Events may arrive off the UI thread; BeginInvoke re-posts the same call to the
            // control's thread and returns without waiting.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DataEventToObjectEventHandler(this.DataEventToObject), sender, args);
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbLoRaServer)
            {
                // Matches either kind of item by Id; item is null when the server is not listed.
                var item = this.serverLoRa.Properties.Items.Cast<DevExpress.XtraEditors.Controls.ImageComboBoxItem>().FirstOrDefault(it => ((it.Value as DbLoRaServer)?.Id ?? ((Api.Models.GroupConnection.LoraServer)it.Value).Id) == args.Id);
                switch (args.EventType)
                {
                    case DataEventTypeEnum.Save:
                        // Looks the saved server up in the session by key; if it is not found, the
                        // list is left unchanged.
                        var server = this.Session.GetObjectByKey<DbLoRaServer>(args.Id, true);
                        if(server == null)
                            break;
                        // A server on this connection's system node is added, or has its caption
                        // refreshed, while one under another node is taken out of the list.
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
                            // The selection is cleared before the item goes, so the editor is not
                            // left holding a value no longer in its list.
                            if (this.serverLoRa.SelectedItem == item)
                            {
                                this.serverLoRa.SelectedItem = null;
                            }

                            this.serverLoRa.Properties.Items.Remove(item);
                        }
            
                        break;
                    // Other event types leave the list untouched.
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
            if( disposing && (this.components != null) )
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspGroupConnectionSettingsIOT_Vega_Server));
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.timeOut = new DevExpress.XtraEditors.SpinEdit();
            this.imagesRedirectEndpoints = new DevExpress.Utils.ImageCollection(this.components);
            this.serverLoRa = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.labLoRaServer = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesRedirectEndpoints)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverLoRa.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(10, 51);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(50, 13);
            this.labelControl3.TabIndex = 2;
            this.labelControl3.Text = "Тайм-аут:";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(173, 51);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(21, 13);
            this.labelControl4.TabIndex = 4;
            this.labelControl4.Text = "сек.";
            // 
            // timeOut
            // 
            this.timeOut.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeOut.Location = new System.Drawing.Point(95, 48);
            this.timeOut.Name = "timeOut";
            this.timeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.timeOut.Properties.Mask.EditMask = "\\d+";
            this.timeOut.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.timeOut.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.timeOut.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeOut.Size = new System.Drawing.Size(72, 20);
            this.timeOut.TabIndex = 3;
            // 
            // imagesRedirectEndpoints
            // 
            this.imagesRedirectEndpoints.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesRedirectEndpoints.ImageStream")));
            this.imagesRedirectEndpoints.InsertImage(global::ObvaTo.Forms.Properties.Resources.GroupConnection_RedirectEndpoint_16x16, "GroupConnection_RedirectEndpoint_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imagesRedirectEndpoints.Images.SetKeyName(0, "GroupConnection_RedirectEndpoint_16x16");
            // 
            // serverLoRa
            // 
            this.serverLoRa.Location = new System.Drawing.Point(95, 17);
            this.serverLoRa.Name = "serverLoRa";
            this.serverLoRa.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.serverLoRa.Properties.Sorted = true;
            this.serverLoRa.Size = new System.Drawing.Size(298, 20);
            this.serverLoRa.TabIndex = 1;
            // 
            // labLoRaServer
            // 
            this.labLoRaServer.Location = new System.Drawing.Point(10, 20);
            this.labLoRaServer.Name = "labLoRaServer";
            this.labLoRaServer.Size = new System.Drawing.Size(68, 13);
            this.labLoRaServer.TabIndex = 0;
            this.labLoRaServer.Text = "Сервер LoRa:";
            // 
            // VspGroupConnectionSettingsIOT_Vega_Server
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.serverLoRa);
            this.Controls.Add(this.labLoRaServer);
            this.Controls.Add(this.timeOut);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl3);
            this.Name = "VspGroupConnectionSettingsIOT_Vega_Server";
            this.Size = new System.Drawing.Size(417, 91);
            ((System.ComponentModel.ISupportInitialize)(this.timeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imagesRedirectEndpoints)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.serverLoRa.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        /// <summary>
        /// Whole seconds, limited to 1–1000 and to digits by its mask.
        /// </summary>
        private DevExpress.XtraEditors.SpinEdit timeOut;
        private DevExpress.Utils.ImageCollection imagesRedirectEndpoints;
        /// <summary>
        /// Sorted is set, so display order need not match the order items were added.
        /// </summary>
        private DevExpress.XtraEditors.ImageComboBoxEdit serverLoRa;
        private DevExpress.XtraEditors.LabelControl labLoRaServer;
    }
}
