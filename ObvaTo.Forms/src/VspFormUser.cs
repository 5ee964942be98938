/*
 * Provides a form for editing one database user, with a navigation tree in place of tab headers.
 * The constructor adds one tree item per settings page and records each node with its page in
 * navTreeLinks, so a chosen node can be mapped to its page. Fields hold the edited user, int-keyed
 * dictionaries of wrapped equipment, measurement schemes, balance groups, nodes and addresses, and
 * the property controls. CheckDeny decides whether the current client may edit this user, either
 * returning the answer or throwing.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList.Nodes;
using System.Collections.Generic;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Drivers;
using ObvaTo.Forms.Controls.Certificate;
using ObvaTo.Forms.Forms.User.Report;
using ObvaTo.Guardant;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class VspFormUser : VspForm, ISubscriberToObject
    {
        #region Поля

        /// <summary>
        /// The user being edited; when it is null, CheckDeny skips the per-user checks and only
        /// tests the general EditUsers right.
        /// </summary>
        private DbUser User;

        private Dictionary<int, WrapObjectEquip> userEquips;
        private Dictionary<int, WrapObjectEquipList> userEquipLists;

        private Dictionary<int, WrapObjectMeasureScheme> userMeasureSchemes;
        private Dictionary<int, WrapObjectMeasureSchemeGroup> userMeasureSchemeGroups;
        private Dictionary<int, WrapObjectMeasureSchemeList> userMeasureSchemeLists;

        private List<WrapUserNotification> userNotifications = new List<WrapUserNotification>();

        private List<WrapUserReport> userReports = new List<WrapUserReport>();

        private Dictionary<int, WrapObjectBalanceGroup> userBalanceGroups;
        private Dictionary<int, WrapObjectNode> userNodes;
        private Dictionary<int, WrapObjectSystemNode> userSystemNodes;
        private Dictionary<int, WrapObjectAddress> userAddresses;

        /// <summary>
        /// Links each navigation tree node to the tab page it stands for; filled once in the
        /// constructor, with one entry per node field below.
        /// </summary>
        private Dictionary<TreeListNode, XtraTabPage> navTreeLinks = new Dictionary<TreeListNode, XtraTabPage>();
        private TreeListNode nodeMain;
        private TreeListNode nodeRights;
        private TreeListNode nodeEquips;
        private TreeListNode nodeMeasureSchemes;
        private TreeListNode nodeReports;
        private TreeListNode nodeNotifications;
        private TreeListNode nodeGisMap;
        private TreeListNode nodeView;
        private TreeListNode nodeCertificate;

        private UserPropertiesAccess userPropertiesAccess;
        private UserPropertiesRights userPropertiesRights;
        private UserPropertiesNotifications userPropertiesNotifications;
        private UserPropertiesDefaultGis userPropertiesDefaultGis;
        private SystemPropertiesViewPollDataInfo systemViewPollDataInfoProperties;
        private UserPropertiesViewPollDataInfo userViewPollDataInfoProperties;
        private SystemPropertiesViewWeb systemViewWebProperties;
        private UserPropertiesViewWeb userViewWebProperties;
        private UserPropertiesMailing userPropertiesMailing;
        private UserPropertiesOther userPropertiesOther;

        private VspDataControlUserGroupsGrid userGroupsControl;

        private VspLicense vspLicense;

        #endregion Поля

        public VspFormUser()
        {
            InitializeComponent();
            // The password editor shows a run of spaces when it holds no value.
            textPassword.Properties.NullText = "     ";

            // Tab headers are hidden because pages are reached through the navigation tree.
            pages.ShowTabHeader = DefaultBoolean.False;
            // The name column sorts ascending using a custom comparison.
            navTree.ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
            navTree.ColumnName.SortOrder = System.Windows.Forms.SortOrder.Ascending;

            // Each statement stores the new node in its field and links it to its page in one
            // step; Dictionary.Add throws if the same node is added twice.
            navTreeLinks.Add(nodeMain = navTree.AddItem("Общие параметры", 0), pageMain);
            navTreeLinks.Add(nodeRights = navTree.AddItem("Права доступа", 0), pageRights);
            navTreeLinks.Add(nodeEquips = navTree.AddItem("Доступ к приборам", 1), pageEquips);
            navTreeLinks.Add(nodeMeasureSchemes = navTree.AddItem("Доступ к точкам учета", 2), pageMeasureSchemes);
            navTreeLinks.Add(nodeReports = navTree.AddItem("Доступ к отчетам", 3), pageReports);
            navTreeLinks.Add(nodeNotifications = navTree.AddItem("Уведомления", 6), pageNotificationsPropertiesControl);
            navTreeLinks.Add(nodeGisMap = navTree.AddItem("Используемый сервер ГИС", 5), pageGISMap);
            navTreeLinks.Add(nodeView = navTree.AddItem("Вид", 7), pageView);
            navTreeLinks.Add(nodeCertificate = navTree.AddItem("Сертификаты", 9), pageCertificates);

            // Maximum input lengths are read from the mapped field sizes in DbUser's XPO metadata,
            // so typed values fit the database columns.
            textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbUser.FindMember(nameof(DbUser.Name)).MappingFieldSize;
            textDomain.Properties.MaxLength = VspDataHelper.XpoClasses.DbUser.FindMember(nameof(DbUser.Domain)).MappingFieldSize;
            UserDescription.Properties.MaxLength = VspDataHelper.XpoClasses.DbUser.FindMember(nameof(DbUser.Note)).MappingFieldSize;

            // No node starts out focused.
            navTree.FocusedNode = null;
        }

        /// <summary>
        /// Проверка была ли "отклонена" настройка в дереве навигации настроек
        /// </summary>
        /// <param name="throwExceptionIfDeny">Добавлять ли ошибку</param>
        /// <returns>Была ли закрытна настройка дерева</returns>
        private bool CheckDeny(bool throwExceptionIfDeny = false)
        {
            // A null user skips the special cases and falls through to the EditUsers check.
            if (User != null)
            {
                // For the client's own account, only the DenyEditUserYourself right is consulted,
                // and the method returns here without checking EditUsers.
                if (User.Id == VspClient.Default.UserId)
                {
                    return VspClient.Default.UserRights.Deny(UserRightEnum.DenyEditUserYourself, throwExceptionIfDeny);
                }
                else if (User.FullName == "admin" && VspClient.Default.UserRights.UserGroup != UserGroupEnum.Администранты)
                {
                    // An account whose FullName is "admin" is closed to anyone outside the
                    // Администранты group: this throws AccessRightExeption when throwing was
                    // requested and otherwise reports the page as denied.
                    if (throwExceptionIfDeny)
                        throw new AccessRightExeption();
                    else
                        return true;
                }
            }
            // In every other case the general EditUsers right decides; true means editing is
            // denied.
            return VspClient.Default.UserRights.Deny(UserRightEnum.EditUsers, throwExceptionIfDeny);
        }
    }
}
