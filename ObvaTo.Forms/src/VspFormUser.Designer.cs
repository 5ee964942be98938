using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using ObvaTo.Forms.Controls.Certificate;
using ObvaTo.Forms.Forms.User.Report;

namespace ObvaTo.Forms
{
    // The designer part of this form is not in the repository; this one is written from the
    // fields and handlers the other parts of VspFormUser use.
    partial class VspFormUser
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            barManager = new DevExpress.XtraBars.BarManager(components);
            barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            menuAdd = new DevExpress.XtraBars.BarButtonItem();
            menuRemove = new DevExpress.XtraBars.BarButtonItem();
            navTreePopup = new DevExpress.XtraBars.PopupMenu(components);
            panelButtons = new PanelControl();
            butOk = new SimpleButton();
            butCancel = new SimpleButton();
            vspSplitContainerControl1 = new VspSplitContainerControl();
            navTree = new VspNavTreeList();
            pages = new XtraTabControl();

            pageMain = new XtraTabPage();
            checkEnabled = new CheckEdit();
            textName = new TextEdit();
            textDomain = new TextEdit();
            textPassword = new ButtonEdit();
            userGroupsEdit = new VspPopupContainerEdit();
            UserDescription = new MemoEdit();
            textEmail = new TextEdit();
            butEmailTest = new SimpleButton();
            textPhoneNumber = new TextEdit();
            butSmsTest = new SimpleButton();
            checkEmailReportsUseSystemProperties = new CheckEdit();
            labelControl11 = new LabelControl();
            spinEmailReportsMaxFilesCount = new SpinEdit();
            labelControl12 = new LabelControl();
            labelControl13 = new LabelControl();
            spinEmailReportsMaxFilesSize = new SpinEdit();
            labelControl14 = new LabelControl();
            checkUserSystemDefaultSystemNode = new CheckEdit();
            comboDefaultSystemNode = new ImageComboBoxEdit();
            labLicInfo = new LabelControl();

            pageRights = new XtraTabPage();
            userRightsControl = new VspTreeUserRights();
            pageEquips = new XtraTabPage();
            checkLimitEquips = new CheckEdit();
            checkIncludeRelatedEquips = new CheckEdit();
            userEquipsControl = new VspObjectEquipsControl();
            pageMeasureSchemes = new XtraTabPage();
            checkLimitMeasureSchemes = new CheckEdit();
            checkIncludeRelatedMeasureSchemes = new CheckEdit();
            userMeasureSchemesControl = new VspObjectMeasureSchemesControl();
            pageReports = new XtraTabPage();
            checkLimitReports = new CheckEdit();
            userReportsControl = new VspUserReportsControl();
            pageNotificationsPropertiesControl = new XtraTabPage();
            checkAllowSound = new CheckEdit();
            highestPriority = new NotificationPrioritySettingsControl();
            normalPriority = new NotificationPrioritySettingsControl();
            lowestPriority = new NotificationPrioritySettingsControl();
            pageNotification = new XtraTabPage();
            userNotificationControl = new UserNotificationControl();
            pageGISMap = new XtraTabPage();
            MapList = new VspUserDefaultGisControl();
            pageView = new XtraTabPage();
            vspViewPollDataInfoSettingsControl = new VspViewPollDataInfoSettingsControl();
            vspViewWebSettingsControl = new VspViewWebSettingsControl();
            pageCertificates = new XtraTabPage();
            vspCertificatesSetting = new VspCertificatesSettingControl();

            SuspendLayout();

