/*
 * Edits one temperature label item on a symbol scheme, with an embedded base label editor handling
 * the common label settings and this control adding the format, linked-parameter, graph and two
 * limit groups. Setting SchemaItem hands the item to the base editor, casts it and calls FillData,
 * which copies item fields into controls while FSavingChanges is false. Edits flow back through
 * SaveChanges, which copies every field at once. Sound loading and removal, graph picks, link
 * removal and the value-type combo write to the item directly. VspSymbolScheme must be set before
 * SchemaItem, or FillData loads nothing.
 */
using System;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms;

/// <summary>
/// Implements ISchemaItemEditor; the SchemaItem setter accepts only SchemaItemTemperatureLabelValue
/// items, because any other item makes the cast throw.
/// </summary>
public class SchemaItemEditorLabelTemperatureValue : VspUserControl, ISchemaItemEditor
{
    /// <summary>
    /// The typed item being edited; it is null until SchemaItem is set, and FillData, SaveChanges
    /// and the combo handler return early while it is null.
    /// </summary>
    private SchemaItemTemperatureLabelValue FSchemaItem;
    /// <summary>
    /// Starts true, so events raised before the first load reach SaveChanges but stop at the null
    /// item check; FillData is the only code that sets it false.
    /// </summary>
    private bool FSavingChanges = true;
    /// <summary>
    /// Text for the hint shown by the CheckUseSystemUnit mouse handlers; FillData clears it and
    /// writes a single header line on each load.
    /// </summary>
    private System.Text.StringBuilder fBuilder = new System.Text.StringBuilder();
    /// <summary>
    /// Public field read by the SchemaItem setter and by FillData; a null value makes FillData
    /// return without touching any control.
    /// </summary>
    public VspSymbolScheme VspSymbolScheme;
    /// <summary>
    /// The getter returns the typed field, so callers get back the same object they assigned.
    /// </summary>
    public SchemaItem SchemaItem
    {
        get
        {
            return FSchemaItem;
        }

        // The base label editor receives the item before the cast, and VspSymbolScheme is passed
        // on before FillData runs; the cast throws if the item is not a temperature label.
        set
        {
            ElemSchemaItemEditorLabel.SchemaItem = value;
            FSchemaItem = (SchemaItemTemperatureLabelValue)value;
            ElemSchemaItemEditorLabel.VspSymbolScheme = VspSymbolScheme;
            FillData();
        }
    }
    /// <summary>
    /// InitializeComponent wires SaveChanges to control events, and any event raised while it runs
    /// finds FSchemaItem null, so nothing is written.
    /// </summary>
    public SchemaItemEditorLabelTemperatureValue()
    {
        InitializeComponent();

        // A unit of work is created only if none was supplied, and it serves the graph selection
        // dialogs below.
        if (Session == null)
            Session = VspClient.Default.CreateUnitOfWork(true);
    }

    /// <summary>
    /// Loads every control from the current item. Returns without changes until both the item and
    /// VspSymbolScheme are set, so VspSymbolScheme must be assigned before SchemaItem.
    /// </summary>
    public void FillData()
    {
        if (FSchemaItem == null) return;
        if (VspSymbolScheme == null) return;


        // Clearing before appending keeps repeated loads from adding the header line again and
        // again.
        fBuilder.Clear();
        fBuilder.AppendLine("Единицы измерения системы:");

        // FSavingChanges is cleared while controls are loaded so that the TextChanged,
        // CheckedChanged and SelectedIndexChanged handlers fired by these assignments do not write
        // half-loaded values back into the item; it must be set true again at the end or every
        // later edit is ignored.
        FSavingChanges = false;

        // The label text stays editable only when the item sits inside a spreadsheet, graph or
        // table element; elsewhere it is read-only.
        if ((FSchemaItem.Parent) is SchemaItemSpreadsheet || (FSchemaItem.Parent) is SchemaItemGrph || (FSchemaItem.Parent) is SchemaItemTbl)
            ElemSchemaItemEditorLabel.EditText.ReadOnly = false;
        else
            ElemSchemaItemEditorLabel.EditText.ReadOnly = true;

        // A negative IDParam means no parameter is linked, and saving is switched off for such an
        // item.
        if (FSchemaItem.IDParam < 0)
            FSchemaItem.AllowSave = false;
        // When both a linked scheme and a linked equipment are set, writing is switched off.
        if ((FSchemaItem.LinkSchema > 0) && (FSchemaItem.LinkEquip > 0))
            FSchemaItem.AllowWrite = false;

        // Each Text assignment raises TextChanged, which reaches SaveChanges and returns at once
        // because FSavingChanges is false.
        EditStartValue.Text = FSchemaItem.StartValue;
        EditStartText.Text = FSchemaItem.StartText;
        EditSeparator.Text = FSchemaItem.Separator;
        EditEndText.Text = FSchemaItem.EndText;

        // Limits are shown with ToString and read back with StringHelper.StringToDouble in
        // SaveChanges, so a stored 2.5 is displayed as text and parsed again on the next save.
        EditNGD.Text = FSchemaItem.NGD.ToString();
        EditVGD.Text = FSchemaItem.VGD.ToString();
        // Play and delete stay enabled only while a byte array is stored; the load and delete
        // handlers keep the same rule.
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

        EditNAG.Text = FSchemaItem.NAG.ToString();
        EditVAG.Text = FSchemaItem.VAG.ToString();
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

        // Per-field flags on the item decide which limit fields can be edited; SaveChanges still
        // reads all four fields, so a disabled field writes back the value FillData showed.
        EditNGD.Enabled = FSchemaItem.EnableNGD;
        EditVGD.Enabled = FSchemaItem.EnableVGD;
        EditNAG.Enabled = FSchemaItem.EnableNAG;
        EditVAG.Enabled = FSchemaItem.EnableVAG;

        // Setting Checked raises CheckedChanged, which is ignored while loading.
        CheckGDOnOff.Checked = FSchemaItem.GDOnOff;
        CheckAGOnOff.Checked = FSchemaItem.AGOnOff;

        if (FSchemaItem.IDParam >= 0)
        {
            // For FullEquipName "Pump" and IDParam 12 the field shows "Pump. ID = 12".
            LinkParamName.Text = FSchemaItem.FullEquipName + @". ID = " + FSchemaItem.IDParam;

            var isNeedNumberChanel = false;

            // A separate short-lived unit of work is used for each lookup and disposed at once, so
            // loaded objects are not kept in the control's own Session.
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var param = uow.GetObjectByKey<DbEquipTypeParam>(FSchemaItem.IDParam);
                // Whether the channel field is editable depends on the parameter's channel number;
                // a parameter missing from the database leaves the channel field disabled.
                isNeedNumberChanel = param != null && EquipTypeInfo.IsNeedEnterChannel(param.ChannelNumber);
            }

            // The channel label and field are enabled or disabled together.
            textChanelNumber.Enabled = isNeedNumberChanel;
            LabelChanelNumber.Enabled = isNeedNumberChanel;
            // The stored channel is shown even when the field is disabled; a disabled field cannot
            // take focus, so its Leave event never saves it.
            textChanelNumber.Text = FSchemaItem.ChanelNumberParam.ToString();
        }
        else
        {
            LinkParamName.Text = "";
            textChanelNumber.Text = string.Empty;
            textChanelNumber.Enabled = false;
            LabelChanelNumber.Enabled = false;
        }
        
