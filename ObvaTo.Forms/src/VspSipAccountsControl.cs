/*
 * Shows a list of SIP accounts in an editable grid and keeps that list and the grid rows in step.
 * The constructor builds the columns of the backing table. OnLoadData fills one row per account
 * that is not flagged removed, binds the table and sets up the grid columns. OnAction handles New,
 * Open and Delete through the account dialog and updates rows and list together, flagging
 * deletions instead of dropping them from the list. OnSelectionChanged decides which toolbar
 * buttons show. SipAccounts must be assigned before data is loaded.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using System.Data;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspSipAccountsControl : VspDataControlGrid
    {
        private DataColumn colRegistarServer;
        private DataColumn colProxyServer;
        private DataColumn colUserName;
        private DataColumn colAuthenticationName;
        private DataColumn colDomain;
        private DataColumn colStunServer;
        private DataColumn colCountThread;
        private DataColumn colProtocol;
        private DataColumn colExpires;
        
        /// <summary>
        /// Read directly by OnLoadData, so a null list throws there. It is also passed to the
        /// account dialog. Deleted accounts stay in it with IsRemoved set, so code reading the list
        /// afterwards has to filter on that flag.
        /// </summary>
        internal List<WrapSipAccount> SipAccounts { get; set; }

        public VspSipAccountsControl()
        {
            InitializeComponent();

            // Holds the wrapper itself so a selected row can be mapped back to its account in
            // OnAction. It is hidden in OnLoadData.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(WrapSipAccount), AllowDBNull: false);
            ColumnName = VspDataHelper.AddColumn(Table, "Name", "Наименование", typeof(string), AllowDBNull: false);
            colRegistarServer = VspDataHelper.AddColumn(Table, "RegistarServer", "SIP сервер", typeof(string), AllowDBNull: false);
            // Proxy, domain and STUN server are the only nullable text columns, matching FillRow,
            // which writes DBNull for them when the account value is null.
            colProxyServer = VspDataHelper.AddColumn(Table, "ProxyServer", "SIP прокси", typeof(string), AllowDBNull: true);
            colUserName = VspDataHelper.AddColumn(Table, "UserName", "Имя пользователя", typeof(string), AllowDBNull: false);
            colAuthenticationName = VspDataHelper.AddColumn(Table, "AuthenticationName", "Имя регистрации", typeof(string), AllowDBNull: false);
            colDomain = VspDataHelper.AddColumn(Table, "Domain", "Домен", typeof(string), AllowDBNull: true);
            colStunServer = VspDataHelper.AddColumn(Table, "StunServer", "STUN-сервер", typeof(string), AllowDBNull: true);
            colCountThread = VspDataHelper.AddColumn(Table, "CountThread", "Количество запросов", typeof(int), AllowDBNull: false);
            colProtocol = VspDataHelper.AddColumn(Table, "Protocol", "Протокол", typeof(string), AllowDBNull: false);
            colExpires = VspDataHelper.AddColumn(Table, "Expires", "Тайм-аут регистрации", typeof(int), AllowDBNull: false);
        }

        protected override void OnLoadData()
        {
            // Clearing first lets the data be loaded again without duplicating rows.
            Table.Rows.Clear();

            // With an empty list only the row filling is skipped, while the table is still bound
            // and the columns set up below.
            if (SipAccounts.Count > 0)
            {
                BeginUpdate();

                // Skipping flagged accounts keeps rows deleted earlier in this session hidden when
                // the grid is reloaded.
                foreach (WrapSipAccount wrap in SipAccounts.Where(c => !c.IsRemoved))
                {
                    DataRow row = Table.NewRow();
                    FillRow(row, wrap);
                    Table.Rows.Add(row);
                }

                EndUpdate();
            }

            InternalGridControl.DataSource = Table;

            // Grid columns are looked up by the table column names, so this runs only after the
            // table is bound as the data source.
            var colv = GridView.Columns[ColumnObject.ColumnName];
            colv.Caption = "Объект";
            colv.Visible = false;

            colv = GridView.Columns[ColumnName.ColumnName];
            colv.Caption = "Наименование";
            // Rows are kept in ascending name order, so a newly added account appears in its
            // sorted place rather than at the end.
            colv.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending;
            colv.MinWidth = 200;
            GridView.BestFitColumns();

            IsDataLoaded = true;
        }

        public override void OnFormLoad()
        {
            GridView.BestFitColumns();
        }

        private void FillRow(DataRow row, WrapSipAccount wrapSipAccount)
        {
            row[ColumnObject] = wrapSipAccount;

            row[ColumnName] = wrapSipAccount.Data.Name;
            row[colRegistarServer] = wrapSipAccount.Data.RegistrarServer;
            // The cast to object lets ?? combine a string with DBNull.Value, so a null proxy is
            // stored as DBNull rather than null.
            row[colProxyServer] = (object)wrapSipAccount.Data.ProxyServer ?? System.DBNull.Value;
            row[colUserName] = wrapSipAccount.Data.UserName;
            row[colAuthenticationName] = wrapSipAccount.Data.AuthenticationName;
            row[colDomain] = (object)wrapSipAccount.Data.Domain ?? System.DBNull.Value;
            row[colStunServer] = (object)wrapSipAccount.Data.StunServer ?? System.DBNull.Value;
            row[colCountThread] = wrapSipAccount.Data.CountThread;

            // Any protocol value other than TCP or UDP is shown as "?" instead of throwing, so one
            // odd account does not stop the grid from loading.
            // The values are LumiSoft's BindInfoProtocol (TCP = 0, UDP = 1), as ObvaTo.Services.TransportService's TsSession casts them.
            switch (wrapSipAccount.Data.Protocol)
            {
                case 0:
                    row[colProtocol] = "TCP";
                    break;
                case 1:
                    row[colProtocol] = "UDP";
                    break;
                default:
                    row[colProtocol] = "?";
                    break;
            }

            row[colExpires] = wrapSipAccount.Data.Expires;
        }

        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // Blocks every action while read-only, whatever the toolbar shows.
            if (ReadOnly)
            {
                return;
            }

            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:
                    // A null result leaves the table and the list untouched, while a returned
                    // account gets a new row and is appended to the list.
                    WrapSipAccount form1 = VspFormManager.OpenForm<VspFormSipAccount>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, SipAccounts) as WrapSipAccount;

                    if (form1 != null)
                    {
                        BeginUpdate();

                        DataRow row1 = Table.NewRow();
                        FillRow(row1, form1);
                        Table.Rows.Add(row1);

                        EndUpdate();

                        SipAccounts.Add(form1);
                    }
                    break;
                case VspDataControlActionEnum.ItemOpen:
                    DataRow[] selRows2 = GetSelectedDataRows();
                    // Editing runs only with exactly one row selected. The returned account
                    // re-fills that same row in place.
                    if (selRows2.Length == 1)
                    {
                        WrapSipAccount wrapSipAccount2 = selRows2[0].Field<WrapSipAccount>(ColumnObject);

                        WrapSipAccount form2 = VspFormManager.OpenForm<VspFormSipAccount>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify, SipAccounts, wrapSipAccount2) as WrapSipAccount;

                        if (form2 != null)
                        {
                            BeginUpdate();
                            FillRow(selRows2[0], form2);
                            EndUpdate();
                        }
                    }
                    break;
                case VspDataControlActionEnum.ItemDelete:
                    DataRow[] selRows3 = GetSelectedDataRows();
                    // The confirmation is asked only when something is selected, and Cancel leaves
                    // every row untouched.
                    if (selRows3.Length != 0 &&
                        XtraMessageBox.Show(ParentForm, "Удалить выбранные элементы?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        BeginUpdate();

                        foreach (DataRow row in selRows3)
                        {
                            WrapSipAccount wrapSipAccount = row.Field<WrapSipAccount>(ColumnObject);
                            // The account is flagged instead of being removed from SipAccounts, so
                            // the list still holds it while the row goes away.
                            wrapSipAccount.IsRemoved = true;
                            Table.Rows.Remove(row);
                        }

                        EndUpdate();
                    }
                    break;
            }
        }

        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            // All three buttons start hidden. For example, with two rows selected and the settings
            // edit right, New and Delete show but Open does not. With one row and no such right,
            // only Open shows.
            bool visibleNew = false;
            bool visibleOpen = false;
            bool visibleDelete = false;

            // While e.IsGettingMode is true, or the control is read-only, all three buttons stay
            // hidden.
            if (!e.IsGettingMode && !ReadOnly)
            {
                visibleOpen = e.SelectedObjects.Length == 1;

                if (VspClient.Default.UserRights.Allow(UserRightEnum.RightSettingsEdit))
                {
                    visibleNew = true;
                    visibleDelete = e.SelectedObjects.Length > 0;
                }
            }

            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(visibleNew);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(visibleOpen);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(visibleDelete);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the container created in InitializeComponent before the base class releases
            // its own resources.
            if(disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Creates the component container that Dispose later releases, and sets scaling to follow
        /// the screen DPI against a 96 DPI design baseline.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }
    }
}