            // bar manager and the navigation tree's popup menu
            barManager.DockControls.Add(barDockControlTop);
            barManager.DockControls.Add(barDockControlBottom);
            barManager.DockControls.Add(barDockControlLeft);
            barManager.DockControls.Add(barDockControlRight);
            barManager.Form = this;
            barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] { menuAdd, menuRemove });
            menuAdd.Caption = "Добавить подписку";
            menuAdd.Name = nameof(menuAdd);
            menuAdd.ItemClick += menuAdd_ItemClick;
            menuRemove.Caption = "Удалить";
            menuRemove.Name = nameof(menuRemove);
            menuRemove.ItemClick += menuRemove_ItemClick;
            navTreePopup.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(menuAdd),
                new DevExpress.XtraBars.LinkPersistInfo(menuRemove) });
            navTreePopup.Manager = barManager;
            navTreePopup.Name = nameof(navTreePopup);
            navTreePopup.BeforePopup += navTreePopup_BeforePopup;

            // OK / Cancel
            panelButtons.Dock = DockStyle.Bottom;
            // The panel has its width before the right-anchored buttons are put in it.
            panelButtons.Size = new Size(724, 40);
            panelButtons.Name = nameof(panelButtons);
            panelButtons.Controls.Add(butOk);
            panelButtons.Controls.Add(butCancel);
            butOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            butOk.Location = new Point(532, 8);
            butOk.Size = new Size(85, 24);
            butOk.Name = nameof(butOk);
            butOk.Text = "ОК";
            butOk.Click += butOk_Click;
            butCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            butCancel.DialogResult = DialogResult.Cancel;
            butCancel.Location = new Point(627, 8);
            butCancel.Size = new Size(85, 24);
            butCancel.Name = nameof(butCancel);
            butCancel.Text = "Отмена";
            butCancel.Click += butCancel_Click;

            // navigation tree | pages
            vspSplitContainerControl1.Dock = DockStyle.Fill;
            vspSplitContainerControl1.Name = nameof(vspSplitContainerControl1);
            vspSplitContainerControl1.Panel1.Controls.Add(navTree);
            vspSplitContainerControl1.Panel2.Controls.Add(pages);
            vspSplitContainerControl1.SplitterPosition = 200;
            navTree.Dock = DockStyle.Fill;
            navTree.Name = nameof(navTree);
            navTree.AfterFocusNode += navTree_AfterFocusNode;
            navTree.BeforeFocusNode += navTree_BeforeFocusNode;
            navTree.BeforeCollapse += navTree_BeforeCollapse;
            navTree.CompareNodeValues += navTree_CompareNodeValues;
            navTree.MouseClick += navTree_MouseClick;
            navTree.KeyDown += navTree_KeyDown;
            pages.Dock = DockStyle.Fill;
            pages.Name = nameof(pages);
            pages.TabPages.AddRange(new XtraTabPage[] { pageMain, pageRights, pageEquips, pageMeasureSchemes, pageReports,
                pageNotificationsPropertiesControl, pageNotification, pageGISMap, pageView, pageCertificates });

            // page "Общие параметры"
            int y = 12;
            AddCheck(pageMain, checkEnabled, nameof(checkEnabled), "Учетная запись активна", ref y);
            AddEditor(pageMain, "Имя:", textName, nameof(textName), ref y);
            AddEditor(pageMain, "Домен:", textDomain, nameof(textDomain), ref y);
            AddEditor(pageMain, "Пароль:", textPassword, nameof(textPassword), ref y);
            textPassword.Properties.PasswordChar = '*';
            textPassword.ButtonClick += textEditPassword_ButtonClick;
            AddEditor(pageMain, "Группы:", userGroupsEdit, nameof(userGroupsEdit), ref y);
            userGroupsEdit.EditValueChanged += userGroupsEdit_EditValueChanged;
            AddEditor(pageMain, "Описание:", UserDescription, nameof(UserDescription), ref y);
            UserDescription.Height = 48;
            y += 28;
            AddEditor(pageMain, "E-mail:", textEmail, nameof(textEmail), ref y);
            textEmail.Width = 240;
            textEmail.EditValueChanged += textEmail_EditValueChanged;
            AddButton(pageMain, butEmailTest, nameof(butEmailTest), "Проверить", textEmail);
            butEmailTest.Click += butEmailTest_Click;
            AddEditor(pageMain, "Телефон:", textPhoneNumber, nameof(textPhoneNumber), ref y);
            textPhoneNumber.Width = 240;
            textPhoneNumber.EditValueChanged += textPhoneNumber_EditValueChanged;
            AddButton(pageMain, butSmsTest, nameof(butSmsTest), "Проверить", textPhoneNumber);
            butSmsTest.Click += butSmsTest_Click;
            AddCheck(pageMain, checkEmailReportsUseSystemProperties, nameof(checkEmailReportsUseSystemProperties), "Ограничения рассылки отчетов как в общих настройках", ref y);
            checkEmailReportsUseSystemProperties.CheckedChanged += checkEmailReportsUseSystemProperties_CheckedChanged;
            AddSpin(pageMain, labelControl11, "Не более файлов в письме:", spinEmailReportsMaxFilesCount, nameof(spinEmailReportsMaxFilesCount), labelControl12, "шт.", ref y);
            AddSpin(pageMain, labelControl13, "Не более размер письма:", spinEmailReportsMaxFilesSize, nameof(spinEmailReportsMaxFilesSize), labelControl14, "МБ", ref y);
            AddCheck(pageMain, checkUserSystemDefaultSystemNode, nameof(checkUserSystemDefaultSystemNode), "Сервер по умолчанию как в общих настройках", ref y);
            checkUserSystemDefaultSystemNode.CheckedChanged += checkUserSystemDefaultSystemNode_CheckedChanged;
            labelDefaultSystemNode = AddEditor(pageMain, "Сервер:", comboDefaultSystemNode, nameof(comboDefaultSystemNode), ref y);
            labLicInfo.Location = new Point(12, y);
            labLicInfo.Name = nameof(labLicInfo);
            labLicInfo.Text = "Отправка SMS доступна при активной подписке.";
            pageMain.Controls.Add(labLicInfo);
            textName.EditValueChanged += textName_EditValueChanged;
            pageMain.Text = "Общие параметры";
            pageMain.Name = nameof(pageMain);
            pageMain.AutoScroll = true;

            // page "Права доступа"
            AddFill(pageRights, nameof(pageRights), "Права доступа", userRightsControl, nameof(userRightsControl));

            // page "Доступ к приборам"
            AddFill(pageEquips, nameof(pageEquips), "Доступ к приборам", userEquipsControl, nameof(userEquipsControl),
                checkLimitEquips, "Ограничить доступ к приборам", checkIncludeRelatedEquips, "Включая связанные приборы");
            checkLimitEquips.CheckedChanged += checkLimitEquips_CheckedChanged;

            // page "Доступ к точкам учета"
            AddFill(pageMeasureSchemes, nameof(pageMeasureSchemes), "Доступ к точкам учета", userMeasureSchemesControl, nameof(userMeasureSchemesControl),
                checkLimitMeasureSchemes, "Ограничить доступ к точкам учета", checkIncludeRelatedMeasureSchemes, "Включая связанные точки учета");
            checkLimitMeasureSchemes.CheckedChanged += checkLimitMeasureSchemes_CheckedChanged;

            // page "Доступ к отчетам"
            AddFill(pageReports, nameof(pageReports), "Доступ к отчетам", userReportsControl, nameof(userReportsControl),
                checkLimitReports, "Ограничить доступ к отчетам");
            checkLimitReports.CheckedChanged += checkLimitReports_CheckedChanged;

            // page "Уведомления" (properties)
            y = 12;
            AddCheck(pageNotificationsPropertiesControl, checkAllowSound, nameof(checkAllowSound), "Звуковое оповещение", ref y);
            foreach (var priority in new[] { highestPriority, normalPriority, lowestPriority })
            {
                priority.Location = new Point(12, y);
                priority.Width = 440;
                pageNotificationsPropertiesControl.Controls.Add(priority);
                y += priority.Height + 8;
            }
            highestPriority.Name = nameof(highestPriority);
            highestPriority.GroupText = "Высокий приоритет";
            normalPriority.Name = nameof(normalPriority);
            normalPriority.GroupText = "Нормальный приоритет";
            lowestPriority.Name = nameof(lowestPriority);
            lowestPriority.GroupText = "Низкий приоритет";
            pageNotificationsPropertiesControl.Name = nameof(pageNotificationsPropertiesControl);
            pageNotificationsPropertiesControl.Text = "Уведомления";
            pageNotificationsPropertiesControl.AutoScroll = true;

            // page of one subscription
            AddFill(pageNotification, nameof(pageNotification), "Подписка", userNotificationControl, nameof(userNotificationControl));

            // page "Используемый сервер ГИС"
            AddFill(pageGISMap, nameof(pageGISMap), "Используемый сервер ГИС", MapList, nameof(MapList));

            // page "Вид"
            vspViewPollDataInfoSettingsControl.Dock = DockStyle.Top;
            vspViewPollDataInfoSettingsControl.Name = nameof(vspViewPollDataInfoSettingsControl);
            vspViewWebSettingsControl.Dock = DockStyle.Top;
            vspViewWebSettingsControl.Name = nameof(vspViewWebSettingsControl);
            pageView.Controls.Add(vspViewWebSettingsControl);
            pageView.Controls.Add(vspViewPollDataInfoSettingsControl);
            pageView.Name = nameof(pageView);
            pageView.Text = "Вид";
            pageView.AutoScroll = true;

            // page "Сертификаты"
            AddFill(pageCertificates, nameof(pageCertificates), "Сертификаты", vspCertificatesSetting, nameof(vspCertificatesSetting));

            // form
            AcceptButton = butOk;
            CancelButton = butCancel;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(724, 559);
            MinimumSize = new Size(740, 598);
            Controls.Add(vspSplitContainerControl1);
            Controls.Add(panelButtons);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            Name = nameof(VspFormUser);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Пользователь";
            Shown += VspFormUser_Shown;
            ResumeLayout(false);
        }

        private static LabelControl AddEditor(Control page, string caption, BaseEdit editor, string name, ref int y)
        {
            var label = new LabelControl { Text = caption, Location = new Point(12, y + 3), Name = "label" + name };
            page.Controls.Add(label);
            editor.Name = name;
            editor.Location = new Point(140, y);
            editor.Width = 330;
            page.Controls.Add(editor);
            y += 28;
            return label;
        }

        private static void AddCheck(Control page, CheckEdit check, string name, string caption, ref int y)
        {
            check.Name = name;
            check.Properties.Caption = caption;
            check.Location = new Point(12, y);
            check.Width = 458;
            page.Controls.Add(check);
            y += 26;
        }

        private static void AddButton(Control page, SimpleButton button, string name, string caption, Control after)
        {
            button.Name = name;
            button.Text = caption;
            button.Location = new Point(after.Right + 8, after.Top - 2);
            button.Size = new Size(82, 24);
            page.Controls.Add(button);
        }

        private static void AddSpin(Control page, LabelControl label, string caption, SpinEdit spin, string name, LabelControl unit, string unitText, ref int y)
        {
            label.Text = caption;
            label.Location = new Point(32, y + 3);
            spin.Name = name;
            spin.Location = new Point(240, y);
            spin.Width = 80;
            spin.Properties.IsFloatValue = false;
            spin.Properties.MaxValue = int.MaxValue / 1024 / 1024;
            unit.Text = unitText;
            unit.Location = new Point(328, y + 3);
            page.Controls.AddRange(new Control[] { label, spin, unit });
            y += 28;
        }

        private static void AddFill(XtraTabPage page, string pageName, string pageText, Control control, string name, params object[] checks)
        {
            page.Name = pageName;
            page.Text = pageText;
            control.Name = name;
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            for (int i = checks.Length - 2; i >= 0; i -= 2)
            {
                var check = (CheckEdit)checks[i];
                check.Properties.Caption = (string)checks[i + 1];
                check.Dock = DockStyle.Top;
                page.Controls.Add(check);
            }
        }

        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem menuAdd;
        private DevExpress.XtraBars.BarButtonItem menuRemove;
        private DevExpress.XtraBars.PopupMenu navTreePopup;
        private PanelControl panelButtons;
        private SimpleButton butOk;
        private SimpleButton butCancel;
        private VspSplitContainerControl vspSplitContainerControl1;
        private VspNavTreeList navTree;
        private XtraTabControl pages;
        private XtraTabPage pageMain;
        private CheckEdit checkEnabled;
        private TextEdit textName;
        private TextEdit textDomain;
        private ButtonEdit textPassword;
        private VspPopupContainerEdit userGroupsEdit;
        private MemoEdit UserDescription;
        private TextEdit textEmail;
        private SimpleButton butEmailTest;
        private TextEdit textPhoneNumber;
        private SimpleButton butSmsTest;
        private CheckEdit checkEmailReportsUseSystemProperties;
        private LabelControl labelControl11;
        private SpinEdit spinEmailReportsMaxFilesCount;
        private LabelControl labelControl12;
        private LabelControl labelControl13;
        private SpinEdit spinEmailReportsMaxFilesSize;
        private LabelControl labelControl14;
        private CheckEdit checkUserSystemDefaultSystemNode;
        private LabelControl labelDefaultSystemNode;
        private ImageComboBoxEdit comboDefaultSystemNode;
        private LabelControl labLicInfo;
        private XtraTabPage pageRights;
        private VspTreeUserRights userRightsControl;
        private XtraTabPage pageEquips;
        private CheckEdit checkLimitEquips;
        private CheckEdit checkIncludeRelatedEquips;
        private VspObjectEquipsControl userEquipsControl;
        private XtraTabPage pageMeasureSchemes;
        private CheckEdit checkLimitMeasureSchemes;
        private CheckEdit checkIncludeRelatedMeasureSchemes;
        private VspObjectMeasureSchemesControl userMeasureSchemesControl;
        private XtraTabPage pageReports;
        private CheckEdit checkLimitReports;
        private VspUserReportsControl userReportsControl;
        private XtraTabPage pageNotificationsPropertiesControl;
        private CheckEdit checkAllowSound;
        private NotificationPrioritySettingsControl highestPriority;
        private NotificationPrioritySettingsControl normalPriority;
        private NotificationPrioritySettingsControl lowestPriority;
        private XtraTabPage pageNotification;
        private UserNotificationControl userNotificationControl;
        private XtraTabPage pageGISMap;
        private VspUserDefaultGisControl MapList;
        private XtraTabPage pageView;
        private VspViewPollDataInfoSettingsControl vspViewPollDataInfoSettingsControl;
        private VspViewWebSettingsControl vspViewWebSettingsControl;
        private XtraTabPage pageCertificates;
        private VspCertificatesSettingControl vspCertificatesSetting;
    }
}
