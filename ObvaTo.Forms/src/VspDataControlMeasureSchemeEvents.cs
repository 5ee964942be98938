/*
 * Lists every event of a device type as a grid row so the user can pick how each event is used,
 * then writes those choices into the MeasureSchemeEvents dictionary. OnLoadData unpacks its
 * parameters into InternalLoadData. That method rebuilds the rows only when the device type
 * changes, and takes their starting values from MeasureSchemeEvents when data has not been loaded.
 * On every call it then narrows the usage choices to what the scheme allows, resets values that
 * are no longer allowed and works out each row's visibility. The hidden Visible column feeds the
 * custom row filter. MeasureSchemeEvents must be assigned before loading reads it and before Save,
 * which marks unkept entries as removed rather than deleting them.
 */
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaTo;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
  /// <summary>
  /// Данные для событий по ТУ.
  /// </summary>
  public class VspDataControlMeasureSchemeEvents : VspDataControlGrid
  {

    /// <summary>
    /// Колонка для коллекции событий по ТУ.
    /// </summary>
    private DataColumn colMeanings;

    /// <summary>
    /// Колонка для коллекции событий по ТУ.
    /// </summary>
    private DataColumn colUsing;

    /// <summary>
    /// Колонка для хранения, видна ли запись в таблице.
    /// </summary>
    private DataColumn colVisible;

    /// <summary>
    /// Контейнер компонентов.
    /// </summary>
    private IContainer components;

    /// <summary>
    /// Каркас для событий по ТУ.
    /// </summary>
    internal EquipTypeInfo EquipType { get; private set; }

    /// <summary>
    /// Схема, для которой инициализируется список событий.
    /// </summary>
    internal SchemeInfo Scheme { get; private set; }

    /// <summary>
    /// События для привязки.
    /// </summary>
    internal Dictionary<WrapMeasureSchemeEvent.KeyStruct, WrapMeasureSchemeEvent> MeasureSchemeEvents { get; set; }

    /// <summary>
    /// Меню "Разрешить использовать".
    /// </summary>
    protected BarSubItem BarItemSetUsing { get; private set; }

    /// <summary>
    /// Контрол для редактирования разрешения на использование.
    /// </summary>
    private RepositoryItemImageComboBox usingEdit = new RepositoryItemImageComboBox();

    /// <summary>
    /// Инициализация.
    /// </summary>
    public VspDataControlMeasureSchemeEvents()
    {
      InitializeComponent();

      GridView.OptionsBehavior.Editable = true; // разрешаем редактирование
      GridView.OptionsBehavior.ReadOnly = false; // разрешаем редактирование

      // The Object column holds the EquipEvent itself; every other column is derived from it, or
      // edited by the user and later read back by Save.
      ColumnObject = VspDataHelper.AddColumn(Table, "Object", typeof(EquipEvent), false, true);
      ColumnName = VspDataHelper.AddColumn(Table, "Name", "Событие по прибору", typeof(String), false, false);
      colUsing = VspDataHelper.AddColumn(Table, "Using", "Разрешить использовать", typeof(Byte), false, false);
      colMeanings = VspDataHelper.AddColumn(Table, "Событие по точке учета", typeof(MeasureSchemeEventCollection), true, false);
      colVisible = VspDataHelper.AddColumn(Table, "Visible", typeof(Boolean), false, false);

      // Binding the table makes the grid create its columns, so the lookups by column name below
      // work only after this assignment.
      InternalGridControl.DataSource = Table;

      GridColumn colObject = GridView.Columns[ColumnObject.ColumnName];
      colObject.Caption = "Объект"; // подпись на русском;
      colObject.Visible = false;

      GridColumn colName = GridView.Columns[ColumnName.ColumnName];
      // Custom sort mode sends comparisons of event names to GridView_CustomColumnSort.
      colName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom; // тип сортировки - пользовательская
      colName.SortOrder = DevExpress.Data.ColumnSortOrder.Ascending; // направление сортировки по умолчанию
      colName.OptionsColumn.AllowEdit = false; // запрещаем редактирование

      GridColumn colUsedGet = GridView.Columns[colUsing.ColumnName];
      // The editor's items are rebuilt on each load, so the dropdown offers only the usage modes
      // the current scheme allows.
      colUsedGet.ColumnEdit = usingEdit;
      colUsedGet.OptionsColumn.AllowEdit = true; // разрешаем редактирование


      GridColumn colMeaning = GridView.Columns[colMeanings.ColumnName];
      colMeaning.OptionsColumn.AllowEdit = false; // запрещаем редактирование
      colMeaning.FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText; // фильтруем по отображаемому тексту
      colMeaning.OptionsColumn.AllowSort = DefaultBoolean.True; // разрешаем сортировку
      // Cells hold collection objects, so filtering and sorting use the text shown in the cell
      // instead.
      colMeaning.SortMode = DevExpress.XtraGrid.ColumnSortMode.DisplayText; // сортируем по отображаемому тексту


      GridColumn colVisibility = GridView.Columns[colVisible.ColumnName];
      colVisibility.Visible = false;
      colVisibility.OptionsColumn.AllowEdit = false; // запрещаем редактирование

      // Disabling hide/show for every column keeps the user from revealing the hidden Object and
      // Visible columns through the customization form.
      foreach (GridColumn column in GridView.Columns)
      {
        column.OptionsColumn.AllowShowHide = false;
        column.OptionsColumn.ShowInCustomizationForm = false;
      }

      // пункты меню 

      BarManager.ForceInitialize();

      // Each button carries an action of type Unknown whose UserObject is the usage mode; OnAction
      // reads it back, and InternalLoadData hides the buttons whose modes are not allowed.
      BarItemSetUsing = new BarSubItem(BarManager, "Разрешить использовать");
      foreach (EventUsingEnum action in new EventUsingEnum[] { EventUsingEnum.Unchecked, EventUsingEnum.Used, EventUsingEnum.OnlyInWork, EventUsingEnum.OnlyInTest })
      {
        BarButtonItem barButton = new DevExpress.XtraBars.BarButtonItem(BarManager, action.GetDescription());
        barButton.Tag = new VspDataControlAction(VspDataControlActionEnum.Unknown, action);
        barButton.ItemClick += BarMenuItemClick;
        BarItemSetUsing.ItemLinks.Add(barButton);
      }

      // The toolbar shows only the filter, while the context menu also offers the usage submenu.
      MenuBar.ItemLinks.Clear();
      MenuBar.ItemLinks.AddRange(new BarItem[] { BarItemFilter });

      MenuPopup.ItemLinks.Clear();
      MenuPopup.ItemLinks.AddRange(new BarItem[] { BarItemFilter, BarItemSetUsing });

      RegBarGroupItemLink(BarItemSetUsing);

      // события

      GridView.CustomColumnSort += GridView_CustomColumnSort;
      GridView.CustomRowFilter += GridView_CustomRowFilter;
    }

    /// <summary>
    /// <see cref="ColumnView.CustomRowFilter"/>.
    /// </summary>
    private void GridView_CustomRowFilter(object sender, RowFilterEventArgs e)
    {
      // The table is the data source, so the list source index addresses Table.Rows directly. Rows
      // flagged invisible are forced hidden; other rows are left unhandled so the ordinary grid
      // filter still applies to them.
      DataRow row = Table.Rows[e.ListSourceRow];
      bool isVisible = row.Field<bool>(colVisible);
      if (!isVisible)
      {
        e.Visible = false;
        e.Handled = true;
      }
    }

    /// <summary>
    /// <see cref="ColumnView.CustomColumnSort"/>.
    /// </summary>
    private void GridView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
    {
      // The Name column is set to custom sort mode in the constructor, so its values are compared
      // here.
      e.Result = SmartComparer.StaticCompare(e.Value1, e.Value2);
      e.Handled = true;
    }


    protected override void OnLoadData()
    {
      // The parameters are expected in this order: device type, nullable device system number,
      // scheme, and measurement scheme parameters; any other order makes the casts throw.
      InternalLoadData((EquipTypeInfo)Params.Objects[0], (int?)Params.Objects[1], (SchemeInfo)Params.Objects[2],
        (List<MeasureSchemeParamInfo>)Params.Objects[3]);
    }

    private void InternalLoadData(EquipTypeInfo equipType, int? equipSystemNumber, SchemeInfo scheme, List<MeasureSchemeParamInfo> measureSchemeParams)
    {
      BeginUpdate();

      // This is a reference comparison, so passing the same EquipTypeInfo again keeps the existing
      // rows and the user's usage edits, while the scheme-dependent steps below still run.
      if (equipType != EquipType)
      {
        EquipType = equipType;

        // Загружаем строки только при изменении прибора.
        Table.Rows.Clear();
        if (equipType != null)
        {
          // One row is added for each event in each event group of the device.
          foreach (EquipEvent equipEvent in equipType.EquipEventGroups.Values.SelectMany(it => it.EquipEvents.Values))
          {
            WrapMeasureSchemeEvent wrapMeasureSchemeEvent = null;
            if (!IsDataLoaded) // Если данные не пришли с сервера, то читаем из объекта загруженной схемы.
              MeasureSchemeEvents.TryGetValue(WrapMeasureSchemeEvent.KeyStruct.FromEquipEvent(equipEvent), out wrapMeasureSchemeEvent);
            DataRow row = Table.NewRow();
            FillRow(row, equipEvent, wrapMeasureSchemeEvent);
            Table.Rows.Add(row);
          }
        }
      }

      Scheme = scheme;

      // Настраиваем допустимые варианты использования для событий.
      usingEdit.Items.Clear();
      // Unchecked and Used are always offered; the two seasonal modes are added only when the
      // scheme's system type has seasons.
      List<EventUsingEnum> usedGets = new List<EventUsingEnum>() { EventUsingEnum.Unchecked, EventUsingEnum.Used }; // разрешённые варианты для выбора
      if ((scheme != null) && scheme.SystemType.IsHaveSeasons())
      {
        usedGets.Add(EventUsingEnum.OnlyInWork);
        usedGets.Add(EventUsingEnum.OnlyInTest);
      }
      // Each item's value is the mode cast to byte, matching the Byte type of the Using column.
      usingEdit.Items.AddRange(usedGets.Select(it => new ImageComboBoxItem(it.GetDescription(), (byte)it, 0)).ToArray());

      // Разрешение использования.
      foreach (BarItemLink barItemLink in BarItemSetUsing.ItemLinks)
      {
        VspDataControlAction action = barItemLink.Item.Tag as VspDataControlAction;
        if (action != null)
        {
          EventUsingEnum val;
          if ((action.UserObject is EventUsingEnum?) && ((val = (EventUsingEnum)action.UserObject) != null))
          {
            // A submenu button stays visible only when its mode is also offered in the dropdown.
            barItemLink.Visible = usedGets.Contains(val);
          }
        }
      }

      // Исправление некорректных данных для групп, которых нет в прибре.
      foreach (DataRow row in Table.Rows)
      {
        EquipEvent equipEvent = row.Field<EquipEvent>(ColumnObject);

        // A row holding a mode that is no longer allowed, for example OnlyInTest after switching
        // to a scheme without seasons, is reset to Unchecked.
        EventUsingEnum gets = row.Field<EventUsingEnum>(colUsing); // если не вариант в списке, то выставляем 0
        if (!usedGets.Contains(gets))
          row.SetValue(colUsing, EventUsingEnum.Unchecked);
      }

      // Используемые события в схеме.
      HashSet<EquipEventGroup> usedEquipEventGroups = null;
      // The used groups are computed only when a device type, a scheme and parameters are all
      // present; otherwise the set stays null and the loop below hides every row.
      if ((equipType != null) && (Scheme != null) && (measureSchemeParams != null))
        usedEquipEventGroups = SchemeHelper.GetUsedEquipEventGroups(EquipType, null, equipSystemNumber, measureSchemeParams, SchemeSystemTypeEnum.Unknown).ToHashSet();

      // Выставляем, какие строки нужно показать.
      foreach (DataRow row in Table.Rows)
      {
        EquipEvent equipEvent = row.Field<EquipEvent>(ColumnObject);

        // Example: an event in a used group whose base meanings are non-empty becomes visible and
        // gets those meanings; a custom-meaning event in a used group becomes visible and keeps
        // the meanings FillRow read; an event outside the used groups is hidden, losing its base
        // meanings but keeping custom ones.
        if ((usedEquipEventGroups != null) && usedEquipEventGroups.Contains(equipEvent.Group)) // если прибор поддерживает такую группу событий
        {
          bool hasMeanings = false; // накапливаем признак, что в строке встречается значение события
          if (!equipEvent.IsCustomMeanings)
          {
            var meanings = SchemeHelper.GetBaseSchemeEventMeanings(equipEvent, measureSchemeParams);
            if (meanings.Length > 0)
            {
              hasMeanings = true;
              row.SetValue(colVisible, true);
              row.SetValue(colMeanings, new MeasureSchemeEventCollection(meanings));
            }
          }
          // An event in a used group is shown even when it has no meanings.
          if (!hasMeanings) // если нет значений из схемы
          {
            row.SetValue(colVisible, true);
          }
        }
        else // если прибор не поддерживает такую группу событий
        {
          row.SetValue(colVisible, false);
          if (!equipEvent.IsCustomMeanings)
            row.SetValue(colMeanings, null);
        }
      }

      EndUpdate();

      // Column widths are fitted after EndUpdate, once the final rows and values are in place.
      GridView.BestFitColumns();
    }

    /// <summary>
    /// Заполнить строку.
    /// </summary>
    private void FillRow(DataRow row, EquipEvent equipEvent, WrapMeasureSchemeEvent wrapObject)
    {
      row.SetValue(ColumnObject, equipEvent);
      // The event's text is stored in the Name column, which is what the custom sort compares.
      row.SetValue(ColumnName, equipEvent.ToString());

      if (wrapObject != null)
      {
        row.SetValue(colUsing, wrapObject.Using);

        // Only custom meanings come from the stored wrap; base meanings are filled later by
        // InternalLoadData from the scheme parameters.
        if (equipEvent.IsCustomMeanings && (wrapObject.EventMeanings.Count > 0))
        {
          row.SetValue(colMeanings, new MeasureSchemeEventCollection(wrapObject.EventMeanings.Select(it => it.EventMeaning)));
        }
      }
      else
      {
        // An event with no stored entry starts as Unchecked (0).
        row.SetValue(colUsing, 0);
      }
    }

    /// <summary>
    /// <inheritdoc/>
    /// </summary>
    /// <param name="args"></param>
    protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs args)
    {
      bool isVisible = false;
      // The usage submenu appears only when the control is editable and at least one row is
      // selected.
      if (!ReadOnly && (args.SelectedObjects.Length > 0))
        isVisible = true;
      args.BarSettings[BarItemSetUsing] = BarSetting.SetVisibility(isVisible);
    }

    /// <summary>
    /// <inheritdoc/>
    /// </summary>
    /// <param name="e"></param>
    protected override void OnAction(VspDataControlActionEventArgs e)
    {
      if (ReadOnly)
        return;

      switch (e.Action.ActionType)
      {
        case VspDataControlActionEnum.Unknown:
          {
            // The usage buttons are tagged with action type Unknown, so this case applies the
            // chosen mode.
            if (e.Action.UserObject is EventUsingEnum usingEnum)
            {
              BeginUpdate();
              // The mode is written as a byte to every selected row at once, inside a single
              // update.
              GetSelectedDataRows().ForEach(it => it.SetField<byte>(colUsing, (byte)usingEnum));
              EndUpdate();
            }
          }
          break;
      }
    }

    /// <summary>
    /// Сохранить события в схему.
    /// </summary>
    public void Save()
    {
      // Collects the keys of the rows that are kept, so that every other entry can be marked
      // removed afterwards.
      HashSet<WrapMeasureSchemeEvent.KeyStruct> keys = new HashSet<WrapMeasureSchemeEvent.KeyStruct>();
      foreach (DataRow row in Table.Rows)
      {
        EquipEvent equipEvent = row.Field<EquipEvent>(ColumnObject);
        bool isVisible = row.Field<bool>(colVisible);
        MeasureSchemeEventCollection meanings = row.Field<MeasureSchemeEventCollection>(colMeanings);
        EventUsingEnum usedGets = (EventUsingEnum)row.Field<byte>(colUsing);

        // A row is saved only if it is visible and not Unchecked; a hidden row is dropped even if
        // it still holds a mode.
        if (isVisible && (usedGets != EventUsingEnum.Unchecked))
        {
          WrapMeasureSchemeEvent.KeyStruct key = WrapMeasureSchemeEvent.KeyStruct.FromEquipEvent(equipEvent);
          keys.Add(key);
          WrapMeasureSchemeEvent wrap;
          // An existing entry is reused, keeping its database object and meanings; otherwise a new
          // entry with no database object is created.
          if (!MeasureSchemeEvents.TryGetValue(key, out wrap))
          {
            wrap = new WrapMeasureSchemeEvent(key);
            MeasureSchemeEvents[key] = wrap;
          }
          // Clearing the flag revives an entry that an earlier Save had marked removed.
          wrap.IsRemoved = false;
          wrap.Using = usedGets;
        }
      }

      foreach (WrapMeasureSchemeEvent wrap in MeasureSchemeEvents.Values)
      {
        // Entries not kept, including ones loaded from the database for events that are now hidden
        // or unchecked, are only flagged as removed and stay in the dictionary.
        if (!keys.Contains(wrap.Key))
        {
          wrap.IsRemoved = true;
        }
      }
    }

    /// <summary>
    /// Освобождение ресурсов.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
    }
  }
}
