/*
 * Lets the user edit a ReportInfo that arrives through Params.Objects. OnLoadData picks out that
 * object, fills the name, description and archive-type check boxes from it, and hands the same
 * instance to reportItemsControl. The navigation tree on the left switches the visible tab page
 * through navTreeLinks, so the tab headers are hidden. OK runs ValidateData, writes the edited
 * fields back into the same ReportInfo and sets Params.Result to OK. Cancel, or losing the
 * EquipReportManage right, closes the form without writing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ObvaTo.Data;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class VspFormReportSettings : VspForm
    {
        /// <summary>
        /// Maps each navigation node to its page. It is filled in the constructor and read by
        /// SelectNodePage.
        /// </summary>
        private Dictionary<TreeListNode, XtraTabPage> navTreeLinks = new Dictionary<TreeListNode, XtraTabPage>();

        /// <summary>
        /// Set in OnLoadData. ValidateData and butOk_Click dereference it, so they rely on
        /// OnLoadData having run first.
        /// </summary>
        private ObvaTo.Data.ReportInfo reportInfo;
        private TreeListNode nodeMain;
        private TreeListNode nodeReportItems;

        public VspFormReportSettings()
        {
            InitializeComponent();

            // The headers stay hidden because selecting a node in navTree is what switches pages.
            pages.ShowTabHeader = DefaultBoolean.False;

            // A custom sort mode makes navTree raise CompareNodeValues, which
            // navTree_CompareNodeValues answers by comparing node Ids.
            navTree.ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            navTree.ColumnName.SortOrder = System.Windows.Forms.SortOrder.Ascending;

            // A node with no entry in navTreeLinks makes SelectNodePage show no page at all.
            navTreeLinks.Add(nodeMain = navTree.AddItem("Общие параметры", 0), pageMain);
            navTreeLinks.Add(nodeReportItems = navTree.AddItem("Объекты отчета", 1), pageReportItems);

            // The limits come from the mapped column sizes of the Name and Description members, so
            // typed text fits the database field.
            textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbReport.FindMember("Name").MappingFieldSize;
            textDescription.Properties.MaxLength = VspDataHelper.XpoClasses.DbReport.FindMember("Description").MappingFieldSize;

            // The AfterFocusNode handler reacts to this by showing pageMain.
            navTree.FocusedNode = nodeMain;
        }

        protected override void OnLoadData()
        {
            // Throws before anything is loaded if the user lacks the right.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipReportManage);

            // Only an exact ReportInfo type matches, so subclasses are skipped. If several objects
            // match, the last one wins.
            foreach (var obj in Params.Objects.Where(obj => obj != null))
            {
                if (obj.GetType() == typeof(ReportInfo))
                {
                    reportInfo = (ReportInfo)obj;
                }
            }

            if (reportInfo == null)
            {
                throw new ArgumentNullException("Report");
            }

            textName.Text = reportInfo.Name;
            textDescription.Text = reportInfo.Description;

            // Without archive support the whole group is hidden, and saving then stores
            // ReportDataSourceEnum.Unknown whatever the check boxes hold.
            if (ReportHelper.HasArchive(reportInfo.ReportType))
            {
                groupDataSource.Visible = true;

                checkHour.Checked = reportInfo.DataSource.HasFlag(ReportDataSourceEnum.Hour);
                checkDay.Checked = reportInfo.DataSource.HasFlag(ReportDataSourceEnum.Day);
                checkMonth.Checked = reportInfo.DataSource.HasFlag(ReportDataSourceEnum.Month);

                // The checked state was set before this step, so a box can end up disabled but
                // still checked, and GetReportDataSource still counts it. If the type code is null
                // or not found, the boxes keep their designer enabled state.
                if (reportInfo.ReportObjectType == ReportObjectTypeEnum.Equip)
                {
                    EquipTypeInfo equipType = null;

                    if (reportInfo.ReportItem.EquipTypeCode != null 
                        && (equipType = EquipTypeHelper.FindEquipType(reportInfo.ReportItem.EquipTypeCode.Value)) != null)
                    {
                        checkHour.Enabled = equipType.AllowPollDataArchive(ArchiveTypeEnum.Hour);
                        checkDay.Enabled = equipType.AllowPollDataArchive(ArchiveTypeEnum.Day);
                        checkMonth.Enabled = equipType.AllowPollDataArchive(ArchiveTypeEnum.Month);
                    }
                }
            }
            else
            {
                groupDataSource.Visible = false;
            }

            // The control works on the same instance, so items it adds or removes are what
            // ValidateData later counts in reportInfo.ReportItems.
            reportItemsControl.ReportInfo = reportInfo;
            reportItemsControl.LoadData();

            SubscribeToUserRightsChanged();
            IsDataLoaded = true;
        }

        protected override void OnUserRightsChanged()
        {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.EquipReportManage))
            {
                // Closing here skips saving and leaves Params.Result unset.
                this.Close();
            }
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private bool ValidateData()
        {
            if (textName.Text.IsNullOrWhiteSpace())
            {
                navTree.FocusedNode = nodeMain;
                textName.Focus();
                XtraMessageBox.Show(this, "Имя отчетной формы не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Unknown here means no box is checked, because GetReportDataSource starts from
            // Unknown and only ORs flags in.
            if (ReportHelper.HasArchive(reportInfo.ReportType) && GetReportDataSource() == ReportDataSourceEnum.Unknown)
            {
                navTree.FocusedNode = nodeMain;
                XtraMessageBox.Show(this, "Необходимо выбрать хотя бы один тип архива.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Base reports may have no items, but every other report needs at least one.
            if (!reportInfo.IsBase && reportInfo.ReportItems.Count == 0)
            {
                XtraMessageBox.Show(this, "Необходимо добавить хотя бы один объект отчета.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            if (!ValidateData())
            {
                return;
            }

            // The shared object is changed only after validation passes, so Cancel leaves it
            // untouched.
            reportInfo.Name = textName.Text;
            reportInfo.Description = textDescription.Text;
            reportInfo.DataSource = ReportHelper.HasArchive(reportInfo.ReportType) ? GetReportDataSource() : ReportDataSourceEnum.Unknown;

            // Both Params.Result and the form's own DialogResult receive OK.
            Params.Result = DialogResult = DialogResult.OK;
            this.Close();
        }

        private void navTree_CompareNodeValues(object sender, CompareNodeValuesEventArgs e)
        {
            e.Result = e.Node1.Id.CompareTo(e.Node2.Id);
        }

        private void navTree_AfterFocusNode(object sender, NodeEventArgs e)
        {
            SelectNodePage(e.Node);
        }

        private void SelectNodePage(TreeListNode node)
        {
            if (node != null && navTreeLinks.TryGetValue(node, out var page))
            {
                SelectPage(page);
                return;
            }

            SelectPage(null);
        }

        /// <summary>
        /// Only the selected page is ever visible. Switching from pageMain to pageReportItems hides
        /// pageMain, clears the selection, then shows and selects pageReportItems. Passing null
        /// leaves no page visible.
        /// </summary>
        private void SelectPage(XtraTabPage page)
        {
            if (pages.SelectedTabPage != page)
            {
                if (pages.SelectedTabPage != null)
                {
                    pages.SelectedTabPage.PageVisible = false;
                    pages.SelectedTabPage = null;
                }

                if (page != null)
                {
                    page.PageVisible = true;
                    pages.SelectedTabPage = page;
                }
            }
        }

        /// <summary>
        /// With hour and month checked this returns Hour | Month. With nothing checked it returns
        /// Unknown.
        /// </summary>
        private ReportDataSourceEnum GetReportDataSource()
        {
            ReportDataSourceEnum dataSource = ReportDataSourceEnum.Unknown;

            if (checkHour.Checked)
            {
                dataSource |= ReportDataSourceEnum.Hour;
            }

            if (checkDay.Checked)
            {
                dataSource |= ReportDataSourceEnum.Day;
            }

            if (checkMonth.Checked)
            {
                dataSource |= ReportDataSourceEnum.Month;
            }

            return dataSource;
        }

        private void VspFormReportSettings_Shown(object sender, EventArgs e)
        {
            // Puts the caret after the loaded name instead of selecting it.
            textName.Focus();
            textName.Select(textName.Text.Length, 0);
        }
    }
}
