/*
 * A settings panel that edits one map source's connection parameters: a key, a referer, a user
 * agent, a cache expiry in days, and memory and disk limits. LoadData parses a MapConnectParams
 * string, reads the first entry's Data as BingConnectParams and fills the text boxes. SaveData
 * does the reverse, wrapping the serialized BingConnectParams in a single named entry. Callers
 * should run ValidateData before SaveData, because SaveData parses the numeric fields with
 * int.Parse and throws on bad text. The constructor builds the controls, so Load and Save can be
 * called as soon as the panel exists.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObvaTo.Data;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
    public class BingMapConfig : VspUserControl, IMapConfig
    {
        private IContainer components;
        private TextEdit textBingKey;
        private LabelControl labelControl3;
        private LabelControl labelControl6;
        private TextEdit textDiskLimit;
        private LabelControl labelControl7;
        private LabelControl labelControl5;
        private TextEdit textMemoryLimit;
        private LabelControl labelControl4;
        private LabelControl labelControl2;
        private TextEdit textDiskExpireTimeDays;
        private LabelControl labelControl1;
        private TextEdit textUserAgent;
        private LabelControl label;
        private TextEdit textRefer;
        private LabelControl labelControl8;

        public BingMapConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lets the host embed the panel through the interface by returning the control itself.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Defaults are used when the string parses to null, has no entries, or has a blank Data in
        /// its first entry. Only the first entry is read, and any further entries are ignored.
        /// </summary>
        public void LoadData(string str)
        {
            MapConnectParams mapCP = MapConnectParams.Parse(str);
            BingConnectParams yandexCP = new BingConnectParams();
            // The null test must come first, because short-circuiting keeps Params from being read
            // on a null result.
            if (mapCP != null && mapCP.Params.Count > 0 && !mapCP.Params[0].Data.IsNullOrWhiteSpace())
            {
                yandexCP = BingConnectParams.Parse(mapCP.Params[0].Data);
            }

            textBingKey.Text = yandexCP.bingKey.ToString();
            textDiskExpireTimeDays.Text = yandexCP.DiskExpireTimeDays.ToString();
            textMemoryLimit.Text = yandexCP.MemoryLimit.ToString();
            textDiskLimit.Text = yandexCP.DiskLimit.ToString();
            textUserAgent.Text = yandexCP.UserAgent.ToString();
            textRefer.Text = yandexCP.Referer.ToString();
        }

        /// <summary>
        /// Always produces exactly one entry, so any extra entries present at load time are not
        /// written back. For example, the texts "30", "100" and "500" become DiskExpireTimeDays 30,
        /// MemoryLimit 100 and DiskLimit 500.
        /// </summary>
        public string SaveData()
        {
            MapConnectParams mapCP = new MapConnectParams();
            MapConnectParam mapCPI = new MapConnectParam();
            mapCPI.Name = "Подключение";
            BingConnectParams yandexCP = new BingConnectParams();
            yandexCP.bingKey = textBingKey.Text;
            // int.Parse throws FormatException on blank or non-integer text, which is why
            // ValidateData must pass first.
            yandexCP.DiskExpireTimeDays = int.Parse(textDiskExpireTimeDays.Text);
            yandexCP.DiskLimit = int.Parse(textDiskLimit.Text);
            yandexCP.MemoryLimit = int.Parse(textMemoryLimit.Text);
            yandexCP.Referer = textRefer.Text;
            yandexCP.UserAgent = textUserAgent.Text;
            mapCPI.Data = yandexCP.ToString();

            mapCP.Params.Add(mapCPI);
            return mapCP.ToString();
        }

        /// <summary>
        /// Checks the fields in a fixed order and stops at the first failure. It shows a message
        /// owned by ParentForm, focuses the field and returns false. The three numeric fields must
        /// be non-blank integers; the referer, user agent and key only have to be non-blank.
        /// TryParse accepts values such as "-5", so no range is enforced.
        /// </summary>
        public bool ValidateData()
        {
            if (textDiskExpireTimeDays.Text.IsNullOrWhiteSpace())
            {
                XtraMessageBox.Show(ParentForm, "Поле не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                textDiskExpireTimeDays.Focus();
                return false;
            }

            // Only whether the parse succeeds matters; the parsed value is thrown away.
            int dummy;
            if (!int.TryParse(textDiskExpireTimeDays.Text, out dummy))
            {
                XtraMessageBox.Show(ParentForm, "В поле должно быть числовое значение.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                textDiskExpireTimeDays.Focus();
                return false;
            }

            if (textMemoryLimit.Text.IsNullOrWhiteSpace())
            {
                XtraMessageBox.Show(ParentForm, "Поле не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                textMemoryLimit.Focus();
                return false;
            }

            if (!int.TryParse(textMemoryLimit.Text, out dummy))
            {
                XtraMessageBox.Show(ParentForm, "В поле должно быть числовое значение.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                textMemoryLimit.Focus();
                return false;
            }

            if (textDiskLimit.Text.IsNullOrWhiteSpace())
            {
                XtraMessageBox.Show(ParentForm, "Поле не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                textDiskLimit.Focus();
                return false;
            }

            if (!int.TryParse(textDiskLimit.Text, out dummy))
            {
                XtraMessageBox.Show(ParentForm, "В поле должно быть числовое значение.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                textDiskLimit.Focus();
                return false;
            }

            if (textRefer.Text.IsNullOrWhiteSpace())
            {
                XtraMessageBox.Show(ParentForm, "Поле не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                textRefer.Focus();
                return false;
            }

            if (textUserAgent.Text.IsNullOrWhiteSpace())
            {
                XtraMessageBox.Show(ParentForm, "Поле не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                textUserAgent.Focus();
                return false;
            }
            if (textBingKey.Text.IsNullOrWhiteSpace())
            {
                XtraMessageBox.Show(ParentForm, "Поле не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                textBingKey.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Releases the designer container if one exists, then lets the base class dispose the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// BeginInit/EndInit and Suspend/ResumeLayout bracket the property setup so the editors
        /// apply their settings once. Tab indexes 3 to 8 run key, referer, user agent, days, memory
        /// and disk, which follows the top-to-bottom layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBingKey = new TextEdit();
            this.labelControl3 = new LabelControl();
            this.labelControl6 = new LabelControl();
            this.textDiskLimit = new TextEdit();
            this.labelControl7 = new LabelControl();
            this.labelControl5 = new LabelControl();
            this.textMemoryLimit = new TextEdit();
            this.labelControl4 = new LabelControl();
            this.labelControl2 = new LabelControl();
            this.textDiskExpireTimeDays = new TextEdit();
            this.labelControl1 = new LabelControl();
            this.textUserAgent = new TextEdit();
            this.label = new LabelControl();
            this.textRefer = new TextEdit();
            this.labelControl8 = new LabelControl();
            ((ISupportInitialize)(this.textBingKey.Properties)).BeginInit();
            ((ISupportInitialize)(this.textDiskLimit.Properties)).BeginInit();
            ((ISupportInitialize)(this.textMemoryLimit.Properties)).BeginInit();
            ((ISupportInitialize)(this.textDiskExpireTimeDays.Properties)).BeginInit();
            ((ISupportInitialize)(this.textUserAgent.Properties)).BeginInit();
            ((ISupportInitialize)(this.textRefer.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // textBingKey
            // 
            this.textBingKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBingKey.Location = new Point(146, 15);
            this.textBingKey.Name = "textBingKey";
            this.textBingKey.Size = new Size(278, 20);
            this.textBingKey.TabIndex = 3;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new Point(14, 18);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new Size(32, 13);
            this.labelControl3.TabIndex = 7;
            this.labelControl3.Text = "Ключ:";
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new Point(234, 186);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new Size(14, 13);
            this.labelControl6.TabIndex = 28;
            this.labelControl6.Text = "Мб";
            // 
            // textDiskLimit
            // 
            this.textDiskLimit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textDiskLimit.Location = new Point(146, 183);
            this.textDiskLimit.Name = "textDiskLimit";
            this.textDiskLimit.Size = new Size(79, 20);
            this.textDiskLimit.TabIndex = 8;
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new Point(14, 186);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new Size(72, 13);
            this.labelControl7.TabIndex = 26;
            this.labelControl7.Text = "Размер диска:";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new Point(234, 158);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new Size(14, 13);
            this.labelControl5.TabIndex = 25;
            this.labelControl5.Text = "Мб";
            // 
            // textMemoryLimit
            // 
            this.textMemoryLimit.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textMemoryLimit.Location = new Point(146, 155);
            this.textMemoryLimit.Name = "textMemoryLimit";
            this.textMemoryLimit.Size = new Size(79, 20);
            this.textMemoryLimit.TabIndex = 7;
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new Point(14, 158);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new Size(78, 13);
            this.labelControl4.TabIndex = 23;
            this.labelControl4.Text = "Размер памяти:";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new Point(234, 129);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new Size(25, 13);
            this.labelControl2.TabIndex = 22;
            this.labelControl2.Text = "дней";
            // 
            // textDiskExpireTimeDays
            // 
            this.textDiskExpireTimeDays.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textDiskExpireTimeDays.Location = new Point(146, 126);
            this.textDiskExpireTimeDays.Name = "textDiskExpireTimeDays";
            this.textDiskExpireTimeDays.Size = new Size(79, 20);
            this.textDiskExpireTimeDays.TabIndex = 6;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new Point(14, 129);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new Size(80, 13);
            this.labelControl1.TabIndex = 20;
            this.labelControl1.Text = "Срок действия:";
            // 
            // textUserAgent
            // 
            this.textUserAgent.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textUserAgent.Location = new Point(146, 94);
            this.textUserAgent.Name = "textUserAgent";
            this.textUserAgent.Size = new Size(229, 20);
            this.textUserAgent.TabIndex = 5;
            // 
            // label
            // 
            this.label.Location = new Point(14, 97);
            this.label.Name = "label";
            this.label.Size = new Size(61, 13);
            this.label.TabIndex = 31;
            this.label.Text = "Имя агента:";
            // 
            // textRefer
            // 
            this.textRefer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textRefer.Location = new Point(146, 64);
            this.textRefer.Name = "textRefer";
            this.textRefer.Size = new Size(229, 20);
            this.textRefer.TabIndex = 4;
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new Point(14, 67);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new Size(42, 13);
            this.labelControl8.TabIndex = 29;
            this.labelControl8.Text = "Ссылка:";
            // 
            // BingMapConfig
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.textUserAgent);
            this.Controls.Add(this.label);
            this.Controls.Add(this.textRefer);
            this.Controls.Add(this.labelControl8);
            this.Controls.Add(this.labelControl6);
            this.Controls.Add(this.textDiskLimit);
            this.Controls.Add(this.labelControl7);
            this.Controls.Add(this.labelControl5);
            this.Controls.Add(this.textMemoryLimit);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.textDiskExpireTimeDays);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.textBingKey);
            this.Controls.Add(this.labelControl3);
            this.Name = "BingMapConfig";
            this.Size = new Size(440, 229);
            ((ISupportInitialize)(this.textBingKey.Properties)).EndInit();
            ((ISupportInitialize)(this.textDiskLimit.Properties)).EndInit();
            ((ISupportInitialize)(this.textMemoryLimit.Properties)).EndInit();
            ((ISupportInitialize)(this.textDiskExpireTimeDays.Properties)).EndInit();
            ((ISupportInitialize)(this.textUserAgent.Properties)).EndInit();
            ((ISupportInitialize)(this.textRefer.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
