/*
 * A settings panel for map connections, made of a tab strip of connection pages above shared
 * fields for a base identifier, user, password and version. Validation runs in a fixed order: each
 * connection page except the last validates itself, then tab titles must be unique, then the
 * identifier and user fields must not be blank. The tab close button removes the selected page
 * after a confirmation prompt.
 */
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    [Browsable(false)]
    public class IngeoConfig : VspUserControl, IMapConfig
    {
        private IContainer components;
        private Label label5;
        private Label label6;
        private Label label7;
        private TextBox textBoxUser;
        private TextBox textBoxPassword;
        private TextBox textBoxIDMap;
        private Label label2;
        private ComboBox comboBoxOCXVersion;
        private XtraTabControl xtraTabControl1;
        private XtraTabPage PageNewPage;

        public IngeoConfig()
        {
            InitializeComponent();
        }

        public Control Control => this;

        public void LoadData(string XmlString)
        {

        }

        public string SaveData()
        {
            return String.Empty;
        }

        private void comboBoxOCXVersion_Format(object sender, ListControlConvertEventArgs e)
        {

        }

        private void xtraTabControl1_SelectedPageChanging(object sender, TabPageChangingEventArgs e)
        {

        }

        private void xtraTabControl1_MouseClick(object sender, MouseEventArgs e)
        {

        }

        private void xtraTabControl1_CloseButtonClick(object sender, EventArgs e)
        {
            // With two or fewer pages the click is ignored and no prompt appears, so this handler
            // never takes the count below two.
            if (xtraTabControl1.TabPages.Count > 2)
            {
                if (XtraMessageBox.Show(this, "Удалить подключение?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // Removes whichever page is selected at click time.
                    xtraTabControl1.TabPages.Remove(xtraTabControl1.SelectedTabPage);
                }
            }
        }

        public bool ValidateData()
        {
            // The last page is skipped here and in the duplicate check. Each page is selected
            // before it is checked, so a failing page is the one on screen when its own control
            // reports the problem. The cast requires the first child of every checked page to be
            // an IngeoConParControl, or it throws InvalidCastException.
            for (int i = 0; i < xtraTabControl1.TabPages.Count - 1; i++)
            {
                xtraTabControl1.SelectedTabPage = xtraTabControl1.TabPages[i];

                if (!(((IngeoConParControl)xtraTabControl1.TabPages[i].Controls[0]).ValidateData()))
                {
                    return false;
                }
            }

            // Compares each page's title with all earlier ones using case-sensitive ordinal
            // equality. With titles A, B, A, + the pass at i=2 finds a match at j=0, focuses the
            // name box on page 2 and returns false.
            for (int i = 1; i < xtraTabControl1.TabPages.Count - 1; i++)
            {
                xtraTabControl1.SelectedTabPage = xtraTabControl1.TabPages[i];

                for (int j = i - 1; j >= 0; j--)
                {

                    if (xtraTabControl1.TabPages[i].Text == xtraTabControl1.TabPages[j].Text)
                    {
                        ((IngeoConParControl)xtraTabControl1.SelectedTabPage.Controls[0]).textBoxName.Focus();
                        XtraMessageBox.Show(this, "Имя должно быть уникальным.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                }
            }

            // The shared fields are checked only after every page passes, identifier first and
            // then user; password and version are never checked.
            if (textBoxIDMap.Text.IsNullOrWhiteSpace())
            {
                XtraMessageBox.Show(this, "Необходимо задать идантификатор базы.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                textBoxIDMap.Focus();
                return false;
            }

            if (textBoxUser.Text.IsNullOrWhiteSpace())
            {
                XtraMessageBox.Show(this, "Необходимо задать пользователя.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                textBoxUser.Focus();
                return false;
            }

            return true;
        }

        private void comboBoxOCXVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tab control starts with only the "+" page.
        /// </summary>
        private void InitializeComponent()
        {
            label5 = new Label();
            label6 = new Label();
            label7 = new Label();
            textBoxUser = new TextBox();
            textBoxPassword = new TextBox();
            textBoxIDMap = new TextBox();
            label2 = new Label();
            comboBoxOCXVersion = new ComboBox();
            xtraTabControl1 = new XtraTabControl();
            PageNewPage = new XtraTabPage();
            ((ISupportInitialize)xtraTabControl1).BeginInit();
            xtraTabControl1.SuspendLayout();
            SuspendLayout();
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new Point(3, 114);
            label5.Name = "label5";
            label5.Size = new Size(117, 13);
            label5.TabIndex = 28;
            label5.Text = "Идентификатор базы";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(3, 136);
            label6.Name = "label6";
            label6.Size = new Size(79, 13);
            label6.TabIndex = 27;
            label6.Text = "Пользователь";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new Point(3, 158);
            label7.Name = "label7";
            label7.Size = new Size(44, 13);
            label7.TabIndex = 29;
            label7.Text = "Пароль";
            // 
            // textBoxUser
            // 
            textBoxUser.Location = new Point(150, 132);
            textBoxUser.Name = "textBoxUser";
            textBoxUser.Size = new Size(284, 21);
            textBoxUser.TabIndex = 8;
            // 
            // textBoxPassword
            // 
            textBoxPassword.Location = new Point(150, 154);
            textBoxPassword.Name = "textBoxPassword";
            textBoxPassword.Size = new Size(284, 21);
            textBoxPassword.TabIndex = 9;
            textBoxPassword.UseSystemPasswordChar = true;
            // 
            // textBoxIDMap
            // 
            textBoxIDMap.Location = new Point(150, 110);
            textBoxIDMap.Name = "textBoxIDMap";
            textBoxIDMap.Size = new Size(284, 21);
            textBoxIDMap.TabIndex = 7;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(3, 180);
            label2.Name = "label2";
            label2.Size = new Size(42, 13);
            label2.TabIndex = 29;
            label2.Text = "Версия";
            // 
            // comboBoxOCXVersion
            // 
            comboBoxOCXVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxOCXVersion.FormattingEnabled = true;
            comboBoxOCXVersion.Location = new Point(150, 176);
            comboBoxOCXVersion.Name = "comboBoxOCXVersion";
            comboBoxOCXVersion.Size = new Size(284, 21);
            comboBoxOCXVersion.TabIndex = 10;
            comboBoxOCXVersion.SelectedIndexChanged += new EventHandler(comboBoxOCXVersion_SelectedIndexChanged);
            comboBoxOCXVersion.Format += new ListControlConvertEventHandler(comboBoxOCXVersion_Format);
            // 
            // xtraTabControl1
            // 
            xtraTabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            xtraTabControl1.HeaderButtons = TabButtons.Close | TabButtons.Default;
            xtraTabControl1.Location = new Point(0, 0);
            xtraTabControl1.LookAndFeel.Style = LookAndFeelStyle.Style3D;
            xtraTabControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            xtraTabControl1.LookAndFeel.UseWindowsXPTheme = true;
            xtraTabControl1.Name = "xtraTabControl1";
            xtraTabControl1.ShowTabHeader = DefaultBoolean.True;
            xtraTabControl1.Size = new Size(437, 105);
            xtraTabControl1.TabIndex = 0;
            xtraTabControl1.TabPages.AddRange(new XtraTabPage[] { PageNewPage });
            xtraTabControl1.SelectedPageChanging += new TabPageChangingEventHandler(xtraTabControl1_SelectedPageChanging);
            xtraTabControl1.CloseButtonClick += new EventHandler(xtraTabControl1_CloseButtonClick);
            xtraTabControl1.MouseClick += new MouseEventHandler(xtraTabControl1_MouseClick);
            // 
            // PageNewPage
            // 
            PageNewPage.Name = "PageNewPage";
            PageNewPage.Size = new Size(429, 77);
            PageNewPage.Text = "+";
            // 
            // IngeoConfig
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(xtraTabControl1);
            Controls.Add(comboBoxOCXVersion);
            Controls.Add(label5);
            Controls.Add(label6);
            Controls.Add(label2);
            Controls.Add(label7);
            Controls.Add(textBoxUser);
            Controls.Add(textBoxPassword);
            Controls.Add(textBoxIDMap);
            Name = "IngeoConfig";
            Size = new Size(440, 203);
            ((ISupportInitialize)xtraTabControl1).EndInit();
            xtraTabControl1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
