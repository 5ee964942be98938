/*
 * Lets the user edit a list of report forms for a scheme. OnLoadData takes a scheme, an equipment
 * type and an initial report list from Params.Objects and passes them to the embedded reports
 * control. Save copies the control's list into Params.Result and closes, while Cancel closes
 * without setting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Forms.MeasureSchemeReport;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public partial class MeasureSchemeGroupReportCollectionForm : VspForm
    {
        SchemeInfo _schemeInfo;
        EquipTypeInfo _equipTypeInfo;
        List<WrapMeasureSchemeReport> _commonReports;

        #region Конструкторы

        public MeasureSchemeGroupReportCollectionForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Переопределяемые методы

        protected override void OnLoadData()
        {
            // Objects are matched by runtime type. Nulls and other types are skipped, and a later
            // object of the same type replaces an earlier one.
            foreach (var obj in Params.Objects)
            {
                if (obj == null)
                    continue;

                if (obj is SchemeInfo)
                    _schemeInfo = obj as SchemeInfo;
                else if (obj is EquipTypeInfo)
                    _equipTypeInfo = obj as EquipTypeInfo;
                else if (obj is List<WrapMeasureSchemeReport>)
                    _commonReports = obj as List<WrapMeasureSchemeReport>;
            }

            // Without a scheme the control is never populated.
            if (_schemeInfo != null)
            {
                msReports.EquipTypeInfo = _equipTypeInfo;
                msReports.SchemeInfo = _schemeInfo;
                msReports.MsReports = _commonReports;
                msReports.LoadData();
            }
        }

        #endregion

        #region Обработчики событий

        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            // An empty list shows a warning and keeps the form open.
            if (msReports.MsReports.Count == 0 && msReports.MsReports.Count(a => a.IsRemoved) == 0)
            {
                XtraMessageBox.Show(this, @"Добавьте хотя бы одну отчетную форму!", VspFormManager.AppCaptionName,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Params.Result is set only here in this form, so closing by Cancel or the window
            // leaves it unassigned.
            Params.Result = msReports.MsReports;
            Close();
        }

        #endregion
    }
}
