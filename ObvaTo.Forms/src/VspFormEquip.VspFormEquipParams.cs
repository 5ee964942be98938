/*
 * Holds options for the partial VspFormEquip form as a plain nested class with two public fields,
 * a flag and a DbEquip reference, and no logic of its own.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTreeList.Columns;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.EquipFile;
using DevExpress.XtraTreeList.Nodes;
using System.Windows.Forms;
using ObvaTo.Api;
using System.Linq.Expressions;
using DevExpress.Xpo;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraCharts;
using ObvaTo.Guardant;
using ObvaTo.Services;
using ObvaTo.Forms.EquipSeason;
using ObvaTo.Forms.EquipReport;
using DevExpress.XtraBars.Docking;

namespace ObvaTo.Forms
{
    public partial class VspFormEquip : VspDataForm
    {
        /// <summary>
        /// A new instance starts with the flag false and the equipment reference null.
        /// </summary>
        public class VspFormEquipParams
        {
            /// <summary>
            /// Запрещает редактировать параметры подключения
            /// </summary>
            public bool NotEditConnectionParams;
            /// <summary>
            /// Stays null unless a caller assigns it.
            /// </summary>
            public DbEquip GateWayEquip;
        }
    }
}
