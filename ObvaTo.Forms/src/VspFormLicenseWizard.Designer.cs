using System;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraGrid;
using DevExpress.XtraLayout;
using DevExpress.XtraVerticalGrid.Rows;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public partial class VspFormLicenseWizard
    {
        /// <summary> 
        ///  Обязательная переменная конструктора.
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

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormLicenseWizard));
            this.wizard = new DevExpress.XtraWizard.WizardControl();
            this.pageLicenseType = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.progressLicenseType = new DevExpress.XtraWaitForm.ProgressPanel();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.labelCommercial = new DevExpress.XtraEditors.LabelControl();
            this.textActivateFile = new DevExpress.XtraEditors.TextEdit();
            this.textLicenseePhone = new DevExpress.XtraEditors.TextEdit();
            this.textLicenseeEmail = new DevExpress.XtraEditors.TextEdit();
            this.textLicenseeName = new DevExpress.XtraEditors.TextEdit();
            this.textActivateCode = new DevExpress.XtraEditors.TextEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.checkResponse = new DevExpress.XtraEditors.CheckEdit();
            this.checkRequestCommercial = new DevExpress.XtraEditors.CheckEdit();
            this.checkRequest = new DevExpress.XtraEditors.CheckEdit();
            this.checkRequestDemo = new DevExpress.XtraEditors.CheckEdit();
            this.labelDemo = new DevExpress.XtraEditors.LabelControl();
            this.pageComplete = new DevExpress.XtraWizard.CompletionWizardPage();
            this.labelAsdvFileName = new DevExpress.XtraEditors.LabelControl();
            this.pageActivateType = new DevExpress.XtraWizard.WizardPage();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.progressActivateType = new DevExpress.XtraWaitForm.ProgressPanel();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.checkActiveEmail = new DevExpress.XtraEditors.CheckEdit();
            this.checkActiveInternet = new DevExpress.XtraEditors.CheckEdit();
            this.pageEmail = new DevExpress.XtraWizard.WizardPage();
            this.memoEmailActivateRequest = new DevExpress.XtraEditors.MemoEdit();
            this.butEmailCopy = new DevExpress.XtraEditors.SimpleButton();
            this.butEmailSendRequest = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            this.openFileLicense = new System.Windows.Forms.OpenFileDialog();
            this.worker = new VspThread(this.components);
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.wizard)).BeginInit();
            this.wizard.SuspendLayout();
            this.pageLicenseType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textActivateFile.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textLicenseePhone.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textLicenseeEmail.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textLicenseeName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textActivateCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkResponse.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRequestCommercial.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRequest.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRequestDemo.Properties)).BeginInit();
            this.pageComplete.SuspendLayout();
            this.pageActivateType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkActiveEmail.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkActiveInternet.Properties)).BeginInit();
            this.pageEmail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEmailActivateRequest.Properties)).BeginInit();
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
            this.wizard.Controls.Add(this.pageLicenseType);
            this.wizard.Controls.Add(this.pageComplete);
            this.wizard.Controls.Add(this.pageActivateType);
            this.wizard.Controls.Add(this.pageEmail);
            this.wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizard.FinishText = "Готово";
            this.wizard.Name = "wizard";
            this.wizard.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.pageLicenseType,
            this.pageActivateType,
            this.pageEmail,
            this.pageComplete});
            this.wizard.Size = new System.Drawing.Size(698, 501);
            this.wizard.Text = "";
            this.wizard.WizardStyle = DevExpress.XtraWizard.WizardStyle.WizardAero;
            this.wizard.SelectedPageChanged += new DevExpress.XtraWizard.WizardPageChangedEventHandler(this.wizard_SelectedPageChanged);
            this.wizard.FinishClick += new System.ComponentModel.CancelEventHandler(this.wizard_FinishClick);
            this.wizard.NextClick += new DevExpress.XtraWizard.WizardCommandButtonClickEventHandler(this.wizard_NextClick);
            this.wizard.CustomizeCommandButtons += new DevExpress.XtraWizard.WizardCustomizeCommandButtonsEventHandler(this.wizard_CustomizeCommandButtons);
            // 
            // pageLicenseType
            // 
            this.pageLicenseType.Controls.Add(this.progressLicenseType);
            this.pageLicenseType.Controls.Add(this.simpleButton1);
            this.pageLicenseType.Controls.Add(this.labelCommercial);
            this.pageLicenseType.Controls.Add(this.textActivateFile);
            this.pageLicenseType.Controls.Add(this.textLicenseePhone);
            this.pageLicenseType.Controls.Add(this.textLicenseeEmail);
            this.pageLicenseType.Controls.Add(this.textLicenseeName);
            this.pageLicenseType.Controls.Add(this.textActivateCode);
            this.pageLicenseType.Controls.Add(this.labelControl4);
            this.pageLicenseType.Controls.Add(this.labelControl8);
            this.pageLicenseType.Controls.Add(this.labelControl7);
            this.pageLicenseType.Controls.Add(this.labelControl6);
            this.pageLicenseType.Controls.Add(this.labelControl2);
            this.pageLicenseType.Controls.Add(this.checkResponse);
            this.pageLicenseType.Controls.Add(this.checkRequestCommercial);
            this.pageLicenseType.Controls.Add(this.checkRequest);
            this.pageLicenseType.Controls.Add(this.checkRequestDemo);
            this.pageLicenseType.Controls.Add(this.labelDemo);
            this.pageLicenseType.Name = "pageLicenseType";
            this.pageLicenseType.Size = new System.Drawing.Size(657, 333);
            this.pageLicenseType.Text = "Выбор действия";
            // 
            // progressLicenseType
            // 
            this.progressLicenseType.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.progressLicenseType.Appearance.Options.UseBackColor = true;
            this.progressLicenseType.AppearanceCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.progressLicenseType.AppearanceCaption.Options.UseFont = true;
            this.progressLicenseType.AppearanceDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.progressLicenseType.AppearanceDescription.Options.UseFont = true;
            this.progressLicenseType.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.progressLicenseType.Caption = "";
            this.progressLicenseType.CaptionToDescriptionDistance = 4;
            this.progressLicenseType.ImageHorzOffset = 10;
            this.progressLicenseType.Location = new System.Drawing.Point(332, 131);
            this.progressLicenseType.Name = "progressLicenseType";
            this.progressLicenseType.ShowCaption = false;
            this.progressLicenseType.Size = new System.Drawing.Size(240, 50);
            this.progressLicenseType.TabIndex = 17;
            this.progressLicenseType.Visible = false;
            // 
            // simpleButton1
            // 
            this.simpleButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButton1.Location = new System.Drawing.Point(569, 302);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(59, 22);
            this.simpleButton1.TabIndex = 16;
            this.simpleButton1.Text = "Обзор...";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // labelCommercial
            // 
            this.labelCommercial.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
            | System.Windows.Forms.AnchorStyles.Top)));
            this.labelCommercial.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelCommercial.Location = new System.Drawing.Point(56, 206);
            this.labelCommercial.Name = "labelCommercial";
            this.labelCommercial.Size = new System.Drawing.Size(572, 26);
            this.labelCommercial.TabIndex = 10;
            this.labelCommercial.Text = "Выберите этот пункт, если Вы приобрели лицензию Нордлайн и получили по электронно" +
    "й почте код для ее активации.";
            // 
            // textActivateFile
            // 
            this.textActivateFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
            | System.Windows.Forms.AnchorStyles.Top)));
            this.textActivateFile.Location = new System.Drawing.Point(188, 303);
            this.textActivateFile.Name = "textActivateFile";
            this.textActivateFile.Size = new System.Drawing.Size(379, 20);
            this.textActivateFile.TabIndex = 15;
            // 
            // textLicenseePhone
            // 
            this.textLicenseePhone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
            | System.Windows.Forms.AnchorStyles.Top)));
            this.textLicenseePhone.Location = new System.Drawing.Point(276, 157);
            this.textLicenseePhone.Name = "textLicenseePhone";
            this.textLicenseePhone.Properties.MaxLength = 255;
            this.textLicenseePhone.Size = new System.Drawing.Size(352, 20);
            this.textLicenseePhone.TabIndex = 8;
            // 
            // textLicenseeEmail
            // 
            this.textLicenseeEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
            | System.Windows.Forms.AnchorStyles.Top)));
            this.textLicenseeEmail.Location = new System.Drawing.Point(276, 132);
            this.textLicenseeEmail.Name = "textLicenseeEmail";
            this.textLicenseeEmail.Properties.MaxLength = 255;
            this.textLicenseeEmail.Size = new System.Drawing.Size(352, 20);
            this.textLicenseeEmail.TabIndex = 6;
            // 
            // textLicenseeName
            // 
            this.textLicenseeName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
            | System.Windows.Forms.AnchorStyles.Top)));
            this.textLicenseeName.Location = new System.Drawing.Point(276, 107);
            this.textLicenseeName.Name = "textLicenseeName";
            this.textLicenseeName.Properties.MaxLength = 255;
            this.textLicenseeName.Size = new System.Drawing.Size(352, 20);
            this.textLicenseeName.TabIndex = 4;
            // 
            // textActivateCode
            // 
            this.textActivateCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
            | System.Windows.Forms.AnchorStyles.Top)));
            this.textActivateCode.Location = new System.Drawing.Point(188, 245);
            this.textActivateCode.Name = "textActivateCode";
            this.textActivateCode.Size = new System.Drawing.Size(440, 20);
            this.textActivateCode.TabIndex = 12;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(56, 306);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(120, 13);
            this.labelControl4.TabIndex = 14;
            this.labelControl4.Text = "Укажите путь к файлу:";
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(156, 160);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(114, 13);
            this.labelControl8.TabIndex = 7;
            this.labelControl8.Text = "Контактный телефон:";
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(132, 135);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(138, 13);
            this.labelControl7.TabIndex = 5;
            this.labelControl7.Text = "Адрес электронной почты:";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(56, 110);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(214, 13);
            this.labelControl6.TabIndex = 3;
            this.labelControl6.Text = "Ваше имя или наименование организации:";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(56, 248);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(126, 13);
            this.labelControl2.TabIndex = 11;
            this.labelControl2.Text = "Введите код активации:";
            // 
            // checkResponse
            // 
            this.checkResponse.Location = new System.Drawing.Point(16, 280);
            this.checkResponse.Name = "checkResponse";
            this.checkResponse.Properties.AutoWidth = true;
            this.checkResponse.Properties.Caption = "Завершить запрос активации через электронную почту";
            this.checkResponse.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
            this.checkResponse.Properties.RadioGroupIndex = 0;
            this.checkResponse.Size = new System.Drawing.Size(306, 17);
            this.checkResponse.TabIndex = 13;
            this.checkResponse.TabStop = false;
            this.checkResponse.CheckedChanged += new System.EventHandler(this.pageLicenseTypeCheckEdit_CheckedChanged);
            // 
            // checkRequestCommercial
            // 
            this.checkRequestCommercial.Location = new System.Drawing.Point(36, 182);
            this.checkRequestCommercial.Name = "checkRequestCommercial";
            this.checkRequestCommercial.Properties.AutoWidth = true;
            this.checkRequestCommercial.Properties.Caption = "Коммерческая лицензия";
            this.checkRequestCommercial.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
            this.checkRequestCommercial.Properties.RadioGroupIndex = 1;
            this.checkRequestCommercial.Size = new System.Drawing.Size(142, 17);
            this.checkRequestCommercial.TabIndex = 9;
            this.checkRequestCommercial.TabStop = false;
            this.checkRequestCommercial.CheckedChanged += new System.EventHandler(this.pageLicenseTypeCheckEdit_CheckedChanged);
            // 
            // checkRequest
            // 
            this.checkRequest.Location = new System.Drawing.Point(16, 20);
            this.checkRequest.Name = "checkRequest";
            this.checkRequest.Properties.AutoWidth = true;
            this.checkRequest.Properties.Caption = "Выполнить запрос активации лицензии";
            this.checkRequest.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
            this.checkRequest.Properties.RadioGroupIndex = 0;
            this.checkRequest.Size = new System.Drawing.Size(220, 17);
            this.checkRequest.TabIndex = 0;
            this.checkRequest.TabStop = false;
            this.checkRequest.CheckedChanged += new System.EventHandler(this.pageLicenseTypeCheckEdit_CheckedChanged);
            // 
            // checkRequestDemo
            // 
            this.checkRequestDemo.Location = new System.Drawing.Point(36, 46);
            this.checkRequestDemo.Name = "checkRequestDemo";
            this.checkRequestDemo.Properties.AutoWidth = true;
            this.checkRequestDemo.Properties.Caption = "Демонстрационная лицензия";
            this.checkRequestDemo.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
            this.checkRequestDemo.Properties.RadioGroupIndex = 1;
            this.checkRequestDemo.Size = new System.Drawing.Size(167, 17);
            this.checkRequestDemo.TabIndex = 1;
            this.checkRequestDemo.TabStop = false;
            this.checkRequestDemo.CheckedChanged += new System.EventHandler(this.pageLicenseTypeCheckEdit_CheckedChanged);
            // 
            // labelDemo
            // 
            this.labelDemo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
            | System.Windows.Forms.AnchorStyles.Top)));
            this.labelDemo.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelDemo.Location = new System.Drawing.Point(56, 70);
            this.labelDemo.Name = "labelDemo";
            this.labelDemo.Size = new System.Drawing.Size(572, 26);
            this.labelDemo.TabIndex = 2;
            this.labelDemo.Text = "Выберите этот пункт, если Вы хотите активировать демонстрационную лицензию, котор" +
    "ая позволяет в течение 3 месяцев осуществлять доступ к 5 приборам, требующим ком" +
    "мерческой лицензии.";
            // 
            // pageComplete
            // 
            this.pageComplete.AllowBack = false;
            this.pageComplete.Controls.Add(this.labelAsdvFileName);
            this.pageComplete.Name = "pageComplete";
            this.pageComplete.Size = new System.Drawing.Size(657, 333);
            this.pageComplete.Text = "Обработка данных";
            // 
            // labelAsdvFileName
            // 
            this.labelAsdvFileName.Location = new System.Drawing.Point(16, 20);
            this.labelAsdvFileName.Name = "labelAsdvFileName";
            this.labelAsdvFileName.Size = new System.Drawing.Size(159, 13);
            this.labelAsdvFileName.TabIndex = 0;
            this.labelAsdvFileName.Text = "Операция выполнена успешно.";
            // 
            // pageActivateType
            // 
            this.pageActivateType.Controls.Add(this.labelControl1);
            this.pageActivateType.Controls.Add(this.progressActivateType);
            this.pageActivateType.Controls.Add(this.labelControl5);
            this.pageActivateType.Controls.Add(this.checkActiveEmail);
            this.pageActivateType.Controls.Add(this.checkActiveInternet);
            this.pageActivateType.Name = "pageActivateType";
            this.pageActivateType.Size = new System.Drawing.Size(657, 333);
            this.pageActivateType.Text = "Способ активации";
            // 
            // labelControl1
            // 
            this.labelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
            | System.Windows.Forms.AnchorStyles.Top)));
            this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl1.Location = new System.Drawing.Point(36, 148);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(592, 26);
            this.labelControl1.TabIndex = 16;
            this.labelControl1.Text = "Выберите этот пункт, если у Вас отсутствует доступ к сети Интернет. На следующем ш" +
    "аге будет сформирован запрос для отправки через электронную почту.";
            // 
            // progressActivateType
            // 
            this.progressActivateType.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.progressActivateType.Appearance.Options.UseBackColor = true;
            this.progressActivateType.AppearanceCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.progressActivateType.AppearanceCaption.Options.UseFont = true;
            this.progressActivateType.AppearanceDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.progressActivateType.AppearanceDescription.Options.UseFont = true;
            this.progressActivateType.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.progressActivateType.Caption = "";
            this.progressActivateType.CaptionToDescriptionDistance = 4;
            this.progressActivateType.ImageHorzOffset = 10;
            this.progressActivateType.Location = new System.Drawing.Point(395, 260);
            this.progressActivateType.Name = "progressActivateType";
            this.progressActivateType.ShowCaption = false;
            this.progressActivateType.Size = new System.Drawing.Size(240, 50);
            this.progressActivateType.TabIndex = 15;
            this.progressActivateType.Visible = false;
            // 
            // labelControl5
            // 
            this.labelControl5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
            | System.Windows.Forms.AnchorStyles.Top)));
            this.labelControl5.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl5.Location = new System.Drawing.Point(36, 48);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(592, 39);
            this.labelControl5.TabIndex = 2;
            this.labelControl5.Text = "Выберите этот пункт, если у Вас есть доступ к сети Интернет. Информация будет авт" +
    "оматически передана и активирована через встроенные в Windows службы.";
            // 
            // checkActiveEmail
            // 
            this.checkActiveEmail.Location = new System.Drawing.Point(16, 120);
            this.checkActiveEmail.Name = "checkActiveEmail";
            this.checkActiveEmail.Properties.AutoWidth = true;
            this.checkActiveEmail.Properties.Caption = "Активировать через электронную почту";
            this.checkActiveEmail.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
            this.checkActiveEmail.Properties.RadioGroupIndex = 0;
            this.checkActiveEmail.Size = new System.Drawing.Size(229, 17);
            this.checkActiveEmail.TabIndex = 1;
            this.checkActiveEmail.TabStop = false;
            // 
            // checkActiveInternet
            // 
            this.checkActiveInternet.Location = new System.Drawing.Point(16, 20);
            this.checkActiveInternet.Name = "checkActiveInternet";
            this.checkActiveInternet.Properties.AutoWidth = true;
            this.checkActiveInternet.Properties.Caption = "Активировать через сеть Интернет";
            this.checkActiveInternet.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
            this.checkActiveInternet.Properties.RadioGroupIndex = 0;
            this.checkActiveInternet.Size = new System.Drawing.Size(203, 17);
            this.checkActiveInternet.TabIndex = 1;
            this.checkActiveInternet.TabStop = false;
            // 
            // pageEmail
            // 
            this.pageEmail.AllowNext = false;
            this.pageEmail.Controls.Add(this.memoEmailActivateRequest);
            this.pageEmail.Controls.Add(this.butEmailCopy);
            this.pageEmail.Controls.Add(this.butEmailSendRequest);
            this.pageEmail.Controls.Add(this.labelControl9);
            this.pageEmail.DescriptionText = "";
            this.pageEmail.Name = "pageEmail";
            this.pageEmail.Size = new System.Drawing.Size(657, 333);
            this.pageEmail.Text = "Запрос по электронной почте";
            // 
            // memoEmailActivateRequest
            // 
            this.memoEmailActivateRequest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
            | System.Windows.Forms.AnchorStyles.Top)));
            this.memoEmailActivateRequest.Location = new System.Drawing.Point(16, 39);
            this.memoEmailActivateRequest.Name = "memoEmailActivateRequest";
            this.memoEmailActivateRequest.Properties.ReadOnly = true;
            this.memoEmailActivateRequest.Size = new System.Drawing.Size(627, 137);
            this.memoEmailActivateRequest.TabIndex = 3;
            // 
            // butEmailCopy
            // 
            this.butEmailCopy.Location = new System.Drawing.Point(166, 182);
            this.butEmailCopy.Name = "butEmailCopy";
            this.butEmailCopy.Size = new System.Drawing.Size(187, 23);
            this.butEmailCopy.TabIndex = 2;
            this.butEmailCopy.Text = "Скопировать в буфер обмена";
            this.butEmailCopy.Click += new System.EventHandler(this.butEmailCopy_Click);
            // 
            // butEmailSendRequest
            // 
            this.butEmailSendRequest.Location = new System.Drawing.Point(16, 182);
            this.butEmailSendRequest.Name = "butEmailSendRequest";
            this.butEmailSendRequest.Size = new System.Drawing.Size(144, 23);
            this.butEmailSendRequest.TabIndex = 2;
            this.butEmailSendRequest.Text = "Отправить запрос";
            this.butEmailSendRequest.Click += new System.EventHandler(this.butEmailSendRequest_Click);
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(16, 20);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(96, 13);
            this.labelControl9.TabIndex = 1;
            this.labelControl9.Text = "Запрос активации:";
            // 
            // worker
            // 
            this.worker.Priority = System.Threading.ThreadPriority.Normal;
            this.worker.ThreadName = "LicenseWizardWorker";
            this.worker.Work += new VspThread.VspThreadWorkHandler(this.worker_Work);
            this.worker.Complete += new VspThread.VspThreadCompleteHandler(this.worker_Complete);
            this.worker.ProgressChanged += new VspThread.VspThreadProgressChangedHandler(this.worker_ProgressChanged);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Файл активации (*.spl)|*.spl";
            // 
            // VspFormLicenseWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(698, 501);
            this.Controls.Add(this.wizard);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormLicenseWizard.IconOptions.Icon")));
            this.IconOptions.Image = ((System.Drawing.Image)(resources.GetObject("VspFormLicenseWizard.IconOptions.Image")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MinimumSize = new System.Drawing.Size(700, 540);
            this.Name = "VspFormLicenseWizard";
            this.Text = "Активация лицензии";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VspFormLicenseWizard_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VspFormLicenseWizard_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.wizard)).EndInit();
            this.wizard.ResumeLayout(false);
            this.pageLicenseType.ResumeLayout(false);
            this.pageLicenseType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textActivateFile.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textLicenseePhone.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textLicenseeEmail.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textLicenseeName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textActivateCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkResponse.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRequestCommercial.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRequest.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkRequestDemo.Properties)).EndInit();
            this.pageComplete.ResumeLayout(false);
            this.pageComplete.PerformLayout();
            this.pageActivateType.ResumeLayout(false);
            this.pageActivateType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkActiveEmail.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkActiveInternet.Properties)).EndInit();
            this.pageEmail.ResumeLayout(false);
            this.pageEmail.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEmailActivateRequest.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraWizard.WizardControl wizard;
        private DevExpress.XtraWizard.WelcomeWizardPage pageLicenseType;
        private DevExpress.XtraWaitForm.ProgressPanel progressLicenseType;
        private DevExpress.XtraEditors.CheckEdit checkRequestCommercial;
        private DevExpress.XtraEditors.CheckEdit checkRequestDemo;
        private DevExpress.XtraEditors.LabelControl labelDemo;
        private DevExpress.XtraWizard.CompletionWizardPage pageComplete;
        private DevExpress.XtraEditors.LabelControl labelAsdvFileName;

        private DevExpress.XtraEditors.TextEdit textActivateCode;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelCommercial;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.TextEdit textActivateFile;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.CheckEdit checkResponse;
        private System.Windows.Forms.OpenFileDialog openFileLicense;
        private DevExpress.XtraWizard.WizardPage pageActivateType;
        private DevExpress.XtraEditors.CheckEdit checkActiveEmail;
        private DevExpress.XtraEditors.CheckEdit checkActiveInternet;

        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraWaitForm.ProgressPanel progressActivateType;
        private VspThread worker;
        private DevExpress.XtraWizard.WizardPage pageEmail;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.TextEdit textLicenseePhone;
        private DevExpress.XtraEditors.TextEdit textLicenseeEmail;
        private DevExpress.XtraEditors.TextEdit textLicenseeName;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl9;
        private DevExpress.XtraEditors.SimpleButton butEmailCopy;
        private DevExpress.XtraEditors.SimpleButton butEmailSendRequest;
        private DevExpress.XtraEditors.MemoEdit memoEmailActivateRequest;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private CheckEdit checkRequest;
    }
}
