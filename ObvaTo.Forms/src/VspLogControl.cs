using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Компонент просмотра лога.
    /// </summary>
    public class VspLogControl : VspDataControlGrid
    {
        /// <summary>
        /// Время.
        /// </summary>
        private DataColumn cTime;
        /// <summary>
        /// Прибор.
        /// </summary>
        private DataColumn cEquip;
        /// <summary>
        /// Текстовое сообщение.
        /// </summary>
        private DataColumn cMessage;
        /// <summary>
        /// Таблица строк лога.
        /// </summary>
        private DataTable tabLog;
        /// <summary>
        /// Репозиторий для поля с датой и временем.
        /// </summary>
        private RepositoryItemTextEdit repositoryDateTime;


        /// <summary>
        /// Максимальное количество строк в логе.
        /// </summary>
        public uint MaxRow { get; set; }

        /// <summary>
        /// Created in the constructor rather than by the designer; its Tag action type Unknown is
        /// what OnAction treats as the clear command.
        /// </summary>
        private BarButtonItem BarItemClear { get; set; }


        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public VspLogControl()
        {
            InitializeComponent();
            repositoryDateTime = new RepositoryItemTextEdit()
            {
                ExportMode = ExportMode.DisplayText
            };
            // Default limit; AddLogMessage trims the table to this count after each insert. A
            // value of 0 makes every added row removed at once.
            MaxRow = 1000;

            tabLog = new DataTable();
            // колонки
            cTime = VspDataHelper.AddColumn(tabLog, "Время", typeof(DateTime));
            // The fourth argument is passed only for the device column; its meaning lies in
            // VspDataHelper.AddColumn.
            cEquip = VspDataHelper.AddColumn(tabLog, "Прибор", typeof(string), true);
            cMessage = VspDataHelper.AddColumn(tabLog, "Сообщение", typeof(string));
            // источник данных
            InternalGridControl.DataSource = tabLog;
            //
            GridView.Columns[cTime.ColumnName].SortOrder = ColumnSortOrder.Descending;
            // Only the time of day is shown, so messages from different days look alike in the
            // grid.
            GridView.Columns[cTime.ColumnName].DisplayFormat.FormatType = FormatType.DateTime;
            GridView.Columns[cTime.ColumnName].DisplayFormat.FormatString = "HH:mm:ss";
            // The repository item exports the display text, so exports carry the same HH:mm:ss
            // text as the grid.
            GridView.Columns[cTime.ColumnName].ColumnEdit = repositoryDateTime;
            //
            GridView.Columns[cEquip.ColumnName].Width = 200;
            GridView.Columns[cMessage.ColumnName].Width = 800;
            //
            foreach (GridColumn column in GridView.Columns)
            {
                // Sorting is locked to time descending so that the newest row stays first and
                // MoveFirst lands on it.
                column.OptionsColumn.AllowSort = DefaultBoolean.False;
                // Columns can't be hidden or picked from the customization form, so the three
                // fixed columns stay visible.
                column.OptionsColumn.AllowShowHide = false;
                column.OptionsColumn.ShowInCustomizationForm = false;
            }

            //
            BarItemOpen.Visibility = BarItemVisibility.Never;
            BarItemNew.Visibility = BarItemVisibility.Never;
            BarItemNewSub.Visibility = BarItemVisibility.Never;
            // The log is read-only: open, new, sub-item and delete actions are hidden, and only
            // clear and print remain.
            BarItemDelete.Visibility = BarItemVisibility.Never;
            // очистка
            ImagesMenu.AddImage(Properties.Resources.Action_Clear);
            // The clear icon was just appended, so its index is Count - 1; adding another image
            // between these lines would shift it.
            BarItemClear = new BarButtonItem(BarManager, "Очистить", ImagesMenu.Images.Count - 1);
            BarItemClear.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown);
            BarItemClear.ItemClick += BarMenuItemClick;
            // Inserted at index 0 so clear comes before the print items that CreateMenu adds next.
            MenuBar.ItemLinks.Insert(0, BarItemClear);
            //
            vspPrintHelper1.CreateMenu(MenuBar, null);
        }


        /// <summary>
        /// Добавить строку лога.
        /// </summary>
        /// <param name="time">Время.</param>
        /// <param name="equip">Текстовое имя прибора.</param>
        /// <param name="message">Текстовое сообщение.</param>
        public void AddLogMessage(DateTime time, string equip, string message)
        {
            // A null message is dropped without a row; a null device name is still stored.
            if ( message != null )
            {
                // строка лога
                DataRow row = tabLog.NewRow();
                row[cTime] = time;
                row[cEquip] = equip;
                row[cMessage] = message;
                tabLog.Rows.Add(row);
                // удаляем лишние строки по лимиту
                while ( tabLog.Rows.Count > MaxRow )
                {
                    // Index 0 is the oldest row by insertion order, independent of the view's
                    // sort. With MaxRow 1000, adding row 1001 removes the first one added.
                    tabLog.Rows.RemoveAt(0);
                }
                // переходим к новой сроке
                GridView.MoveFirst();
            }
        }


        /// <summary>
        /// Вызывается при выполнении действия кнопки в меню.
        /// </summary>
        /// <param name="e">Параметры события.</param>
        protected override void OnAction(VspDataControlActionEventArgs e)
        {
            switch ( e.Action.ActionType )
            {
                // Unknown is the action tag given only to the clear button, so this branch clears
                // the log.
                case VspDataControlActionEnum.Unknown:
                    // очистка списка
                    tabLog.Rows.Clear();
                    break;
            }
        }


        /// <summary>
        /// Освобождает занятые ресурсы.
        /// </summary>
        /// <param name="disposing">Признак освобождения управляемых ресурсов.</param>
        protected override void Dispose(bool disposing)
        {
            if ( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов.

        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // VspLogControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ExportFileName = "Лог";
            this.Name = "VspLogControl";
            this.Size = new System.Drawing.Size(221, 115);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
