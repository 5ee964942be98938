/*
 * Shows a grid of objects that the user first picks from a chooser dialog and then loads through a
 * manager, and returns their ids from the ObjectId column. LoadObjects fills the table from a list
 * of ids, and SaveObjectIds reads them back in row order. The ItemNew action sends the ids already
 * listed to the chooser, then loads whatever id or ids it returns. ItemDelete removes the selected
 * rows after the user confirms. Both actions do nothing while the control is read-only or has no
 * manager. The toolbar shows only New and Delete, and OnSelectionChanged decides their visibility
 * for each selection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Контрол - коллекция объектов для редактирования 
    /// (сначала выбир из списка, потом создается объект в базе)
    /// </summary>
    public class VspListCollectionControl : VspListCollectionControlBase
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public VspListCollectionControl()
        {
            InitializeComponent();
            SetUpBarManager();
            SetUpGrid();
        }

        /// <summary>
        /// Заполняет BarSetting.
        /// </summary>
        protected override void SetUpBarManager()
        {
            base.SetUpBarManager();
            // New starts visible, while NewSub, Open and Delete are hidden until
            // OnSelectionChanged sets them.
            BarItemNew.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            BarItemNewSub.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarItemOpen.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            BarItemDelete.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
        }

        /// <summary>
        /// Загрузка объектов.
        /// </summary>
        /// <param name="manager">Менеджер.</param>
        /// <param name="ids">Идентификаторы объектов, которые надо подгрузить.</param>
        public void LoadObjects(IVspListCollectionManager manager, List<int> ids)
        {
            // If the base check rejects the call, nothing is loaded.
            if (!BeforeLoadObjects(manager, ids))
                return;

            // Null or empty ids return without calling the manager, so the table keeps its current
            // rows.
            if (ids == null || !ids.Any())
                return;

            var items = _manager.LoadObjects(ids);

            SetTableItems(items);
        }

        /// <summary>
        /// Возвращает идентификаторы.
        /// </summary>
        public List<int> SaveObjectIds()
        {
            // Each table row gives one id, in row order.
            return Table.AsEnumerable().Select(row => row.Field<int>(nameof(VspListCollectionItem.ObjectId))).ToList();
        }

        /// <summary>
        /// Обрабатывает выделение.
        /// </summary>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (_manager == null)
                return;

            var isNew = false;
            var isDelete = false;
            // Both buttons hide in read-only or getting mode. Otherwise New shows, and Delete
            // shows once at least one object is selected: two selected shows both, none shows only
            // New.
            if (!ReadOnly && !e.IsGettingMode)
            {
                isNew = true;
                isDelete = e.SelectedObjects.Length > 0;
            }
            e.BarSettings[BarItemNew] = BarSetting.SetVisibility(isNew);
            e.BarSettings[BarItemDelete] = BarSetting.SetVisibility(isDelete);
        }

        protected void HandleNewItem(int id)
        {
            // BeginUpdate and EndUpdate bracket the change so the grid refreshes once; a null
            // result from LoadObject leaves the table unchanged.
            BeginUpdate();

            var newItem = _manager.LoadObject(id);
            if (newItem != null)
                UpdateObject(newItem);

            EndUpdate();
        }

        /// <summary>
        /// Unlike HandleNewItem, this does not check each loaded item for null before UpdateObject.
        /// </summary>
        protected void HandleNewItems(int[] ids)
        {
            BeginUpdate();
            var newItems = _manager.LoadObjects(ids);
            foreach (var newItem in newItems)
            {
                UpdateObject(newItem);
            }
            EndUpdate();
        }

        /// <summary>
        /// Действия.
        /// </summary>
        /// <param name="e">VspDataControlActionEventArgs.</param>
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            if (ReadOnly)
                return;

            if (_manager == null)
                return;

            // Rows are captured before any dialog opens, so Delete acts on the selection at the
            // moment the action starts.
            var selectedRows = GetSelectedDataRows();

            switch (e.Action.ActionType)
            {
                case VspDataControlActionEnum.ItemNew:
                    // Passes the manager, the ids already in the table and Multi getting mode to
                    // the chooser.
                    var result = VspFormManager.OpenForm<WebViewListCollectionItemChooserForm>(ParentForm,
                        VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, new object[] { _manager, SaveObjectIds(), VspDataControlGettingModeEnum.Multi });
                    // A single int loads one object, and an object array loads all of its entries.
                    // Any other result, such as null, adds nothing.
                    if (result is int)
                    {
                        var id = (int)result;
                        HandleNewItem(id);
                    }
                    else if (result is object[])
                    {
                        // Each element is unboxed as int, so a non-int element throws
                        // InvalidCastException.
                        var ids = ((object[])result).Cast<int>().ToArray();
                        HandleNewItems(ids);
                    }
                    break;
                case VspDataControlActionEnum.ItemDelete:
                    // With no selected rows the confirmation box is never shown.
                    if (selectedRows.Length > 0 &&
                        XtraMessageBox.Show(ParentForm,
                            "Удалить выбранные элементы?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        BeginUpdate();
                        foreach (var row in selectedRows)
                            RemoveObject(row["ObjectId"]);
                        EndUpdate();
                    }
                    break;
            }
        }

        /// <summary>
        /// Освобождает занятые ресурсы.
        /// </summary>
        /// <param name="disposing">Флаг - надо освобождать занятые ресурсы или ошибка.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        
        private IContainer components;

        #endregion
    }
}
