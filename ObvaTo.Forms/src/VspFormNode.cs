/*
 * Edits a metering object (DbNode) in a dialog. OnLoadData checks rights, opens a unit of work,
 * clones the objects passed in the form parameters into it, wraps the node and fills the editors
 * and the equipment and file controls. A navigation tree on the left maps each of its three nodes
 * to a tab page, and only one page is visible at a time. butOk_Click validates the name, deletes
 * measure schemes that depend on removed equipment, copies editor values back into the wrapper,
 * saves files, commits the session and returns the node id in Params.Result. Data events from
 * other sessions refresh equipment, drop deleted files, or close the form when its node or address
 * disappears.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Forms.Node.NodeEquip;
using ObvaTo.Services.Clients;
using ObvaTo.Forms.Node;

namespace ObvaTo.Forms
{
  public class VspFormNode : VspDataForm
  {
    /// <summary>
    /// Links each navigation tree node to the tab page it shows. Filled once in the constructor and
    /// read by SelectNodePage.
    /// </summary>
    private Dictionary<TreeListNode, XtraTabPage> navTreeLinks = new Dictionary<TreeListNode, XtraTabPage>();
    /// <summary>
    /// Address the node belongs to, taken from the edited node or from a DbAddress parameter. It
    /// scopes the name-uniqueness query and is passed to SaveData.
    /// </summary>
    private DbAddress Address;
    /// <summary>
    /// Editable wrapper around the node being edited. It is built from the cloned DbNode, or from
    /// null when no DbNode was passed.
    /// </summary>
    private WrapNode Node;

    /// <summary>
    /// Tree nodes kept so code can focus the equipment page after load and can tell when the files
    /// node is chosen.
    /// </summary>
    private TreeListNode nodeMain;
    private TreeListNode nodeNodeEquip;
    private TreeListNode nodeFiles;
    /// <summary>
    /// Consumer picker shown in the consumersEdit popup. It is built in OnLoadData, not in the
    /// constructor.
    /// </summary>
    private VspControlConsumers consumersControl;

    private System.ComponentModel.IContainer components;
    private VspSplitContainerControl splitContainerControl1;
    private DevExpress.XtraEditors.PanelControl panelControl1;
    private DevExpress.XtraEditors.PanelControl panelControl2;
    private DevExpress.XtraEditors.SimpleButton butOk;
    private DevExpress.XtraEditors.SimpleButton butCancel;
    private VspNavTreeList navTree;
    private DevExpress.XtraTab.XtraTabControl pages;
    private DevExpress.XtraTab.XtraTabPage pageMain;
    private DevExpress.Utils.ImageCollection imageTree;
    private DevExpress.XtraEditors.GroupControl groupControl1;
    private DevExpress.XtraEditors.TextEdit textName;
    private DevExpress.XtraEditors.LabelControl labelControl2;
    private DevExpress.XtraEditors.LabelControl labelControl5;
    private DevExpress.XtraEditors.ImageComboBoxEdit comboType;
    private DevExpress.XtraEditors.TextEdit textNote;
    private DevExpress.XtraEditors.LabelControl labelControl1;
    private VspPopupContainerEdit consumersEdit;
    private DevExpress.XtraEditors.LabelControl labConsumer;
    private DevExpress.XtraTab.XtraTabPage pageNodeEquip;
    private ObvaTo.Forms.Forms.Node.NodeEquip.VspNodeEquipsControl nodeEquipsControl;
    private DevExpress.XtraTab.XtraTabPage pageFiles;
    private DevExpress.XtraEditors.GroupControl groupFiles;
    private VspObjectFilesControl nodeFilesControl;
    private DevExpress.XtraEditors.CheckEdit checkHidden;

    /// <summary>
    /// Limits the name and note editors to the mapped column sizes of DbNode, so typed text always
    /// fits its field. Tab headers are hidden because the navigation tree switches pages instead.
    /// </summary>
    public VspFormNode()
    {
      this.InitializeComponent();
      textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbNode.FindMember(nameof(DbNode.Name)).MappingFieldSize;
      textNote.Properties.MaxLength = VspDataHelper.XpoClasses.DbNode.FindMember(nameof(DbNode.Note)).MappingFieldSize;
      pages.ShowTabHeader = DefaultBoolean.False;

      // Only these two node types are offered. Each item's value is the enum itself, so
      // comboType.EditValue can be cast straight back to NodeTypeEnum on save.
      comboType.Properties.Items.Add(new ImageComboBoxItem(NodeTypeEnum.MeasureBilling.GetDescription(), NodeTypeEnum.MeasureBilling));
      comboType.Properties.Items.Add(new ImageComboBoxItem(NodeTypeEnum.Indicator.GetDescription(), NodeTypeEnum.Indicator));

      //  Заполнение дерева навигации и линков и страницы. Идентификатор страницы (тег) — индекс страницы.
      navTreeLinks.Add(nodeMain = navTree.AddItem(pageMain.Text, 0), pageMain);
      navTreeLinks.Add(nodeNodeEquip = navTree.AddItem(pageNodeEquip.Text, 0), pageNodeEquip);
      // The files entry uses image 1, while the first two entries share image 0.
      navTreeLinks.Add(nodeFiles = navTree.AddItem(pageFiles.Text, 1), pageFiles);
    }

    /// <summary>
    /// The read right is always required and the insert right only for a new node. A denied right
    /// throws, so the rest of the load never runs.
    /// </summary>
    protected override void OnLoadData()
    {
      VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.NodeRead);
      if (Params.ReasonType == VspFormReasonTypeEnum.New)
        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.NodeInsert);

      // Every clone, query, delete and the final commit use this one unit of work. The equipment
      // control gets the same session so its changes are committed together with the node.
      Session = VspClient.Default.CreateUnitOfWork(true);
      nodeEquipsControl.Session = Session;

      //  Если объект новый, создается новый объект и адрес по умолчанию из параметров формы.
      DbNode nodeSource = null;
      DbEquip[] equipsSources = null;
      // Parameters are scanned in order and nulls are skipped, so a later object overrides an
      // earlier one. For example, with [node, address] Address ends up as the clone of the
      // address, not the node's own address.
      foreach (object obj in Params.Objects.Where(obj => obj != null))
        if (obj is DbNode)
        {
          //  Для редактирования объекта учета.
          nodeSource = VspDataHelper.CloneObject(Session, (DbNode)obj);
          Address = nodeSource.AddressId;
        }
        else if (obj is DbAddress)
          //  Для создания нового объекта адреса.
          Address = VspDataHelper.CloneObject(Session, (DbAddress)obj);
        else if (obj is IEnumerable<DbEquip> equips)
          //  Для создания нового объекта точки учета.
          equipsSources = equips.Select(it => VspDataHelper.CloneObject(Session, it)).ToArray();

      Node = new WrapNode(nodeSource);

      //  Если объект создается на основе выбранного оборудования,
      //  формируется коллекция оборудований объекта учета.
      List<WrapNodeEquip> selectedNodeEquips = null;
      // Each given equipment item reuses the node's existing wrapper with the same Id, or gets a
      // new wrapper added under that Id. An item passed twice maps to one wrapper but is listed
      // twice in the selection.
      if (equipsSources != null)
      {
        selectedNodeEquips = new List<WrapNodeEquip>();
        foreach (DbEquip equipSource in equipsSources)
        {
          if (!Node.NodeEquips.TryGetValue(equipSource.Id, out var wrapNodeEquip))
            wrapNodeEquip = Node.NodeEquips[equipSource.Id] = new WrapNodeEquip(equipSource);
          selectedNodeEquips.Add(wrapNodeEquip);
        }
      }

      //  При создании новой точки учета, устанавливается дефолтный тип объекта.
      if (Params.ReasonType == VspFormReasonTypeEnum.New)
        Node.Type = NodeTypeEnum.MeasureBilling;

      //  Контрол для выбора потребителя.
      consumersControl = new VspControlConsumers();
      consumersControl.GettingMode = VspDataControlGettingModeEnum.Single;
      consumersControl.Name = nameof(consumersControl);
      // The popup takes the editor's current width and a fixed height of 240, and closes on lost
      // focus or on a click outside it.
      consumersEdit.Properties.PopupControl = CreateDataControlPopupContainer(consumersControl);
      consumersEdit.Properties.PopupFormSize = new Size(consumersEdit.Width, 240);
      consumersEdit.Properties.CloseOnLostFocus = true;
      consumersEdit.Properties.CloseOnOuterMouseClick = true;
      consumersEdit.Properties.SetButtonVisible((ButtonPredefines)2, true);

      //  Заполняются контролы.
      textName.Text = Node.Name;
      textNote.Text = Node.Note;
      comboType.EditValue = Node.Type;
      // ToEditValue here pairs with FromEditValue in butOk_Click, which maps the edit value back
      // to a DbConsumer in the session.
      consumersEdit.EditValue = consumersEdit.Properties.ToEditValue(Node.Consumer);
      checkHidden.Checked = Node.Hidden;

      //  Здесь передаются данные, а после производится их чтение.
      nodeEquipsControl.Node = Node;
      nodeEquipsControl.LoadData();
      // Focusing the equipment node raises navTree_AfterFocusNode, which switches to the equipment
      // page before the rows are selected.
      if (selectedNodeEquips != null)
      {
        navTree.FocusedNode = nodeNodeEquip;
        //  После открытия формы выделяются объекты, указанные при создании окна.
        nodeEquipsControl.SetSelectedObjects(selectedNodeEquips.ToArray());
      }

      //  Файлы объекта учета.
      nodeFilesControl.ObjectFiles = Session.Query<DbNodeFile>().Where(c => c.NodeId == Node.Object)
        .Select(c => new WrapNodeFile(c) as WrapObjectFile).ToList();

      //  Установка типа обрабатываемых файлов.
      nodeFilesControl.TypeOfObject = typeof(WrapNodeFile);

      // Table-level events for the four classes registered here feed OnUpdateObjectEx and
      // OnRemoveObjectEx.
      VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Table);
      SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbNode);
      SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbNodeFile);
      SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbAddress);
      SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbEquip);

      // Rights are applied once now and then again on every change. IsDataLoaded is set only after
      // all of it succeeded.
      OnUserRightsChanged();
      SubscribeToUserRightsChanged();
      IsDataLoaded = true;
    }

    /// <summary>
    /// Closes the form when reading, or inserting a new node, becomes denied. Otherwise the form
    /// follows the update right, and Cancel is enabled afterwards so it stays usable.
    /// </summary>
    protected override void OnUserRightsChanged()
    {
      if (VspClient.Default.UserRights.Deny(UserRightEnum.NodeRead))
        Close();
      if (Params.ReasonType == VspFormReasonTypeEnum.New && VspClient.Default.UserRights.Deny(UserRightEnum.NodeInsert))
        Close();
      VspClient.Default.UserRights.SetReadOnly(UserRightEnum.NodeUpdate, this);
      butCancel.Enabled = true;
    }

    /// <summary>
    /// Any return before CommitChanges leaves the session uncommitted and the form open, so the
    /// user can correct the input and try again.
    /// </summary>
    private void butOk_Click(object sender, EventArgs e)
    {
      VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.NodeUpdate);
      if (Params.ReasonType == VspFormReasonTypeEnum.New)
        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.NodeInsert);

      // Whitespace-only names are rejected. Focus moves to the field before the warning appears.
      if (textName.Text.IsNullOrWhiteSpace())
      {
        textName.Focus();
        XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      //  Наименование должно быть уникально в пределах адреса.
      if (Session.Query<DbNode>().Where(it => it.AddressId == Address).ToArray()
          .Any(it => it.Name.EqualCompareICTrimEnd(textName.Text) && it != Node.Object))
      {
        // Reached when another node at the same Address already matches the name. The edited node
        // is excluded, so saving it under its own name passes.
        textName.Focus();
        XtraMessageBox.Show(this, $"Наименование должно быть уникальным.",
          VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      //  Точки учета оборудований, отмеченных к удалению.
      var nodeEquipsToRemove = Node.NodeEquips
        .Where(it => it.Value.Object != null && it.Value.IsRemoved)
        .Select(it => it.Value.Object).ToArray();

      //  При удалении оборудования, рекурсивно удаляются и точки учета.
      DbMeasureScheme[] measureSchemesToRemove = Session.Query<DbMeasureScheme>()
        .Where(it => nodeEquipsToRemove.Contains(it.NodeEquipId)).ToArray();
      // Dependent schemes are deleted only after the user confirms, and Cancel returns before
      // anything changes. For example, 3 schemes are listed by full name, while 12 are reported by
      // count only.
      if (measureSchemesToRemove.Length > 0)
      {
        var sb = new StringBuilder();
        sb.AppendFormat($"ВНИМАНИЕ! При удалении оборудования из объекта учета, " +
          $"будут удалены точки учета в количестве {measureSchemesToRemove.Length} шт.");
        if (measureSchemesToRemove.Length <= 10)
        {
          sb.AppendLine(":");
          sb.Append(measureSchemesToRemove.Select(it => it.FullName).ToList().Concat(",\r\n", false));
          sb.Append(".");
        }
        if (XtraMessageBox.Show(this, sb.ToString(), VspFormManager.AppCaptionName,
          MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
          return;

        VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.NodeInsert);
        Session.Delete(measureSchemesToRemove);
      }

      //  Модификация автоматической по шаблону точки учета: точка учета перестает
      //  использовать удаляемый объект оборудования.
      Session.Query<DbMeasureSchemeParam>().Where(it => nodeEquipsToRemove.Contains(it.NodeEquipId))
        .ToArray().ForEach(it => it.NodeEquipId = null);

      // Values reach the wrapper only after every check has passed. A blank note is stored as
      // null, not as whitespace.
      Node.Name = textName.Text;
      Node.Note = !textNote.Text.IsNullOrWhiteSpace() ? textNote.Text : null;
      Node.Type = (NodeTypeEnum)comboType.EditValue;
      Node.Consumer = (DbConsumer)consumersEdit.Properties.FromEditValue(Session, consumersEdit.EditValue);
      Node.Hidden = checkHidden.Checked;

      //  Сохранение данных.
      Node.SaveData(Session, false, Address);

      //  Сохраняем файлы объекта учета. Можно добавить файл и удалить одновременно!
      if (nodeFiles.Visible)
      {
        // Each file row is checked before saving. A stored file is re-read in a fresh unit of
        // work; if it no longer exists, its name is collected and it is skipped. A new file is
        // skipped when its local path is missing. All others are saved against Node.Object.
        List<string> inUseFiles = new List<string>();
        List<string> notFoundedFiles = new List<string>();
        foreach (var fileWrap in nodeFilesControl.ObjectFiles.Select(wof => (WrapNodeFile)wof))
        {
          if (fileWrap.Object != null)
          {
            // A separate unit of work is opened for each file and disposed at the end of that
            // iteration, so Session is not affected.
            using var unitOfWork = VspClient.Default.CreateUnitOfWork(true);
            if (((IDbObjectFile)unitOfWork.GetObjectByKey(fileWrap.GetTypeOfDbObjectFile(), fileWrap.Object.Id)) == null)
            {
              inUseFiles.Add(fileWrap.Name);
              continue;
            }
          }
          else
          {
            if (!System.IO.File.Exists(fileWrap.FileName))
            {
              notFoundedFiles.Add(fileWrap.FileName);
              continue;
            }
          }
          fileWrap.SaveData(Session, false, Node.Object);
        }
        // The warning lists skipped files but does not stop the save. The commit and Close still
        // follow.
        string message = VspObjectFilesControl.ConstructMessageByDeletedNames(notFoundedFiles, inUseFiles);
        if (message != string.Empty)
          XtraMessageBox.Show(this.ParentForm, message, VspFormManager.AppCaptionName,
            MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }

      //  Сохранение, необходимо для заполнения информации, необходимой для
      // сохранения данных о присвоенном идентификаторе при вставке объекта.
      Session.CommitChanges();
      //  После передача в возвращаемый параметр присвоенного идентификатора, формой иного
      //  окна для определения объекта, возвращаемого из данного окна.
      Params.Result = Node.Object.Id;
      
      // Close runs only after the commit and after Params.Result is set.
      Close();
    }

    private void butCancel_Click(object sender, EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Hides the current page before showing the new one, so at most one page is PageVisible.
    /// Passing null hides all pages, and passing the current page does nothing.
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

    /// <summary>Selects the page by navigation tree node (link to tag)</summary>
    private void SelectNodePage(TreeListNode node)
    {
      // A null node, or a node missing from navTreeLinks, leaves no page visible.
      if (node != null && navTreeLinks.TryGetValue(node, out var page))
        SelectPage(page);
      else
        SelectPage(null);
    }

    /// <summary>
    /// The files entry goes through ShowNodeFiles, so the file list is reloaded each time that node
    /// is focused.
    /// </summary>
    private void navTree_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
    {
      if (e.Node == nodeFiles)
        ShowNodeFiles();
      else
        SelectNodePage(e.Node);
    }

    /// <summary>
    /// If loading throws, the current page stays shown and false is returned instead of an
    /// exception.
    /// </summary>
    private bool ShowNodeFiles()
    {
      try
      {
        nodeFilesControl.LoadData();
        SelectPage(pageFiles);
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Keeps the caption in step with the name. For example, "Boiler" gives "Объект учета -
    /// Boiler", and a blank name gives just "Объект учета".
    /// </summary>
    private void textName_EditValueChanged(object sender, EventArgs e)
    {
      string text = "Объект учета";
      if (!textName.Text.IsNullOrWhiteSpace())
        text = $"{text} - {textName.Text}";
      Text = text;
    }

    /// <summary>
    /// Only equipment already in Node.NodeEquips is handled. Its wrapper is refreshed from the
    /// updated object, and then the row is redrawn.
    /// </summary>
    protected override void OnUpdateObjectEx(DataEventObjectInfo objectInfo, DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int id)
    {
      if (objectInfo.Object is DbEquip dbEquip && Node.NodeEquips.TryGetValue(id, out var wrapNodeEquip))
      {
        wrapNodeEquip.FillData(dbEquip);
        nodeEquipsControl.UpdateObject(wrapNodeEquip);
      }
    }

    /// <summary>
    /// The first matching branch wins. Losing the node or its address closes the form, a deleted
    /// file leaves the list, and removed equipment is dropped by Id.
    /// </summary>
    protected override void OnRemoveObjectEx(DataEventObjectInfo objectInfo, DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int id)
    {
      if (objectInfo.Object is DbNode dbNode && dbNode == Node.Object)
        Close();
      else if (objectInfo.Object is DbAddress dbAddress && dbAddress == Address)
        Close();
      else if (objectInfo.Object is DbNodeFile dbNodeFile)
        nodeFilesControl.ObjectFiles.RemoveAll(c => c.Object == dbNodeFile);
      else if (xpClassInfo == VspDataHelper.XpoClasses.DbEquip)
        Node.NodeEquips.Remove(id);
    }

    /// <summary>
    /// Puts the caret at the end of the name, so typing extends the name rather than replacing it.
    /// </summary>
    private void VspFormNode_Shown(object sender, EventArgs e)
    {
      textName.Focus();
      textName.Select(textName.Text.Length, 0);
    }

    /// <summary>
    /// Two forms count as the same when both parameter sets hold a DbNode with the same Id. For
    /// example, opening node 5 twice matches. Forms without a DbNode fall back to the base rule.
    /// </summary>
    protected override bool OnIsSuch(VspFormParams otherFormParams)
    {
      var objNode = Params.Objects.OfType<DbNode>().FirstOrDefault();
      var otherObjNode = otherFormParams.Objects.OfType<DbNode>().FirstOrDefault();
      if (objNode != null && otherObjNode != null)
        return objNode.Id == otherObjNode.Id;
      return base.OnIsSuch(otherFormParams);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls and their layout and wires the handlers above. Since butOk is
    /// AcceptButton and butCancel is CancelButton, Enter triggers a save and Esc a close.
    /// </summary>
    [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "<Ожидание>")]
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormNode));
      this.splitContainerControl1 = new ObvaTo.Forms.VspSplitContainerControl();
      this.navTree = new ObvaTo.Forms.VspNavTreeList();
      this.imageTree = new DevExpress.Utils.ImageCollection(this.components);
      this.pages = new DevExpress.XtraTab.XtraTabControl();
      this.pageMain = new DevExpress.XtraTab.XtraTabPage();
      this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
      this.checkHidden = new DevExpress.XtraEditors.CheckEdit();
      this.consumersEdit = new ObvaTo.Forms.VspPopupContainerEdit();
      this.textNote = new DevExpress.XtraEditors.TextEdit();
      this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
      this.textName = new DevExpress.XtraEditors.TextEdit();
      this.labConsumer = new DevExpress.XtraEditors.LabelControl();
      this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
      this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
      this.comboType = new DevExpress.XtraEditors.ImageComboBoxEdit();
      this.pageNodeEquip = new DevExpress.XtraTab.XtraTabPage();
      this.nodeEquipsControl = new ObvaTo.Forms.Forms.Node.NodeEquip.VspNodeEquipsControl();
      this.pageFiles = new DevExpress.XtraTab.XtraTabPage();
      this.groupFiles = new DevExpress.XtraEditors.GroupControl();
      this.nodeFilesControl = new ObvaTo.Forms.VspObjectFilesControl();
      this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
      this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
      this.butOk = new DevExpress.XtraEditors.SimpleButton();
      this.butCancel = new DevExpress.XtraEditors.SimpleButton();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
      this.splitContainerControl1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.navTree)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.imageTree)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pages)).BeginInit();
      this.pages.SuspendLayout();
      this.pageMain.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
      this.groupControl1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.checkHidden.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.consumersEdit.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.textNote.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.comboType.Properties)).BeginInit();
      this.pageNodeEquip.SuspendLayout();
      this.pageFiles.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.groupFiles)).BeginInit();
      this.groupFiles.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
      this.panelControl2.SuspendLayout();
      this.SuspendLayout();
      // 
      // splitContainerControl1
      // 
      this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainerControl1.Location = new System.Drawing.Point(0, 28);
      this.splitContainerControl1.Name = "splitContainerControl1";
      this.splitContainerControl1.Panel1.Controls.Add(this.navTree);
      this.splitContainerControl1.Panel1.Text = "Panel1";
      this.splitContainerControl1.Panel2.Controls.Add(this.pages);
      this.splitContainerControl1.Panel2.MinSize = 500;
      this.splitContainerControl1.Panel2.Text = "Panel2";
      this.splitContainerControl1.Size = new System.Drawing.Size(738, 322);
      this.splitContainerControl1.SplitterPosition = 186;
      this.splitContainerControl1.TabIndex = 0;
      this.splitContainerControl1.Text = "splitContainerControl1";
      // 
      // navTree
      // 
      this.navTree.Dock = System.Windows.Forms.DockStyle.Fill;
      this.navTree.Location = new System.Drawing.Point(0, 0);
      this.navTree.Name = "navTree";
      this.navTree.OptionsBehavior.Editable = false;
      this.navTree.OptionsMenu.EnableColumnMenu = false;
      this.navTree.OptionsMenu.EnableFooterMenu = false;
      this.navTree.OptionsMenu.ShowAutoFilterRowItem = false;
      this.navTree.OptionsSelection.EnableAppearanceFocusedCell = false;
      this.navTree.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
      this.navTree.OptionsView.ShowColumns = false;
      this.navTree.OptionsView.ShowHorzLines = false;
      this.navTree.OptionsView.ShowIndentAsRowStyle = true;
      this.navTree.OptionsView.ShowIndicator = false;
      this.navTree.OptionsView.ShowVertLines = false;
      this.navTree.RowHeight = 23;
      this.navTree.Size = new System.Drawing.Size(182, 314);
      this.navTree.StateImageList = this.imageTree;
      this.navTree.TabIndex = 0;
      this.navTree.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.navTree_AfterFocusNode);
      // 
      // imageTree
      // 
      this.imageTree.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageTree.ImageStream")));
      this.imageTree.InsertImage(ObvaTo.Forms.Properties.Resources.Equip_Properties, "Equip_Properties", typeof(ObvaTo.Forms.Properties.Resources), 0);
      this.imageTree.Images.SetKeyName(0, "Equip_Properties");
      this.imageTree.InsertImage(ObvaTo.Forms.Properties.Resources.Menu_Files_16x16, "Menu_Files_16x16", typeof(ObvaTo.Forms.Properties.Resources), 1);
      this.imageTree.Images.SetKeyName(1, "Menu_Files_16x16");
      // 
      // pages
      // 
      this.pages.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pages.Location = new System.Drawing.Point(0, 0);
      this.pages.Name = "pages";
      this.pages.SelectedTabPage = this.pageMain;
      this.pages.Size = new System.Drawing.Size(538, 314);
      this.pages.TabIndex = 0;
      this.pages.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.pageMain,
            this.pageNodeEquip,
            this.pageFiles});
      // 
      // pageMain
      // 
      this.pageMain.Controls.Add(this.groupControl1);
      this.pageMain.Name = "pageMain";
      this.pageMain.Size = new System.Drawing.Size(530, 286);
      this.pageMain.Text = "Общие параметры";
      // 
      // groupControl1
      // 
      this.groupControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupControl1.Controls.Add(this.checkHidden);
      this.groupControl1.Controls.Add(this.consumersEdit);
      this.groupControl1.Controls.Add(this.textNote);
      this.groupControl1.Controls.Add(this.labelControl1);
      this.groupControl1.Controls.Add(this.textName);
      this.groupControl1.Controls.Add(this.labConsumer);
      this.groupControl1.Controls.Add(this.labelControl2);
      this.groupControl1.Controls.Add(this.labelControl5);
      this.groupControl1.Controls.Add(this.comboType);
      this.groupControl1.Location = new System.Drawing.Point(3, 3);
      this.groupControl1.Name = "groupControl1";
      this.groupControl1.Size = new System.Drawing.Size(525, 161);
      this.groupControl1.TabIndex = 2;
      this.groupControl1.Text = "Основные параметры";
      // 
      // checkHidden
      // 
      this.checkHidden.Location = new System.Drawing.Point(7, 126);
      this.checkHidden.Name = "checkHidden";
      this.checkHidden.Properties.AutoWidth = true;
      this.checkHidden.Properties.Caption = "Не отображать эту часть адреса";
      this.checkHidden.Size = new System.Drawing.Size(189, 17);
      this.checkHidden.TabIndex = 7;
      // 
      // consumersEdit
      // 
      this.consumersEdit.Location = new System.Drawing.Point(105, 100);
      this.consumersEdit.Name = "consumersEdit";
      this.consumersEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.consumersEdit.Size = new System.Drawing.Size(374, 20);
      this.consumersEdit.TabIndex = 6;
      // 
      // textNote
      // 
      this.textNote.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textNote.Location = new System.Drawing.Point(105, 48);
      this.textNote.Name = "textNote";
      this.textNote.Size = new System.Drawing.Size(413, 20);
      this.textNote.TabIndex = 3;
      // 
      // labelControl1
      // 
      this.labelControl1.Location = new System.Drawing.Point(7, 51);
      this.labelControl1.Name = "labelControl1";
      this.labelControl1.Size = new System.Drawing.Size(65, 13);
      this.labelControl1.TabIndex = 2;
      this.labelControl1.Text = "Примечание:";
      // 
      // textName
      // 
      this.textName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textName.Location = new System.Drawing.Point(105, 22);
      this.textName.Name = "textName";
      this.textName.Size = new System.Drawing.Size(413, 20);
      this.textName.TabIndex = 1;
      this.textName.EditValueChanged += new System.EventHandler(this.textName_EditValueChanged);
      // 
      // labConsumer
      // 
      this.labConsumer.Location = new System.Drawing.Point(7, 103);
      this.labConsumer.Name = "labConsumer";
      this.labConsumer.Size = new System.Drawing.Size(71, 13);
      this.labConsumer.TabIndex = 4;
      this.labConsumer.Text = "Потребитель:";
      // 
      // labelControl2
      // 
      this.labelControl2.Location = new System.Drawing.Point(7, 77);
      this.labelControl2.Name = "labelControl2";
      this.labelControl2.Size = new System.Drawing.Size(22, 13);
      this.labelControl2.TabIndex = 4;
      this.labelControl2.Text = "Тип:";
      // 
      // labelControl5
      // 
      this.labelControl5.Location = new System.Drawing.Point(7, 25);
      this.labelControl5.Name = "labelControl5";
      this.labelControl5.Size = new System.Drawing.Size(77, 13);
      this.labelControl5.TabIndex = 0;
      this.labelControl5.Text = "Наименование:";
      // 
      // comboType
      // 
      this.comboType.Location = new System.Drawing.Point(105, 74);
      this.comboType.Name = "comboType";
      this.comboType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.comboType.Size = new System.Drawing.Size(112, 20);
      this.comboType.TabIndex = 5;
      // 
      // pageNodeEquip
      // 
      this.pageNodeEquip.Controls.Add(this.nodeEquipsControl);
      this.pageNodeEquip.Name = "pageNodeEquip";
      this.pageNodeEquip.Size = new System.Drawing.Size(530, 286);
      this.pageNodeEquip.Text = "Оборудование";
      // 
      // nodeEquipsControl
      // 
      this.nodeEquipsControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.nodeEquipsControl.ExportFileName = "Document";
      this.nodeEquipsControl.Location = new System.Drawing.Point(0, 0);
      this.nodeEquipsControl.LookAndFeel.UseDefaultLookAndFeel = false;
      this.nodeEquipsControl.LookAndFeel.UseWindowsXPTheme = true;
      this.nodeEquipsControl.Name = "nodeEquipsControl";
      this.nodeEquipsControl.Size = new System.Drawing.Size(530, 286);
      this.nodeEquipsControl.TabIndex = 0;
      // 
      // pageFiles
      // 
      this.pageFiles.Controls.Add(this.groupFiles);
      this.pageFiles.Name = "pageFiles";
      this.pageFiles.Size = new System.Drawing.Size(530, 286);
      this.pageFiles.Text = "Файлы";
      // 
      // groupFiles
      // 
      this.groupFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupFiles.Controls.Add(this.nodeFilesControl);
      this.groupFiles.Location = new System.Drawing.Point(3, 3);
      this.groupFiles.Name = "groupFiles";
      this.groupFiles.Size = new System.Drawing.Size(525, 280);
      this.groupFiles.TabIndex = 0;
      this.groupFiles.Text = "Файлы";
      // 
      // nodeFilesControl
      // 
      this.nodeFilesControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.nodeFilesControl.ExportFileName = "Document";
      this.nodeFilesControl.Location = new System.Drawing.Point(4, 19);
      this.nodeFilesControl.LookAndFeel.UseDefaultLookAndFeel = false;
      this.nodeFilesControl.LookAndFeel.UseWindowsXPTheme = true;
      this.nodeFilesControl.Name = "nodeFilesControl";
      this.nodeFilesControl.Size = new System.Drawing.Size(517, 256);
      this.nodeFilesControl.TabIndex = 0;
      // 
      // panelControl1
      // 
      this.panelControl1.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelControl1.Location = new System.Drawing.Point(0, 0);
      this.panelControl1.Name = "panelControl1";
      this.panelControl1.Size = new System.Drawing.Size(738, 28);
      this.panelControl1.TabIndex = 1;
      // 
      // panelControl2
      // 
      this.panelControl2.Controls.Add(this.butOk);
      this.panelControl2.Controls.Add(this.butCancel);
      this.panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panelControl2.Location = new System.Drawing.Point(0, 350);
      this.panelControl2.Name = "panelControl2";
      this.panelControl2.Size = new System.Drawing.Size(738, 45);
      this.panelControl2.TabIndex = 3;
      // 
      // butOk
      // 
      this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.butOk.ImageOptions.Image = ObvaTo.Forms.Properties.Resources.Action_Save;
      this.butOk.Location = new System.Drawing.Point(520, 10);
      this.butOk.Name = "butOk";
      this.butOk.Size = new System.Drawing.Size(100, 23);
      this.butOk.TabIndex = 0;
      this.butOk.Text = "Сохранить";
      this.butOk.Click += new System.EventHandler(this.butOk_Click);
      // 
      // butCancel
      // 
      this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.butCancel.ImageOptions.Image = ObvaTo.Forms.Properties.Resources.Action_Cancel;
      this.butCancel.Location = new System.Drawing.Point(626, 10);
      this.butCancel.Name = "butCancel";
      this.butCancel.Size = new System.Drawing.Size(100, 23);
      this.butCancel.TabIndex = 1;
      this.butCancel.Text = "Отмена";
      this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
      // 
      // VspFormNode
      // 
      this.AcceptButton = this.butOk;
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.CancelButton = this.butCancel;
      this.ClientSize = new System.Drawing.Size(738, 395);
      this.Controls.Add(this.splitContainerControl1);
      this.Controls.Add(this.panelControl2);
      this.Controls.Add(this.panelControl1);
      this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.LookAndFeel.UseDefaultLookAndFeel = false;
      this.LookAndFeel.UseWindowsXPTheme = true;
      this.MinimumSize = new System.Drawing.Size(710, 434);
      this.Name = "VspFormNode";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Объект учета";
      this.Shown += new System.EventHandler(this.VspFormNode_Shown);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
      this.splitContainerControl1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.navTree)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.imageTree)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pages)).EndInit();
      this.pages.ResumeLayout(false);
      this.pageMain.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
      this.groupControl1.ResumeLayout(false);
      this.groupControl1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.checkHidden.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.consumersEdit.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.textNote.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.comboType.Properties)).EndInit();
      this.pageNodeEquip.ResumeLayout(false);
      this.pageFiles.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.groupFiles)).EndInit();
      this.groupFiles.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
      this.panelControl2.ResumeLayout(false);
      this.ResumeLayout(false);

    }
  }
}
