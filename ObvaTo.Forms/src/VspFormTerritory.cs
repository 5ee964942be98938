/*
 * An edit form for one DbTemperatureOutside record: its name, its design outside temperature, a
 * child control for daily average temperatures and, when a global flag is set, a child control for
 * dispatcher graphs. OnLoadData creates one unit of work, puts the record into it (cloned or new)
 * and hands the same session to both child controls. butOk_Click checks rights, the name and both
 * child controls in turn, then writes fields, lets the children save and commits once. A
 * navigation tree on the left picks which tab page is shown. Losing view rights, or an external
 * update or removal of the record, closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraVerticalGrid.Rows;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Forms.TemperatureOutside;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspFormTerritory : VspDataForm
    {
        /// <summary>
        /// Maps each navigation node to the page it reveals. It is filled once in the constructor
        /// and read only by SelectNodePage.
        /// </summary>
        private Dictionary<TreeListNode, XtraTabPage> navTreeLinks = new Dictionary<TreeListNode, XtraTabPage>();
        /// <summary>
        /// The record being edited, owned by this form's Session. The uniqueness check and the
        /// data-event handlers compare it by reference.
        /// </summary>
        private DbTemperatureOutside TemperatureOutside;
        private TreeListNode nodeMain;
        private TreeListNode nodeTemperatureOutsides;
        private TreeListNode nodeDispatcherGraphs;

        public VspFormTerritory()
        {
            // The designer controls must exist before MaxLength and the tree items are set below.
            InitializeComponent();

            // The name length is limited to the mapped column size of Name, so text that would not
            // fit in the column cannot be entered.
            textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbTemperatureOutside.FindMember("Name").MappingFieldSize;

            pages.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
                
            // The second argument picks the node image by index in imageTree.
            navTreeLinks.Add(nodeMain = navTree.AddItem(pageMain.Text, 0), pageMain);
            // The node fields are kept so OnLoadData can hide the dispatcher node and butOk_Click
            // can focus the node of the page that failed validation.
            navTreeLinks.Add(nodeTemperatureOutsides = navTree.AddItem(pageTemperatureOutsides.Text, 1), pageTemperatureOutsides);
            navTreeLinks.Add(nodeDispatcherGraphs = navTree.AddItem(pageDispatcherGraphs.Text, 1), pageDispatcherGraphs);
        } // VspFormTerritory

        protected override void OnLoadData()
        {
            // This is checked before any session is created, so a denied user gets an exception
            // and nothing is bound.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.ProfileViewItem);

            // Every object the form edits, including the child controls' data, lives in this unit
            // of work.
            this.Session = VspClient.Default.CreateUnitOfWork(true);

            // Both child controls share this form's session and must not dispose it, so their
            // SaveData changes go into the single commit in butOk_Click.
            temperatureOutsideControl.Session = this.Session;
            temperatureOutsideControl.SessionDontDispose = true;

            dispatcherGraphControl.Session = this.Session;
            dispatcherGraphControl.SessionDontDispose = true;

            // Each DbTemperatureOutside is cloned into this form's own unit of work, so edits stay
            // isolated until CommitChanges. If several are passed, the last one wins.
            foreach (var dataObject in Params.Objects.Where(obj => obj != null))
            {
                // Objects of other types, such as the DbNode read by OnIsSuch, are skipped here.
                var dbItem = dataObject as DbTemperatureOutside;
                if (dbItem != null)
                    this.TemperatureOutside = VspDataHelper.CloneObject(this.Session, dbItem);
            } // foreach

            // A new record replaces any object passed in. Any other reason requires one, or
            // loading fails before controls are bound.
            if (Params.ReasonType == VspFormReasonTypeEnum.New)
            {
                // The new object is created inside Session, so CommitChanges inserts it. Because
                // the uniqueness check excludes it by reference, it never collides with itself.
                this.TemperatureOutside = new DbTemperatureOutside(this.Session);
            }
            else
            { 
                if (TemperatureOutside == null)
                    throw new ArgumentNullException("TemperatureOutside");
            } // if..else

            textName.Text = TemperatureOutside.Name;
            spinTnvmin.EditValue = TemperatureOutside.CalculateValue;

            // The record is assigned before LoadData. The dispatcher control below follows the
            // same order.
            temperatureOutsideControl.TemperatureOutside = TemperatureOutside;
            temperatureOutsideControl.LoadData();

            // The dispatcher schedule page is loaded, validated and saved only while this flag is
            // set. The same check is repeated at each of those three points, so they stay in step.
            if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
            {
                // When the flag is clear, the hidden node cannot be focused, so its page is never
                // shown.
                this.dispatcherGraphControl.TemperatureOutside = this.TemperatureOutside;
                this.dispatcherGraphControl.LoadData();
            }
            else
                nodeDispatcherGraphs.Visible = false;                

            // Subscribing after the data is bound means update and remove events for the edited
            // record reach OnUpdateObjectEx and OnRemoveObjectEx.
            VspClient.Default.SubscribeToDataEvents(this.Session, this, SubscriberTarget.Collections);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbTemperatureOutside);

            // Rights are applied once now and again on each later change notification.
            OnUserRightsChanged();
            SubscribeToUserRightsChanged();
            // This is set last, so it stays false if any step above throws.
            IsDataLoaded = true;            
        } // OnLoadData

        /// <summary>
        /// Losing view rights closes the form. Without add rights only the save button becomes
        /// read-only, and cancel stays enabled so the form can still be closed.
        /// </summary>
        protected override void OnUserRightsChanged()
        {
            // Close does not end this method, so the button states below are still set.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.ProfileViewItem))
                this.Close();

            VspClient.Default.UserRights.SetReadOnly(UserRightEnum.ProfileAddItem, butOk);
            // делаем гланых, закрыть его можно всегда)
            butCancel.Enabled = true;
        } // OnUserRightsChanged

        /// <summary>
        /// butOk is the form's AcceptButton, so Enter runs this same path. The form closes only
        /// when every check passes and the commit returns.
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            // Rights are checked again on click because they may have changed since the button
            // state was last set.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.ProfileAddItem);

            // A name of only spaces fails here. Focus moves before the message box so the caret is
            // back in the field once the box is dismissed.
            if (StringHelper.IsNullOrWhiteSpace(textName.Text))
            {
                textName.Focus();
                XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            } // if

            // The match ignores case and trailing spaces, so "North " and "north" count as the
            // same name. The record being edited is excluded, so saving it under its own name
            // passes.
            var foundName = this.Session.Query<DbTemperatureOutside>().ToArray().Any(it => it.Name.EqualCompareICTrimEnd(textName.Text) && it != this.TemperatureOutside);
            // ToArray loads every DbTemperatureOutside into memory, and the comparison then runs
            // on the client side.
            if (foundName)
            {
                textName.Focus();
                XtraMessageBox.Show(this, string.Format("Наименование должно быть уникальным.", textName.Text), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            } // if

            // Each failed check focuses the page holding the bad input and returns before anything
            // is written to the session.
            var validateResult = this.temperatureOutsideControl.ValidateData();
            if (!validateResult.IsValid)
            {
                // Setting FocusedNode lets navTree_AfterFocusNode switch to the temperatures page,
                // so the messages appear next to the failing grid.
                navTree.FocusedNode = nodeTemperatureOutsides;
                ShowMessages(validateResult);
                return;
            } // if

            if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
            {
                validateResult = this.dispatcherGraphControl.ValidateData();
                if (!validateResult.IsValid)
                {
                    navTree.FocusedNode = nodeDispatcherGraphs;
                    ShowMessages(validateResult);
                    return;
                } // if
            }

            // Values are copied into the object only after every check has passed, then children
            // save and one commit writes everything.
            this.TemperatureOutside.Name = this.textName.Text;
            // The boxed editor value is a decimal, so it must be unboxed as decimal? before
            // converting to double?; a direct (double?) cast of a boxed decimal throws. A null
            // value stays null.
            this.TemperatureOutside.CalculateValue = (double?)(decimal?)spinTnvmin.EditValue;

            // The children write into the shared Session, so their SaveData calls must come before
            // the single CommitChanges.
            this.temperatureOutsideControl.SaveData();
            
            if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
                this.dispatcherGraphControl.SaveData();
            // If the commit throws, Close is not reached and the form stays open with its edits.
            this.Session.CommitChanges();
            this.Close();
        } // butOk_Click

        private void butCancel_Click(object sender, EventArgs e)
        {
            // The form closes without CommitChanges, so nothing edited in Session is written.
            // butCancel is also the CancelButton, so Escape comes here.
            this.Close();
        } // butCancel_Click

        #region Stuff

        /// <summary>
        /// Only the selected page is kept visible. The tab headers are hidden, so the tree is the
        /// only way to switch pages.
        /// </summary>
        private void SelectPage(XtraTabPage page)
        {
            if (pages.SelectedTabPage != page)
            {
                // The old page is hidden and the selection is cleared before the new page is
                // shown, so at most one page is visible at a time.
                if (pages.SelectedTabPage != null)
                {
                    pages.SelectedTabPage.PageVisible = false;
                    pages.SelectedTabPage = null;
                } // if

                // A null page leaves no page selected, which gives an empty right pane.
                if (page != null)
                {
                    page.PageVisible = true;
                    pages.SelectedTabPage = page;
                } // if
            } // if
        } // SelectPage

        /// <summary>
        /// A node without a page, or no node, hides every page.
        /// </summary>
        private void SelectNodePage(TreeListNode node)
        {
            XtraTabPage page;
            // The null check is needed because Dictionary.TryGetValue throws on a null key.
            if (node != null && navTreeLinks.TryGetValue(node, out page))
                SelectPage(page);
            else
                SelectPage(null);
        } // SelectNodePage

        private void navTree_AfterFocusNode(object sender, NodeEventArgs e)
        {
            SelectNodePage(e.Node);
        } // navTree_AfterFocusNode

        #endregion Stuff 
             
        private void textName_EditValueChanged(object sender, EventArgs e)
        {
            // For example, the name "North" gives "Территория - North", and a blank name restores
            // the plain "Территория".
            string caption = "Территория";
            if (!StringHelper.IsNullOrWhiteSpace(textName.Text))
                caption += " - " + textName.Text;
            this.Text = caption;
        }

        /// <summary>
        /// Any external change to the edited record closes the form rather than merging, so stale
        /// edits are never committed over it.
        /// </summary>
        protected override void OnUpdateObjectEx(DataEventObjectInfo objectInfo, DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int id)
        {
            if (objectInfo.Object is DbTemperatureOutside && objectInfo.Object == TemperatureOutside)
                this.Close();
        } 

        /// <summary>
        /// A deletion of the edited record elsewhere closes the form the same way. Events for any
        /// other object, matched by reference, are ignored.
        /// </summary>
        protected override void OnRemoveObjectEx(DataEventObjectInfo objectInfo, DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int id)
        {
            if (objectInfo.Object is DbTemperatureOutside && objectInfo.Object == TemperatureOutside)
                this.Close();
        } // OnRemoveObjectEx

        /// <summary>
        /// Puts the caret at the end of the name so typing appends to it.
        /// </summary>
        private void VspFormNode_Shown(object sender, EventArgs e)
        {
            // Shown fires once, on first display, after OnLoadData has filled textName.
            this.textName.Focus();
            // курсор в конец
            this.textName.Select(this.textName.Text.Length, 0);
        } // VspFormNode_Shown

        /// <summary>
        /// Two forms count as the same when their first DbNode parameters share an Id; otherwise
        /// the base comparison decides.
        /// </summary>
        protected override bool OnIsSuch(VspFormParams otherFormParams)
        {
            // For example, DbNode Ids 5 and 5 give true and 5 and 7 give false, whatever the base
            // would say. If either side has no DbNode, as when only a DbTemperatureOutside is
            // passed, the base comparison decides.
            var mainNode = Params.Objects.OfType<DbNode>().FirstOrDefault();
            var otherNode = otherFormParams.Objects.OfType<DbNode>().FirstOrDefault();
            if (mainNode != null && otherNode != null)
                return mainNode.Id == otherNode.Id;
            return base.OnIsSuch(otherFormParams);
        } // OnIsSuch

        #region Designer

        /// <summary>
        /// Holds imageTree, which was created with this container, so it is disposed with the form.
        /// </summary>
        private IContainer components;
        private VspSplitContainerControl splitContainerControl1;
        private PanelControl panelControl1;
        private PanelControl panelControl2;
        private SimpleButton butOk;
        private SimpleButton butCancel;
        private VspNavTreeList navTree;
        private XtraTabControl pages;
        private XtraTabPage pageMain;
        private DevExpress.Utils.ImageCollection imageTree;
        private GroupControl groupControl1;
        private TextEdit textName;
        private LabelControl labelControl5;
        private XtraTabPage pageTemperatureOutsides;
        private XtraTabPage pageDispatcherGraphs;
        private SpinEdit spinTnvmin;
        private LabelControl labelControl1;
        private GroupControl groupControl2;
        private VspControlTemperatureOutside temperatureOutsideControl;
        private GroupControl groupControl3;
        private VspControlDispatcherGraph dispatcherGraphControl;

        /// <summary>
        /// Only the components container is disposed here; controls added to Controls are left to
        /// base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        } // Dispose

        /// <summary>
        /// Builds the layout. spinTnvmin is limited to -60 through 10 and starts at 0.
        /// textName_EditValueChanged is hooked so the caption follows the name, and butOk and
        /// butCancel are set as the accept and cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VspFormTerritory));
            this.splitContainerControl1 = new VspSplitContainerControl();
            this.navTree = new VspNavTreeList();
            this.imageTree = new DevExpress.Utils.ImageCollection(this.components);
            this.pages = new XtraTabControl();
            this.pageMain = new XtraTabPage();
            this.groupControl1 = new GroupControl();
            this.spinTnvmin = new SpinEdit();
            this.textName = new TextEdit();
            this.labelControl1 = new LabelControl();
            this.labelControl5 = new LabelControl();
            this.pageTemperatureOutsides = new XtraTabPage();
            this.groupControl2 = new GroupControl();
            this.temperatureOutsideControl = new VspControlTemperatureOutside();
            this.pageDispatcherGraphs = new XtraTabPage();
            this.groupControl3 = new GroupControl();
            this.dispatcherGraphControl = new VspControlDispatcherGraph();
            this.panelControl1 = new PanelControl();
            this.panelControl2 = new PanelControl();
            this.butOk = new SimpleButton();
            this.butCancel = new SimpleButton();
            ((ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            ((ISupportInitialize)(this.splitContainerControl1.Panel1)).BeginInit();
            this.splitContainerControl1.Panel1.SuspendLayout();
            ((ISupportInitialize)(this.splitContainerControl1.Panel2)).BeginInit();
            this.splitContainerControl1.Panel2.SuspendLayout();
            this.splitContainerControl1.SuspendLayout();
            ((ISupportInitialize)(this.navTree)).BeginInit();
            ((ISupportInitialize)(this.imageTree)).BeginInit();
            ((ISupportInitialize)(this.pages)).BeginInit();
            this.pages.SuspendLayout();
            this.pageMain.SuspendLayout();
            ((ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((ISupportInitialize)(this.spinTnvmin.Properties)).BeginInit();
            ((ISupportInitialize)(this.textName.Properties)).BeginInit();
            this.pageTemperatureOutsides.SuspendLayout();
            ((ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            this.pageDispatcherGraphs.SuspendLayout();
            ((ISupportInitialize)(this.groupControl3)).BeginInit();
            this.groupControl3.SuspendLayout();
            ((ISupportInitialize)(this.panelControl1)).BeginInit();
            ((ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = DockStyle.Fill;
            this.splitContainerControl1.Location = new Point(0, 28);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.navTree);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Controls.Add(this.pages);
            this.splitContainerControl1.Panel2.MinSize = 500;
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new Size(916, 419);
            this.splitContainerControl1.SplitterPosition = 184;
            this.splitContainerControl1.TabIndex = 0;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // navTree
            // 
            this.navTree.Dock = DockStyle.Fill;
            this.navTree.Location = new Point(0, 0);
            this.navTree.Name = "navTree";
            this.navTree.OptionsBehavior.Editable = false;
            this.navTree.OptionsMenu.EnableColumnMenu = false;
            this.navTree.OptionsMenu.EnableFooterMenu = false;
            this.navTree.OptionsMenu.ShowAutoFilterRowItem = false;
            this.navTree.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.navTree.OptionsView.FocusRectStyle = DrawFocusRectStyle.None;
            this.navTree.OptionsView.ShowColumns = false;
            this.navTree.OptionsView.ShowHorzLines = false;
            this.navTree.OptionsView.ShowIndentAsRowStyle = true;
            this.navTree.OptionsView.ShowIndicator = false;
            this.navTree.OptionsView.ShowVertLines = false;
            this.navTree.RowHeight = 23;
            this.navTree.Size = new Size(180, 411);
            this.navTree.StateImageList = this.imageTree;
            this.navTree.TabIndex = 0;
            this.navTree.AfterFocusNode += new NodeEventHandler(this.navTree_AfterFocusNode);
            // 
            // imageTree
            // 
            this.imageTree.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageTree.ImageStream")));
            this.imageTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.Equip_Properties, "Equip_Properties", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imageTree.Images.SetKeyName(0, "Equip_Properties");
            this.imageTree.InsertImage(global::ObvaTo.Forms.Properties.Resources.Menu_TemperatureOutside_16x16, "Menu_TemperatureOutside_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imageTree.Images.SetKeyName(1, "Menu_TemperatureOutside_16x16");
            this.imageTree.InsertGalleryImage("defaultmap_16x16.png", "images/maps/defaultmap_16x16.png", DevExpress.Images.ImageResourceCache.Default.GetImage("images/maps/defaultmap_16x16.png"), 2);
            this.imageTree.Images.SetKeyName(2, "defaultmap_16x16.png");
            // 
            // pages
            // 
            this.pages.Dock = DockStyle.Fill;
            this.pages.Location = new Point(0, 0);
            this.pages.Name = "pages";
            this.pages.SelectedTabPage = this.pageMain;
            this.pages.Size = new Size(718, 411);
            this.pages.TabIndex = 0;
            this.pages.TabPages.AddRange(new XtraTabPage[] {
            this.pageMain,
            this.pageTemperatureOutsides,
            this.pageDispatcherGraphs});
            // 
            // pageMain
            // 
            this.pageMain.Controls.Add(this.groupControl1);
            this.pageMain.Name = "pageMain";
            this.pageMain.Size = new Size(710, 383);
            this.pageMain.Text = "Общие параметры";
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.spinTnvmin);
            this.groupControl1.Controls.Add(this.textName);
            this.groupControl1.Controls.Add(this.labelControl1);
            this.groupControl1.Controls.Add(this.labelControl5);
            this.groupControl1.Location = new Point(3, 3);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new Size(483, 161);
            this.groupControl1.TabIndex = 2;
            this.groupControl1.Text = "Основные параметры";
            // 
            // spinTnvmin
            // 
            this.spinTnvmin.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinTnvmin.Location = new Point(261, 48);
            this.spinTnvmin.Name = "spinTnvmin";
            this.spinTnvmin.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinTnvmin.Properties.MaxValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinTnvmin.Properties.MinValue = new decimal(new int[] {
            60,
            0,
            0,
            -2147483648});
            this.spinTnvmin.Size = new Size(85, 20);
            this.spinTnvmin.TabIndex = 3;
            // 
            // textName
            // 
            this.textName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.textName.Location = new Point(90, 22);
            this.textName.Name = "textName";
            this.textName.Size = new Size(386, 20);
            this.textName.TabIndex = 1;
            this.textName.EditValueChanged += new EventHandler(this.textName_EditValueChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new Point(7, 51);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new Size(248, 13);
            this.labelControl1.TabIndex = 2;
            this.labelControl1.Text = "Расчетная температура наружного воздуха, °C:";
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new Point(7, 25);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new Size(77, 13);
            this.labelControl5.TabIndex = 0;
            this.labelControl5.Text = "Наименование:";
            // 
            // pageTemperatureOutsides
            // 
            this.pageTemperatureOutsides.Controls.Add(this.groupControl2);
            this.pageTemperatureOutsides.Name = "pageTemperatureOutsides";
            this.pageTemperatureOutsides.Size = new Size(710, 383);
            this.pageTemperatureOutsides.Text = "Среднесуточные температуры";
            // 
            // groupControl2
            // 
            this.groupControl2.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.groupControl2.Controls.Add(this.temperatureOutsideControl);
            this.groupControl2.Location = new Point(3, 3);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new Size(704, 370);
            this.groupControl2.TabIndex = 0;
            this.groupControl2.Text = "Среднесуточные температуры";
            // 
            // temperatureOutsideControl
            // 
            this.temperatureOutsideControl.Dock = DockStyle.Fill;
            this.temperatureOutsideControl.Location = new Point(4, 19);
            this.temperatureOutsideControl.Name = "temperatureOutsideControl";
            this.temperatureOutsideControl.Size = new Size(696, 346);
            this.temperatureOutsideControl.TabIndex = 0;
            this.temperatureOutsideControl.TemperatureOutside = null;
            // 
            // pageDispatcherGraphs
            // 
            this.pageDispatcherGraphs.Controls.Add(this.groupControl3);
            this.pageDispatcherGraphs.Name = "pageDispatcherGraphs";
            this.pageDispatcherGraphs.Size = new Size(710, 383);
            this.pageDispatcherGraphs.Text = "Диспетчерские графики";
            // 
            // groupControl3
            // 
            this.groupControl3.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.groupControl3.Controls.Add(this.dispatcherGraphControl);
            this.groupControl3.Location = new Point(3, 3);
            this.groupControl3.Name = "groupControl3";
            this.groupControl3.Size = new Size(704, 370);
            this.groupControl3.TabIndex = 0;
            this.groupControl3.Text = "Диспетчерские графики";
            // 
            // dispatcherGraphControl
            // 
            this.dispatcherGraphControl.Dock = DockStyle.Fill;
            this.dispatcherGraphControl.Location = new Point(4, 19);
            this.dispatcherGraphControl.Name = "dispatcherGraphControl";
            this.dispatcherGraphControl.Size = new Size(696, 346);
            this.dispatcherGraphControl.TabIndex = 0;
            this.dispatcherGraphControl.TemperatureOutside = null;
            // 
            // panelControl1
            // 
            this.panelControl1.Dock = DockStyle.Top;
            this.panelControl1.Location = new Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(916, 28);
            this.panelControl1.TabIndex = 1;
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.butOk);
            this.panelControl2.Controls.Add(this.butCancel);
            this.panelControl2.Dock = DockStyle.Bottom;
            this.panelControl2.Location = new Point(0, 447);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new Size(916, 45);
            this.panelControl2.TabIndex = 3;
            // 
            // butOk
            // 
            this.butOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Save;
            this.butOk.Location = new Point(687, 10);
            this.butOk.Name = "butOk";
            this.butOk.Size = new Size(100, 23);
            this.butOk.TabIndex = 0;
            this.butOk.Text = "Сохранить";
            this.butOk.Click += new EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.butCancel.DialogResult = DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new Point(793, 10);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new EventHandler(this.butCancel_Click);
            // 
            // VspFormTerritory
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new Size(916, 492);
            this.Controls.Add(this.splitContainerControl1);
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.panelControl1);
            this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.DefaultMap_16x16;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MinimumSize = new Size(710, 434);
            this.Name = "VspFormTerritory";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Территория";
            this.Shown += new EventHandler(this.VspFormNode_Shown);
            ((ISupportInitialize)(this.splitContainerControl1.Panel1)).EndInit();
            this.splitContainerControl1.Panel1.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainerControl1.Panel2)).EndInit();
            this.splitContainerControl1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((ISupportInitialize)(this.navTree)).EndInit();
            ((ISupportInitialize)(this.imageTree)).EndInit();
            ((ISupportInitialize)(this.pages)).EndInit();
            this.pages.ResumeLayout(false);
            this.pageMain.ResumeLayout(false);
            ((ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((ISupportInitialize)(this.spinTnvmin.Properties)).EndInit();
            ((ISupportInitialize)(this.textName.Properties)).EndInit();
            this.pageTemperatureOutsides.ResumeLayout(false);
            ((ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            this.pageDispatcherGraphs.ResumeLayout(false);
            ((ISupportInitialize)(this.groupControl3)).EndInit();
            this.groupControl3.ResumeLayout(false);
            ((ISupportInitialize)(this.panelControl1)).EndInit();
            ((ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.ResumeLayout(false);
        } // InitializeComponent

        #endregion Designer
    }
} // ObvaTo.Forms