        // The cast assumes TemperatureParam values line up with the combo items in order, index 0
        // for t1 and index 1 for t2.
        ComboTempGraphValue.SelectedIndex = (int)FSchemaItem.TemperatureParam;
        // A graph ID that is negative or not found shows an empty name instead of failing.
        if (FSchemaItem.IDTemperatureGraph >= 0)
        {
            // The same short-lived unit of work pattern as the parameter lookup; a graph ID that
            // is not found leaves the name empty.
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var tg = uow.GetObjectByKey<DbTemperatureGraph>(FSchemaItem.IDTemperatureGraph);
                if (tg != null)
                {
                    TempGraphName.Text = tg.Name;
                }
                else
                    TempGraphName.Text = "";
            }
        }
        else
            TempGraphName.Text = "";

        // The dispatcher graph ID is resolved as a DbTemperatureOutside, the same type
        // simpleButton1_Click stores.
        if (FSchemaItem.IDDispatcherGraph >= 0)
        {
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var tw = uow.GetObjectByKey<DbTemperatureOutside>(FSchemaItem.IDDispatcherGraph);
                if (tw != null)
                {
                    textDispatcherGraph.Text = tw.Name;
                }
                else
                    textDispatcherGraph.Text = "";
            }
        }
        else
            textDispatcherGraph.Text = "";

        
        // Re-enables saving only after every control has been loaded, so later user edits reach
        // the item.
        FSavingChanges = true;
    }

    private void VerifyChanges()
    {
    }

    /// <summary>
    /// Handler shared by text, check and leave events; every call copies all fields from the
    /// controls, not only the one that changed, and records an undo entry first so the previous
    /// state can be restored.
    /// </summary>
    private void SaveChanges(object sender, EventArgs e)
    {
        // Stops writes while FillData loads controls.
        if (FSavingChanges == false)
            return;
        if (FSchemaItem == null) return;

        // An item with no FUzelSchema gets no undo entry, but its fields are still copied below.
        if (FSchemaItem.FUzelSchema != null)
        {
            // The undo list holds only this item, found by reference in its scheme's item list; it
            // is empty if the item is not in that list.
            var list_add_undo = (from it in FSchemaItem.FUzelSchema.ItemsSchema where it == FSchemaItem select it).ToArray();

            FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, list_add_undo);
        }

        VerifyChanges();
        // Both notifications run on every save, before the new values are assigned, whichever
        // control raised the event.
        FSchemaItem.OnItemLinkSchemaChanged();
        FSchemaItem.OnItemAllowWriteChanged();
        // The check states are copied on every call, so a keystroke in a format field also saves
        // them.
        FSchemaItem.GDOnOff = CheckGDOnOff.Checked;
        FSchemaItem.AGOnOff = CheckAGOnOff.Checked;

        // Limit fields are saved on Leave rather than on each keystroke, so a partly typed number
        // is not parsed while the user is still entering it.
        FSchemaItem.NGD = StringHelper.StringToDouble(EditNGD.Text);
        // Because a keystroke in a format field also runs this method, the limits are parsed again
        // from whatever their fields hold at that moment.
        FSchemaItem.VGD = StringHelper.StringToDouble(EditVGD.Text);
        FSchemaItem.NAG = StringHelper.StringToDouble(EditNAG.Text);
        FSchemaItem.VAG = StringHelper.StringToDouble(EditVAG.Text);

        // The format texts are copied verbatim, and empty strings are stored as they are.
        FSchemaItem.StartValue = EditStartValue.Text;
        FSchemaItem.StartText = EditStartText.Text;
        FSchemaItem.Separator = EditSeparator.Text;
        FSchemaItem.EndText = EditEndText.Text;

        // An empty or non-numeric channel is not saved; the item keeps its previous channel
        // number.
        if (int.TryParse(textChanelNumber.Text, out var number))
        {
            // For example, "3" stores 3, while "" or "abc" keeps the old value.
            FSchemaItem.ChanelNumberParam = number;
        }
    }

    /// <summary>
    /// The legend dialog edits the same item object; its changes are saved only when it closes with
    /// OK.
    /// </summary>
    private void ElemLegend_Click(object sender, EventArgs e)
    {
        // The dialog is disposed when the method returns, after any saving below.
        using var Dlg = new SchemaItemLegendLabelTemperatureValue();
        Dlg.SchemaItem = FSchemaItem;
        if (Dlg.ShowDialog(ParentForm) == DialogResult.OK)
        {
            // The dialog saves its own controls into the shared item and reloads them; this
            // editor's controls are not reloaded here.
            Dlg.SaveChanges(sender, e);
            Dlg.FillData();
        }
    }

    /// <summary>
    /// Reloading on each show keeps the panel in step with changes made to the item elsewhere while
    /// it was hidden.
    /// </summary>
    private void SchemaItemEditorLabelValue_VisibleChanged(object sender, EventArgs e)
    {
        // Only showing the control reloads it; hiding it changes nothing.
        if (Visible)
        {
            FillData();
        }
    }

    private void LinkParamName_Enter(object sender, EventArgs e)
    {
        // Used for keyboard focus entry and mouse hover on two fields; the hint appears at the
        // current mouse position, and an empty or whitespace name hides any open hint instead.
        if (!StringHelper.IsNullOrWhiteSpace(LinkParamName.Text))
        {
            toolTipController.ShowHint(LinkParamName.Text, new System.Drawing.Point(Control.MousePosition.X, Control.MousePosition.Y));
        }
        else
            toolTipController.HideHint();
    }

    /// <summary>
    /// Shared by Leave and MouseLeave, so the hint closes on either.
    /// </summary>
    private void LinkParamName_Leave(object sender, EventArgs e)
    {
        toolTipController.HideHint();
    }

    /// <summary>
    /// Clearing the link uses -1, the value FillData treats as no parameter, and reloads to disable
    /// the channel field.
    /// </summary>
    private void ButRemoveLinkParam_Click(object sender, EventArgs e)
    {
        FSchemaItem.IDParam = -1;
        LinkParamName.Text = "";

        FillData();
    }

    private void ButRemoveLinkParam_MouseEnter(object sender, EventArgs e)
    {
        // The hint is anchored at the current mouse position rather than at the button.
        toolTipController.ShowHint("Удалить параметр", new System.Drawing.Point(Control.MousePosition.X, Control.MousePosition.Y));
    }

    private void ButRemoveLinkParam_MouseLeave(object sender, EventArgs e)
    {
        toolTipController.HideHint();
    }

    private void CheckUseSystemUnit_MouseEnter(object sender, EventArgs e)
    {
        // The hint text comes from fBuilder, which FillData rebuilds on each load.
        toolTipController.ShowHint(fBuilder.ToString(), new System.Drawing.Point(Control.MousePosition.X, Control.MousePosition.Y));
    }

    private void CheckUseSystemUnit_MouseLeave(object sender, EventArgs e)
    {
        toolTipController.HideHint();
    }

    #region UI Audio
    /// <summary>
    /// Loads the sound for the GD limit group.
    /// </summary>
    private void button1_Click(object sender, EventArgs e)
    {
        var dlg = new OpenFileDialog();

        // Only .wav files are listed, and the file must still exist after the dialog closes.
        dlg.Filter = "Audio Files (.wav)|*.wav";
        // The file is read whole into memory and stored on the item as raw bytes; a read error
        // leaves the previous sound in place and shows a message.
        if ((dlg.ShowDialog(this) == DialogResult.OK)
         && File.Exists(dlg.FileName))
        {
            try
            {
                // FileShare.Read lets other readers open the file while it is being read.
                var File = new FileStream(dlg.FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                var Data = new byte[File.Length];
                File.Position = 0;
                // The index is taken before ReadByte advances the position, so a 3-byte file fills
                // Data[0], Data[1] and Data[2]; a file too large for one byte array throws and
                // lands in the catch.
                while (File.Position < File.Length)
                {
                    Data[File.Position] = (byte)File.ReadByte();
                }
                File.Close();

                // The new bytes replace any sound stored before.
                FSchemaItem.ImageSoundGD = Data;

                // Enables the buttons the same way FillData would after a reload.
                butplayGD.Enabled = true;
                butdeleteGD.Enabled = true;
            }
            catch
            {
                XtraMessageBox.Show(null, "Не удалось открыть файл со звуком.", "Звуковой файл", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }

    private void button4_Click(object sender, EventArgs e)
    {
        // SoundPlayer is Windows-only, so on other platforms the click does nothing.
        if (OperatingSystem.IsWindows())
        {
            // Play starts asynchronously and returns at once. The button is enabled only while a
            // sound is stored, since a null array would make MemoryStream throw.
            var snd = new SoundPlayer(new MemoryStream(FSchemaItem.ImageSoundGD));
            snd.Play();
        }
    }

    /// <summary>
    /// Loads the sound for the AG group and follows the same steps and error handling as the GD
    /// loader.
    /// </summary>
    private void button5_Click(object sender, EventArgs e)
    {
        var dlg = new OpenFileDialog();

        dlg.Filter = "Audio Files (.wav)|*.wav";
        if ((dlg.ShowDialog(this) == DialogResult.OK)
         && File.Exists(dlg.FileName))
        {
            try
            {
                var File = new FileStream(dlg.FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                byte[] Data = new byte[File.Length];
                File.Position = 0;
                while (File.Position < File.Length)
                {
                    Data[File.Position] = (byte)File.ReadByte();
                }
                File.Close();

                // Stored on the AG sound slot and read by butplayAG_Click.
                FSchemaItem.ImageSoundAG = Data;

                butplayAG.Enabled = true;
                butdeleteAG.Enabled = true;
            }
            catch
            {
                XtraMessageBox.Show(null, "Не удалось открыть файл со звуком.", "Звуковой файл", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }

    /// <summary>
    /// Plays the AG sound under the same platform check as the GD button.
    /// </summary>
    private void butplayAG_Click(object sender, EventArgs e)
    {
        if (OperatingSystem.IsWindows())
        {
            var snd = new SoundPlayer(new MemoryStream(FSchemaItem.ImageSoundAG));
            snd.Play();
        }
    }

    /// <summary>
    /// Removing a sound sets it to null, which FillData reads as no sound and disables play and
    /// delete.
    /// </summary>
    private void butdeleteGD_Click(object sender, EventArgs e)
    {
        FSchemaItem.ImageSoundGD = null;
        butplayGD.Enabled = false;
        butdeleteGD.Enabled = false;
    }

    /// <summary>
    /// Mirrors the GD delete for the AG sound slot.
    /// </summary>
    private void butdeleteAG_Click(object sender, EventArgs e)
    {
        FSchemaItem.ImageSoundAG = null;
        butplayAG.Enabled = false;
        butdeleteAG.Enabled = false;
    }
    #endregion

    /// <summary>
    /// Picks the temperature graph from the graph list dialog.
    /// </summary>
    private void simpleButton2_Click(object sender, EventArgs e)
    {
        // The dialog runs in single selection mode; only a result holding exactly one ID is
        // applied, and any other result leaves the current graph unchanged.
        var res = VspFormManager.OpenForm<VspFormTemperatureGraphs>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, VspDataControlGettingModeEnum.Single) as int[];
        if (res != null)
        {
            // Unlike the text fields, the selected graph is written to the item at once and does
            // not go through SaveChanges, so no undo entry is recorded.
            if (res.Length == 1)
            {
                // Uses the control's own Session from the constructor, not a short-lived unit of
                // work, and keeps the loaded object in Tag next to its name.
                var tg = Session.Query<DbTemperatureGraph>().FirstOrDefault(c => c.Id == res[0]);
                if (tg != null)
                {
                    TempGraphName.Text = tg.Name;
                    TempGraphName.Tag = tg;
                    FSchemaItem.IDTemperatureGraph = tg.Id;
                }
            }
        }
    }

    /// <summary>
    /// Picks the dispatcher graph through the territories dialog.
    /// </summary>
    private void simpleButton1_Click(object sender, EventArgs e)
    {
        // Same single-choice rule as the temperature graph, but the chosen ID is looked up as a
        // DbTemperatureOutside and stored as the dispatcher graph.
        var res = VspFormManager.OpenForm<VspFormTerritories>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, VspDataControlGettingModeEnum.Single) as int[];
        if (res != null)
        {
            if (res.Length == 1)
            {
                var tg = Session.Query<DbTemperatureOutside>().FirstOrDefault(c => c.Id == res[0]);
                if (tg != null)
                {
                    textDispatcherGraph.Text = tg.Name;
                    textDispatcherGraph.Tag = tg;
                    FSchemaItem.IDDispatcherGraph = tg.Id;
                }
            }
        }
    }



    /// <summary>
    /// Picking a value type overwrites both ranges with fixed defaults, so any limits typed by hand
    /// are lost: t1 gets -3..3 and 0..5, t2 gets -5..5 and 0..10. The guard on FSavingChanges keeps
    /// FillData, which sets SelectedIndex, from resetting stored limits on load.
    /// </summary>
    private void ComboTempGraphValue_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (FSavingChanges == false)
            return;
        if (FSchemaItem == null) return;

        // SelectedIndex is -1 when nothing is chosen; the stored value is then kept and the switch
        // applies defaults for whatever it already holds.
        if (ComboTempGraphValue.SelectedIndex >= 0)
            FSchemaItem.TemperatureParam = (Data.SymbolSchema.TemperatureParamEnum)ComboTempGraphValue.SelectedIndex;
        // Only the two listed values set defaults; any other enum value leaves the limits as they
        // are.
        switch (FSchemaItem.TemperatureParam)
        {
            case Data.SymbolSchema.TemperatureParamEnum.T1fact:
                {
                    FSchemaItem.NGD = -3;
                    EditNGD.Text = "-3";
                    FSchemaItem.VGD = 3;
                    EditVGD.Text = "3";
                    FSchemaItem.NAG = 0;
                    EditNAG.Text = "0";
                    FSchemaItem.VAG = 5;
                    EditVAG.Text = "5";
                    break;
                }
            case Data.SymbolSchema.TemperatureParamEnum.T2fact:
                {
                    FSchemaItem.NGD = -5;
                    EditNGD.Text = "-5";
                    FSchemaItem.VGD = 5;
                    EditVGD.Text = "5";
                    FSchemaItem.NAG = 0;
                    EditNAG.Text = "0";
                    FSchemaItem.VAG = 10;
                    EditVAG.Text = "10";
                    break;
                }
        }

        // SaveChanges parses the edit texts just set, so "-3" is read back as -3 and matches the
        // defaults, then records an undo entry and copies the other fields.
        SaveChanges(sender, e);
    }
    
    #region Windows Form Designer generated code

    /// <summary>
    /// Disposes the designer container, which owns toolTipController, only on an explicit dispose.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: the four format fields save on TextChanged, the limit fields and channel
    /// field save on Leave, and the two checks save on CheckedChanged. The combo items carry values
    /// "0" and "1" in the order that the SelectedIndex casts rely on.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        toolTipController = new DevExpress.Utils.ToolTipController(components);
        EditSeparator = new DevExpress.XtraEditors.TextEdit();
        EditStartText = new DevExpress.XtraEditors.TextEdit();
        EditStartTextText = new DevExpress.XtraEditors.LabelControl();
        EditSeparatorText = new DevExpress.XtraEditors.LabelControl();
        FormatString = new DevExpress.XtraEditors.LabelControl();
        EditEndText = new DevExpress.XtraEditors.TextEdit();
        EditEndTextText = new DevExpress.XtraEditors.LabelControl();
        EditStartValue = new DevExpress.XtraEditors.TextEdit();
        EditStartValueText = new DevExpress.XtraEditors.LabelControl();
        groupBox1 = new DevExpress.XtraEditors.GroupControl();
        ElemLegend = new DevExpress.XtraEditors.LabelControl();
        VAGText = new DevExpress.XtraEditors.LabelControl();
        EditVAG = new DevExpress.XtraEditors.TextEdit();
        NAGText = new DevExpress.XtraEditors.LabelControl();
        EditNAG = new DevExpress.XtraEditors.TextEdit();
        CheckAGOnOff = new DevExpress.XtraEditors.CheckEdit();
        groupBoxAG = new DevExpress.XtraEditors.GroupControl();
        labelControl6 = new DevExpress.XtraEditors.LabelControl();
        labelControl5 = new DevExpress.XtraEditors.LabelControl();
        label8 = new DevExpress.XtraEditors.LabelControl();
        butdeleteAG = new DevExpress.XtraEditors.SimpleButton();
        label1 = new DevExpress.XtraEditors.LabelControl();
        butplayAG = new DevExpress.XtraEditors.SimpleButton();
        label5 = new DevExpress.XtraEditors.LabelControl();
        button5 = new DevExpress.XtraEditors.SimpleButton();
        VGDText = new DevExpress.XtraEditors.LabelControl();
        EditVGD = new DevExpress.XtraEditors.TextEdit();
        NGDText = new DevExpress.XtraEditors.LabelControl();
        EditNGD = new DevExpress.XtraEditors.TextEdit();
        CheckGDOnOff = new DevExpress.XtraEditors.CheckEdit();
        groupBoxGD = new DevExpress.XtraEditors.GroupControl();
        labelControl4 = new DevExpress.XtraEditors.LabelControl();
        labelControl3 = new DevExpress.XtraEditors.LabelControl();
        label7 = new DevExpress.XtraEditors.LabelControl();
        butdeleteGD = new DevExpress.XtraEditors.SimpleButton();
        label4 = new DevExpress.XtraEditors.LabelControl();
        butplayGD = new DevExpress.XtraEditors.SimpleButton();
        label2 = new DevExpress.XtraEditors.LabelControl();
        button1 = new DevExpress.XtraEditors.SimpleButton();
        LinkParamName = new DevExpress.XtraEditors.TextEdit();
        groupBox2 = new DevExpress.XtraEditors.GroupControl();
        ComboTempGraphValue = new DevExpress.XtraEditors.ImageComboBoxEdit();
        SummariValueText = new DevExpress.XtraEditors.LabelControl();
        labelControl2 = new DevExpress.XtraEditors.LabelControl();
        simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
        textDispatcherGraph = new DevExpress.XtraEditors.TextEdit();
        labelControl1 = new DevExpress.XtraEditors.LabelControl();
        simpleButton2 = new DevExpress.XtraEditors.SimpleButton();
        TempGraphName = new DevExpress.XtraEditors.TextEdit();
        textChanelNumber = new DevExpress.XtraEditors.TextEdit();
        LabelChanelNumber = new DevExpress.XtraEditors.LabelControl();
        ButRemoveLinkParam = new DevExpress.XtraEditors.SimpleButton();
        ElemSchemaItemEditorLabel = new SchemaItemEditorLabel();
        ((System.ComponentModel.ISupportInitialize)(EditSeparator.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(EditStartText.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(EditEndText.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(EditStartValue.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(groupBox1)).BeginInit();
        groupBox1.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(EditVAG.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(EditNAG.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(CheckAGOnOff.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(groupBoxAG)).BeginInit();
        groupBoxAG.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(EditVGD.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(EditNGD.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(CheckGDOnOff.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(groupBoxGD)).BeginInit();
        groupBoxGD.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(LinkParamName.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(groupBox2)).BeginInit();
        groupBox2.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(ComboTempGraphValue.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(textDispatcherGraph.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(TempGraphName.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(textChanelNumber.Properties)).BeginInit();
        SuspendLayout();
        // 
        // EditSeparator
        // 
        EditSeparator.Location = new System.Drawing.Point(134, 113);
        EditSeparator.Margin = new System.Windows.Forms.Padding(5);
        EditSeparator.Name = "EditSeparator";
        EditSeparator.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
        EditSeparator.Properties.LookAndFeel.UseWindowsXPTheme = true;
        EditSeparator.Size = new System.Drawing.Size(215, 20);
        EditSeparator.TabIndex = 8;
        EditSeparator.TextChanged += new System.EventHandler(SaveChanges);
        // 
        // EditStartText
        // 
        EditStartText.Location = new System.Drawing.Point(134, 67);
        EditStartText.Margin = new System.Windows.Forms.Padding(5);
        EditStartText.Name = "EditStartText";
        EditStartText.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
        EditStartText.Properties.LookAndFeel.UseWindowsXPTheme = true;
        EditStartText.Size = new System.Drawing.Size(215, 20);
        EditStartText.TabIndex = 4;
        EditStartText.TextChanged += new System.EventHandler(SaveChanges);
        // 
        // EditStartTextText
        // 
        EditStartTextText.Location = new System.Drawing.Point(13, 70);
        EditStartTextText.LookAndFeel.UseDefaultLookAndFeel = false;
        EditStartTextText.LookAndFeel.UseWindowsXPTheme = true;
        EditStartTextText.Margin = new System.Windows.Forms.Padding(5);
        EditStartTextText.Name = "EditStartTextText";
        EditStartTextText.Size = new System.Drawing.Size(111, 13);
        EditStartTextText.TabIndex = 3;
        EditStartTextText.Text = "Начальный текст (Н):";
        // 
        // EditSeparatorText
        // 
        EditSeparatorText.Location = new System.Drawing.Point(13, 116);
        EditSeparatorText.LookAndFeel.UseDefaultLookAndFeel = false;
        EditSeparatorText.LookAndFeel.UseWindowsXPTheme = true;
        EditSeparatorText.Margin = new System.Windows.Forms.Padding(5);
        EditSeparatorText.Name = "EditSeparatorText";
        EditSeparatorText.Size = new System.Drawing.Size(87, 13);
        EditSeparatorText.TabIndex = 7;
        EditSeparatorText.Text = "Разделитель (Р):";
        // 
        // FormatString
        // 
        FormatString.Enabled = false;
        FormatString.Location = new System.Drawing.Point(9, 24);
        FormatString.LookAndFeel.UseDefaultLookAndFeel = false;
        FormatString.LookAndFeel.UseWindowsXPTheme = true;
        FormatString.Margin = new System.Windows.Forms.Padding(5);
        FormatString.Name = "FormatString";
        FormatString.Size = new System.Drawing.Size(137, 13);
        FormatString.TabIndex = 0;
        FormatString.Text = "Формат: Н+Значение+Р+К";
        // 
        // EditEndText
        // 
        EditEndText.Location = new System.Drawing.Point(134, 90);
        EditEndText.Margin = new System.Windows.Forms.Padding(5);
        EditEndText.Name = "EditEndText";
        EditEndText.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
        EditEndText.Properties.LookAndFeel.UseWindowsXPTheme = true;
        EditEndText.Size = new System.Drawing.Size(215, 20);
        EditEndText.TabIndex = 6;
        EditEndText.TextChanged += new System.EventHandler(SaveChanges);
        // 
        // EditEndTextText
        // 
        EditEndTextText.Location = new System.Drawing.Point(13, 93);
        EditEndTextText.LookAndFeel.UseDefaultLookAndFeel = false;
        EditEndTextText.LookAndFeel.UseWindowsXPTheme = true;
        EditEndTextText.Margin = new System.Windows.Forms.Padding(5);
        EditEndTextText.Name = "EditEndTextText";
        EditEndTextText.Size = new System.Drawing.Size(105, 13);
        EditEndTextText.TabIndex = 5;
        EditEndTextText.Text = "Конечный текст (К):";
        // 
        // EditStartValue
        // 
        EditStartValue.Location = new System.Drawing.Point(134, 44);
        EditStartValue.Margin = new System.Windows.Forms.Padding(5);
        EditStartValue.Name = "EditStartValue";
        EditStartValue.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
        EditStartValue.Properties.LookAndFeel.UseWindowsXPTheme = true;
        EditStartValue.Size = new System.Drawing.Size(215, 20);
        EditStartValue.TabIndex = 2;
        EditStartValue.TextChanged += new System.EventHandler(SaveChanges);
        // 
        // EditStartValueText
        // 
        EditStartValueText.Location = new System.Drawing.Point(13, 47);
        EditStartValueText.LookAndFeel.UseDefaultLookAndFeel = false;
        EditStartValueText.LookAndFeel.UseWindowsXPTheme = true;
        EditStartValueText.Margin = new System.Windows.Forms.Padding(5);
        EditStartValueText.Name = "EditStartValueText";
        EditStartValueText.Size = new System.Drawing.Size(109, 13);
        EditStartValueText.TabIndex = 1;
        EditStartValueText.Text = "Начальное значение:";
        // 
        // groupBox1
        // 
        groupBox1.Controls.Add(EditStartValueText);
        groupBox1.Controls.Add(EditStartValue);
        groupBox1.Controls.Add(EditEndTextText);
        groupBox1.Controls.Add(EditEndText);
        groupBox1.Controls.Add(FormatString);
        groupBox1.Controls.Add(EditSeparatorText);
        groupBox1.Controls.Add(EditStartTextText);
        groupBox1.Controls.Add(EditStartText);
        groupBox1.Controls.Add(EditSeparator);
        groupBox1.Location = new System.Drawing.Point(3, 347);
        groupBox1.LookAndFeel.UseDefaultLookAndFeel = false;
        groupBox1.LookAndFeel.UseWindowsXPTheme = true;
        groupBox1.Margin = new System.Windows.Forms.Padding(5);
        groupBox1.Name = "groupBox1";
        groupBox1.Size = new System.Drawing.Size(355, 143);
        groupBox1.TabIndex = 1;
        groupBox1.Text = "Форматирование";
        // 
        // ElemLegend
        // 
        ElemLegend.AutoEllipsis = true;
        ElemLegend.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
        ElemLegend.Location = new System.Drawing.Point(8, 972);
        ElemLegend.LookAndFeel.UseDefaultLookAndFeel = false;
        ElemLegend.LookAndFeel.UseWindowsXPTheme = true;
        ElemLegend.Margin = new System.Windows.Forms.Padding(5);
        ElemLegend.Name = "ElemLegend";
        ElemLegend.Size = new System.Drawing.Size(104, 15);
        ElemLegend.TabIndex = 5;
        ElemLegend.Text = "Стили отображения";
        ElemLegend.Click += new System.EventHandler(ElemLegend_Click);
        // 
        // VAGText
        // 
        VAGText.Location = new System.Drawing.Point(177, 27);
        VAGText.LookAndFeel.UseDefaultLookAndFeel = false;
        VAGText.LookAndFeel.UseWindowsXPTheme = true;
        VAGText.Margin = new System.Windows.Forms.Padding(5);
        VAGText.Name = "VAGText";
        VAGText.Size = new System.Drawing.Size(90, 13);
        VAGText.TabIndex = 3;
        VAGText.Text = "Верхняя граница:";
        // 
        // EditVAG
        // 
        EditVAG.Location = new System.Drawing.Point(275, 24);
        EditVAG.Margin = new System.Windows.Forms.Padding(5);
        EditVAG.Name = "EditVAG";
        EditVAG.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
        EditVAG.Properties.LookAndFeel.UseWindowsXPTheme = true;
        EditVAG.Size = new System.Drawing.Size(50, 20);
        EditVAG.TabIndex = 4;
        EditVAG.Leave += new System.EventHandler(SaveChanges);
        // 
        // NAGText
        // 
        NAGText.Location = new System.Drawing.Point(7, 27);
        NAGText.LookAndFeel.UseDefaultLookAndFeel = false;
        NAGText.LookAndFeel.UseWindowsXPTheme = true;
        NAGText.Margin = new System.Windows.Forms.Padding(5);
        NAGText.Name = "NAGText";
        NAGText.Size = new System.Drawing.Size(87, 13);
        NAGText.TabIndex = 0;
        NAGText.Text = "Нижняя граница:";
        // 
        // EditNAG
        // 
        EditNAG.Location = new System.Drawing.Point(104, 24);
        EditNAG.Margin = new System.Windows.Forms.Padding(5);
        EditNAG.Name = "EditNAG";
        EditNAG.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
        EditNAG.Properties.LookAndFeel.UseWindowsXPTheme = true;
        EditNAG.Size = new System.Drawing.Size(50, 20);
        EditNAG.TabIndex = 1;
        EditNAG.Leave += new System.EventHandler(SaveChanges);
        // 
        // CheckAGOnOff
        // 
        CheckAGOnOff.Location = new System.Drawing.Point(7, 83);
        CheckAGOnOff.Margin = new System.Windows.Forms.Padding(5);
        CheckAGOnOff.Name = "CheckAGOnOff";
        CheckAGOnOff.Properties.AutoWidth = true;
        CheckAGOnOff.Properties.Caption = "Контроль";
        CheckAGOnOff.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
        CheckAGOnOff.Properties.LookAndFeel.UseWindowsXPTheme = true;
        CheckAGOnOff.Size = new System.Drawing.Size(69, 17);
        CheckAGOnOff.TabIndex = 12;
        CheckAGOnOff.CheckedChanged += new System.EventHandler(SaveChanges);
        // 
        // groupBoxAG
        // 
        groupBoxAG.Controls.Add(labelControl6);
        groupBoxAG.Controls.Add(labelControl5);
        groupBoxAG.Controls.Add(label8);
        groupBoxAG.Controls.Add(butdeleteAG);
        groupBoxAG.Controls.Add(label1);
        groupBoxAG.Controls.Add(butplayAG);
        groupBoxAG.Controls.Add(label5);
        groupBoxAG.Controls.Add(button5);
        groupBoxAG.Controls.Add(CheckAGOnOff);
        groupBoxAG.Controls.Add(EditNAG);
        groupBoxAG.Controls.Add(NAGText);
        groupBoxAG.Controls.Add(EditVAG);
        groupBoxAG.Controls.Add(VAGText);
        groupBoxAG.Location = new System.Drawing.Point(3, 855);
        groupBoxAG.LookAndFeel.UseDefaultLookAndFeel = false;
        groupBoxAG.LookAndFeel.UseWindowsXPTheme = true;
        groupBoxAG.Margin = new System.Windows.Forms.Padding(5);
        groupBoxAG.Name = "groupBoxAG";
        groupBoxAG.Size = new System.Drawing.Size(355, 107);
        groupBoxAG.TabIndex = 4;
        groupBoxAG.Text = "Уставка 2";
        // 
        // labelControl6
        // 
        labelControl6.Location = new System.Drawing.Point(328, 27);
        labelControl6.LookAndFeel.UseDefaultLookAndFeel = false;
        labelControl6.LookAndFeel.UseWindowsXPTheme = true;
        labelControl6.Margin = new System.Windows.Forms.Padding(5);
        labelControl6.Name = "labelControl6";
        labelControl6.Size = new System.Drawing.Size(11, 13);
        labelControl6.TabIndex = 5;
        labelControl6.Text = "%";
        // 
        // labelControl5
        // 
        labelControl5.Location = new System.Drawing.Point(156, 27);
        labelControl5.LookAndFeel.UseDefaultLookAndFeel = false;
        labelControl5.LookAndFeel.UseWindowsXPTheme = true;
        labelControl5.Margin = new System.Windows.Forms.Padding(5);
        labelControl5.Name = "labelControl5";
        labelControl5.Size = new System.Drawing.Size(11, 13);
        labelControl5.TabIndex = 2;
        labelControl5.Text = "%";
        // 
        // label8
        // 
        label8.Location = new System.Drawing.Point(222, 60);
        label8.LookAndFeel.UseDefaultLookAndFeel = false;
        label8.LookAndFeel.UseWindowsXPTheme = true;
        label8.Margin = new System.Windows.Forms.Padding(5);
        label8.Name = "label8";
        label8.Size = new System.Drawing.Size(54, 13);
        label8.TabIndex = 10;
        label8.Text = "Отменить:";
        // 
        // butdeleteAG
        // 
        butdeleteAG.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        butdeleteAG.Enabled = false;
        butdeleteAG.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.ToolStripMenuItemDelete_Image;
        butdeleteAG.Location = new System.Drawing.Point(286, 54);
        butdeleteAG.LookAndFeel.UseDefaultLookAndFeel = false;
        butdeleteAG.LookAndFeel.UseWindowsXPTheme = true;
        butdeleteAG.Margin = new System.Windows.Forms.Padding(5);
        butdeleteAG.Name = "butdeleteAG";
        butdeleteAG.Size = new System.Drawing.Size(23, 26);
        butdeleteAG.TabIndex = 11;
        butdeleteAG.Click += new System.EventHandler(butdeleteAG_Click);
        // 
        // label1
        // 
        label1.Location = new System.Drawing.Point(121, 60);
        label1.LookAndFeel.UseDefaultLookAndFeel = false;
        label1.LookAndFeel.UseWindowsXPTheme = true;
        label1.Margin = new System.Windows.Forms.Padding(5);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(58, 13);
        label1.TabIndex = 8;
        label1.Text = "Проиграть:";
        // 
        // butplayAG
        // 
        butplayAG.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        butplayAG.Enabled = false;
        butplayAG.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Write;
        butplayAG.Location = new System.Drawing.Point(189, 54);
        butplayAG.LookAndFeel.UseDefaultLookAndFeel = false;
        butplayAG.LookAndFeel.UseWindowsXPTheme = true;
        butplayAG.Margin = new System.Windows.Forms.Padding(5);
        butplayAG.Name = "butplayAG";
        butplayAG.Size = new System.Drawing.Size(23, 26);
        butplayAG.TabIndex = 9;
        butplayAG.Click += new System.EventHandler(butplayAG_Click);
        // 
        // label5
        // 
        label5.Location = new System.Drawing.Point(7, 60);
        label5.LookAndFeel.UseDefaultLookAndFeel = false;
        label5.LookAndFeel.UseWindowsXPTheme = true;
        label5.Margin = new System.Windows.Forms.Padding(5);
        label5.Name = "label5";
        label5.Size = new System.Drawing.Size(75, 13);
        label5.TabIndex = 6;
        label5.Text = "Звук: выбрать";
        // 
        // button5
        // 
        button5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        button5.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Open_16x16;
        button5.Location = new System.Drawing.Point(88, 54);
        button5.LookAndFeel.UseDefaultLookAndFeel = false;
        button5.LookAndFeel.UseWindowsXPTheme = true;
        button5.Margin = new System.Windows.Forms.Padding(5);
        button5.Name = "button5";
        button5.Size = new System.Drawing.Size(23, 26);
        button5.TabIndex = 7;
        button5.Click += new System.EventHandler(button5_Click);
        // 
        // VGDText
        // 
        VGDText.Location = new System.Drawing.Point(175, 27);
        VGDText.LookAndFeel.UseDefaultLookAndFeel = false;
        VGDText.LookAndFeel.UseWindowsXPTheme = true;
        VGDText.Margin = new System.Windows.Forms.Padding(5);
        VGDText.Name = "VGDText";
        VGDText.Size = new System.Drawing.Size(90, 13);
        VGDText.TabIndex = 3;
        VGDText.Text = "Верхняя граница:";
        // 
        // EditVGD
        // 
        EditVGD.Location = new System.Drawing.Point(275, 24);
        EditVGD.Margin = new System.Windows.Forms.Padding(5);
        EditVGD.Name = "EditVGD";
        EditVGD.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
        EditVGD.Properties.LookAndFeel.UseWindowsXPTheme = true;
        EditVGD.Size = new System.Drawing.Size(50, 20);
        EditVGD.TabIndex = 4;
        EditVGD.Leave += new System.EventHandler(SaveChanges);
        // 
        // NGDText
        // 
        NGDText.Location = new System.Drawing.Point(7, 27);
        NGDText.LookAndFeel.UseDefaultLookAndFeel = false;
        NGDText.LookAndFeel.UseWindowsXPTheme = true;
        NGDText.Margin = new System.Windows.Forms.Padding(5);
        NGDText.Name = "NGDText";
        NGDText.Size = new System.Drawing.Size(87, 13);
        NGDText.TabIndex = 0;
        NGDText.Text = "Нижняя граница:";
        // 
        // EditNGD
        // 
        EditNGD.Location = new System.Drawing.Point(104, 24);
        EditNGD.Margin = new System.Windows.Forms.Padding(5);
        EditNGD.Name = "EditNGD";
        EditNGD.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
        EditNGD.Properties.LookAndFeel.UseWindowsXPTheme = true;
        EditNGD.Size = new System.Drawing.Size(50, 20);
        EditNGD.TabIndex = 1;
        EditNGD.Leave += new System.EventHandler(SaveChanges);
        // 
        // CheckGDOnOff
        // 
        CheckGDOnOff.Location = new System.Drawing.Point(7, 89);
        CheckGDOnOff.Margin = new System.Windows.Forms.Padding(5);
        CheckGDOnOff.Name = "CheckGDOnOff";
        CheckGDOnOff.Properties.AutoWidth = true;
        CheckGDOnOff.Properties.Caption = "Контроль";
        CheckGDOnOff.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
        CheckGDOnOff.Properties.LookAndFeel.UseWindowsXPTheme = true;
        CheckGDOnOff.Size = new System.Drawing.Size(69, 17);
        CheckGDOnOff.TabIndex = 12;
        CheckGDOnOff.CheckedChanged += new System.EventHandler(SaveChanges);
        // 
        // groupBoxGD
        // 
        groupBoxGD.Controls.Add(labelControl4);
        groupBoxGD.Controls.Add(labelControl3);
        groupBoxGD.Controls.Add(label7);
        groupBoxGD.Controls.Add(butdeleteGD);
        groupBoxGD.Controls.Add(label4);
        groupBoxGD.Controls.Add(butplayGD);
        groupBoxGD.Controls.Add(label2);
        groupBoxGD.Controls.Add(button1);
        groupBoxGD.Controls.Add(CheckGDOnOff);
        groupBoxGD.Controls.Add(EditNGD);
        groupBoxGD.Controls.Add(NGDText);
        groupBoxGD.Controls.Add(EditVGD);
        groupBoxGD.Controls.Add(VGDText);
        groupBoxGD.Location = new System.Drawing.Point(3, 729);
        groupBoxGD.LookAndFeel.UseDefaultLookAndFeel = false;
        groupBoxGD.LookAndFeel.UseWindowsXPTheme = true;
        groupBoxGD.Margin = new System.Windows.Forms.Padding(5);
        groupBoxGD.Name = "groupBoxGD";
        groupBoxGD.Size = new System.Drawing.Size(355, 116);
        groupBoxGD.TabIndex = 3;
        groupBoxGD.Text = "Уставка 1";
        // 
        // labelControl4
        // 
        labelControl4.Location = new System.Drawing.Point(328, 27);
        labelControl4.LookAndFeel.UseDefaultLookAndFeel = false;
        labelControl4.LookAndFeel.UseWindowsXPTheme = true;
        labelControl4.Margin = new System.Windows.Forms.Padding(5);
        labelControl4.Name = "labelControl4";
        labelControl4.Size = new System.Drawing.Size(11, 13);
        labelControl4.TabIndex = 5;
        labelControl4.Text = "%";
        // 
        // labelControl3
        // 
        labelControl3.Location = new System.Drawing.Point(156, 27);
        labelControl3.LookAndFeel.UseDefaultLookAndFeel = false;
        labelControl3.LookAndFeel.UseWindowsXPTheme = true;
        labelControl3.Margin = new System.Windows.Forms.Padding(5);
        labelControl3.Name = "labelControl3";
        labelControl3.Size = new System.Drawing.Size(11, 13);
        labelControl3.TabIndex = 2;
        labelControl3.Text = "%";
        // 
        // label7
        // 
        label7.Location = new System.Drawing.Point(222, 66);
        label7.LookAndFeel.UseDefaultLookAndFeel = false;
        label7.LookAndFeel.UseWindowsXPTheme = true;
        label7.Margin = new System.Windows.Forms.Padding(5);
        label7.Name = "label7";
        label7.Size = new System.Drawing.Size(54, 13);
        label7.TabIndex = 10;
        label7.Text = "Отменить:";
        // 
        // butdeleteGD
        // 
        butdeleteGD.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        butdeleteGD.Enabled = false;
        butdeleteGD.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.ToolStripMenuItemDelete_Image;
        butdeleteGD.Location = new System.Drawing.Point(286, 60);
        butdeleteGD.LookAndFeel.UseDefaultLookAndFeel = false;
        butdeleteGD.LookAndFeel.UseWindowsXPTheme = true;
        butdeleteGD.Margin = new System.Windows.Forms.Padding(5);
        butdeleteGD.Name = "butdeleteGD";
        butdeleteGD.Size = new System.Drawing.Size(23, 26);
        butdeleteGD.TabIndex = 11;
        butdeleteGD.Click += new System.EventHandler(butdeleteGD_Click);
        // 
        // label4
        // 
        label4.Location = new System.Drawing.Point(121, 66);
        label4.LookAndFeel.UseDefaultLookAndFeel = false;
        label4.LookAndFeel.UseWindowsXPTheme = true;
        label4.Margin = new System.Windows.Forms.Padding(5);
        label4.Name = "label4";
        label4.Size = new System.Drawing.Size(58, 13);
        label4.TabIndex = 8;
        label4.Text = "Проиграть:";
        // 
        // butplayGD
        // 
        butplayGD.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        butplayGD.Enabled = false;
        butplayGD.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Write;
        butplayGD.Location = new System.Drawing.Point(189, 60);
        butplayGD.LookAndFeel.UseDefaultLookAndFeel = false;
        butplayGD.LookAndFeel.UseWindowsXPTheme = true;
        butplayGD.Margin = new System.Windows.Forms.Padding(5);
        butplayGD.Name = "butplayGD";
        butplayGD.Size = new System.Drawing.Size(23, 26);
        butplayGD.TabIndex = 9;
        butplayGD.Click += new System.EventHandler(button4_Click);
        // 
        // label2
        // 
        label2.Location = new System.Drawing.Point(7, 66);
        label2.LookAndFeel.UseDefaultLookAndFeel = false;
        label2.LookAndFeel.UseWindowsXPTheme = true;
        label2.Margin = new System.Windows.Forms.Padding(5);
        label2.Name = "label2";
        label2.Size = new System.Drawing.Size(75, 13);
        label2.TabIndex = 6;
        label2.Text = "Звук: выбрать";
        // 
        // button1
        // 
        button1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        button1.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Open_16x16;
        button1.Location = new System.Drawing.Point(88, 60);
        button1.LookAndFeel.UseDefaultLookAndFeel = false;
        button1.LookAndFeel.UseWindowsXPTheme = true;
        button1.Margin = new System.Windows.Forms.Padding(5);
        button1.Name = "button1";
        button1.Size = new System.Drawing.Size(23, 26);
        button1.TabIndex = 7;
        button1.Click += new System.EventHandler(button1_Click);
        // 
        // LinkParamName
        // 
        LinkParamName.Location = new System.Drawing.Point(8, 24);
        LinkParamName.Margin = new System.Windows.Forms.Padding(5);
        LinkParamName.Name = "LinkParamName";
        LinkParamName.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
        LinkParamName.Properties.LookAndFeel.UseWindowsXPTheme = true;
        LinkParamName.Properties.ReadOnly = true;
        LinkParamName.Size = new System.Drawing.Size(305, 20);
        LinkParamName.TabIndex = 0;
        LinkParamName.Enter += new System.EventHandler(LinkParamName_Enter);
        LinkParamName.Leave += new System.EventHandler(LinkParamName_Leave);
        LinkParamName.MouseEnter += new System.EventHandler(LinkParamName_Enter);
        LinkParamName.MouseLeave += new System.EventHandler(LinkParamName_Leave);
        // 
        // groupBox2
        // 
        groupBox2.Controls.Add(ComboTempGraphValue);
        groupBox2.Controls.Add(SummariValueText);
        groupBox2.Controls.Add(labelControl2);
        groupBox2.Controls.Add(simpleButton1);
        groupBox2.Controls.Add(textDispatcherGraph);
        groupBox2.Controls.Add(labelControl1);
        groupBox2.Controls.Add(simpleButton2);
        groupBox2.Controls.Add(TempGraphName);
        groupBox2.Controls.Add(textChanelNumber);
        groupBox2.Controls.Add(LabelChanelNumber);
        groupBox2.Controls.Add(ButRemoveLinkParam);
        groupBox2.Controls.Add(LinkParamName);
        groupBox2.Location = new System.Drawing.Point(3, 500);
        groupBox2.LookAndFeel.UseDefaultLookAndFeel = false;
        groupBox2.LookAndFeel.UseWindowsXPTheme = true;
        groupBox2.Margin = new System.Windows.Forms.Padding(5);
        groupBox2.Name = "groupBox2";
        groupBox2.Size = new System.Drawing.Size(355, 219);
        groupBox2.TabIndex = 2;
        groupBox2.Text = "Дополнительные параметры";
        // 
        // ComboTempGraphValue
        // 
        ComboTempGraphValue.Location = new System.Drawing.Point(154, 190);
        ComboTempGraphValue.Margin = new System.Windows.Forms.Padding(5);
        ComboTempGraphValue.Name = "ComboTempGraphValue";
        ComboTempGraphValue.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        ComboTempGraphValue.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("t1 факт.", "0", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("t2 факт.", "1", -1)});
        ComboTempGraphValue.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
        ComboTempGraphValue.Properties.LookAndFeel.UseWindowsXPTheme = true;
        ComboTempGraphValue.Size = new System.Drawing.Size(143, 20);
        ComboTempGraphValue.TabIndex = 11;
        ComboTempGraphValue.SelectedIndexChanged += new System.EventHandler(ComboTempGraphValue_SelectedIndexChanged);
        // 
        // SummariValueText
        // 
        SummariValueText.Location = new System.Drawing.Point(8, 193);
        SummariValueText.LookAndFeel.UseDefaultLookAndFeel = false;
        SummariValueText.LookAndFeel.UseWindowsXPTheme = true;
        SummariValueText.Margin = new System.Windows.Forms.Padding(5);
        SummariValueText.Name = "SummariValueText";
        SummariValueText.Size = new System.Drawing.Size(137, 13);
        SummariValueText.TabIndex = 10;
        SummariValueText.Text = "Тип выводимого значения:";
        // 
        // labelControl2
        // 
        labelControl2.Location = new System.Drawing.Point(9, 130);
        labelControl2.LookAndFeel.UseDefaultLookAndFeel = false;
        labelControl2.LookAndFeel.UseWindowsXPTheme = true;
        labelControl2.Margin = new System.Windows.Forms.Padding(5);
        labelControl2.Name = "labelControl2";
        labelControl2.Size = new System.Drawing.Size(122, 13);
        labelControl2.TabIndex = 7;
        labelControl2.Text = "Диспетчерский график:";
        // 
        // simpleButton1
        // 
        simpleButton1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        simpleButton1.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Open_16x16;
        simpleButton1.Location = new System.Drawing.Point(323, 150);
        simpleButton1.LookAndFeel.UseDefaultLookAndFeel = false;
        simpleButton1.LookAndFeel.UseWindowsXPTheme = true;
        simpleButton1.Margin = new System.Windows.Forms.Padding(5);
        simpleButton1.Name = "simpleButton1";
        simpleButton1.Size = new System.Drawing.Size(23, 26);
        simpleButton1.TabIndex = 9;
        simpleButton1.Click += new System.EventHandler(simpleButton1_Click);
        // 
        // textDispatcherGraph
        // 
        textDispatcherGraph.Location = new System.Drawing.Point(8, 153);
        textDispatcherGraph.Margin = new System.Windows.Forms.Padding(5);
        textDispatcherGraph.Name = "textDispatcherGraph";
        textDispatcherGraph.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
        textDispatcherGraph.Properties.LookAndFeel.UseWindowsXPTheme = true;
        textDispatcherGraph.Properties.ReadOnly = true;
        textDispatcherGraph.Size = new System.Drawing.Size(305, 20);
        textDispatcherGraph.TabIndex = 8;
        textDispatcherGraph.Enter += new System.EventHandler(LinkParamName_Enter);
        textDispatcherGraph.Leave += new System.EventHandler(LinkParamName_Leave);
        textDispatcherGraph.MouseEnter += new System.EventHandler(LinkParamName_Enter);
        textDispatcherGraph.MouseLeave += new System.EventHandler(LinkParamName_Leave);
        // 
        // labelControl1
        // 
        labelControl1.Location = new System.Drawing.Point(9, 77);
        labelControl1.LookAndFeel.UseDefaultLookAndFeel = false;
        labelControl1.LookAndFeel.UseWindowsXPTheme = true;
        labelControl1.Margin = new System.Windows.Forms.Padding(5);
        labelControl1.Name = "labelControl1";
        labelControl1.Size = new System.Drawing.Size(124, 13);
        labelControl1.TabIndex = 4;
        labelControl1.Text = "Температурный график:";
        // 
        // simpleButton2
        // 
        simpleButton2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        simpleButton2.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Open_16x16;
        simpleButton2.Location = new System.Drawing.Point(323, 97);
        simpleButton2.LookAndFeel.UseDefaultLookAndFeel = false;
        simpleButton2.LookAndFeel.UseWindowsXPTheme = true;
        simpleButton2.Margin = new System.Windows.Forms.Padding(5);
        simpleButton2.Name = "simpleButton2";
        simpleButton2.Size = new System.Drawing.Size(23, 26);
        simpleButton2.TabIndex = 6;
        simpleButton2.Click += new System.EventHandler(simpleButton2_Click);
        // 
        // TempGraphName
        // 
        TempGraphName.Location = new System.Drawing.Point(8, 100);
        TempGraphName.Margin = new System.Windows.Forms.Padding(5);
        TempGraphName.Name = "TempGraphName";
        TempGraphName.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
        TempGraphName.Properties.LookAndFeel.UseWindowsXPTheme = true;
        TempGraphName.Properties.ReadOnly = true;
        TempGraphName.Size = new System.Drawing.Size(305, 20);
        TempGraphName.TabIndex = 5;
        // 
        // textChanelNumber
        // 
        textChanelNumber.EditValue = "0";
        textChanelNumber.Location = new System.Drawing.Point(57, 51);
        textChanelNumber.Margin = new System.Windows.Forms.Padding(5);
        textChanelNumber.Name = "textChanelNumber";
        textChanelNumber.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
        textChanelNumber.Properties.LookAndFeel.UseWindowsXPTheme = true;
        textChanelNumber.Size = new System.Drawing.Size(42, 20);
        textChanelNumber.TabIndex = 3;
        textChanelNumber.Leave += new System.EventHandler(SaveChanges);
        // 
        // LabelChanelNumber
        // 
        LabelChanelNumber.Location = new System.Drawing.Point(9, 54);
        LabelChanelNumber.LookAndFeel.UseDefaultLookAndFeel = false;
        LabelChanelNumber.LookAndFeel.UseWindowsXPTheme = true;
        LabelChanelNumber.Margin = new System.Windows.Forms.Padding(5);
        LabelChanelNumber.Name = "LabelChanelNumber";
        LabelChanelNumber.Size = new System.Drawing.Size(35, 13);
        LabelChanelNumber.TabIndex = 2;
        LabelChanelNumber.Text = "Канал:";
        // 
        // ButRemoveLinkParam
        // 
        ButRemoveLinkParam.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        ButRemoveLinkParam.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.ToolStripMenuItemDelete_Image;
        ButRemoveLinkParam.Location = new System.Drawing.Point(323, 21);
        ButRemoveLinkParam.LookAndFeel.UseDefaultLookAndFeel = false;
        ButRemoveLinkParam.LookAndFeel.UseWindowsXPTheme = true;
        ButRemoveLinkParam.Margin = new System.Windows.Forms.Padding(5);
        ButRemoveLinkParam.Name = "ButRemoveLinkParam";
        ButRemoveLinkParam.Size = new System.Drawing.Size(23, 26);
        ButRemoveLinkParam.TabIndex = 1;
        ButRemoveLinkParam.Click += new System.EventHandler(ButRemoveLinkParam_Click);
        ButRemoveLinkParam.MouseEnter += new System.EventHandler(ButRemoveLinkParam_MouseEnter);
        ButRemoveLinkParam.MouseLeave += new System.EventHandler(ButRemoveLinkParam_MouseLeave);
        // 
        // ElemSchemaItemEditorLabel
        // 
        ElemSchemaItemEditorLabel.AutoScroll = true;
        ElemSchemaItemEditorLabel.AutoSize = true;
        ElemSchemaItemEditorLabel.Location = new System.Drawing.Point(0, 0);
        ElemSchemaItemEditorLabel.LookAndFeel.UseDefaultLookAndFeel = false;
        ElemSchemaItemEditorLabel.LookAndFeel.UseWindowsXPTheme = true;
        ElemSchemaItemEditorLabel.Margin = new System.Windows.Forms.Padding(8, 9, 8, 9);
        ElemSchemaItemEditorLabel.Name = "ElemSchemaItemEditorLabel";
        ElemSchemaItemEditorLabel.SchemaItem = null;
        ElemSchemaItemEditorLabel.Size = new System.Drawing.Size(366, 345);
        ElemSchemaItemEditorLabel.TabIndex = 0;
        // 
        // SchemaItemEditorLabelTemperatureValue
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        Controls.Add(groupBox2);
        Controls.Add(ElemLegend);
        Controls.Add(groupBoxAG);
        Controls.Add(groupBoxGD);
        Controls.Add(groupBox1);
        Controls.Add(ElemSchemaItemEditorLabel);
        LookAndFeel.UseDefaultLookAndFeel = false;
        LookAndFeel.UseWindowsXPTheme = true;
        Margin = new System.Windows.Forms.Padding(5);
        Name = "SchemaItemEditorLabelTemperatureValue";
        Size = new System.Drawing.Size(363, 995);
        VisibleChanged += new System.EventHandler(SchemaItemEditorLabelValue_VisibleChanged);
        ((System.ComponentModel.ISupportInitialize)(EditSeparator.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(EditStartText.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(EditEndText.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(EditStartValue.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(groupBox1)).EndInit();
        groupBox1.ResumeLayout(false);
        groupBox1.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(EditVAG.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(EditNAG.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(CheckAGOnOff.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(groupBoxAG)).EndInit();
        groupBoxAG.ResumeLayout(false);
        groupBoxAG.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(EditVGD.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(EditNGD.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(CheckGDOnOff.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(groupBoxGD)).EndInit();
        groupBoxGD.ResumeLayout(false);
        groupBoxGD.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(LinkParamName.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(groupBox2)).EndInit();
        groupBox2.ResumeLayout(false);
        groupBox2.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(ComboTempGraphValue.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(textDispatcherGraph.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(TempGraphName.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(textChanelNumber.Properties)).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
    #endregion

    /// <summary>
    /// The designer container that owns the tooltip controller and is disposed in Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// The embedded editor receives the same item object in the SchemaItem setter, and FillData
    /// sets its text field to read-only or editable.
    /// </summary>
    private SchemaItemEditorLabel ElemSchemaItemEditorLabel;
    private DevExpress.Utils.ToolTipController toolTipController;
    private DevExpress.XtraEditors.TextEdit EditSeparator;
    private DevExpress.XtraEditors.TextEdit EditStartText;
    private DevExpress.XtraEditors.LabelControl EditStartTextText;
    private DevExpress.XtraEditors.LabelControl EditSeparatorText;
    private DevExpress.XtraEditors.LabelControl FormatString;
    private DevExpress.XtraEditors.TextEdit EditEndText;
    private DevExpress.XtraEditors.LabelControl EditEndTextText;
    private DevExpress.XtraEditors.TextEdit EditStartValue;
    private DevExpress.XtraEditors.LabelControl EditStartValueText;
    private DevExpress.XtraEditors.GroupControl groupBox1;
    private DevExpress.XtraEditors.LabelControl ElemLegend;
    private DevExpress.XtraEditors.LabelControl VAGText;
    private DevExpress.XtraEditors.TextEdit EditVAG;
    private DevExpress.XtraEditors.LabelControl NAGText;
    private DevExpress.XtraEditors.TextEdit EditNAG;
    private DevExpress.XtraEditors.CheckEdit CheckAGOnOff;
    private DevExpress.XtraEditors.GroupControl groupBoxAG;
    private DevExpress.XtraEditors.LabelControl VGDText;
    private DevExpress.XtraEditors.TextEdit EditVGD;
    private DevExpress.XtraEditors.LabelControl NGDText;
    private DevExpress.XtraEditors.TextEdit EditNGD;
    private DevExpress.XtraEditors.CheckEdit CheckGDOnOff;
    private DevExpress.XtraEditors.GroupControl groupBoxGD;
    /// <summary>
    /// Read-only field that shows "name. ID = n" for a linked parameter, or empty text when none is
    /// linked.
    /// </summary>
    public DevExpress.XtraEditors.TextEdit LinkParamName;
    private DevExpress.XtraEditors.SimpleButton ButRemoveLinkParam;
    private DevExpress.XtraEditors.GroupControl groupBox2;
    private DevExpress.XtraEditors.SimpleButton button1;
    private DevExpress.XtraEditors.LabelControl label2;
    private DevExpress.XtraEditors.SimpleButton butplayGD;
    private DevExpress.XtraEditors.LabelControl label1;
    private DevExpress.XtraEditors.SimpleButton butplayAG;
    private DevExpress.XtraEditors.LabelControl label5;
    private DevExpress.XtraEditors.SimpleButton button5;
    private DevExpress.XtraEditors.LabelControl label4;
    private DevExpress.XtraEditors.LabelControl label8;
    private DevExpress.XtraEditors.SimpleButton butdeleteAG;
    private DevExpress.XtraEditors.LabelControl label7;
    private DevExpress.XtraEditors.SimpleButton butdeleteGD;
    /// <summary>
    /// Starts at "0" until FillData sets the stored channel or clears the field.
    /// </summary>
    private DevExpress.XtraEditors.TextEdit textChanelNumber;
    private DevExpress.XtraEditors.LabelControl LabelChanelNumber;
    private DevExpress.XtraEditors.LabelControl labelControl2;
    private DevExpress.XtraEditors.SimpleButton simpleButton1;
    /// <summary>
    /// Read-only name of the dispatcher graph, set by FillData and simpleButton1_Click.
    /// </summary>
    public DevExpress.XtraEditors.TextEdit textDispatcherGraph;
    private DevExpress.XtraEditors.LabelControl labelControl1;
    private DevExpress.XtraEditors.SimpleButton simpleButton2;
    /// <summary>
    /// Read-only name of the temperature graph, set by FillData and simpleButton2_Click.
    /// </summary>
    public DevExpress.XtraEditors.TextEdit TempGraphName;
    /// <summary>
    /// Its index is cast to and from TemperatureParamEnum in FillData and in its own change
    /// handler.
    /// </summary>
    public DevExpress.XtraEditors.ImageComboBoxEdit ComboTempGraphValue;
    private DevExpress.XtraEditors.LabelControl SummariValueText;
    private DevExpress.XtraEditors.LabelControl labelControl6;
    private DevExpress.XtraEditors.LabelControl labelControl5;
    private DevExpress.XtraEditors.LabelControl labelControl4;
    private DevExpress.XtraEditors.LabelControl labelControl3;
}
