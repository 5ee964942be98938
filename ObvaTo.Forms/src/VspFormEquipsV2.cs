/*
 * Hosts an equipment grid. OnLoadData copies any getting mode and EquipFilter from the form
 * parameters onto the grid, then loads it. When the grid raises ItemGet with one DbEquip or an
 * array of them, their ids become the form result and the form closes.
 */
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using SpDef = ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
  public partial class VspFormEquipsV2 : VspForm
  {
    public VspFormEquipsV2()
    {
      InitializeComponent();
    }

    protected override bool OnIsSuch (VspFormParams otherFormParams)
    {
      // Returns false when the other parameters ask for dialog display, and true for any other
      // show type.
      if (otherFormParams.ShowType == VspFormShowTypeEnum.Dialog)
        return false;

      return true;
    }

    protected override void OnLoadData()
    {
      // Null entries are skipped; if several modes or filters are passed, the last one of each
      // kind wins.
      foreach (object obj in Params.Objects.Where(obj => obj != null))
      {
        if (obj is VspDataControlGettingModeEnum)
        {
          var mode = (VspDataControlGettingModeEnum)obj;
          gridEquips.GettingMode = mode;
        }
        else
        {
          var filter = obj as EquipFilter;
          if (filter != null)
            gridEquips.Filter = filter;
        }
      }

      gridEquips.LoadData();
    }


    private void gridEquips_ItemGet(object sender, VspDataControlItemGetEventArgs e)
    {
      if (e.EditValue == null)
        return;

      var equipIds = new List<int>();

      if (e.EditValue is SpDef.DbEquip)
        equipIds.Add(((SpDef.DbEquip)e.EditValue).Id);
      else if (e.EditValue is object[])
      {
        foreach (object obj in (object[])e.EditValue)
        {
          if (obj is SpDef.DbEquip)
            equipIds.Add(((SpDef.DbEquip)obj).Id);
        }
      }

      // Array elements that are not DbEquip are ignored. If no id was collected, Result is left
      // unchanged and the form stays open.
      if (equipIds.Count > 0)
      {
        Params.Result = equipIds.ToArray();
        Close();
      }
    }


    public class FormParams
    {
      public bool NotAdded;

      public int NotAddedSkipNodeId;

      public HashSet<int> SkipEquipIds;
    }
  }
}
