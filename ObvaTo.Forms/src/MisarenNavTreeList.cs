/*
 * Sets up a read-only tree list as a navigation list with one name column and no headers, grid
 * lines, indicator, menus or find panel. The constructor first applies view options in
 * InitializeComponent, then builds and attaches the name column. The AddItem overloads add nodes
 * through ObjectNodes.Add, passing the name as the only cell value.
 */
namespace ObvaTo.Forms
{
    public class VspNavTreeList : VspTreeList
    {
        public VspNavTreeList()
        {
            InitializeComponent();

            // обязательный столбец наименования
            ColumnName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ColumnName.Name = "ColumnName";
            ColumnName.Caption = "Наименование";
            ColumnName.FieldName = "Name";
            ColumnName.MinWidth = 80;
            ColumnName.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            ColumnName.Visible = true;
            ColumnName.VisibleIndex = 0;
            // Keeping the column out of the customization form stops it from being moved there.
            ColumnName.OptionsColumn.AllowMoveToCustomizationForm = false;
            ColumnName.OptionsColumn.ShowInCustomizationForm = false;

            // привязываем столбцы к графическому объекту
            Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { ColumnName });

            OptionsFind.AllowFindPanel = false;    // отключение Искать (панелька)
        }


        #region ---------- Методы
        /// <summary>
        /// Добавить элемент
        /// </summary>
        /// <param name="name">Наименование</param>
        /// <returns></returns>
        public DevExpress.XtraTreeList.Nodes.TreeListNode AddItem(string name)
        {
            // Passes state image index -1 and a null parent to the full overload.
            return AddItem(name, -1, null);
        }

        public DevExpress.XtraTreeList.Nodes.TreeListNode AddItem(string name, int stateImageIndex)
        {
            return AddItem(name, stateImageIndex, null);
        }

        public DevExpress.XtraTreeList.Nodes.TreeListNode AddItem(string name, int stateImageIndex, DevExpress.XtraTreeList.Nodes.TreeListNode parentNode)
        {
            // The value array holds only the name, matching the single column bound to field Name.
            var item = ObjectNodes.Add(name, parentNode, new object[] { name });
            item.StateImageIndex = stateImageIndex;
            return item;
        }

        protected override void Dispose(bool disposing)
        {
            // The components field may be null, so it is checked before disposing.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            (this as System.ComponentModel.ISupportInitialize).BeginInit();
            SuspendLayout();
            // 
            // VspNavTreeList
            // 
            OptionsBehavior.AllowExpandAnimation = DevExpress.Utils.DefaultBoolean.False;    // без анимации
            OptionsBehavior.Editable = false;
            OptionsCustomization.AllowQuickHideColumns = false;    // запретить быстрое скрытие столбцов
            OptionsMenu.EnableColumnMenu = false;    // отключить меню столбцов
            OptionsMenu.EnableFooterMenu = false;
            OptionsMenu.ShowAutoFilterRowItem = false;    // отменить авто-фильтр (dropdown)
            OptionsMenu.ShowExpandCollapseItems = false;
            OptionsSelection.EnableAppearanceFocusedCell = false;    // отключить пунктир
            OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;    // не подсвечивать элемент (выбранный)
            OptionsView.ShowColumns = false;    // не отображать столбцы
            OptionsView.ShowHorzLines = false;    // не отображать горизонтальную сетку
            OptionsView.ShowIndentAsRowStyle = true;    // закрашивать область вложенности (отступы)
            OptionsView.ShowIndicator = false;    // не отображать столбец индикации
            OptionsView.ShowVertLines = false;    // не отображать вертикальную сетку
            RowHeight = 23;    // Высота строки
            (this as System.ComponentModel.ISupportInitialize).EndInit();
            ResumeLayout(false);
        }
        #endregion

        #region Components

        private System.ComponentModel.IContainer components;

        #endregion
    }
}
