/*
 * Base DevExpress user control that keeps its own look-and-feel, registered components and child
 * controls in step with the global default skin, and can hold a unit-of-work session and a data
 * session that it disposes with itself. The constructor subscribes to global style changes, and
 * both loading and each later style change run the same restyling pass. Derived controls may opt
 * into user-rights and user-objects change notifications, which reach them through virtual hooks.
 * Derived controls call RaiseDataChanged to notify listeners.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ObvaTo.Data;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using DevExpress.LookAndFeel;

namespace ObvaTo.Forms {
	public class VspUserControl : DevExpress.XtraEditors.XtraUserControl {
		public VspUserControl() : base() {


            this.InitializeComponent();
            // Created before subscribing to StyleChanged because the handler enumerates this list.
            LookAndFeelComponents = new List<ISupportLookAndFeel>();
			UserLookAndFeel.Default.StyleChanged += LookAndFeel_StyleChanged;
		}

		public List<ISupportLookAndFeel> LookAndFeelComponents { get; private set; }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDataLoaded { get; protected set; } = false;

		#region Designer
		// Required designer variable.
		private System.ComponentModel.IContainer components = null;

		// Clean up any resources being used.
		protected override void Dispose(bool disposing) {
			// Handlers on the static singletons would otherwise keep this control reachable and
			// keep calling it after disposal; removing a handler that was never added does
			// nothing.
			if (disposing) {
                ObvaTo.Services.Clients.VspClient.Default.UserRightsChanged -= VspClient_UserRightsChanged;
                ObvaTo.Services.StatusInfo.Default.UserObjectsChanged -= StatusInfo_UserObjectsChanged;
                UserLookAndFeel.Default.StyleChanged -= LookAndFeel_StyleChanged;
                // The DontDispose flags let a session owned elsewhere be shared; set them when the
                // session must outlive this control.
                if (!this.SessionDontDispose && this.Session != null) {
					this.Session.Dispose();
				}
				if(!this.DataSessionDontDispose && this.DataSession != null) {
					this.DataSession.Dispose();
				}
				if(components != null) {
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
		#endregion

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DevExpress.Xpo.UnitOfWork Session { get; set; } = null;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool SessionDontDispose { get; set; } = false;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public VspDataSessionBase DataSession { get; set; } = null;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool DataSessionDontDispose { get; set; } = false;

		private void VspClient_UserRightsChanged(object sender, EventArgs e) {
			OnUserRightsChanged();
		}
		protected virtual void OnUserRightsChanged() {
		}

		/// <summary>
		/// Opt-in and not idempotent: calling twice adds the handler twice, so the hook runs twice
		/// per event while Dispose removes only one copy.
		/// </summary>
		protected void SubscribeToUserRightsChanged() {
            ObvaTo.Services.Clients.VspClient.Default.UserRightsChanged += new EventHandler(VspClient_UserRightsChanged);
        }
		protected void SubscribeToUserObjectsChanged() {
            ObvaTo.Services.StatusInfo.Default.UserObjectsChanged += StatusInfo_UserObjectsChanged;
        }
        private void StatusInfo_UserObjectsChanged(object sender, StatusInfoEventArgs e) {
            OnUserObjectsChanged(e);
        }
        protected virtual void OnUserObjectsChanged(StatusInfoEventArgs e) {


        }

        private void LookAndFeel_StyleChanged(object sender, EventArgs e) {
			UpdateSkinControls();
		}
		void UpdateSkinControls() {
			// Restyling touches only items whose UseDefaultLookAndFeel differs from allowSkin; the
			// third SetStyle argument sets that flag, e.g. with no skin object every item still
			// using the default is switched off it.
			bool allowSkin = VspFormManager.SkinObject != null;
			if(LookAndFeel.UseDefaultLookAndFeel != allowSkin) {
				LookAndFeel.SetStyle(UserLookAndFeel.Default.Style, true, allowSkin);
			}
			foreach(ISupportLookAndFeel item in LookAndFeelComponents) {
				if(item.LookAndFeel.UseDefaultLookAndFeel != allowSkin)
					item.LookAndFeel.SetStyle(UserLookAndFeel.Default.Style, true, allowSkin);
			}
			// A child that is also in LookAndFeelComponents is reached twice, but after the first
			// pass it already matches, so nothing changes.
			var allChildControls = VspFormCommonHelper.GetAllChildControls(this);
			foreach(var ctrl in allChildControls) {
				var supportLookAndFeelControl = ctrl as ISupportLookAndFeel;
				if(supportLookAndFeelControl != null) {
					if(supportLookAndFeelControl.LookAndFeel.UseDefaultLookAndFeel != allowSkin) {
						supportLookAndFeelControl.LookAndFeel.SetStyle(UserLookAndFeel.Default.Style, true, allowSkin);
					}
				}
			}
			// Runs after every item is restyled, so overrides see the final styles.
			OnUpdateSkin();
		}
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Skipped in the designer so design-time styles are left alone.
            if (!DesignMode) {
                UpdateSkinControls();
            }
        }

        public virtual void OnFormLoad() {
        }
		protected virtual void OnUpdateSkin() {
		}

		public event EventHandler<EventArgs> DataChanged;

		protected void RaiseDataChanged() {
			DataChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
