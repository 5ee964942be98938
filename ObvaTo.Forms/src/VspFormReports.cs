using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms {
    public class VspFormReports:VspForm {

        private IContainer components;
        private VspDataControlReportsGrid gridReports;

        public VspFormReports() {
            InitializeComponent();
        }

        //******************************************************** PROTECTED ******************************************//

        /// <summary>
        /// Метод, вызываемый при поиске формы. Если метод возвращает true, форма подходит. Иначе форма не подходит - ищем дальше, при этом эту форму создавать не будем
        /// </summary>
        /// <param name="otherFormParams"></param>
        protected override bool OnIsSuch(VspFormParams otherFormParams) {
            //если в параметрах модальный режим, их формы не подходят
            if (otherFormParams.ShowType==VspFormShowTypeEnum.Dialog) {
                // A dialog request never reuses an open instance, so each modal pick gets a fresh
                // form with its own mode and result.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Загрузка данных в форму
        /// </summary>
        protected override void OnLoadData() {

            //цикл по всем непустым параметрам формы
            foreach (object obj in Params.Objects.Where(obj => (obj != null))) {

                //если обнаружился режим получения данных
                if (obj is VspDataControlGettingModeEnum) {

                    VspDataControlGettingModeEnum gettingMode=(VspDataControlGettingModeEnum)obj;

                    // If several modes are passed, the last one wins; with none, the grid's own
                    // default mode is kept.
                    gridReports.GettingMode=gettingMode;

                // иначе если параметр - фильтр отчетов
                } else if (obj is ReportFilter filter) {

                    gridReports.Filter=filter;
                }
            }

            //если выбирать в режиме просмотра, проверяем наличие прав    
            if (gridReports.GettingMode==VspDataControlGettingModeEnum.View) {

                // Checked only in View mode: a picking caller still gets the list even without the
                // view right.
                VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.ViewReports);
            }

            gridReports.LoadData();

            // Subscribed only after the rights check and the first load succeed, so a form refused
            // at open never listens for rights changes.
            SubscribeToUserRightsChanged();
        }

        /// <summary>
        /// Событие вызывается при возникновении события СМЕНА ПРАВ
        /// </summary>
        protected override void OnUserRightsChanged() {

            //если открыто в режиме просмотра, и прав нет, закрываем форму
            if (gridReports.GettingMode==VspDataControlGettingModeEnum.View) {

                // Mirrors the check made at load, so a form opened for picking stays open when the
                // right is withdrawn.
                if (VspClient.Default.UserRights.Deny(UserRightEnum.ViewReports)) {

                    Close();
                }
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //******************************************************** PRIVATE ********************************************//
        private void gridReports_ItemGet(object sender, VspDataControlItemGetEventArgs e) {

            if (e.EditValue != null) {

                List<int> ids=new List<int>();

                //если выбран только 1 элемент
                if (e.EditValue is DbReport) {

                    // A single selection still yields an array, so callers always read int[].
                    ids.Add(((DbReport)e.EditValue).Id);

                    //иначе если выбрано несколько элементов
                } else if (e.EditValue is object[]) {

                    // Entries that are not DbReport are skipped, so a mixed selection returns only
                    // the report ids.
                    foreach (object obj in (object[])e.EditValue) {

                        if (obj is DbReport) {

                            ids.Add(((DbReport)obj).Id);
                        }
                    }
                }

                // With nothing usable selected the form stays open and the result is left unset.
                if (ids.Count>0) {

                    //кладем в параметры результат
                    Params.Result=ids.ToArray();

                    //закрываем
                    Close();
                }
            }
        }

        private void InitializeComponent() {
            ComponentResourceManager resources=new ComponentResourceManager(typeof(VspFormReports));
            gridReports=new VspDataControlReportsGrid();
            SuspendLayout();
            // 
            // gridReports
            // 
            gridReports.Dock=DockStyle.Fill;
            gridReports.ExportFileName="Отчетные формы";
            gridReports.Location=new Point(0, 0);
            gridReports.Name="gridReports";
            gridReports.Size=new Size(484, 311);
            gridReports.TabIndex=0;
            gridReports.ItemGet+=new EventHandler<VspDataControlItemGetEventArgs>(gridReports_ItemGet);
            // 
            // VspFormReports
            // 
            AutoScaleDimensions=new SizeF(96F, 96F);
            AutoScaleMode=AutoScaleMode.Dpi;
            ClientSize=new Size(484, 311);
            Controls.Add(gridReports);
            IconOptions.Icon=((Icon)(resources.GetObject("VspFormReports.IconOptions.Icon")));
            LookAndFeel.Style=LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel=false;
            LookAndFeel.UseWindowsXPTheme=true;
            MinimumSize=new Size(500, 350);
            Name="VspFormReports";
            StartPosition=FormStartPosition.CenterParent;
            Text="Отчетные формы";
            ResumeLayout(false);
        }
    }
}
