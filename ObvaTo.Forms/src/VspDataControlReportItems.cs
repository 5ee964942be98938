/*
 * A grid control shows the report items held in ReportInfo.ReportItems as rows of a hidden item
 * object, a position number and a display name. Depending on the report object type, it lets the
 * user add, open, delete and reorder items. Every command first changes ReportInfo.ReportItems and
 * then calls SyncData, which matches rows to items, renumbers them by list position and drops rows
 * whose items are gone. OnSelectionChanged decides which toolbar and popup buttons are visible,
 * and OnAction routes clicks to Add, Edit, Delete, MoveUp or MoveDown. ReportInfo must be assigned
 * before data is loaded or the selection changes, because those paths read it without a null
 * check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

using ObvaTo.Data;
using ObvaTo.Forms.Properties;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Общий элемент управления для работы с элементами отчета.
    /// </summary>
    public class VspDataControlReportItems : VspDataControlGrid
    {
        #region ColumnsPrivate

        /// <summary>
        /// Holds each item's 1-based position in ReportInfo.ReportItems. The grid sorts by this
        /// column, so rows appear in list order.
        /// </summary>
        private DataColumn colNumber;

        #endregion

        #region Properties

        /// <summary>
        /// Получает или задает список определений элементов отчета.
        /// </summary>
        internal IReportInfo ReportInfo { get; set; }

        #endregion

        /// <summary>
        /// Кнопка переместить вверх.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem BarItemMoveUp { get; set; }

        /// <summary>
        /// Кнопка переместить вниз.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem BarItemMoveDown { get; set; }

        /// <summary>
        /// The two move buttons are built in code and added to both the main bar and the popup
        /// menu. They are then registered as one group.
        /// </summary>
        public VspDataControlReportItems()
        {
            InitializeComponent();
            // Через дизайнер DevExpress не работает, создаем вручную:
            BarManager.ForceLinkCreate();
            // Кнопка переместить вверх
            ImagesMenu.AddImage(Resources.MoveUp_16x16);
            // Right after AddImage the new picture is the last in the list, so Count - 1 is its
            // index; with 5 images before the call, the index is 5.
            this.BarItemMoveUp = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Переместить вверх", this.ImagesMenu.Images.Count - 1);
            // The action type stays Unknown. OnAction tells the move commands apart only by this
            // string marker, so the text here and the text compared there must match exactly.
            this.BarItemMoveUp.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "MoveUp");
            this.BarItemMoveUp.ItemClick += BarMenuItemClick;
            this.MenuBar.ItemLinks.Add(this.BarItemMoveUp);
            this.MenuPopup.ItemLinks.Add(this.BarItemMoveUp);
            // Кнопка переместить вниз
            ImagesMenu.AddImage(Resources.MoveDown_16x16);
            this.BarItemMoveDown = new DevExpress.XtraBars.BarButtonItem(this.BarManager, "Переместить вниз", this.ImagesMenu.Images.Count - 1);
            this.BarItemMoveDown.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, "MoveDown");
            this.BarItemMoveDown.ItemClick += this.BarMenuItemClick;
            this.MenuBar.ItemLinks.Add(this.BarItemMoveDown);
            this.MenuPopup.ItemLinks.Add(this.BarItemMoveDown);
            // Объединение команд перемещения
            this.RegBarGroupItemLink(this.BarItemMoveUp, this.BarItemMoveDown);
            // Определение колонок
            ColumnObject = Table.AddColumn("Object", typeof(ReportItemInfo), false, true);
            colNumber = Table.AddColumn("Number", "№", typeof(int), false, false);
            // Because numbers must stay unique, SyncData parks existing rows on negative numbers
            // before it renumbers them.
            Table.Constraints.Add(new UniqueConstraint(colNumber));
            ColumnName = Table.AddColumn("Name", "Объект отчета", typeof(string), false, false);
            // Заполняем грид
            InternalGridControl.DataSource = Table;
            // Метод отображения таблицы
            this.GridView.OptionsView.ColumnAutoWidth = true;
            // Доп. настройки колонок
            this.GridView.Columns[ColumnObject.ColumnName].Visible = false;
            var col = this.GridView.Columns[colNumber.ColumnName];
            // Ascending order on the number makes the visible order follow ReportItems after every
            // sync.
            col.SortOrder = ColumnSortOrder.Ascending;
            col.MinWidth = 10;
            col.Fixed = FixedStyle.Left;
            this.GridView.Columns[ColumnName.ColumnName].MinWidth = 50;
        }

        #region Methods

        #region Override

        /// <summary>
        /// Загружает информацию из источника данных.
        /// </summary>
        protected override void OnLoadData()
        {
            // Loading means rebuilding the table from ReportInfo; no other source is read here.
            SyncData();
        }

        /// <summary>
        /// Обрабатывает событие изменения выбранного элемента.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // All flags start false, so in getting mode, or for a report object type not listed
            // below, every one of these five buttons is hidden.
            bool isNew = false;
            bool isOpen = false;
            bool isDelete = false;
            bool isMoveUp = false;
            bool isMoveDown = false;
            if (!e.IsGettingMode)
            {
                switch (this.ReportInfo.ReportObjectType)
                {
                    default:
                        break;
                    // For these types the item list is fixed. Only opening is offered, and only
                    // when exactly one item is selected.
                    case ReportObjectTypeEnum.Daily:
                    case ReportObjectTypeEnum.Monthly:
                    case ReportObjectTypeEnum.Yearly:
                    case ReportObjectTypeEnum.LimitedByDate:
                        isOpen = (e.SelectedObjects.Length == 1);
                        break;
                    // These types allow editing the list. New is always shown, Delete for any
                    // non-empty selection, and Open and the move buttons only for a single
                    // selection.
                    case ReportObjectTypeEnum.LimitedByString:
                    case ReportObjectTypeEnum.LimitedByCustom:
                        isNew = true;
                        isDelete = (e.SelectedObjects.Length != 0);
                        if (e.SelectedObjects.Length == 1)
                        {
                            isOpen = true;
                            // With three items and the selection at index 0, only Move Down shows;
                            // at index 2, only Move Up shows. At index -1 (the item is not in the
                            // list) neither shows.
                            int index = this.ReportInfo.ReportItems.IndexOf((ReportItemInfo)e.SelectedObjects[0]);
                            isMoveUp = (index > 0);
                            isMoveDown = (index != -1) && (index < this.ReportInfo.ReportItems.Count - 1);
                        }
                        break;
                }
            }
            // All five settings are written on every call, so a visibility left over from the
            // previous selection never persists.
            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(isNew);
            e.BarSettings[BarItemOpen] = BarSetting.SetVisibility(isOpen);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(isDelete);
            e.BarSettings[this.BarItemMoveUp] = BarSetting.SetVisibility(isMoveUp);
            e.BarSettings[this.BarItemMoveDown] = BarSetting.SetVisibility(isMoveDown);
        }

        /// <summary>
        /// Обрабатывает действия на элементе управления.
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            // Standard actions map to Add, Edit and Delete. An Unknown action runs a move only if
            // its marker is one of the two known strings, and any other action is ignored.
            switch (e.Action.ActionType)
            {
                default:
                    break;
                case VspDataControlActionEnum.ItemNew:
                    Add();
                    break;
                case VspDataControlActionEnum.ItemOpen:
                    Edit();
                    break;
                case VspDataControlActionEnum.ItemDelete:
                    Delete();
                    break;
                case VspDataControlActionEnum.Unknown:
                    if (Object.Equals(e.Action.UserObject, "MoveUp"))
                    {
                        this.MoveUp();
                    }
                    else if (Object.Equals(e.Action.UserObject, "MoveDown"))
                    {
                        this.MoveDown();
                    }
                    break;
            }
        }

        /// <summary>
        /// Освобождает используемые ресурсы.
        /// </summary>
        /// <param name="disposing">Признак, позволяющий определить какой метод вызвал данный метод:
        /// <b>true</b> - вызван рабочим методом; <b>false</b> - деструктором.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the container created in InitializeComponent before the base control cleans
            // up.
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Синхронизирует таблицу со свойством <see cref="ReportInfo"/>.
        /// </summary>
        public void SyncData()
        {
            this.BeginUpdate();
            // Коллекция для строк
            HashSet<DataRow> SyncResult = Table.Rows.Cast<DataRow>().ToHashSet();
            // Existing rows first get distinct negative numbers, so renumbering them by list
            // position never meets a number still held by another row.
            int tempNumber = 0;
            foreach (DataRow row in SyncResult)
            {
                // Example: rows A = 1 and B = 2, with the list reordered to B, A. Parking gives A
                // = -1 and B = -2, then B becomes 1 and A becomes 2 without ever clashing on the
                // unique number.
                tempNumber--;
                row.SetValue(colNumber, tempNumber);
            }
            // Заполняем несоответствиями
            foreach (ReportItemInfo item in this.ReportInfo.ReportItems)
            {
                // UpdateRow returns either the existing row or a newly added one. A new row was
                // never in the set, so removing it has no effect.
                DataRow row = this.UpdateRow(item);
                SyncResult.Remove(row);
            }
            // Удаляем оставшиеся строки
            foreach (DataRow row in SyncResult)
            {
                // These rows belong to items that were deleted from ReportItems, so they leave the
                // table.
                Table.Rows.Remove(row);
            }
            this.EndUpdate();
        }

        /// <summary>
        /// Обновляет (добавляет) строку в таблицу.
        /// </summary>
        /// <param name="item">Информация об объекте отчета.</param>
        /// <returns>Обновленная строка.</returns>
        public DataRow UpdateRow(ReportItemInfo item)
        {
            // Rows.Find searches the table's primary key. A null result means no row holds this
            // item yet, so a new row is filled and appended.
            DataRow row = Table.Rows.Find(item);
            if (row != null)
            {
                this.FillRow(row, item);
            }
            else
            {
                // The row is filled before it is added, so its object and number are already set
                // when the table takes it in.
                row = Table.NewRow();
                this.FillRow(row, item);
                Table.Rows.Add(row);
            }
            return row;
        }

        /// <summary>
        /// Заполняет строку.
        /// </summary>
        /// <param name="row">Строка.</param>
        /// <param name="item">Информация об объекте.</param>
        private void FillRow(DataRow row, ReportItemInfo item)
        {
            row.SetValue(ColumnObject, item);
            // The number is the item's list position plus one, so the third item gets 3. During
            // SyncData every item comes from the list, so the number is at least 1.
            row.SetValue(colNumber, ReportInfo.ReportItems.IndexOf(item) + 1);
            // The name column is refreshed from ToString on every sync, which is how edits to an
            // item become visible.
            row.SetValue(ColumnName, item.ToString());
        }

        /// <summary>
        /// Добавляет информацию.
        /// </summary>
        private void Add()
        {
            // Only list types that can be edited allow adding; for the others, an arriving New
            // action does nothing.
            switch (this.ReportInfo.ReportObjectType)
            {
                default:
                    break;
                case ReportObjectTypeEnum.LimitedByString:
                case ReportObjectTypeEnum.LimitedByCustom:
                    // The dialog's result is kept only if it is a ReportItemInfo. A cancelled
                    // dialog or any other result adds nothing.
                    if (VspFormManager.OpenForm<VspFormReportItem>(this.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, this.ReportInfo.ReportObjectType) is ReportItemInfo item)
                    {
                        // The new item goes to the end of the list, so after the sync its number
                        // equals the new Count.
                        this.ReportInfo.ReportItems.Add(item);
                        this.SyncData(); // Не пересоздаем строку: не стоит повторно обращаться к БД
                        // Selects the added item so it stands out in the grid.
                        this.SetSelectedObjects(item);
                    }
                    break;
            }
        }

        /// <summary>
        /// Редактирует информацию.
        /// </summary>
        private void Edit()
        {
            switch (this.ReportInfo.ReportObjectType)
            {
                default:
                    break;
                case ReportObjectTypeEnum.Daily:
                case ReportObjectTypeEnum.Monthly:
                case ReportObjectTypeEnum.Yearly:
                case ReportObjectTypeEnum.LimitedByDate:
                case ReportObjectTypeEnum.LimitedByString:
                case ReportObjectTypeEnum.LimitedByCustom:
                    // Every listed type can open an item, but only when exactly one item is
                    // selected.
                    ReportItemInfo[] selectedObject = this.GetSelectedObjects().Cast<ReportItemInfo>().ToArray();
                    if ((selectedObject.Length == 1) &&
                        (VspFormManager.OpenForm<VspFormReportItem>(this.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Modify, selectedObject[0], this.ReportInfo.ReportObjectType) is ReportItemInfo _))
                    {
                        // The object returned by the dialog is not used. A ReportItemInfo result
                        // only triggers this resync, which rereads each row's name from its item.
                        this.SyncData(); // Не пересоздаем строку: не стоит повторно обращаться к БД
                    }
                    break;
            }
        }

        /// <summary>
        /// Удаляет информацию.
        /// </summary>
        private void Delete()
        {
            // Deleting is allowed only for the list types that can be edited, and only after the
            // user confirms with OK.
            switch (this.ReportInfo.ReportObjectType)
            {
                default:
                    break;
                case ReportObjectTypeEnum.LimitedByString:
                case ReportObjectTypeEnum.LimitedByCustom:
                    ReportItemInfo[] selectedObject = this.GetSelectedObjects().Cast<ReportItemInfo>().ToArray();
                    if (selectedObject.Length != 0)
                    {
                        if (DevExpress.XtraEditors.XtraMessageBox.Show(this.ParentForm, "Удалить выбранные элементы?", VspFormManager.AppCaptionName, System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
                        {
                            foreach (ReportItemInfo item in selectedObject)
                            {
                                // Every selected item leaves the list first; the following
                                // SyncData then drops their rows and closes the gaps in numbering.
                                this.ReportInfo.ReportItems.Remove(item);
                            }
                            this.SyncData();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Перемещает выбранны ЭО выше в списке.
        /// </summary>
        private void MoveUp()
        {
            // Moving works only for the list types that can be edited and only with exactly one
            // item selected.
            switch (this.ReportInfo.ReportObjectType)
            {
                default:
                    break;
                case ReportObjectTypeEnum.LimitedByString:
                case ReportObjectTypeEnum.LimitedByCustom:
                    ReportItemInfo[] selectedObject = this.GetSelectedObjects().Cast<ReportItemInfo>().ToArray();
                    if (selectedObject.Length == 1)
                    {
                        ReportItemInfo item = selectedObject[0];
                        int index = this.ReportInfo.ReportItems.IndexOf(item);
                        if (index > 0)
                        {
                            // Example: in [A, B, C], B is at 1. Removing it gives [A, C], and
                            // inserting at 0 gives [B, A, C]. At index 0 the list stays unchanged,
                            // though the sync still runs.
                            this.ReportInfo.ReportItems.Remove(item);
                            this.ReportInfo.ReportItems.Insert(index - 1, item);
                        }
                        this.SyncData();
                    }
                    break;
            }
        }

        /// <summary>
        /// Перемещает выбранны ЭО ниже в списке.
        /// </summary>
        private void MoveDown()
        {
            switch (this.ReportInfo.ReportObjectType)
            {
                default:
                    break;
                case ReportObjectTypeEnum.LimitedByString:
                case ReportObjectTypeEnum.LimitedByCustom:
                    ReportItemInfo[] selectedObject = this.GetSelectedObjects().Cast<ReportItemInfo>().ToArray();
                    if (selectedObject.Length == 1)
                    {
                        ReportItemInfo item = selectedObject[0];
                        int index = this.ReportInfo.ReportItems.IndexOf(item);
                        // For the last item (index 2 of 3) the condition fails, and a missing item
                        // (-1) is skipped.
                        if ((index != -1) && (index < this.ReportInfo.ReportItems.Count - 1))
                        {
                            // Example: in [A, B, C], B is at 1. Removing it gives [A, C], and
                            // inserting at 2 gives [A, C, B]. The insert index is index + 1
                            // counted after the removal.
                            this.ReportInfo.ReportItems.Remove(item);
                            this.ReportInfo.ReportItems.Insert(index + 1, item);
                        }
                        this.SyncData();
                    }
                    break;
            }
        }

        #endregion

        #region Components

        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Инициализация компонентов не работает через дизайнер (если необходимо - создаем вручную).
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }

        #endregion
    }
}
