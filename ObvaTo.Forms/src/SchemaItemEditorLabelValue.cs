/*
 * Edits a label-value schema item in a panel. Assigning SchemaItem hands the item to the embedded
 * label editor and calls FillData, which copies the item's fields into the controls. Control
 * events wired in the designer lead to SaveChanges, which records an undo entry, normalizes the
 * range bounds through VerifyChanges and writes every control value back into the item. The
 * FSavingChanges flag is cleared while FillData or the format dialog set controls, so those
 * assignments are not saved back halfway. Sound buttons load, play or clear a .wav byte array for
 * each of the three ranges.
 */
using System;
using System.Text;
using System.Linq;
using DevExpress.Xpo;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using ObvaTo.Data;
using System.IO;
using System.Media;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data.SpDef;
using static ObvaTo.Data.SymbolSchema.SymbolSchema;
using ObvaTo.Services;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
  /// <summary>
  /// Класс для редактирования отбражения данных представленных текстом в виде шаблона LabelValue 
  /// </summary>
  public partial class SchemaItemEditorLabelValue : VspUserControl, ISchemaItemEditor
  {
		public SchemaItemEditorLabelValue()
    {
      InitializeComponent();
    }

    #region Реализация ISchemaItemEditor
    /// <summary>
    /// Typed view of the edited item; the setter casts to it, so any other SchemaItem type throws,
    /// after the embedded editor has already received it.
    /// </summary>
    private SchemaItemLabelValue FSchemaItem;
    /// <summary>
    /// Must be assigned before SchemaItem: the setter passes it to the embedded editor, and
    /// FillData returns early while it is null, leaving the controls unfilled.
    /// </summary>
    public VspSymbolScheme VspSymbolScheme;

    public SchemaItem SchemaItem
    {
      get => FSchemaItem;
      set
      {
        // The embedded label editor gets the item first, so its own fields are filled before this
        // panel's fields.
        ElemSchemaItemEditorLabel.SchemaItem = value;
        FSchemaItem = (SchemaItemLabelValue)value;
        ElemSchemaItemEditorLabel.VspSymbolScheme = VspSymbolScheme;

        // Every assignment of the item refills the whole panel from it.
        FillData();
      }
    }
    #endregion

    /// <summary>
    /// Заполнить форму данными из выбранного символа
    /// </summary>
    public void FillData()
    {
      if (FSchemaItem == null)
        return;
      if (VspSymbolScheme == null)
        return;
      
      // The builder only supplies the text of the CheckUseSystemUnit hint; clearing it on each
      // fill keeps the heading from piling up.
      fBuilder.Clear();
      fBuilder.AppendLine("Единицы измерения системы:");

      // Cleared so that the TextChanged, CheckedChanged and SelectedIndexChanged events raised by
      // the assignments below do not reach SaveChanges and write half-filled values into the item;
      // set back to true at the end.
      FSavingChanges = false;

      //заполним комбобоксы
      if (FSchemaItem.Parent is SchemaItemSpreadsheet || FSchemaItem.Parent is SchemaItemGrph || FSchemaItem.Parent is SchemaItemTbl)
      {
        // The label text can be edited only when the item sits in a spreadsheet, graph or table
        // parent.
        ElemSchemaItemEditorLabel.EditText.ReadOnly = false;
      }
      else
      {
        ElemSchemaItemEditorLabel.EditText.ReadOnly = true;
      }
      
      // Cleared before each fill so that repeated calls do not add duplicate entries.
      ComboSummariValue.Properties.Items.Clear();

      // A non-negative ColumnTbl shows the summary combo. EditPortStatus lists every TypeSummary
      // entry with its index as value. Other formats list two entries: the AndValue text, and the
      // last TypeSummary text carrying the OrValue value. With 5 entries, the second item shows
      // entry 4's text.
      if (FSchemaItem.ColumnTbl >= 0)
      {
        ComboSummariValue.Enabled = true;
        SummariValueText.Enabled = true;
        ComboSummariValue.Visible = true;
        SummariValueText.Visible = true;
        if(FSchemaItem.Format == ParamFormat.EditPortStatus)
        {
          for(int i=0;i< VspSymbolScheme.TypeSummary.Count; i++)
            ComboSummariValue.Properties.Items.Add(VspSymbolScheme.TypeSummary[i], i, -1);
        }      
        else
        {          
          ComboSummariValue.Properties.Items.Add(VspSymbolScheme.TypeSummary[(int)TypeSummaryValue.AndValue], (int)TypeSummaryValue.AndValue, -1);
          ComboSummariValue.Properties.Items.Add(VspSymbolScheme.TypeSummary[VspSymbolScheme.TypeSummary.Count-1], (int)TypeSummaryValue.OrValue, -1);
        }

      }
      else
      {
        ComboSummariValue.Enabled = false;
        SummariValueText.Enabled = false;
        ComboSummariValue.Visible = false;
        SummariValueText.Visible = false;
      }


      //всегда можем разрешить запись
      CheckAllowWrite.Enabled = true;


      //если не задан параметр, то нет возможности сохранения
      if (FSchemaItem.IDParam < 0)
      {
        // Without a linked parameter (IDParam below zero) saving is impossible, so the item's
        // AllowSave flag is also forced off, not just the checkbox.
        CheckAllowSave.Enabled = false;
        FSchemaItem.AllowSave = false;
      }
      else
      {
        CheckAllowSave.Enabled = true;
		  }

      // Runs after both branches above, so FillData leaves the combo and its label disabled in
      // every case; only their visibility follows ColumnTbl.
      ComboSummariValue.Enabled = false;
      SummariValueText.Enabled = false;

      //проверим, если связанный параметр с редакторным для защиты от записи параметров
      if (FSchemaItem.LinkSchema > 0 && FSchemaItem.LinkEquip > 0)
      {
        // When the item links to both a schema and equipment, writing is turned off in the item
        // itself and the checkbox is locked.
        FSchemaItem.AllowWrite = false;
        CheckAllowWrite.Enabled = false;
      }
      
      CheckAllowWrite.Checked = FSchemaItem.AllowWrite;
      CheckAllowSave.Checked = FSchemaItem.AllowSave;

      EditStartValue.Text = FSchemaItem.StartValue;
      EditStartText.Text = FSchemaItem.StartText;
      EditSeparator.Text = FSchemaItem.Separator;
      EditEndText.Text = FSchemaItem.EndText;

      // Bounds are written with the current culture here; VerifyChanges below rewrites them in
      // invariant form for the formats that enable the range groups.
      EditNGD.Text = (FSchemaItem.NGD).ToString();
      EditVGD.Text = (FSchemaItem.VGD).ToString();
      // The sound buttons are switched on or off here according to whether the item has a sound.
      if (FSchemaItem.ImageSoundGD != null)
      {
        butplayGD.Enabled = true;
        butdeleteGD.Enabled = true;
      }
      else
      {
        butplayGD.Enabled = false;
        butdeleteGD.Enabled = false;
      }
      EditNAG.Text = (FSchemaItem.NAG).ToString();
      EditVAG.Text = (FSchemaItem.VAG).ToString();
      // Same rule as for the first range: play and delete buttons work only when a sound is
      // stored.
      if (FSchemaItem.ImageSoundAG != null)
      {
        butplayAG.Enabled = true;
        butdeleteAG.Enabled = true;
      }
      else
      {
        butplayAG.Enabled = false;
        butdeleteAG.Enabled = false;
      }
      EditNRG.Text = (FSchemaItem.NRG).ToString();
      EditVRG.Text = (FSchemaItem.VRG).ToString();
      if (FSchemaItem.ImageSoundRG != null)
      {
        butplayRG.Enabled = true;
        butdeleteRG.Enabled = true;
      }
      else
      {
        butplayRG.Enabled = false;
        butdeleteRG.Enabled = false;
      }      

      // Each bound has its own enable flag on the item, independent of the group box enabling
      // below.
      EditNGD.Enabled = FSchemaItem.EnableNGD;
      EditVGD.Enabled = FSchemaItem.EnableVGD;
      EditNAG.Enabled = FSchemaItem.EnableNAG;
      EditVAG.Enabled = FSchemaItem.EnableVAG;
      EditNRG.Enabled = FSchemaItem.EnableNRG;
      EditVRG.Enabled = FSchemaItem.EnableVRG;

      // A stored summary type above NotSelect is selected by its value; otherwise the AndValue
      // entry is preselected.
      if(FSchemaItem.SummariValue > TypeSummaryValue.NotSelect)
        ComboSummariValue.SelectedItem = ComboSummariValue.Properties.Items.GetItem((int)FSchemaItem.SummariValue);
      else
        ComboSummariValue.SelectedItem = ComboSummariValue.Properties.Items.GetItem((int)TypeSummaryValue.AndValue);
      CheckGDOnOff.Checked = FSchemaItem.GDOnOff;
      CheckAGOnOff.Checked = FSchemaItem.AGOnOff;
      CheckRGOnOff.Checked = FSchemaItem.RGOnOff;

      CheckUseSpServerUnit.Checked = FSchemaItem.UseSpServerUnit;
      CheckMeasureUnitConvert.Checked = FSchemaItem.ConvertMeasureUnit;

      FillDataFormat(FSchemaItem);

      // The listed formats can carry range bounds, so their groups are enabled and the bounds are
      // checked and coloured at once; every other format disables all three range groups.
      switch (FSchemaItem.Format)
      {
        case ParamFormat.Int64:
        case ParamFormat.Int32:
        case ParamFormat.Int16:
        case ParamFormat.Float_F2:
        case ParamFormat.Float_F3:
        case ParamFormat.FloatWithDisc:
        case ParamFormat.EditPortStatus:
        case ParamFormat.MyString64:
        case ParamFormat.SymbolScale:
          groupBoxGD.Enabled = true;
          groupBoxAG.Enabled = true;
          groupBoxRG.Enabled = true;
          VerifyChanges();
          break;

        default:
          groupBoxGD.Enabled = false;
          groupBoxAG.Enabled = false;
          groupBoxRG.Enabled = false;
          break;
      }

      //если формат отключен, то и кнопка должна быть отключена
      ElemFormat.Enabled = FSchemaItem.EnableFormat;

      // The box shows the equipment name and the ID, e.g. "Pump. ID = 42"; the channel box is
      // enabled only when the parameter's channel number requires entry.
      if (FSchemaItem.IDParam >= 0)
      {
        LinkParamName.Text = FSchemaItem.FullEquipName + ". ID = " + FSchemaItem.IDParam;
        bool EnableChanel;
        using (var uow = Services.Clients.VspClient.Default.CreateUnitOfWork(true))
        {
          // GetObjectByKey gives null when no parameter has this ID, and the channel is then not
          // required. The unit of work is opened only to read the channel requirement.
          var equipParam = uow.GetObjectByKey<DbEquipTypeParam>(FSchemaItem.IDParam);
          EnableChanel = equipParam != null && EquipTypeInfo.IsNeedEnterChannel(equipParam.ChannelNumber);
        }

        textChanelNumber.Enabled = EnableChanel;
        LabelChanelNumber.Enabled = EnableChanel;
        // The stored channel is shown even when the box stays disabled.
        textChanelNumber.Text = FSchemaItem.ChanelNumberParam.ToString();
      }
      else
      {
        LinkParamName.Text = "";
        textChanelNumber.Text = string.Empty;
        textChanelNumber.Enabled = false;
        LabelChanelNumber.Enabled = false;
      }

      // The unit combo follows the convert checkbox, unless the unit test below turns both off.
      comboMeasureUnit.Enabled = CheckMeasureUnitConvert.Checked;
      CheckMeasureUnitConvert.Enabled = true;
      MeasureUnitInfo measureUnitInfo = FSchemaItem.measureUnitForView;

      // Conversion needs a concrete unit that belongs to a group: a null unit, a None, Optional or
      // OptionalMasked type, or a missing group clears and disables the unit controls.
      if (measureUnitInfo == null || measureUnitInfo.Type == MeasureUnitTypeEnum.None || measureUnitInfo.Type == MeasureUnitTypeEnum.Optional || measureUnitInfo.Type == MeasureUnitTypeEnum.OptionalMasked || measureUnitInfo.Group == null)
      {
        CheckMeasureUnitConvert.Enabled = false;
        comboMeasureUnit.Properties.Items.Clear();
        comboMeasureUnit.SelectedItem = null;
        comboMeasureUnit.Text = string.Empty;
        comboMeasureUnit.Enabled = false;
      }
      else
      {
        comboMeasureUnit.Properties.Items.Clear();
        // Units of the group are sorted by name; each item's value is the MeasureUnitInfo object
        // itself, which SaveChanges casts back, and GetItem selects the current one by that value.
        foreach(MeasureUnitInfo measureUnit in measureUnitInfo.Group.MeasureUnits.OrderBy(c => c.Name).ToArray())
          comboMeasureUnit.Properties.Items.Add(measureUnit.Name, measureUnit, -1);
        comboMeasureUnit.SelectedItem = comboMeasureUnit.Properties.Items.GetItem(measureUnitInfo);
      }

      // Control events may save again from here on.
      FSavingChanges = true;
    }

    /// <summary>
    /// Вывести описание формата значения и количество знаков после разделителя
    /// </summary>
    /// <param name="item">Элемент схемы</param>
    public void FillDataFormat(SchemaItemLabelValue item)
    {
      // Starts from the format's description; for EditPortStatus with DotDigitCount 3 the label
      // becomes the description followed by ".xxx", using the invariant decimal separator.
      ElemFormat.Text = ObvaTo.VspCommonHelper.GetDescription<ParamFormat>(item.Format);
      if (item.Format == ParamFormat.EditPortStatus)
      {
        if (item.DotDigitCount > 0)
        {
          ElemFormat.Text += System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
          for (int i = 0; i < item.DotDigitCount; i++)
            ElemFormat.Text += "x";
        }
      }
    }
    
    /// <summary>
    /// Проверить корректность введенных границ диапазонов и выделить цветом ошибочные
    /// </summary>
    void VerifyChanges()
    {
      // Parsed bounds are nullable; a null compares false in every lifted comparison below, so an
      // empty bound never marks a range as wrong.
      double? NRG, VRG, NAG, VAG, NGD, VGD;

      string format = "{0:D}";
      try
      {
        // Parses all six boxes before any of them is rewritten, so one failing parse leaves the
        // texts untouched.
        NRG = StringHelper.StringToDouble(EditNRG.Text);
        VRG = StringHelper.StringToDouble(EditVRG.Text);
        NAG = StringHelper.StringToDouble(EditNAG.Text);
        VAG = StringHelper.StringToDouble(EditVAG.Text);
        NGD = StringHelper.StringToDouble(EditNGD.Text);
        VGD = StringHelper.StringToDouble(EditVGD.Text);

        // проверим введенные данные
        format = "{0:F}";
        // Rewrites each bound as invariant fixed-point with two decimals, e.g. 12.5 becomes
        // "12.50"; a null bound becomes an empty string.
        EditNRG.Text = string.Format(CultureInfo.InvariantCulture, format, NRG);
        EditVRG.Text = string.Format(CultureInfo.InvariantCulture, format, VRG);
        EditNAG.Text = string.Format(CultureInfo.InvariantCulture, format, NAG);
        EditVAG.Text = string.Format(CultureInfo.InvariantCulture, format, VAG);
        EditNGD.Text = string.Format(CultureInfo.InvariantCulture, format, NGD);
        EditVGD.Text = string.Format(CultureInfo.InvariantCulture, format, VGD);

        // All six boxes are reset to opaque black first, so red marks left by an earlier check
        // disappear once the values are consistent.
        EditNRG.ForeColor = Color.FromArgb(255,0,0,0);
        EditVRG.ForeColor = Color.FromArgb(255, 0, 0, 0);
        EditNAG.ForeColor = Color.FromArgb(255, 0, 0, 0);
        EditVAG.ForeColor = Color.FromArgb(255, 0, 0, 0);
        EditNGD.ForeColor = Color.FromArgb(255, 0, 0, 0);
        EditVGD.ForeColor = Color.FromArgb(255, 0, 0, 0);

        // A range whose lower bound exceeds its upper bound is coloured dark red, but only while
        // that range's check is on.
        if (NRG > VRG && CheckRGOnOff.Checked)
        {
          EditNRG.ForeColor = Color.FromArgb(255, 0xC0, 0, 0);
          EditVRG.ForeColor = Color.FromArgb(255, 0xC0, 0, 0);
        }
        if (NAG > VAG && CheckAGOnOff.Checked)
        {
          EditNAG.ForeColor = Color.FromArgb(255, 0xC0, 0, 0);
          EditVAG.ForeColor = Color.FromArgb(255, 0xC0, 0, 0);
        }
        if (NGD > VGD && CheckGDOnOff.Checked)
        {
          EditNGD.ForeColor = Color.FromArgb(255, 0xC0, 0, 0);
          EditVGD.ForeColor = Color.FromArgb(255, 0xC0, 0, 0);
        }

        // For each pair of enabled ranges the ranges must nest: lower bounds NGD ≤ NAG ≤ NRG,
        // upper bounds VGD ≥ VAG ≥ VRG. Example: GD 0..100, AG 10..90, RG 20..80 passes; NAG 30
        // with NRG 20 fails. Any violation reddens the AG and RG boxes but not the GD boxes.
        if ((!(NGD > NAG) || !CheckGDOnOff.Checked || !CheckAGOnOff.Checked) && (!(NGD > NRG) || !CheckGDOnOff.Checked || !CheckRGOnOff.Checked) && (!(NAG > NRG) || !CheckAGOnOff.Checked || !CheckRGOnOff.Checked))
        {
          if ((!(VGD < VAG) || !CheckGDOnOff.Checked || !CheckAGOnOff.Checked) && (!(VGD < VRG) || !CheckGDOnOff.Checked || !CheckRGOnOff.Checked) && (!(VAG < VRG) || !CheckAGOnOff.Checked || !CheckRGOnOff.Checked))
          {
          }
          else
          {
            EditNRG.ForeColor = Color.FromArgb(255, 0xC0, 0, 0);
            EditVRG.ForeColor = Color.FromArgb(255, 0xC0, 0, 0);
            EditNAG.ForeColor = Color.FromArgb(255, 0xC0, 0, 0);
            EditVAG.ForeColor = Color.FromArgb(255, 0xC0, 0, 0);
          }
        }
        else
        {
          EditNRG.ForeColor = Color.FromArgb(255, 0xC0, 0, 0);
          EditVRG.ForeColor = Color.FromArgb(255, 0xC0, 0, 0);
          EditNAG.ForeColor = Color.FromArgb(255, 0xC0, 0, 0);
          EditVAG.ForeColor = Color.FromArgb(255, 0xC0, 0, 0);

        }
      }
      catch (Exception)
      {
      }
    }

		/// <summary>
		/// Сохранить изменения в схеме
		/// </summary>
		void SaveChanges(object sender, EventArgs e)
    {
      // Skips saves triggered while the panel itself is setting control values.
      if (!FSavingChanges)
        return;

      if (FSchemaItem == null)
        return;

      if (FSchemaItem.FUzelSchema is not null)
      {
        // The undo entry is recorded before any field changes, so undo restores the state before
        // this edit; the array holds the item only if it is still in its schema's item list.
        SchemaItem[] temp = (from it in FSchemaItem.FUzelSchema.ItemsSchema where it == FSchemaItem select it).ToArray();
        FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList((int)UzelSchAction.ItemChange, temp);
      }

      // Normalizes the bound texts first, so the values parsed below match what the boxes show.
      VerifyChanges();

      FSchemaItem.AllowWrite = CheckAllowWrite.Checked;
      FSchemaItem.AllowSave = CheckAllowSave.Checked;

      // Both notifications run on every save, whatever control changed.
      FSchemaItem.OnItemLinkSchemaChanged();
      FSchemaItem.OnItemAllowWriteChanged();

      ImageComboBoxItem item = ComboSummariValue.SelectedItem as ImageComboBoxItem;
      if (item != null)
      {
        // The stored summary type is the index of the first TypeSummary text equal to the selected
        // description, so with the two-item list the second choice stores Count-1.
        for (int i = 0; i < VspSymbolScheme.TypeSummary.Count; i++)
        {
          if (VspSymbolScheme.TypeSummary[i] == item.Description)
          {
            FSchemaItem.SummariValue = (TypeSummaryValue)i;
            break;
          }
        }
      }

      FSchemaItem.GDOnOff = CheckGDOnOff.Checked;
      FSchemaItem.AGOnOff = CheckAGOnOff.Checked;
      FSchemaItem.RGOnOff = CheckRGOnOff.Checked;
      FSchemaItem.NGD = StringHelper.StringToDouble(EditNGD.Text);
      FSchemaItem.VGD = StringHelper.StringToDouble(EditVGD.Text);
      FSchemaItem.NAG = StringHelper.StringToDouble(EditNAG.Text);
      FSchemaItem.VAG = StringHelper.StringToDouble(EditVAG.Text);
      FSchemaItem.NRG = StringHelper.StringToDouble(EditNRG.Text);
      FSchemaItem.VRG = StringHelper.StringToDouble(EditVRG.Text);

      FSchemaItem.StartValue = EditStartValue.Text;
      FSchemaItem.StartText = EditStartText.Text;
      FSchemaItem.Separator = EditSeparator.Text;
      FSchemaItem.EndText = EditEndText.Text;

      FSchemaItem.UseSpServerUnit = CheckUseSpServerUnit.Checked;
      FSchemaItem.ConvertMeasureUnit = CheckMeasureUnitConvert.Checked;

      // Conversion can be enabled only while server units are shown, and the unit combo only while
      // conversion is both checked and enabled.
      CheckMeasureUnitConvert.Enabled = CheckUseSpServerUnit.Checked;
      comboMeasureUnit.Enabled = CheckMeasureUnitConvert.Checked && CheckMeasureUnitConvert.Enabled;

      MeasureUnitInfo measureUnitInfo = FSchemaItem.measureUnitForView;

      if (measureUnitInfo == null || measureUnitInfo.Type == MeasureUnitTypeEnum.None || measureUnitInfo.Type == MeasureUnitTypeEnum.Optional || measureUnitInfo.Type == MeasureUnitTypeEnum.OptionalMasked || measureUnitInfo.Group == null)
      {
        CheckMeasureUnitConvert.Enabled = false;
        comboMeasureUnit.Properties.Items.Clear();
        comboMeasureUnit.SelectedItem = null;
        comboMeasureUnit.Enabled = false;
      }

      // A unit is stored only when the combo is still enabled after the test above and has a
      // selection.
      if (comboMeasureUnit.Enabled)
      {
        ImageComboBoxItem item1 = comboMeasureUnit.SelectedItem as ImageComboBoxItem;
        if (item1 != null)
        {
          FSchemaItem.measureUnitForView = (MeasureUnitInfo)item1.Value;
        }
      }

      int tmp = 0;
      // Empty or non-numeric channel text keeps the previous channel number.
      if(Int32.TryParse(textChanelNumber.Text, out tmp))
        FSchemaItem.ChanelNumberParam = tmp;
    }

    /// <summary>
    /// Нажатие на уголок, где описан формат значения с сервера
    /// </summary>
    void ElemFormat_Click(object sender, EventArgs e)
    {
      // Stops the unchecking below from saving through CheckedChanged; the save is made once,
      // explicitly, after the dialog.
      FSavingChanges = false;

      FormFormat formFormat = new FormFormat();
      try
      {
        formFormat.SchemaItem = FSchemaItem;
        if (formFormat.ShowDialog(ParentForm) == DialogResult.OK)
        {
          switch(FSchemaItem.Format)
          {
            case ParamFormat.EditPortStatus:
              EditSeparator.Text = FSchemaItem.Separator;
              break;
            case ParamFormat.Int64:
            case ParamFormat.Int32:
            case ParamFormat.Int16:
            case ParamFormat.FlicCount:
            case ParamFormat.Float_F2:
            case ParamFormat.Float_F3:
            case ParamFormat.FloatWithDisc:
            case ParamFormat.Encoding_String_SN:
            case ParamFormat.SymbolScale:
            case ParamFormat.MyString64:
              // For these formats the server unit display is switched off.
              CheckUseSpServerUnit.Checked = false;
              break;
          }
          FSavingChanges = true;
          // Saving happens before refilling, so FillData reads the values just written.
          SaveChanges(sender, e); 
          FillData();
        }
        // Also restores saving when the dialog is cancelled.
        FSavingChanges = true;
      }
      finally
      {
        formFormat.Dispose();
      }
    }

    /// <summary>
    /// Нажатие на элемент "Стили отображения"
    /// </summary>
    void ElemLegend_Click(object sender, EventArgs e)
    {
      SchemaItemLegendLabelValue itemEditor = new SchemaItemLegendLabelValue();
      try
      {
        itemEditor.SchemaItem = FSchemaItem;
        if(itemEditor.ShowDialog(ParentForm) == DialogResult.OK)
        {
          // On OK the legend editor saves its own controls into the shared item and refills
          // itself.
          itemEditor.SaveChanges(sender, e);
          itemEditor.FillData();
        }      
      }
      finally
      {
        itemEditor.Dispose();
      }
    }

    private StringBuilder fBuilder = new StringBuilder();

    /// <summary>
    /// True while control events may be written into the item; FillData and ElemFormat_Click clear
    /// it temporarily.
    /// </summary>
    private bool FSavingChanges = true;

    void SchemaItemEditorLabelValue_VisibleChanged(object sender, EventArgs e)
    {
      // Refills on each show, so changes made to the item while the panel was hidden appear.
      if (Visible)
        FillData();
    }

    /// <summary>
    /// Wired to both Enter and MouseEnter; shows the full linked-parameter text as a hint, and
    /// hides any hint when the text is blank.
    /// </summary>
    private void LinkParamName_Enter(object sender, EventArgs e)
    {
      if (!StringHelper.IsNullOrWhiteSpace(LinkParamName.Text))
        toolTipController.ShowHint(LinkParamName.Text, Control.MousePosition);
      else
        toolTipController.HideHint();
    }

    private void LinkParamName_Leave(object sender, EventArgs e)
    {
      toolTipController.HideHint();
    }

    private void ButRemoveLinkParam_Click(object sender, EventArgs e)
    {
      // Unlinks the parameter; FillData then sees IDParam below zero, forces AllowSave off and
      // disables the channel box.
      FSchemaItem.IDParam = -1;
      LinkParamName.Text = "";
      FillData();
    }

    private void ButRemoveLinkParam_MouseEnter(object sender, EventArgs e)
    {
      toolTipController.ShowHint("Удалить параметр", Control.MousePosition);
    }

    private void ButRemoveLinkParam_MouseLeave(object sender, EventArgs e)
    {
      toolTipController.HideHint();
    }

    private void CheckUseSystemUnit_MouseEnter(object sender, EventArgs e)
    {
      // Shows the unit text gathered in fBuilder, which FillData resets to its heading.
      toolTipController.ShowHint(fBuilder.ToString(), Control.MousePosition);
    }

    private void CheckUseSystemUnit_MouseLeave(object sender, EventArgs e)
    {
      toolTipController.HideHint();
    }

    private void button1_Click(object sender, EventArgs e)
    {
      var choofdlog = new OpenFileDialog();
      choofdlog.Filter = "Audio Files (.wav)|*.wav";

      // Only an existing file chosen with OK is read; any failure while reading ends in the error
      // message.
      if (choofdlog.ShowDialog(this) == DialogResult.OK && File.Exists(choofdlog.FileName))
      {
        try
        {
          FileStream fs = new System.IO.FileStream(choofdlog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
          byte[] DataFile = new byte[fs.Length];
          fs.Position = 0;
          // Copies the file byte by byte; the array is sized from the stream length before
          // reading.
          while (fs.Position < fs.Length)
            DataFile[fs.Position] = (byte)fs.ReadByte();
          fs.Close();
          // The sound is stored straight into the item, without SaveChanges and so without an undo
          // entry.
          FSchemaItem.ImageSoundGD = DataFile;
          butplayGD.Enabled = true;
          butdeleteGD.Enabled = true;
        }
        catch
        {
          XtraMessageBox.Show("Не удалось открыть файл со звуком.", "Звуковой файл", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }
    private void button4_Click(object sender, EventArgs e)
    {
      // Sound plays only on Windows; the button is enabled only after a sound is stored, so the
      // byte array is present.
      if (OperatingSystem.IsWindows())
      {
        var player = new SoundPlayer(new MemoryStream(FSchemaItem.ImageSoundGD));
        player.Play();
      }
    }
    /// <summary>
    /// Same loading as for the first range, storing the bytes as the AG sound.
    /// </summary>
    private void button5_Click(object sender, EventArgs e)
    {
      var choofdlog = new OpenFileDialog();
      choofdlog.Filter = "Audio Files (.wav)|*.wav";

      if (choofdlog.ShowDialog(this) == DialogResult.OK && File.Exists(choofdlog.FileName))
      {
        try
        {
          FileStream fs = new System.IO.FileStream(choofdlog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
          byte[] DataFile = new byte[fs.Length];
          fs.Position = 0;
          while (fs.Position < fs.Length)
            DataFile[fs.Position] = (byte)fs.ReadByte();
          fs.Close();
          FSchemaItem.ImageSoundAG = DataFile;
          butplayAG.Enabled = true;
          butdeleteAG.Enabled = true;
        }
        catch
        {
          XtraMessageBox.Show("Не удалось открыть файл со звуком.", "Звуковой файл", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }
    /// <summary>
    /// Plays the stored AG sound on Windows.
    /// </summary>
    private void butplayAG_Click(object sender, EventArgs e)
    {
      if (OperatingSystem.IsWindows())
      {
        var player = new SoundPlayer(new MemoryStream(FSchemaItem.ImageSoundAG));
        player.Play();
      }
    }
    /// <summary>
    /// Same loading again, storing the bytes as the RG sound.
    /// </summary>
    private void button6_Click(object sender, EventArgs e)
    {
      var choofdlog = new OpenFileDialog();
      choofdlog.Filter = "Audio Files (.wav)|*.wav";

      if (choofdlog.ShowDialog(this) == DialogResult.OK && File.Exists(choofdlog.FileName))
      {
        try
        {
          FileStream fs = new System.IO.FileStream(choofdlog.FileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
          byte[] DataFile = new byte[fs.Length];
          fs.Position = 0;
          while (fs.Position < fs.Length)
            DataFile[fs.Position] = (byte)fs.ReadByte();
          fs.Close();
          FSchemaItem.ImageSoundRG = DataFile;
          butplayRG.Enabled = true;
          butdeleteRG.Enabled = true;
        }
        catch
        {
          XtraMessageBox.Show("Не удалось открыть файл со звуком.", "Звуковой файл", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }
    /// <summary>
    /// Plays the stored RG sound on Windows.
    /// </summary>
    private void butplayRG_Click(object sender, EventArgs e)
    {
      if (OperatingSystem.IsWindows())
      {
        var player = new SoundPlayer(new MemoryStream(FSchemaItem.ImageSoundRG));
        player.Play();
      }
    }

    /// <summary>
    /// Clearing a sound disables its play and delete buttons, the same state FillData sets for a
    /// null sound.
    /// </summary>
    private void butdeleteGD_Click(object sender, EventArgs e)
    {
      FSchemaItem.ImageSoundGD = null;
      butplayGD.Enabled = false;
      butdeleteGD.Enabled = false;
    }
    private void butdeleteAG_Click(object sender, EventArgs e)
    {
      FSchemaItem.ImageSoundAG = null;
      butplayAG.Enabled = false;
      butdeleteAG.Enabled = false;
    }
    private void butdeleteRG_Click(object sender, EventArgs e)
    {
      FSchemaItem.ImageSoundRG = null;
      butplayRG.Enabled = false;
      butdeleteRG.Enabled = false;
    }
  }
}
