/*
 * Shows one device's type parameters in a grid, with one row and an icon per parameter that passes
 * a filter, and keeps the rows current as data events arrive. OnLoadData takes the device from
 * Params.Objects and clones it into a new unit of work. It then resolves the device's type info,
 * queries the matching DbEquipTypeParam records, fills Table through FillRow, binds it and sets up
 * the columns. FillRow is shared by the load and by OnUpdateObject, so both apply the same name
 * and icon rules. The event handlers read equip, which OnLoadData sets, so loading has to come
 * first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using DevExpress.Data;
using DevExpress.Xpo;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using ObvaTo.Services.Clients;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Грид для списка таблиц прибора.
    /// </summary>
    public class VspDataControlEquipTablesGrid : VspDataControlGrid
    {
        /// <summary>
        /// Прибор.
        /// </summary>
        private DbEquip equip;

        /// <summary>
        /// Информация о типе прибора.
        /// </summary>
        private EquipTypeInfo equipTypeInfo;

        /// <summary>
        /// Колонка иконки.
        /// </summary>
        private DataColumn columnImage;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public VspDataControlEquipTablesGrid()
        {
            // Creates imageCollection1, which OnLoadData later passes to the icon editor.
            InitializeComponent();

            // Колонки.
            ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(DbEquipTypeParam), false, true);
            // Rows are sorted ascending on Name after loading. Image holds the int icon index that
            // FillRow computes.
            ColumnName = VspDataHelper.AddColumn(Table, "Name", typeof(string), false, false);
            columnImage = VspDataHelper.AddColumn(Table, "Image", typeof(int), false, false);

            // Прячем некоторые кнопки.
            BarItemNew.Visibility = BarItemVisibility.Never;
            // With New, Open and Delete hidden, rows change only through loading and data events.
            BarItemOpen.Visibility = BarItemVisibility.Never;
            BarItemDelete.Visibility = BarItemVisibility.Never;
        }

        /// <summary>
        /// Загрузка данных.
        /// </summary>
        protected override void OnLoadData()
        {
            // Each load gets its own unit of work. The device is cloned into it, and the parameter
            // query below runs against it.
            Session = VspClient.Default.CreateUnitOfWork(true);

            // Null entries are skipped. If several DbEquip objects are passed, each one overwrites
            // equip, so the last one is used.
            foreach (object obj in Params.Objects.Where(obj => obj != null))
            {
                // Прибор (асцу).
                if (obj is DbEquip)
                {
                    equip = VspDataHelper.CloneObject<DbEquip>(Session, (DbEquip)obj);
                }
            }

            // Если не задан прибор.
            if (equip == null)
            {
                // If no DbEquip is among the objects, loading stops here before any row is built.
                throw new ArgumentException("Не задан прибор");
            }

            // Определяем тип прибора.
            equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
            // The type is looked up by its Code cast to EquipTypeCodeEnum, and a code with no
            // match stops the load.
            if (equipTypeInfo == null)
            {
                throw new InvalidOperationException("Не удалось определить тип прибора");
            }

            // Параметры прибора для типа прибора.
            List<DbEquipTypeParam> dbEquipTypeParams =
                 Session.Query<DbEquipTypeParam>().Where(c => c.EquipTypeId == equip.EquipTypeId).ToList();

            // Строки.
            if (dbEquipTypeParams.Count > 0)
            {
                // BeginUpdate and EndUpdate wrap the row additions and are skipped when the query
                // returns nothing.
                BeginUpdate();

                // A parameter becomes a row only if ArrayCode is set and non-zero and the bit with
                // value 4 in Property is clear. For example, Property 5 is skipped and Property 3
                // is kept. OnUpdateObject repeats this test, so the two must be changed together.
                foreach (DbEquipTypeParam dbEquipTypeParam in dbEquipTypeParams)
                {
                    // Есть ключ массива.
                    if (dbEquipTypeParam.ArrayCode != null)
                    {
                        // Ненулевой идентификатор.
                        if (dbEquipTypeParam.ArrayCode != 0)
                        {
                            // Свойство.
                            int propertyValue = dbEquipTypeParam.Property;

                            // Не переменная.
                            if ((propertyValue & 4) == 0)
                            {
                                DataRow row = Table.NewRow();
                                FillRow(row, dbEquipTypeParam);
                                Table.Rows.Add(row);
                            }
                        }
                    }
                }

                EndUpdate();
            }

            // The lookups in GridView.Columns below use the DataTable column names and rely on the
            // grid having built its columns from Table.
            InternalGridControl.DataSource = Table;

            // Колонка объекта.
            GridColumn gridColumnObject = GridView.Columns[ColumnObject.ColumnName];
            gridColumnObject.Caption = "Объект";
            // This column stays hidden because it carries the DbEquipTypeParam object itself, not
            // display text.
            gridColumnObject.Visible = false;

            // Колонка Наименование.
            GridColumn gridColumnName = GridView.Columns[ColumnName.ColumnName];
            gridColumnName.Caption = "Наименование";
            gridColumnName.SortOrder = ColumnSortOrder.Ascending;

            // Репозиторий иконки.
            RepositoryItemImageComboBox repositoryItemImageComboBox = new RepositoryItemImageComboBox();
            repositoryItemImageComboBox.AutoHeight = false;
            repositoryItemImageComboBox.Buttons.AddRange(new[] { new EditorButton(ButtonPredefines.Combo) });
            repositoryItemImageComboBox.GlyphAlignment = HorzAlignment.Center;
            // The items map stored values 0–3 to the image with the same index in
            // imageCollection1. A value of -1 from FillRow has no matching item.
            repositoryItemImageComboBox.Items.AddRange(new ImageComboBoxItem[] {
                new ImageComboBoxItem("0", 0,0),
                new ImageComboBoxItem("1", 1,1),
                new ImageComboBoxItem("2", 2,2),
                new ImageComboBoxItem("3", 3,3)});
            repositoryItemImageComboBox.Name = "gridColumnImageComboBox";
            repositoryItemImageComboBox.LargeImages = imageCollection1;
            repositoryItemImageComboBox.SmallImages = imageCollection1;
            InternalGridControl.RepositoryItems.Add(repositoryItemImageComboBox);

            // Колонка иконки.
            GridColumn gridColumnImage = GridView.Columns[columnImage.ColumnName];
            gridColumnImage.Caption = "";
            gridColumnImage.OptionsColumn.ShowCaption = false;
            gridColumnImage.OptionsColumn.AllowEdit = false;
            gridColumnImage.OptionsColumn.AllowFocus = false;
            gridColumnImage.OptionsColumn.AllowSize = false;
            gridColumnImage.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            gridColumnImage.OptionsColumn.ReadOnly = true;
            gridColumnImage.OptionsFilter.AllowAutoFilter = false;
            gridColumnImage.OptionsFilter.AllowFilter = false;
            // The icon column is placed first, is 20 pixels wide and cannot be edited, focused,
            // resized, sorted or filtered.
            gridColumnImage.VisibleIndex = 0;
            gridColumnImage.Width = 20;
            gridColumnImage.ColumnEdit = repositoryItemImageComboBox;

            // Авторазмер колонок.
            GridView.BestFitColumns();

            // Подписка на события.
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Grid);

            // Классы объектов
            SubscriptionClasses.Add(VspDataHelper.XpoDictionary.GetClassInfo(typeof(DbEquipTypeParam)));

            // This is set last, after binding and event subscription, so an exception in any
            // earlier step leaves it unset.
            IsDataLoaded = true;
        }

        /// <summary>
        /// При загрузке формы.
        /// </summary>
        public override void OnFormLoad()
        {
            // Repeats the fit done at the end of OnLoadData.
            GridView.BestFitColumns();
        }

        /// <summary>
        /// Заполнение строки.
        /// </summary>
        /// <param name="row">Строка.</param>
        /// <param name="dbEquipTypeParam">Параметр прибора для типа прибора.</param>
        private void FillRow(DataRow row, DbEquipTypeParam dbEquipTypeParam)
        {
            // Values are written in place, so OnUpdateObject can refill an existing row with this
            // same method.
            row[ColumnObject] = dbEquipTypeParam;
            row[ColumnName] = dbEquipTypeParam.Name;

            // image stays -1 when the key type is neither DateTime nor Word. For example, a
            // DateTime-keyed parameter whose Id maps to a TableInfo with 3 fields gets 0, and with
            // no TableInfo or zero fields it gets 1. Word keys give 2 or 3 in the same way.
            int image = -1;
            if (equipTypeInfo != null)
            {
                TableKeyTypeEnum tableKeyType = equipTypeInfo.GetTableKeyType(dbEquipTypeParam);
                TableInfo tableInfo;
                // TryGetValue leaves tableInfo null when Tables has no entry for the parameter's
                // Id, and the conditions below treat that like an empty field list.
                equipTypeInfo.Tables.TryGetValue(dbEquipTypeParam.Id, out tableInfo);
                switch (tableKeyType)
                {
                    case TableKeyTypeEnum.DateTime:
                        image = tableInfo != null && tableInfo.Fields.Count > 0 ? 0 : 1;
                        break;
                    case TableKeyTypeEnum.Word:
                        image = tableInfo != null && tableInfo.Fields.Count > 0 ? 2 : 3;
                        break;
                }
            }

            row[columnImage] = image;
        }

        /// <summary>
        /// При обновлении объекта.
        /// </summary>
        /// <param name="objectInfo">Информация об объекте.</param>
        protected override void OnUpdateObject(DataEventObjectInfo objectInfo)
        {
            // Only objects whose exact runtime type is DbEquipTypeParam are handled here, so a
            // subclass fails this test.
            if (objectInfo.Object.GetType() == typeof(DbEquipTypeParam))
            {
                // Rows.Find searches the table's primary key for the event object. A null result
                // means the parameter has no row yet.
                DataRow row = Table.Rows.Find(objectInfo.Object);
                DbEquipTypeParam dbEquipTypeParam = (DbEquipTypeParam)objectInfo.Object;
                // Applies the inclusion test from OnLoadData and also requires the device's type.
                // A parameter that no longer qualifies loses its row, and one that qualifies is
                // refilled or added.
                if (dbEquipTypeParam.EquipTypeId != equip.EquipTypeId || dbEquipTypeParam.ArrayCode == null ||
                    dbEquipTypeParam.ArrayCode == 0 || (dbEquipTypeParam.Property & 4) != 0)
                {
                    // Параметр не входит в список.
                    if (row != null)
                    {
                        Table.Rows.Remove(row);
                    }
                }
                else if (row != null)
                {
                    // Обновление.
                    FillRow(row, (DbEquipTypeParam)objectInfo.Object);
                }
                else
                {
                    // Добавление.
                    row = Table.NewRow();
                    FillRow(row, (DbEquipTypeParam)objectInfo.Object);
                    Table.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// При удалении объекта.
        /// </summary>
        /// <param name="objectInfo">Информация об объекте.</param>
        protected override void OnRemoveObject(DataEventObjectInfo objectInfo)
        {
            // Удаление.
            if (objectInfo.Object.GetType() == typeof(DbEquipTypeParam))
            {
                // A parameter that has no row is ignored.
                DataRow row = Table.Rows.Find(objectInfo.Object);
                if (row != null)
                {
                    Table.Rows.Remove(row);
                }
            }
        }

        /// <summary>
        /// При изменении выделенного объекта.
        /// </summary>
        /// <param name="e">Параметры события.</param>
        protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs e)
        {
            // Adds nothing beyond the base behaviour.
            base.OnSelectionChanged(e);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns imageCollection1, so disposing it releases the images as well.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Holds four images at indexes 0–3, which the icon combo box uses for both its large and
        /// small images.
        /// </summary>
        private DevExpress.Utils.ImageCollection imageCollection1;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObvaTo.Forms.VspDataControlEquipTablesGrid));
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            this.SuspendLayout();
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ParamArchive, "Set_ParamArchive", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imageCollection1.Images.SetKeyName(0, "Set_ParamArchive");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ParamArchiveGray, "Set_ParamArchiveGray", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imageCollection1.Images.SetKeyName(1, "Set_ParamArchiveGray");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ParamArray, "Set_ParamArray", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            this.imageCollection1.Images.SetKeyName(2, "Set_ParamArray");
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Set_ParamArrayGray, "Set_ParamArrayGray", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            this.imageCollection1.Images.SetKeyName(3, "Set_ParamArrayGray");
            // 
            // VspDataControlEquipTablesGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "VspDataControlEquipTablesGrid";
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
