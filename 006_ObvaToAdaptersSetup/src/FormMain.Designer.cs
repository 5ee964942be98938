namespace ObvaTo.Adapters.Setup
{
    partial class FormMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        DevExpress.XtraEditors.SpinEdit spinServerPort;
        DevExpress.XtraEditors.ImageComboBoxEdit comboCommunication;
        DevExpress.XtraEditors.CheckEdit checkAsevEthernet;
        DevExpress.XtraEditors.SpinEdit spinAsevSelfPort;
        DevExpress.XtraEditors.SpinEdit spinAsevServerPort;
        DevExpress.XtraEditors.TextEdit textAsevSelfIP;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
