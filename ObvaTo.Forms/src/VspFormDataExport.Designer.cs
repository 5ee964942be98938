namespace ObvaTo.Forms
{
    partial class VspFormDataExport
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormDataExport));
            this.wizard = new DevExpress.XtraWizard.WizardControl();
            this.pageData = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.progressPanelData = new DevExpress.XtraWaitForm.ProgressPanel();
            this.dataTree = new ObvaTo.Forms.VspDataControlExternalDataTree();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.pageComplete = new DevExpress.XtraWizard.CompletionWizardPage();
            this.butFilePath = new DevExpress.XtraEditors.SimpleButton();
            this.textFilePath = new DevExpress.XtraEditors.TextEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.progressPanelComplete = new DevExpress.XtraWaitForm.ProgressPanel();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.treeObjects = new ObvaTo.Forms.VspTreeList();
            this.colObject = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colData = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.colState = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.worker = new ObvaTo.VspThread(this.components);
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.wizard)).BeginInit();
            this.wizard.SuspendLayout();
            this.pageData.SuspendLayout();
            this.pageComplete.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textFilePath.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeObjects)).BeginInit();
            this.SuspendLayout();
            // 
            // wizard
            // 
            this.wizard.Appearance.AeroWizardTitle.BackColor = System.Drawing.Color.Transparent;
            this.wizard.Appearance.AeroWizardTitle.Options.UseBackColor = true;
            this.wizard.Appearance.ExteriorPage.BackColor = System.Drawing.Color.Transparent;
            this.wizard.Appearance.ExteriorPage.Options.UseBackColor = true;
            this.wizard.Appearance.ExteriorPageTitle.BackColor = System.Drawing.Color.Transparent;
            this.wizard.Appearance.ExteriorPageTitle.Options.UseBackColor = true;
            this.wizard.Appearance.Page.BackColor = System.Drawing.Color.Transparent;
            this.wizard.Appearance.Page.Options.UseBackColor = true;
            this.wizard.Appearance.PageTitle.BackColor = System.Drawing.Color.Transparent;
            this.wizard.Appearance.PageTitle.Options.UseBackColor = true;
            this.wizard.Controls.Add(this.pageData);
            this.wizard.Controls.Add(this.pageComplete);
            this.wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizard.FinishText = "Сохранить";
            this.wizard.Name = "wizard";
            this.wizard.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.pageData,
            this.pageComplete});
            this.wizard.Size = new System.Drawing.Size(784, 561);
            this.wizard.Text = "";
            this.wizard.WizardStyle = DevExpress.XtraWizard.WizardStyle.WizardAero;
            this.wizard.SelectedPageChanged += new DevExpress.XtraWizard.WizardPageChangedEventHandler(this.wizard_SelectedPageChanged);
            this.wizard.FinishClick += new System.ComponentModel.CancelEventHandler(this.wizard_FinishClick);
            this.wizard.NextClick += new DevExpress.XtraWizard.WizardCommandButtonClickEventHandler(this.wizard_NextClick);
            // 
            // pageData
            // 
            this.pageData.Controls.Add(this.progressPanelData);
            this.pageData.Controls.Add(this.dataTree);
            this.pageData.Controls.Add(this.labelControl2);
            this.pageData.Name = "pageData";
            this.pageData.Size = new System.Drawing.Size(724, 393);
            this.pageData.Text = "Выбор данных для экспорта";
            // 
            // progressPanelData
            // 
            this.progressPanelData.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.progressPanelData.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.progressPanelData.Appearance.Options.UseBackColor = true;
            this.progressPanelData.AppearanceCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.progressPanelData.AppearanceCaption.Options.UseFont = true;
            this.progressPanelData.AppearanceDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.progressPanelData.AppearanceDescription.Options.UseFont = true;
            this.progressPanelData.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.progressPanelData.Caption = "";
            this.progressPanelData.CaptionToDescriptionDistance = 4;
            this.progressPanelData.ImageHorzOffset = 10;
            this.progressPanelData.Location = new System.Drawing.Point(44, 312);
            this.progressPanelData.Name = "progressPanelData";
            this.progressPanelData.ShowCaption = false;
            this.progressPanelData.Size = new System.Drawing.Size(350, 50);
            this.progressPanelData.TabIndex = 5;
            this.progressPanelData.Visible = false;
            // 
            // dataTree
            // 
            this.dataTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataTree.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.dataTree.Location = new System.Drawing.Point(16, 39);
            this.dataTree.Name = "dataTree";
            this.dataTree.SecondImagesTree = null;
            this.dataTree.Size = new System.Drawing.Size(692, 342);
            this.dataTree.TabIndex = 1;
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(16, 20);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(167, 13);
            this.labelControl2.TabIndex = 0;
            this.labelControl2.Text = "Выберите данные для экспорта:";
            // 
            // pageComplete
            // 
            this.pageComplete.Controls.Add(this.butFilePath);
            this.pageComplete.Controls.Add(this.textFilePath);
            this.pageComplete.Controls.Add(this.labelControl3);
            this.pageComplete.Controls.Add(this.progressPanelComplete);
            this.pageComplete.Controls.Add(this.labelControl1);
            this.pageComplete.Controls.Add(this.treeObjects);
            this.pageComplete.Name = "pageComplete";
            this.pageComplete.Size = new System.Drawing.Size(724, 393);
            this.pageComplete.Text = "Обработка данных";
            // 
            // butFilePath
            // 
            this.butFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.butFilePath.Location = new System.Drawing.Point(629, 15);
            this.butFilePath.Name = "butFilePath";
            this.butFilePath.Size = new System.Drawing.Size(75, 23);
            this.butFilePath.TabIndex = 7;
            this.butFilePath.Text = "Обзор...";
            this.butFilePath.Click += new System.EventHandler(this.butFilePath_Click);
            // 
            // textFilePath
            // 
            this.textFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textFilePath.EditValue = "";
            this.textFilePath.Location = new System.Drawing.Point(142, 17);
            this.textFilePath.Name = "textFilePath";
            this.textFilePath.Size = new System.Drawing.Size(481, 20);
            this.textFilePath.TabIndex = 6;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(16, 20);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(120, 13);
            this.labelControl3.TabIndex = 5;
            this.labelControl3.Text = "Укажите путь к файлу:";
            // 
            // progressPanelComplete
            // 
            this.progressPanelComplete.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.progressPanelComplete.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.progressPanelComplete.Appearance.Options.UseBackColor = true;
            this.progressPanelComplete.AppearanceCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.progressPanelComplete.AppearanceCaption.Options.UseFont = true;
            this.progressPanelComplete.AppearanceDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.progressPanelComplete.AppearanceDescription.Options.UseFont = true;
            this.progressPanelComplete.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.progressPanelComplete.Caption = "";
            this.progressPanelComplete.CaptionToDescriptionDistance = 4;
            this.progressPanelComplete.ImageHorzOffset = 10;
            this.progressPanelComplete.Location = new System.Drawing.Point(101, 309);
            this.progressPanelComplete.Name = "progressPanelComplete";
            this.progressPanelComplete.ShowCaption = false;
            this.progressPanelComplete.Size = new System.Drawing.Size(350, 50);
            this.progressPanelComplete.TabIndex = 2;
            this.progressPanelComplete.Visible = false;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(16, 46);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(128, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Данные для сохранения:";
            // 
            // treeObjects
            // 
            this.treeObjects.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeObjects.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colObject,
            this.colName,
            this.colData,
            this.colState});
            this.treeObjects.Location = new System.Drawing.Point(16, 70);
            this.treeObjects.Name = "treeObjects";
            this.treeObjects.OptionsBehavior.Editable = false;
            this.treeObjects.OptionsMenu.EnableFooterMenu = false;
            this.treeObjects.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeObjects.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeObjects.OptionsSelection.MultiSelect = true;
            this.treeObjects.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeObjects.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            this.treeObjects.OptionsView.ShowHorzLines = false;
            this.treeObjects.OptionsView.ShowIndentAsRowStyle = true;
            this.treeObjects.OptionsView.ShowIndicator = false;
            this.treeObjects.OptionsView.ShowVertLines = false;
            this.treeObjects.Size = new System.Drawing.Size(696, 313);
            this.treeObjects.TabIndex = 1;
            // 
            // colObject
            // 
            this.colObject.FieldName = "Object";
            this.colObject.Name = "colObject";
            this.colObject.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.colObject.OptionsColumn.ShowInCustomizationForm = false;
            this.colObject.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.colObject.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Bound;
            // 
            // colName
            // 
            this.colName.Caption = "Наименование";
            this.colName.FieldName = "Name";
            this.colName.MinWidth = 34;
            this.colName.Name = "colName";
            this.colName.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.colName.OptionsColumn.ShowInCustomizationForm = false;
            this.colName.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.colName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            this.colName.Visible = true;
            this.colName.VisibleIndex = 0;
            this.colName.Width = 114;
            // 
            // colData
            // 
            this.colData.Caption = "Данные";
            this.colData.FieldName = "Data";
            this.colData.Name = "colData";
            this.colData.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.colData.OptionsColumn.ShowInCustomizationForm = false;
            this.colData.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.colData.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            this.colData.Visible = true;
            this.colData.VisibleIndex = 1;
            // 
            // colState
            // 
            this.colState.Caption = "Состояние";
            this.colState.FieldName = "State";
            this.colState.Name = "colState";
            this.colState.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.colState.OptionsColumn.ShowInCustomizationForm = false;
            this.colState.OptionsFilter.AutoFilterCondition = DevExpress.XtraTreeList.Columns.AutoFilterCondition.Contains;
            this.colState.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            this.colState.Visible = true;
            this.colState.VisibleIndex = 2;
            this.colState.Width = 114;
            // 
            // worker
            // 
            this.worker.Priority = System.Threading.ThreadPriority.BelowNormal;
            this.worker.ThreadName = "ExportWorker";
            this.worker.Work += new ObvaTo.VspThread.VspThreadWorkHandler(this.worker_Work);
            this.worker.Complete += new ObvaTo.VspThread.VspThreadCompleteHandler(this.worker_Complete);
            this.worker.ProgressChanged += new ObvaTo.VspThread.VspThreadProgressChangedHandler(this.worker_ProgressChanged);
            // 
            // VspFormDataExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.wizard);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormDataExport.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MinimumSize = new System.Drawing.Size(600, 500);
            this.Name = "VspFormDataExport";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Экспорт данных";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VspFormDataExport_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VspFormDataExport_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.wizard)).EndInit();
            this.wizard.ResumeLayout(false);
            this.pageData.ResumeLayout(false);
            this.pageData.PerformLayout();
            this.pageComplete.ResumeLayout(false);
            this.pageComplete.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textFilePath.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeObjects)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraWizard.WizardControl wizard;
        private DevExpress.XtraWizard.WelcomeWizardPage pageData;
        private DevExpress.XtraWizard.CompletionWizardPage pageComplete;
        private ObvaTo.Forms.VspTreeList treeObjects;
        private ObvaTo.VspThread worker;
        private DevExpress.XtraWaitForm.ProgressPanel progressPanelData;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colObject;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colState;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colData;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraWaitForm.ProgressPanel progressPanelComplete;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private ObvaTo.Forms.VspDataControlExternalDataTree dataTree;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private DevExpress.XtraEditors.SimpleButton butFilePath;
        private DevExpress.XtraEditors.TextEdit textFilePath;
        private DevExpress.XtraEditors.LabelControl labelControl3;
    }
}
