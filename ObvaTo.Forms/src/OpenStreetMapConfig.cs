/*
 * Settings panel for a map connection: LoadData fills five text boxes from a serialized parameter
 * string, ValidateData checks them, and SaveData turns them back into a string. The data travels
 * inside a MapConnectParams container, and the Data of its first entry holds the serialized
 * OpenStreetConnectParams. Call ValidateData before SaveData, because SaveData parses the three
 * numeric boxes with int.Parse, which throws on exactly the text that ValidateData rejects.
 */
using DevExpress.XtraEditors;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public partial class OpenStreetMapConfig : VspUserControl, IMapConfig
    {
        public OpenStreetMapConfig()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Exposes this user control itself as the panel that IMapConfig hands out.
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get => this;
        }

        #endregion

        #region Method

        public void LoadData(string str)
        {
            var paramContainer = MapConnectParams.Parse(str);
            var paramOSM = new OpenStreetConnectParams();
            // If the string gives no container, no entries, or a blank first entry, the boxes show
            // the values of a freshly constructed OpenStreetConnectParams instead.
            if(paramContainer != null && paramContainer.Params.Count > 0 && !StringHelper.IsNullOrWhiteSpace(paramContainer.Params[0].Data))
            {
                paramOSM = OpenStreetConnectParams.Parse(paramContainer.Params[0].Data);
            }
            this.textDiskExpireTimeDays.Text = paramOSM.DiskExpireTimeDays.ToString();
            this.textMemoryLimit.Text = paramOSM.MemoryLimit.ToString();
            this.textDiskLimit.Text = paramOSM.DiskLimit.ToString();
            this.textUserAgent.Text = paramOSM.UserAgent.ToString();
            // A blank saved referer leaves the referer box holding whatever text it already had,
            // rather than clearing it.
            if(!StringHelper.IsNullOrWhiteSpace(paramOSM.Referer))
                this.textRefer.Text = paramOSM.Referer;
        }

        public string SaveData()
        {
            var paramContainer = new MapConnectParams();
            var param = new MapConnectParam();
            param.Name = "Подключение";
            var paramOSM = new OpenStreetConnectParams();
            // int.Parse throws a FormatException or OverflowException on text such as "12a" or
            // "99999999999", so this relies on ValidateData having passed.
            paramOSM.DiskExpireTimeDays = int.Parse(this.textDiskExpireTimeDays.Text);
            paramOSM.DiskLimit = int.Parse(this.textDiskLimit.Text);
            paramOSM.MemoryLimit = int.Parse(this.textMemoryLimit.Text);
            // A blank referer box leaves Referer at its OpenStreetConnectParams default instead of
            // storing blank text.
            if (!StringHelper.IsNullOrWhiteSpace(this.textRefer.Text))
                paramOSM.Referer = this.textRefer.Text;
            paramOSM.UserAgent = this.textUserAgent.Text;
            // The settings are serialized into the single entry that LoadData later reads back as
            // entry zero.
            param.Data = paramOSM.ToString();
            paramContainer.Params.Add(param);
            return paramContainer.ToString();
        }

        /// <summary>
        /// Checks the fields in screen order (days, memory, disk, user agent) and stops at the
        /// first failure, showing a message and focusing that box. For example, days "30" with
        /// memory "12a" fails at the memory numeric check. The referer is not checked, because
        /// SaveData already handles a blank one.
        /// </summary>
        public bool ValidateData()
        {
            if (StringHelper.IsNullOrWhiteSpace(this.textDiskExpireTimeDays.Text))
            {
                XtraMessageBox.Show(this.ParentForm, "Поле не может быть пустым.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                this.textDiskExpireTimeDays.Focus();
                return false;
            }
            // int.TryParse rejects decimals, stray characters and values beyond the Int32 range,
            // the same text that int.Parse in SaveData would throw on.
            if (!int.TryParse(this.textDiskExpireTimeDays.Text, out var intVal))
            {
                XtraMessageBox.Show(this.ParentForm, "В поле должно быть числовое значение.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                this.textDiskExpireTimeDays.Focus();
                return false;
            }
            if (StringHelper.IsNullOrWhiteSpace(this.textMemoryLimit.Text))
            {
                XtraMessageBox.Show(this.ParentForm, "Поле не может быть пустым.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                this.textMemoryLimit.Focus();
                return false;
            }
            if (!int.TryParse(this.textMemoryLimit.Text, out intVal))
            {
                XtraMessageBox.Show(this.ParentForm, "В поле должно быть числовое значение.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                this.textMemoryLimit.Focus();
                return false;
            }
            if (StringHelper.IsNullOrWhiteSpace(this.textDiskLimit.Text))
            {
                XtraMessageBox.Show(this.ParentForm, "Поле не может быть пустым.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                this.textDiskLimit.Focus();
                return false;
            }
            if (!int.TryParse(this.textDiskLimit.Text, out intVal))
            {
                XtraMessageBox.Show(this.ParentForm, "В поле должно быть числовое значение.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                this.textDiskLimit.Focus();
                return false;
            }
            if (StringHelper.IsNullOrWhiteSpace(this.textUserAgent.Text))
            {
                XtraMessageBox.Show(this.ParentForm, "Поле не может быть пустым.", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                this.textUserAgent.Focus();
                return false;
            }
            return true;
        }
        #endregion
    }
}
