namespace ObvaTo.Forms.GroupOperations.Controls;

public partial class CustomPropertyGroupOperationControl
{
    private System.ComponentModel.IContainer? components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Код, автоматически созданный конструктором компонентов

    private void InitializeComponent()
    {
        ((System.ComponentModel.ISupportInitialize)(this.viewEditorCombo)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.editorText)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.editorInt)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.editorDouble)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.editorDateTime)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.editorDateTime.CalendarTimeProperties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.editorBoolean)).BeginInit();
        this.SuspendLayout();
        // 
        // editorInt
        // 
        this.editorInt.MaskSettings.Set("mask", "N00");
        // 
        // editorDateTime
        // 
        this.editorDateTime.DisplayFormat.FormatString = "dd/MM/yyyy HH:mm:ss";
        this.editorDateTime.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
        this.editorDateTime.MaskSettings.Set("mask", "dd/MM/yyyy HH:mm:ss");
        // 
        // CustomPropertyGroupOperationControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.Name = "CustomPropertyGroupOperationControl";
        ((System.ComponentModel.ISupportInitialize)(this.viewEditorCombo)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.editorText)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.editorInt)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.editorDouble)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.editorDateTime.CalendarTimeProperties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.editorDateTime)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.editorBoolean)).EndInit();
        this.ResumeLayout(false);

    }

    #endregion
}
