using System;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using ObvaTo.Forms.Properties;

namespace ObvaTo.Forms
{
    partial class VspFormReportSettings
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormReportSettings));
            imagesNav = new DevExpress.Utils.ImageCollection(components);
            panelControl2 = new DevExpress.XtraEditors.PanelControl();
            panelControl1 = new DevExpress.XtraEditors.PanelControl();
            cancelButton = new SimpleButton();
            btnSave = new SimpleButton();
            vspSplitContainerControl1 = new VspSplitContainerControl();
            navTree = new VspNavTreeList();
            pages = new DevExpress.XtraTab.XtraTabControl();
            pageMain = new DevExpress.XtraTab.XtraTabPage();
            groupMain = new DevExpress.XtraEditors.GroupControl();
            checkHour = new DevExpress.XtraEditors.CheckEdit();
            checkDay = new DevExpress.XtraEditors.CheckEdit();
            checkMonth = new DevExpress.XtraEditors.CheckEdit();
            textName = new DevExpress.XtraEditors.TextEdit();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            textDescription = new DevExpress.XtraEditors.TextEdit();
            pageReportItems = new DevExpress.XtraTab.XtraTabPage();
            groupControl2 = new DevExpress.XtraEditors.GroupControl();
            reportItemsControl = new VspDataControlReportItems();
            groupDataSource = new DevExpress.XtraEditors.GroupControl();
            ((System.ComponentModel.ISupportInitialize)imagesNav).BeginInit();
            ((System.ComponentModel.ISupportInitialize)panelControl2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)panelControl1).BeginInit();
            panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)vspSplitContainerControl1).BeginInit();
            vspSplitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)navTree).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pages).BeginInit();
            pages.SuspendLayout();
            pageMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupMain).BeginInit();
            groupMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)checkHour.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkDay.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkMonth.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textName.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textDescription.Properties).BeginInit();
            pageReportItems.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupControl2).BeginInit();
            groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupDataSource).BeginInit();
            groupDataSource.SuspendLayout();
            SuspendLayout();
            // 
            // imagesNav
            // 
            imagesNav.ImageStream = (ImageCollectionStreamer)resources.GetObject("imagesNav.ImageStream");
            imagesNav.InsertImage(Resources.Equip_Properties, "Equip_Properties", typeof(Resources), 0);
            imagesNav.Images.SetKeyName(0, "Equip_Properties");
            imagesNav.InsertImage(Resources.Report_Object_16x16, "Report_Object_16x16", typeof(Resources), 1);
            imagesNav.Images.SetKeyName(1, "Report_Object_16x16");
            // 
            // panelControl2
            // 
            panelControl2.Dock = System.Windows.Forms.DockStyle.Top;
            panelControl2.Location = new System.Drawing.Point(0, 0);
            panelControl2.Name = "panelControl2";
            panelControl2.Size = new System.Drawing.Size(672, 28);
            panelControl2.TabIndex = 9;
            // 
            // panelControl1
            // 
            panelControl1.Controls.Add(cancelButton);
            panelControl1.Controls.Add(btnSave);
            panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            panelControl1.Location = new System.Drawing.Point(0, 436);
            panelControl1.Name = "panelControl1";
            panelControl1.Size = new System.Drawing.Size(672, 45);
            panelControl1.TabIndex = 10;
            // 
            // cancelButton
            // 
            cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.ImageOptions.Image = Resources.Action_Cancel;
            cancelButton.Location = new System.Drawing.Point(560, 14);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(100, 23);
            cancelButton.TabIndex = 8;
            cancelButton.Tag = "4";
            cancelButton.Text = "Отмена";
            cancelButton.Click += new EventHandler(butCancel_Click);
            // 
            // btnSave
            // 
            btnSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnSave.ImageOptions.Image = Resources.Action_Ok;
            btnSave.Location = new System.Drawing.Point(454, 14);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(100, 23);
            btnSave.TabIndex = 7;
            btnSave.Tag = "4";
            btnSave.Text = "ОК";
            btnSave.Click += new EventHandler(butOk_Click);
            // 
            // vspSplitContainerControl1
            // 
            vspSplitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            vspSplitContainerControl1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            vspSplitContainerControl1.Location = new System.Drawing.Point(0, 28);
            vspSplitContainerControl1.Name = "vspSplitContainerControl1";
            // 
            // vspSplitContainerControl1.Panel1
            // 
            vspSplitContainerControl1.Panel1.Controls.Add(navTree);
            vspSplitContainerControl1.Panel1.MinSize = 100;
            vspSplitContainerControl1.Panel1.Text = "Panel1";
            // 
            // vspSplitContainerControl1.Panel2
            // 
            vspSplitContainerControl1.Panel2.Controls.Add(pages);
            vspSplitContainerControl1.Panel2.MinSize = 300;
            vspSplitContainerControl1.Panel2.Text = "Panel2";
            vspSplitContainerControl1.Size = new System.Drawing.Size(672, 408);
            vspSplitContainerControl1.SplitterPosition = 188;
            vspSplitContainerControl1.TabIndex = 11;
            vspSplitContainerControl1.Text = "vspSplitContainerControl1";
            // 
            // navTree
            // 
            navTree.Dock = System.Windows.Forms.DockStyle.Fill;
            navTree.Location = new System.Drawing.Point(0, 0);
            navTree.Name = "navTree";
            navTree.RowHeight = 23;
            navTree.Size = new System.Drawing.Size(184, 400);
            navTree.StateImageList = imagesNav;
            navTree.TabIndex = 0;
            navTree.CompareNodeValues += new DevExpress.XtraTreeList.CompareNodeValuesEventHandler(navTree_CompareNodeValues);
            navTree.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(navTree_AfterFocusNode);
            // 
            // pages
            // 
            pages.Dock = System.Windows.Forms.DockStyle.Fill;
            pages.Location = new System.Drawing.Point(0, 0);
            pages.Name = "pages";
            pages.SelectedTabPage = pageMain;
            pages.ShowTabHeader = DevExpress.Utils.DefaultBoolean.True;
            pages.Size = new System.Drawing.Size(470, 400);
            pages.TabIndex = 0;
            pages.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] { pageMain, pageReportItems });
            pages.TabStop = false;
            // 
            // pageMain
            // 
            pageMain.Controls.Add(groupDataSource);
            pageMain.Controls.Add(groupMain);
            pageMain.Name = "pageMain";
            pageMain.Size = new System.Drawing.Size(462, 372);
            pageMain.Text = "pageMain";
            // 
            // groupMain
            // 
            groupMain.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupMain.Appearance.BackColor = System.Drawing.Color.Transparent;
            groupMain.Appearance.Options.UseBackColor = true;
            groupMain.Controls.Add(textName);
            groupMain.Controls.Add(labelControl2);
            groupMain.Controls.Add(labelControl1);
            groupMain.Controls.Add(textDescription);
            groupMain.Location = new System.Drawing.Point(3, 3);
            groupMain.Name = "groupMain";
            groupMain.Size = new System.Drawing.Size(455, 77);
            groupMain.TabIndex = 0;
            groupMain.Text = "Основные параметры";
            // 
            // checkHour
            // 
            checkHour.Location = new System.Drawing.Point(100, 22);
            checkHour.Name = "checkHour";
            checkHour.Properties.AutoWidth = true;
            checkHour.Properties.Caption = "часовой";
            checkHour.Size = new System.Drawing.Size(61, 17);
            checkHour.TabIndex = 61;
            checkHour.Tag = "pollDataProperties";
            // 
            // checkDay
            // 
            checkDay.Location = new System.Drawing.Point(100, 45);
            checkDay.Name = "checkDay";
            checkDay.Properties.AutoWidth = true;
            checkDay.Properties.Caption = "суточный";
            checkDay.Size = new System.Drawing.Size(69, 17);
            checkDay.TabIndex = 62;
            checkDay.Tag = "pollDataProperties";
            // 
            // checkMonth
            // 
            checkMonth.Location = new System.Drawing.Point(100, 68);
            checkMonth.Name = "checkMonth";
            checkMonth.Properties.AutoWidth = true;
            checkMonth.Properties.Caption = "месячный";
            checkMonth.Size = new System.Drawing.Size(69, 17);
            checkMonth.TabIndex = 63;
            checkMonth.Tag = "pollDataProperties";
            // 
            // textName
            // 
            textName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            textName.Location = new System.Drawing.Point(100, 22);
            textName.Name = "textName";
            textName.Size = new System.Drawing.Size(348, 20);
            textName.TabIndex = 0;
            // 
            // labelControl2
            // 
            labelControl2.Location = new System.Drawing.Point(10, 50);
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new System.Drawing.Size(53, 13);
            labelControl2.TabIndex = 60;
            labelControl2.Text = "Описание:";
            // 
            // labelControl1
            // 
            labelControl1.Location = new System.Drawing.Point(10, 25);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new System.Drawing.Size(77, 13);
            labelControl1.TabIndex = 58;
            labelControl1.Text = "Наименование:";
            // 
            // textDescription
            // 
            textDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            textDescription.Location = new System.Drawing.Point(100, 48);
            textDescription.Name = "textDescription";
            textDescription.Size = new System.Drawing.Size(348, 20);
            textDescription.TabIndex = 59;
            // 
            // pageReportItems
            // 
            pageReportItems.Controls.Add(groupControl2);
            pageReportItems.Name = "pageReportItems";
            pageReportItems.Size = new System.Drawing.Size(514, 372);
            pageReportItems.Text = "pageReportItems";
            // 
            // groupControl2
            // 
            groupControl2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupControl2.Controls.Add(reportItemsControl);
            groupControl2.Location = new System.Drawing.Point(3, 3);
            groupControl2.Name = "groupControl2";
            groupControl2.Size = new System.Drawing.Size(507, 366);
            groupControl2.TabIndex = 1;
            groupControl2.Text = "Объекты отчета";
            // 
            // reportItemsControl
            // 
            reportItemsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            reportItemsControl.ExportFileName = "Document";
            reportItemsControl.Location = new System.Drawing.Point(4, 19);
            reportItemsControl.LookAndFeel.UseDefaultLookAndFeel = false;
            reportItemsControl.LookAndFeel.UseWindowsXPTheme = true;
            reportItemsControl.Name = "reportItemsControl";
            reportItemsControl.Size = new System.Drawing.Size(499, 342);
            reportItemsControl.TabIndex = 0;
            // 
            // groupDataSource
            // 
            groupDataSource.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupDataSource.Controls.Add(checkMonth);
            groupDataSource.Controls.Add(checkDay);
            groupDataSource.Controls.Add(checkHour);
            groupDataSource.Location = new System.Drawing.Point(3, 86);
            groupDataSource.Name = "groupDataSource";
            groupDataSource.Size = new System.Drawing.Size(455, 97);
            groupDataSource.TabIndex = 1;
            groupDataSource.Text = "Тип архива";
            // 
            // VspFormReportSettings
            // 
            AcceptButton = btnSave;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(672, 481);
            Controls.Add(vspSplitContainerControl1);
            Controls.Add(panelControl1);
            Controls.Add(panelControl2);
            IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("VspFormReportSettings.IconOptions.Icon");
            IconOptions.Image = Resources.ReportEdit_16x16;
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MinimumSize = new System.Drawing.Size(540, 420);
            Name = "VspFormReportSettings";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Настройки отчетной формы";
            Shown += new EventHandler(VspFormReportSettings_Shown);
            ((System.ComponentModel.ISupportInitialize)imagesNav).EndInit();
            ((System.ComponentModel.ISupportInitialize)panelControl2).EndInit();
            ((System.ComponentModel.ISupportInitialize)panelControl1).EndInit();
            panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)vspSplitContainerControl1).EndInit();
            vspSplitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)navTree).EndInit();
            ((System.ComponentModel.ISupportInitialize)pages).EndInit();
            pages.ResumeLayout(false);
            pageMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)groupMain).EndInit();
            groupMain.ResumeLayout(false);
            groupMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)checkHour.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkDay.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkMonth.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textName.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textDescription.Properties).EndInit();
            pageReportItems.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)groupControl2).EndInit();
            groupControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)groupDataSource).EndInit();
            groupDataSource.ResumeLayout(false);
            groupDataSource.PerformLayout();
            ResumeLayout(false);
        }
        #endregion

        private DevExpress.Utils.ImageCollection imagesNav;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private VspSplitContainerControl vspSplitContainerControl1;
        private VspNavTreeList navTree;
        private DevExpress.XtraTab.XtraTabControl pages;
        private DevExpress.XtraTab.XtraTabPage pageMain;
        private DevExpress.XtraEditors.GroupControl groupMain;
        private DevExpress.XtraEditors.CheckEdit checkHour;
        private DevExpress.XtraEditors.CheckEdit checkDay;
        private DevExpress.XtraEditors.CheckEdit checkMonth;
        private DevExpress.XtraEditors.TextEdit textName;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraEditors.SimpleButton btnSave;
        private DevExpress.XtraEditors.TextEdit textDescription;
        private DevExpress.XtraTab.XtraTabPage pageReportItems;
        private VspDataControlReportItems reportItemsControl;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.XtraEditors.GroupControl groupDataSource;
    }
}
