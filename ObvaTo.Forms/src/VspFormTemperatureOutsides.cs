using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using DevExpress.Utils;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Form that hosts the outdoor air temperature control; it opens and stays open only while the
    /// user holds the ViewDevExpMap right.
    /// </summary>
    public class VspFormTemperatureOutsides :VspForm
    {
        /// <summary>
        ///     Создание экземпляра формы
        /// </summary>
        public VspFormTemperatureOutsides()
        {
            InitializeComponent();
        }


        #region Load&Unload
        /// <summary>
        ///     Загрузка данных формы
        /// </summary>
        public override void LoadData()
        {
            // The right is checked before any data loads, so a user without it gets a
            // UserException and the control is never filled.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.ViewDevExpMap))
                throw new UserException("У Вас нет права на запуск этой операции! ");
            vspControlTemperatureOutsides1.LoadData();
            // Subscription happens only after a successful load, so a denied form never listens
            // for rights changes.
            SubscribeToUserRightsChanged();
        }
        /// <summary>
        ///     Обработчик события - при измение ограничения прав на пользоватлей
        ///     Закрывает форму, если у пользователя нет прав
        /// </summary>
        protected override void OnUserRightsChanged()
        {
            //Если права на просмотр не включены 
            if (VspClient.Default.UserRights.Deny(UserRightEnum.ViewDevExpMap))
            {
                // Closing here is the only reaction to a revoked right; granting more rights
                // leaves the form as it is.
                this.Close();
            }
        }

        /// <summary>
        ///     Освободить все ресурсы, занятые  .
        /// </summary>
        /// <param name="disposing">
        ///     Истинно, если управляемый ресурс должен быть удален; иначе ложно.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless designer components are added, so the null check is
            // needed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer modified code
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        ///     Требуемый метод для поддержки конструктора — не изменяйте 
        ///     содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.vspControlTemperatureOutsides1 = new ObvaTo.Forms.VspControlTemperatureOutsides();
            this.SuspendLayout();
            // 
            // vspControlTemperatureOutsides1
            // 
            this.vspControlTemperatureOutsides1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vspControlTemperatureOutsides1.ExportFileName = "Температуры_наружного_воздуха";
            this.vspControlTemperatureOutsides1.Location = new System.Drawing.Point(0, 0);
            this.vspControlTemperatureOutsides1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.vspControlTemperatureOutsides1.LookAndFeel.UseWindowsXPTheme = true;
            this.vspControlTemperatureOutsides1.Name = "vspControlTemperatureOutsides1";
            this.vspControlTemperatureOutsides1.Size = new System.Drawing.Size(400, 296);
            this.vspControlTemperatureOutsides1.TabIndex = 0;
            // 
            // VspFormTemperatureOutsides
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(400, 296);
            this.Controls.Add(this.vspControlTemperatureOutsides1);
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspFormTemperatureOutsides";
            this.Text = "Температура наружного воздуха";
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Control VspControlTemperatureOutsides
        /// </summary>
        private VspControlTemperatureOutsides vspControlTemperatureOutsides1;
        #endregion
    }
}
