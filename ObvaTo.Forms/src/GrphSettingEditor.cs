/*
 * Modal dialog that edits four chart flags held in internal fields. The caller sets the fields,
 * calls FillData to show them in the check boxes, and then shows the form. Each CheckedChanged
 * handler copies its box back into its field at once. The fields therefore hold the edited values
 * even after Cancel, and a caller has to check DialogResult before using them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
	public class GrphSettingEditor : Form
	{
		#region Параметры редактора

		/// <summary>
		/// Exchanged with the caller: set before FillData, read once the dialog closes.
		/// </summary>
		internal bool m_sort;
		internal bool m_grphPrm51;
		internal bool m_adaptiveMin;
		internal bool m_allData;

		#endregion

		private IContainer components;
		private CheckBox CheckSort;
		private CheckBox CheckGrphPrm51;
		private CheckBox Check30min;
		public Button ButCancel;
		public Button ButOK;
		private CheckBox Check30minaqs;

		//Конструктор
		public GrphSettingEditor()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Setting Checked here fires the change handlers, which write the same values back to the
		/// fields.
		/// </summary>
		public void FillData()
		{
			CheckSort.Checked = m_sort;
			CheckGrphPrm51.Checked = m_grphPrm51;
			Check30min.Checked = m_adaptiveMin;
			Check30minaqs.Checked = m_allData;
		}

		private void ButOK_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}
		private void ButCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void CheckSort_CheckedChanged(object sender, EventArgs e)
		{
			m_sort = CheckSort.Checked;
		}
		private void CheckGrphPrm51_CheckedChanged(object sender, EventArgs e)
		{
			m_grphPrm51 = CheckGrphPrm51.Checked;
		}
		private void Check30min_CheckedChanged(object sender, EventArgs e)
		{
			m_adaptiveMin = Check30min.Checked;
		}
		private void Check30minaqs_CheckedChanged(object sender, EventArgs e)
		{
			m_allData = Check30minaqs.Checked;
		}

		/// <summary>
		/// The components container is disposed only on an explicit Dispose, not from the finalizer
		/// path.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GrphSettingEditor));
			this.CheckSort = new System.Windows.Forms.CheckBox();
			this.CheckGrphPrm51 = new System.Windows.Forms.CheckBox();
			this.Check30min = new System.Windows.Forms.CheckBox();
			this.ButCancel = new System.Windows.Forms.Button();
			this.ButOK = new System.Windows.Forms.Button();
			this.Check30minaqs = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// CheckSort
			// 
			this.CheckSort.AutoSize = true;
			this.CheckSort.Location = new System.Drawing.Point(12, 12);
			this.CheckSort.Name = "CheckSort";
			this.CheckSort.Size = new System.Drawing.Size(184, 17);
			this.CheckSort.TabIndex = 0;
			this.CheckSort.Text = "Сортировать данные в архивах";
			this.CheckSort.UseVisualStyleBackColor = true;
			this.CheckSort.CheckedChanged += new System.EventHandler(this.CheckSort_CheckedChanged);
			// 
			// CheckGrphPrm51
			// 
			this.CheckGrphPrm51.AutoSize = true;
			this.CheckGrphPrm51.Location = new System.Drawing.Point(12, 35);
			this.CheckGrphPrm51.Name = "CheckGrphPrm51";
			this.CheckGrphPrm51.Size = new System.Drawing.Size(180, 17);
			this.CheckGrphPrm51.TabIndex = 1;
			this.CheckGrphPrm51.Text = "Строить спец. графики CT-51";
			this.CheckGrphPrm51.UseVisualStyleBackColor = true;
			this.CheckGrphPrm51.CheckedChanged += new System.EventHandler(this.CheckGrphPrm51_CheckedChanged);
			// 
			// Check30min
			// 
			this.Check30min.AutoSize = true;
			this.Check30min.Location = new System.Drawing.Point(12, 58);
			this.Check30min.Name = "Check30min";
			this.Check30min.Size = new System.Drawing.Size(198, 17);
			this.Check30min.TabIndex = 2;
			this.Check30min.Text = "Использовать 30-ти мин. интервалы";
			this.Check30min.UseVisualStyleBackColor = true;
			this.Check30min.CheckedChanged += new System.EventHandler(this.Check30min_CheckedChanged);
			// 
			// ButCancel
			// 
			this.ButCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ButCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ButCancel.Location = new System.Drawing.Point(137, 115);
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
			this.ButOK.Location = new System.Drawing.Point(56, 115);
			this.ButOK.Name = "ButOK";
			this.ButOK.Size = new System.Drawing.Size(75, 23);
			this.ButOK.TabIndex = 4;
			this.ButOK.Text = "ОК";
			this.ButOK.UseVisualStyleBackColor = true;
			this.ButOK.Click += new System.EventHandler(this.ButOK_Click);
			// 
			// Check30minaqs
			// 
			this.Check30minaqs.AutoSize = true;
			this.Check30minaqs.Location = new System.Drawing.Point(12, 81);
			this.Check30minaqs.Name = "Check30minaqs";
			this.Check30minaqs.Size = new System.Drawing.Size(163, 17);
			this.Check30minaqs.TabIndex = 3;
			this.Check30minaqs.Text = "Отображать все точки aqs";
			this.Check30minaqs.UseVisualStyleBackColor = true;
			this.Check30minaqs.CheckedChanged += new System.EventHandler(this.Check30minaqs_CheckedChanged);
			// 
			// GrphSettingEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(224, 150);
			this.Controls.Add(this.Check30minaqs);
			this.Controls.Add(this.ButCancel);
			this.Controls.Add(this.ButOK);
			this.Controls.Add(this.Check30min);
			this.Controls.Add(this.CheckGrphPrm51);
			this.Controls.Add(this.CheckSort);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(230, 175);
			this.Name = "GrphSettingEditor";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Параметры графика";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
