/*
 * Opens graph and table viewer windows for the selected items of this form's symbol scheme and
 * keeps the open ones in the ViewerGrph and ViewerTbl lists. LoadViewerGrph and LoadViewerTbl each
 * insert a new viewer at index 0 and give it a free FId. They copy equipment, purpose, archive
 * type and period from this form's scheme, build the viewer's graph or table item, and then call
 * LoadPrmTblGrph. LoadPrmTblGrph clones the selected value items into whichever viewer sits at
 * index 0, so it must run after that insert. If a step fails or no parameters are cloned, the
 * method logs a message and disposes the new viewer; otherwise the viewer is placed near the
 * scheme and shown, owned by this form. ChildFormClosed removes a closed viewer from its list by
 * FId, which lets the next search hand that id out again.
 */
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraPrinting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObvaTo.Api.Services;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Drivers;
using ObvaTo.External;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Base;

namespace ObvaTo.Forms
{
    public partial class VspFormSymbolSchemeViewer : VspForm, ObvaTo.Data.ISubscriberToObject
    {
        /// <summary>
        /// Opens a graph window for the selected parameters. fTypeGrph sets the chart view kind,
        /// and idParent limits items to children of one parent label (-1 takes every selected
        /// item). fTypeArch gives the archive kind, and the two dates give the period; the dates
        /// are applied only when TypeParameter is above Normal.
        /// </summary>
        void LoadViewerGrph(int fTypeGrph, int idParent, int fTypeArch, DateTime fDateHomeArch, DateTime fDateEndArch)
        {
            try
            {
                // The new viewer has to be at index 0, because the rest of this method, its catch
                // block and LoadPrmTblGrph all address it as ViewerGrph[0].
                ViewerGrph.Insert(0, new ItemViewerGrph());
                int i = 0;
                // Searches for an id that no scanned viewer holds. Each time an entry's FId equals
                // the candidate i, i grows by one and the scan restarts. Since j is reset to 0 and
                // then incremented by the loop, later passes start at index 1, so the new viewer
                // is compared only in the first pass. Example: the new viewer's FId is not 0, and
                // entries 1 and 2 hold 1 and 0. Index 2 matches, so i becomes 1; the rescan
                // matches index 1, so i becomes 2; nothing holds 2, so the result is 2.
                for (int j = 0; j < ViewerGrph.Count; j++)
                {
                    if (ViewerGrph[j] != null)
                    {
                        if (ViewerGrph[j].FId == i)
                        {
                            i++;
                            j = 0;
                        }
                    }
                }
                // The id must be unique among open graph viewers, because ChildFormClosed finds
                // the entry to remove by FId.
                ViewerGrph[0].FId = i;
                ViewerGrph[0].TypePrm = TypeParameter;
                ViewerGrph[0].VspSymbolScheme.TypeParemeter = TypeParameter;
                ViewerGrph[0].VspSymbolScheme.SymbolSchema.TypeArch = (ObvaTo.Data.SymbolSchema.TypeParam)fTypeArch;
                // SavingChanges stays false while equipment, purpose and name are copied into the
                // child scheme, and is switched back on once they are set.
                ViewerGrph[0].VspSymbolScheme.SavingChanges = false;
                // The archive period is written only in modes above Normal, but both pickers are
                // disabled in every mode, so the child window cannot change its period.
                if ((int)TypeParameter > (int)TypeParameterViewSymbolSchemeEnum.Normal)
                {
                    ViewerGrph[0].VspSymbolScheme.dateTimePickerEnd.Value = fDateEndArch;
                    ViewerGrph[0].VspSymbolScheme.dateTimePickerHome.Value = fDateHomeArch;
                }
                ViewerGrph[0].VspSymbolScheme.dateTimePickerEnd.Enabled = false;
                ViewerGrph[0].VspSymbolScheme.dateTimePickerHome.Enabled = false;
                ViewerGrph[0].VspSymbolScheme.EquipIdAsoi = this.VspSymbolScheme.EquipIdAsoi;
                ViewerGrph[0].VspSymbolScheme.EquipId = this.VspSymbolScheme.EquipId;
                ViewerGrph[0].VspSymbolScheme.EquipIdType = this.VspSymbolScheme.EquipIdType;
                ViewerGrph[0].VspSymbolScheme.SymbolSchemePurpose = this.VspSymbolScheme.SymbolSchemePurpose;

                // The schema name is rebuilt only when equipment with this EquipIdAsoi exists in
                // Session: its full name, then ". ", then the archive type description. Otherwise
                // the child keeps whatever name it already had.
                if (Session.GetObjectByKey<DbEquip>(this.VspSymbolScheme.EquipIdAsoi) != null)
                {
                    ViewerGrph[0].VspSymbolScheme.SymbolSchema.NameSchema = Session.GetObjectByKey<DbEquip>(this.VspSymbolScheme.EquipIdAsoi).FullName + ". "
                        + ViewerGrph[0].VspSymbolScheme.SymbolSchema.TypeArch.GetDescription();
                }
                

                ViewerGrph[0].VspSymbolScheme.UseTxtSystemSchema = this.VspSymbolScheme.UseTxtSystemSchema;
                ViewerGrph[0].VspSymbolScheme.SavingChanges = true;
                ViewerGrph[0].FMainSchema = this;
                ViewerGrph[0].VspSymbolScheme.BackColor = VspSymbolScheme.BackColor;
                // FillWindow is expected to create FItemGrph. A null result counts as failure: the
                // message is logged and the new viewer is disposed and closed without being shown.
                ViewerGrph[0].FillWindow();
                ViewerGrph[0].Text = this.Text;
                if (ViewerGrph[0].FItemGrph == null)
                {
                    VspSymbolScheme.InsertLogMessage("Ошибка создания графика!");
                    ViewerGrph[0].Dispose();
                    ViewerGrph[0].Close();
                    return;
                }
                // The chart title comes from this form's schema name, split on the separator
                // literal with empty pieces dropped, and the first remaining piece is used. A name
                // made of the separator followed by X gives X, and a name without the separator is
                // used whole; an empty name gives no pieces, so SetText is skipped.
                string[] ss = VspSymbolScheme.SymbolSchema.NameSchema.Split(new string[] { "Мнемосхема - " }, StringSplitOptions.RemoveEmptyEntries);
                if (ss.Length > 0)
                    ((SchemaItemGrph)ViewerGrph[0].FItemGrph).SetText(ss[0]);
                ((SchemaItemLabel)ViewerGrph[0].FItemGrph).StyleNormal.BackColor = Color.White;
                ((SchemaItemLabel)ViewerGrph[0].FItemGrph).DefaultText = this.Text;
                ((SchemaItemGrph)ViewerGrph[0].FItemGrph).ViewGrph = fTypeGrph;
                ((SchemaItemGrph)ViewerGrph[0].FItemGrph).AutoSortCheck = true;
                ((SchemaItemGrph)ViewerGrph[0].FItemGrph).ViewLabelGrph = false;
                // The chart's start and end times follow the same archive-mode condition as the
                // pickers above.
                if ((int)TypeParameter > (int)TypeParameterViewSymbolSchemeEnum.Normal)
                {
                    ((SchemaItemGrph)ViewerGrph[0].FItemGrph).StartTime = fDateHomeArch;
                    ((SchemaItemGrph)ViewerGrph[0].FItemGrph).EndTime = fDateEndArch;
                }
                // true selects the graph path in LoadPrmTblGrph, which fills ViewerGrph[0]. The
                // result is the number of cloned parameter items and is also 0 when an exception
                // occurs inside that method.
                int iok = LoadPrmTblGrph(idParent, true, ViewerGrph[0].FId, fTypeArch, fDateHomeArch, fDateEndArch);
                if (iok == 0)
                {
                    VspSymbolScheme.InsertLogMessage("Не выбраны параметры!");
                    ViewerGrph[0].Dispose();
                    ViewerGrph[0].Close();
                    return;
                }
                // Places the viewer 35 pixels right of and below the scheme control's corner,
                // measured from this form's own position.
                ViewerGrph[0].Top = this.Top + VspSymbolScheme.Top + 35;
                ViewerGrph[0].Left = this.Left + VspSymbolScheme.Left+ 35;
                // The data window is filled only after the parameter items are in place;
                // Show(this) makes this form the owner of the viewer.
                ViewerGrph[0].FillDataWindow();
                ViewerGrph[0].Show(this);
            }
            catch (Exception ex)
            {
                // Any exception after the insert logs its message followed by a fixed text, then
                // disposes and closes the viewer at index 0.
                VspSymbolScheme.InsertLogMessage(ex.Message);
                VspSymbolScheme.InsertLogMessage("Ошибка открытия графика");
                ViewerGrph[0].Dispose();
                ViewerGrph[0].Close();
            }
        }
        /// <summary>
        /// Table counterpart of LoadViewerGrph with the same step order. It also copies SumValue,
        /// takes no chart kind and sets no background, and its items get table columns instead of
        /// colours.
        /// </summary>
        void LoadViewerTbl(int idParent, int fTypeArch, DateTime fDateHomeArch, DateTime fDateEndArch)
        {
            try
            {
                // The new table viewer must be at index 0, because LoadPrmTblGrph and the catch
                // block use ViewerTbl[0].
                ViewerTbl.Insert(0, new ItemViewerTbl());
                int i = 0;
                // Same free-id search as for graphs, but run over ViewerTbl only, so table ids and
                // graph ids are counted independently.
                for (int j = 0; j < ViewerTbl.Count; j++)
                {
                    if (ViewerTbl[j] != null)
                    {
                        if (ViewerTbl[j].FId == i)
                        {
                            i++;
                            j = 0;
                        }
                    }
                }
                ViewerTbl[0].FId = i;
                // SumValue is passed only to table viewers.
                ViewerTbl[0].VspSymbolScheme.SymbolSchema.SumValue = this.VspSymbolScheme.SymbolSchema.SumValue;
                ViewerTbl[0].FTypePrm = TypeParameter;
                ViewerTbl[0].VspSymbolScheme.TypeParemeter = TypeParameter;
                ViewerTbl[0].VspSymbolScheme.SymbolSchema.TypeArch = (ObvaTo.Data.SymbolSchema.TypeParam)fTypeArch;
                ViewerTbl[0].VspSymbolScheme.SavingChanges = false;
                // The archive period applies only above Normal, and the pickers are disabled in
                // every mode.
                if ((int)TypeParameter > (int)TypeParameterViewSymbolSchemeEnum.Normal)
                {
                    ViewerTbl[0].VspSymbolScheme.dateTimePickerEnd.Value = fDateEndArch;
                    ViewerTbl[0].VspSymbolScheme.dateTimePickerHome.Value = fDateHomeArch;
                }
                ViewerTbl[0].VspSymbolScheme.dateTimePickerEnd.Enabled = false;
                ViewerTbl[0].VspSymbolScheme.dateTimePickerHome.Enabled = false;
                ViewerTbl[0].VspSymbolScheme.EquipIdAsoi = this.VspSymbolScheme.EquipIdAsoi;
                ViewerTbl[0].VspSymbolScheme.EquipId = this.VspSymbolScheme.EquipId;
                ViewerTbl[0].VspSymbolScheme.EquipIdType = this.VspSymbolScheme.EquipIdType;
                ViewerTbl[0].VspSymbolScheme.SymbolSchemePurpose = this.VspSymbolScheme.SymbolSchemePurpose;
                // As for graphs, the name is rebuilt from the equipment's full name and the
                // archive type description only when the equipment is found.
                if (Session.GetObjectByKey<DbEquip>(this.VspSymbolScheme.EquipIdAsoi) != null)
                {
                    ViewerTbl[0].VspSymbolScheme.SymbolSchema.NameSchema = Session.GetObjectByKey<DbEquip>(this.VspSymbolScheme.EquipIdAsoi).FullName + ". "
                        + ViewerTbl[0].VspSymbolScheme.SymbolSchema.TypeArch.GetDescription();
                }

                ViewerTbl[0].VspSymbolScheme.UseTxtSystemSchema = this.VspSymbolScheme.UseTxtSystemSchema;
                ViewerTbl[0].VspSymbolScheme.SavingChanges = true;
                ViewerTbl[0].FMainSchema = this;
                ViewerTbl[0].VspSymbolScheme.BackColor = VspSymbolScheme.BackColor;
                ViewerTbl[0].FillWindow();
                ViewerTbl[0].Text = this.Text;
                // A missing table item after FillWindow aborts the opening and disposes the
                // viewer.
                if (ViewerTbl[0].FItemTbl == null)
                {
                    VspSymbolScheme.InsertLogMessage("Ошибка создания таблицы!");
                    ViewerTbl[0].Dispose();
                    ViewerTbl[0].Close();
                    return;
                }
                // Uses the same title rule as the graph: the first non-empty piece of the name
                // split on the separator literal.
                string[] ss = VspSymbolScheme.SymbolSchema.NameSchema.Split(new string[] { "Мнемосхема - " }, StringSplitOptions.RemoveEmptyEntries);
                if (ss.Length > 0)
                    ((SchemaItemTbl)ViewerTbl[0].FItemTbl).SetText(ss[0]);
                ((SchemaItemLabel)ViewerTbl[0].FItemTbl).DefaultText = this.Text;
                if ((int)TypeParameter > (int)TypeParameterViewSymbolSchemeEnum.Normal)
                {
                    ((SchemaItemTbl)ViewerTbl[0].FItemTbl).StartTime = fDateHomeArch;
                    ((SchemaItemTbl)ViewerTbl[0].FItemTbl).EndTime = fDateEndArch;
                }
                // false selects the table path, where items are ordered by ColumnTbl and receive a
                // column number instead of a colour.
                int iok = LoadPrmTblGrph(idParent, false, ViewerTbl[0].FId, fTypeArch, fDateHomeArch, fDateEndArch);
                if (iok == 0)
                {
                    VspSymbolScheme.InsertLogMessage("Не выбраны параметры!");
                    ViewerTbl[0].Dispose();
                    ViewerTbl[0].Close();
                    return;
                }
                // Uses the same 35-pixel offset from the scheme control as graph viewers.
                ViewerTbl[0].Top = this.Top + VspSymbolScheme.Top + 35;
                ViewerTbl[0].Left = this.Left + VspSymbolScheme.Left + 35;
                ViewerTbl[0].FillDataWindow();
                ViewerTbl[0].Show(this);
            }
            catch (Exception ex)
            {
                // Logs the exception and disposes the viewer at index 0 on any failure.
                VspSymbolScheme.InsertLogMessage(ex.Message);
                VspSymbolScheme.InsertLogMessage("Ошибка открытия таблицы");
                ViewerTbl[0].Dispose();
                ViewerTbl[0].Close();
            }
        }
        /// <summary>
        /// Clones the selected value-bearing items of this form's scheme into the newest viewer:
        /// ViewerGrph[0] when fGrphTbl is true, otherwise ViewerTbl[0]. It returns how many clones
        /// were added, or 0 if anything throws.
        /// </summary>
        int LoadPrmTblGrph(int idParent, bool fGrphTbl, int id, int fTypeArch, DateTime fDateHomeArch, DateTime fDateEndArch)
        {
            int ip = 0;
            List<SchemaItem> newItems = new List<SchemaItem>();
            List<PAMelvizaParamItem> paramItems = new List<PAMelvizaParamItem>();
            try
            {
                SchemaItem[] itch;
                if (fGrphTbl)
                {
                    // For a graph, only selected items deriving from SchemaItemLabel are taken,
                    // sorted by DefaultText; this order decides which colour each clone receives.
                    itch = VspSymbolScheme.ItemsSchema.Where(it => it.Selected)
                 .Where(it => it.GetType().IsSubclassOf(typeof(SchemaItemLabel))).
                  OrderBy(x => ((SchemaItemLabel)x).DefaultText).ToArray();
                }
                else
                {
                    // For a table, every selected item is taken, sorted by ColumnTbl.
                    itch = VspSymbolScheme.ItemsSchema.Where(it => it.Selected).OrderBy(x => x.ColumnTbl).ToArray();
                }
                // The palette is every static Color property sorted by name; picks start at index
                // 9.
                var colors = typeof(Color)
                          .GetProperties()
                          .Where(it => it.PropertyType == typeof(Color))
                          .OrderBy(it => it.Name)
                          .Select(it => (Color)it.GetValue(null, null)).ToArray();
                // ih counts accepted clones and drives the palette index and default column. ic
                // counts how far picks are shifted past White.
                int ih = 0;
                int ic = 0;
                for (int i = 0; i < itch.Length; i++)
                {
                  
                        // idParent -1 accepts every item; any other value accepts only labels
                        // whose IDParentItem equals it.
                        if ((idParent > -1 && itch[i] is SchemaItemLabel && ((SchemaItemLabel)itch[i]).IDParentItem == idParent) || idParent == -1)
                        {
                            // Types are compared exactly, so only these six classes qualify, not
                            // classes derived from them.
                            if (itch[i].GetType() == typeof(SchemaItemLabelValue) || itch[i].GetType() == typeof(SchemaItemTemperatureLabelValue)
                                || itch[i].GetType() == typeof(SchemaItemButValue) || itch[i].GetType() == typeof(SchemaItemPictValue) || itch[i].GetType() == typeof(SchemaItemGrphObjValue) || itch[i].GetType() == typeof(SchemaItemGroup))
                            {
                                SchemaItemLabelValue itemval = null;
                                // LabelValue and Group items are cast to SchemaItemLabelValue and
                                // get all three property copies. The other types get item and
                                // label properties only, with the format forced to TwoNumber.
                                if (itch[i].GetType() == typeof(SchemaItemLabelValue) || itch[i].GetType() == typeof(SchemaItemGroup))
                                {
                                    itemval = new SchemaItemLabelValue();
                                    VspSymbolScheme.CopyPropertiesForItem(itemval, (SchemaItemLabel)itch[i]);
                                    VspSymbolScheme.CopyPropertiesForItemLabel(itemval, (SchemaItemLabel)itch[i]);
                                    VspSymbolScheme.CopyPropertiesForItemLabelValue(itemval, (SchemaItemLabelValue)itch[i]);
                                }
                                else
                                {
                                    itemval = new SchemaItemLabelValue();
                                    VspSymbolScheme.CopyPropertiesForItem(itemval, (SchemaItemLabel)itch[i]);
                                    VspSymbolScheme.CopyPropertiesForItemLabel(itemval, (SchemaItemLabel)itch[i]);
                                    itemval.Format = ObvaTo.Data.SymbolSchema.ParamFormat.TwoNumber;
                                }
                                // A clone whose format is String is dropped and not counted, so a
                                // selection of only string values returns 0 and the caller closes
                                // the viewer.
                                if (itemval != null && itemval.Format != ParamFormat.String)
                                {
                                    itemval.EquipIdAsoi = itch[i].EquipIdAsoi;
                                    if (itch[i].GetType() == typeof(SchemaItemLabelValue) || itch[i].GetType() == typeof(SchemaItemGroup))
                                    {
                                        // Binary values and their variants are appended one by one
                                        // to the clone's own lists.
                                        itemval.StructArchLabelValue = ((SchemaItemLabelValue)itch[i]).StructArchLabelValue;
                                        itemval.StructLabelValue = ((SchemaItemLabelValue)itch[i]).StructLabelValue;
                                        for (int j = 0; j < ((SchemaItemLabelValue)itch[i]).BinaryValues.Count; j++)
                                            itemval.BinaryValues.Add(((SchemaItemLabelValue)itch[i]).BinaryValues[j]);
                                        for (int j = 0; j < ((SchemaItemLabelValue)itch[i]).BinaryValueVariants.Count; j++)
                                            itemval.BinaryValueVariants.Add(((SchemaItemLabelValue)itch[i]).BinaryValueVariants[j]);
                                        itemval.ReversDescBits = ((SchemaItemLabelValue)itch[i]).ReversDescBits;
                                        itemval.Unit = ((SchemaItemLabelValue)itch[i]).Unit;
                                    }
                                    else if (itch[i].GetType() == typeof(SchemaItemTemperatureLabelValue))
                                    {
                                        itemval.StructArchLabelValue = ((SchemaItemTemperatureLabelValue)itch[i]).StructArchLabelValue;
                                        itemval.StructLabelValue = ((SchemaItemTemperatureLabelValue)itch[i]).StructLabelValue;
                                    }
                                    else if (itch[i].GetType() == typeof(SchemaItemButValue))
                                    {
                                        itemval.StructArchLabelValue = ((SchemaItemButValue)itch[i]).StructArchLabelValue;
                                        itemval.StructLabelValue = ((SchemaItemButValue)itch[i]).StructLabelValue;
                                    }
                                    else if (itch[i].GetType() == typeof(SchemaItemPictValue))
                                    {
                                        itemval.StructArchLabelValue = ((SchemaItemPictValue)itch[i]).StructArchLabelValue;
                                        itemval.StructLabelValue = ((SchemaItemPictValue)itch[i]).StructLabelValue;
                                    }
                                    else if (itch[i].GetType() == typeof(SchemaItemGrphObjValue))
                                    {
                                        itemval.StructArchLabelValue = ((SchemaItemGrphObjValue)itch[i]).StructArchLabelValue;
                                        itemval.StructLabelValue = ((SchemaItemGrphObjValue)itch[i]).StructLabelValue;
                                    }
                                    // Every clone is hidden, unselected and placed at top 0, and
                                    // keeps the source's EquipIdAsoi, AsoiText and IDItem.
                                    itemval.Top = 0;
                                    itemval.Visible = false;
                                    itemval.Selected = false;
                                    itemval.EquipIdAsoi = itch[i].EquipIdAsoi;
                                    itemval.AsoiText = ((SchemaItemLabel)itch[i]).AsoiText;
                                    itemval.IDItem = itch[i].IDItem;
                                    if (fGrphTbl)
                                    {
                                        // Colour pick example: with ih 0 the clone gets colors[9].
                                        // If colors[9] is White, ic becomes 1 and colors[10] is
                                        // used instead, and because ic persists, every later pick
                                        // stays shifted. Running past the palette's end throws,
                                        // which is caught here and gives 0.
                                        if (colors[ih + 9].Name == Color.White.Name)
                                        { ic++; }
                                        itemval.StyleNormal.ForeColor = colors[ih + 9 + ic];
                                    }
                                    else
                                    {
                                        // A clone with a negative column gets ih + 1, its 1-based
                                        // position among accepted items. For example, the third
                                        // accepted clone gets column 3; non-negative columns are
                                        // kept.
                                        if (itemval.ColumnTbl < 0)
                                            itemval.ColumnTbl = ih + 1;
                                    }
                                    newItems.Add(itemval);
                                    ih++;
                                }
                            }
                        }
                    

                }
                if (this.ListEquipSchemes != null)
                {
                    for (int k = 0; k < ListEquipSchemes.Count; k++)
                    {
                        if (ListEquipSchemes[k].Itemlist != null)
                        {
                            for (int i = 0; i < ListEquipSchemes[k].Itemlist.Count; i++)
                            {
                                if (ListEquipSchemes[k].Itemlist[i].Params != null)
                                {
                                    for (int iph = 0; iph < ListEquipSchemes[k].Itemlist[i].Params.Count; iph++)
                                    {
                                        SchemaItem[] schItems = newItems.Where(it => it.GetType() == typeof(SchemaItemLabelValue) && it.IDParam == ListEquipSchemes[k].Itemlist[i].Params[iph].ParamID).ToArray();
                                        for (int h = 0; h < schItems.Length; h++)
                                        {
                                            paramItems.Add(ListEquipSchemes[k].Itemlist[i].Params[iph]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Each clone becomes a child control of the viewer's graph or table item and is
                // registered with that viewer's scheme at its current location.
                for (int v = 0; v < newItems.Count; v++)
                {
                    if (fGrphTbl)
                    {
                        ViewerGrph[0].FItemGrph.Controls.Add((Control)newItems[v]);
                        ViewerGrph[0].VspSymbolScheme.AddItemFinish(newItems[v], ((Control)newItems[v]).Location, false, true);
                    }
                    else
                    {
                        ViewerTbl[0].FItemTbl.Controls.Add((Control)newItems[v]);
                        ViewerTbl[0].VspSymbolScheme.AddItemFinish(newItems[v], ((Control)newItems[v]).Location, false, true);
                    }                }
                // The returned count equals the number of clones added.
                ip = ih;
            }
            catch (Exception ex)
            {
                // Errors are logged, and 0 is returned so the caller treats the outcome as no
                // parameters selected.
                VspSymbolScheme.InsertLogMessage(ex.Message);
                ip = 0;
            }
            return ip;
        }

        /// <summary>
        /// Called with a closing viewer. It removes the first entry in the matching list whose FId
        /// equals the sender's, and ignores senders of any other type. Removing the entry frees its
        /// FId for the next id search.
        /// </summary>
        public void ChildFormClosed(object sender)
        {
            if (sender is ItemViewerTbl)
            {
                for (int i = 0; i < ViewerTbl.Count; i++)
                {
                    if (ViewerTbl[i].FId == ((ItemViewerTbl)sender).FId)
                    {
                        ViewerTbl.RemoveAt(i);
                        break;
                    }
                }
            }
            else if (sender is ItemViewerGrph)
            {
                for (int i = 0; i < ViewerGrph.Count; i++)
                {
                    if (ViewerGrph[i].FId == ((ItemViewerGrph)sender).FId)
                    {
                        ViewerGrph.RemoveAt(i);
                        break;
                    }
                }
            }            
        }
    }
}
