/*
 * Presents a dialog for choosing between a fixed percentage scale and fitting the output to a
 * number of pages wide, and returns the choice as a Tuple<int, float>. OnLoadData reads an
 * incoming tuple from Params.Objects into the two private properties, which map it onto the radio
 * buttons and spin boxes. ButOK_Click reads those properties back into Params.Result. The blok
 * flag lets the property setters change the spin boxes without the ValueChanged handlers switching
 * the selected radio button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
    public class VspFormScale:VspForm
    {
        /// <summary>
        /// True only while a property setter is writing to the controls; the ValueChanged handlers
        /// check it so programmatic changes don't reselect a radio button. Example: setting
        /// AutoFitToPagesWidth to 0 checks rbScaleFactor and resets numAutoFitToPagesWidth to 1,
        /// and without the flag that reset would check rbAutoFitToPagesWidth again.
        /// </summary>
        private bool blok = false;
        /// <summary>
        /// Zero means the percentage mode is selected; otherwise it is the page count, which the
        /// spin box limits to 1..10, so a nonzero value outside that range makes the setter throw.
        /// </summary>
        private int AutoFitToPagesWidth
        {
            get
            {
                if (rbAutoFitToPagesWidth.Checked)
                    return (int)numAutoFitToPagesWidth.Value;
                else
                    return 0;
            }
            set
            {
                blok = true;
                if (value == 0)
                {
                    rbScaleFactor.Checked = true;
                    numAutoFitToPagesWidth.Value = 1;
                }
                else
                {
                    rbAutoFitToPagesWidth.Checked = true;
                    numAutoFitToPagesWidth.Value = value;
                }
                blok = false;
            }
        }

        /// <summary>
        /// Percentage where 100 is normal size; the spin box accepts 1..1000, and the setter throws
        /// for values outside that range.
        /// </summary>
        private float ScaleFactor
        {
            get
            {
                return (float)numScaleFactor.Value;
            }
            set
            {
                blok = true;
                numScaleFactor.Value = (decimal)value;
                blok = false;
            }
        }

        public VspFormScale()
        {
            InitializeComponent();
            this.ClientSize = new Size(309, 98);
            this.Location = Control.MousePosition;
        }

        /// <summary>
        /// Only tuples of exactly this type are used; if several are present the last one wins, and
        /// AutoFitToPagesWidth is applied before ScaleFactor.
        /// </summary>
        protected override void OnLoadData()
        {
            foreach (object p in Params.Objects)
            {
                if (p is Tuple<int, float>)
                {
                    AutoFitToPagesWidth = ((Tuple<int, float>)p).Item1;
                    ScaleFactor = ((Tuple<int, float>)p).Item2;
                }
            }
        }

        private void ButOK_Click(object sender, EventArgs e)
        {
            Params.Result = new Tuple<int, float>(AutoFitToPagesWidth, ScaleFactor);
            Close();
        }

        /// <summary>
        /// Closes without setting Params.Result, so no new values are handed back.
        /// </summary>
        private void ButCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void numScaleFactor_ValueChanged(object sender, EventArgs e)
        {
            if (!blok)
                rbScaleFactor.Checked = true;
        }

        private void numAutoFitToPagesWidth_ValueChanged(object sender, EventArgs e)
        {
            if (!blok)
                rbAutoFitToPagesWidth.Checked = true;
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.numAutoFitToPagesWidth = new System.Windows.Forms.NumericUpDown();
            this.rbAutoFitToPagesWidth = new System.Windows.Forms.RadioButton();
            this.numScaleFactor = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.rbScaleFactor = new System.Windows.Forms.RadioButton();
            this.ButCancel = new System.Windows.Forms.Button();
            this.ButOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numAutoFitToPagesWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScaleFactor)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(150, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(97, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "ширина страницы";
            // 
            // numAutoFitToPagesWidth
            // 
            this.numAutoFitToPagesWidth.Location = new System.Drawing.Point(89, 36);
            this.numAutoFitToPagesWidth.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.numAutoFitToPagesWidth.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numAutoFitToPagesWidth.Name = "numAutoFitToPagesWidth";
            this.numAutoFitToPagesWidth.Size = new System.Drawing.Size(49, 21);
            this.numAutoFitToPagesWidth.TabIndex = 3;
            this.numAutoFitToPagesWidth.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numAutoFitToPagesWidth.ValueChanged += new System.EventHandler(this.numAutoFitToPagesWidth_ValueChanged);
            // 
            // rbAutoFitToPagesWidth
            // 
            this.rbAutoFitToPagesWidth.AutoSize = true;
            this.rbAutoFitToPagesWidth.Location = new System.Drawing.Point(6, 38);
            this.rbAutoFitToPagesWidth.Name = "rbAutoFitToPagesWidth";
            this.rbAutoFitToPagesWidth.Size = new System.Drawing.Size(80, 17);
            this.rbAutoFitToPagesWidth.TabIndex = 2;
            this.rbAutoFitToPagesWidth.TabStop = true;
            this.rbAutoFitToPagesWidth.Text = "Подогнать";
            this.rbAutoFitToPagesWidth.UseVisualStyleBackColor = true;
            // 
            // numScaleFactor
            // 
            this.numScaleFactor.Location = new System.Drawing.Point(105, 10);
            this.numScaleFactor.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numScaleFactor.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numScaleFactor.Name = "numScaleFactor";
            this.numScaleFactor.Size = new System.Drawing.Size(49, 21);
            this.numScaleFactor.TabIndex = 1;
            this.numScaleFactor.Value = new decimal(new int[] { 100, 0, 0, 0 });
            this.numScaleFactor.ValueChanged += new System.EventHandler(this.numScaleFactor_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(160, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(145, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "% от нормального размера";
            // 
            // rbScaleFactor
            // 
            this.rbScaleFactor.AutoSize = true;
            this.rbScaleFactor.Location = new System.Drawing.Point(6, 12);
            this.rbScaleFactor.Name = "rbScaleFactor";
            this.rbScaleFactor.Size = new System.Drawing.Size(101, 17);
            this.rbScaleFactor.TabIndex = 0;
            this.rbScaleFactor.TabStop = true;
            this.rbScaleFactor.Text = "Установить в: ";
            this.rbScaleFactor.UseVisualStyleBackColor = true;
            // 
            // ButCancel
            // 
            this.ButCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButCancel.Location = new System.Drawing.Point(222, 63);
            this.ButCancel.Name = "ButCancel";
            this.ButCancel.Size = new System.Drawing.Size(75, 23);
            this.ButCancel.TabIndex = 5;
            this.ButCancel.Text = "Отмена";
            this.ButCancel.UseVisualStyleBackColor = true;
            this.ButCancel.Click += new System.EventHandler(this.ButCancel_Click);
            // 
            // ButOK
            // 
            this.ButOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButOK.Location = new System.Drawing.Point(122, 63);
            this.ButOK.Name = "ButOK";
            this.ButOK.Size = new System.Drawing.Size(75, 23);
            this.ButOK.TabIndex = 4;
            this.ButOK.Text = "ОК";
            this.ButOK.UseVisualStyleBackColor = true;
            this.ButOK.Click += new System.EventHandler(this.ButOK_Click);
            // 
            // FormScale
            // 
            this.AcceptButton = this.ButOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.ButCancel;
            this.ClientSize = new System.Drawing.Size(309, 98);
            this.Controls.Add(this.ButOK);
            this.Controls.Add(this.ButCancel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.numAutoFitToPagesWidth);
            this.Controls.Add(this.rbScaleFactor);
            this.Controls.Add(this.rbAutoFitToPagesWidth);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numScaleFactor);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormScale";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Масштабирование";
            ((System.ComponentModel.ISupportInitialize)(this.numAutoFitToPagesWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScaleFactor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numAutoFitToPagesWidth;
        private System.Windows.Forms.RadioButton rbAutoFitToPagesWidth;
        private System.Windows.Forms.NumericUpDown numScaleFactor;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton rbScaleFactor;
        private System.Windows.Forms.Button ButCancel;
        private System.Windows.Forms.Button ButOK;
    }
}
