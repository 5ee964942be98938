/*
 * Describes one report table whose settings object supplies the report type, data source and
 * report items, while the DefineFields family appends ReportTupleField entries to Fields.
 * Overloads that take a report item first find its position in ReportItems. When the item is
 * absent they throw InvalidOperationException, so items must already be in the settings list.
 * Overloads without an item use Settings.ReportItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
  public class ReportTableFieldInfo
  {
    public string Name;
    public TableFieldInfo TableFieldInfo;
    public ReportDataSourceEnum ReportDataSource;

    public ReportTableFieldInfo()
    {
      // The data source stays Unknown until a caller sets it.
      ReportDataSource = ReportDataSourceEnum.Unknown;
    }
  }

  public class ReportTableInfo
  {
    public ReportTableInfoSettings Settings
    {
      get;
      private set;
    }

    public ReportTypeEnum ReportType
    {
      get
      {
        return Settings.ReportType;
      }
    }

    public ReportObjectTypeEnum ReportObjectType
    {
      get
      {
        return Settings.ReportObjectType;
      }
    }

    public List<ReportItemInfo> ReportItems
    {
      get
      {
        return Settings.ReportItems;
      }
    }

    public ReportDataSourceEnum DataSource
    {
      get
      {
        return Settings.DataSource;
      }
    }

    public ReportItemInfo ReportItem
    {
      get
      {
        return Settings.ReportItem;
      }
    }

    /// <summary>
    /// Adds one field for the first channel of the item that matches type, number and exclusion
    /// flag; First throws when no channel matches. The channel postfix is computed against all of
    /// the item's channels, not just the matching one.
    /// </summary>
    public void DefineFields(ReportItemInfo reportItem, CommonParamEnum commonParamType, SchemeChannelTypeEnum channelType, int number, bool isExlude = false)
    {
      int reportItemIndex = ReportItems.IndexOf(reportItem);
      if (reportItemIndex == -1)
      {
        throw new InvalidOperationException();
      }

      var channelKey = reportItem.Channels.First(it => it.ChannelType == channelType && it.Number == number && it.IsExclude == isExlude);
      Fields.Add(ReportBaseTemplate.MakeTupleField(reportItemIndex, channelKey, commonParamType, ReportBaseTemplate.GetChannelPostfix(reportItem.Channels, channelKey)));
    }

    public void DefineFields(CommonParamEnum commonParamType, SchemeChannelTypeEnum channelType, int number, bool isExlude = false)
    {
      DefineFields(ReportItem, commonParamType, channelType, number, isExlude);
    }

    public void DefineFields(ReportItemInfo reportItem, CommonParamEnum commonParamType, params SchemeChannelTypeEnum[] channelTypes)
    {
      int reportItemIndex = ReportItems.IndexOf(reportItem);
      if (reportItemIndex == -1)
      {
        throw new InvalidOperationException();
      }

      // With types given, every channel of the item whose type is listed becomes its own field, in
      // channel order, so two channels of one type give two fields. With null or no types, a
      // single field bound only to the item is added.
      if (channelTypes != null && channelTypes.Length > 0)
      {
        foreach (var channelKey in reportItem.Channels.Where(it => channelTypes.Contains(it.ChannelType)))
        {
          Fields.Add(ReportBaseTemplate.MakeTupleField(reportItemIndex, channelKey, commonParamType, ReportBaseTemplate.GetChannelPostfix(reportItem.Channels, channelKey)));
        }
      }
      else
      {
        Fields.Add(ReportBaseTemplate.MakeTupleField(reportItemIndex, commonParamType));
      }
    }

    public void DefineFields(CommonParamEnum commonParamType, params SchemeChannelTypeEnum[] channelTypes)
    {
      DefineFields(ReportItem, commonParamType, channelTypes);
    }

    public string Name { get; set; }

    public string HeaderText { get; set; }

    public List<ReportTupleField> Fields { get; set; }

    /// <summary>
    /// Starts at -1; only code in this assembly can assign it.
    /// </summary>
    public int Index { get; internal set; } = -1;

    public ReportTableInfo(ReportTableInfoSettings settings)
    {
      // Settings is checked before Fields is created, so a null argument fails without building
      // anything.
      SetSettings(settings);
      Fields = new List<ReportTupleField>();
    }

    public void SetSettings(ReportTableInfoSettings settings)
    {
      if (settings == null)
      {
        throw new ArgumentNullException("settings");
      }

      Settings = settings;
    }

    public void DefineMainSystemParams(ReportItemInfo reportItem, SchemeSystemTypeEnum systems)
    {
      // Each flag set in systems is looked up on its own. DefineFields(reportItem, c) binds to the
      // params overload with no channel types, so each main parameter becomes one field without a
      // channel. Systems with no parameters add nothing.
      var flagsValues = VspCommonHelper.GetEnumUsedFlagValues<SchemeSystemTypeEnum>(systems);
      foreach (var flag in flagsValues)
      {
        var commonParams = SchemeInfo.GetMainSystemParams(flag);
        if (commonParams != null && commonParams.Length > 0)
        {
          Array.ForEach(commonParams, c => DefineFields(reportItem, c));
        }
      }
    }

    public void DefineMainSystemParams(SchemeSystemTypeEnum systems)
    {
      DefineMainSystemParams(ReportItem, systems);
    }

    public void DefineFields(ReportTupleField field)
    {
      Fields.Add(field);
    }

    public void DefineFieldEvents(ReportItemInfo reportItem)
    {
      int reportItemIndex = ReportItems.IndexOf(reportItem);
      if (reportItemIndex == -1)
      {
        throw new InvalidOperationException();
      }

      // Both the tuple field's name and the report field's name are "Events"; the null last
      // argument leaves the field without a channel.
      DefineFields(new ReportTupleField(reportItemIndex, "Events", new ReportField("Events", "События"), null));
    }

    public void DefineFieldEvents()
    {
      DefineFieldEvents(ReportItem);
    }

    public void DefineBalanceCommonFields(ReportItemInfo reportItem)
    {
      int reportItemIndex = ReportItems.IndexOf(reportItem);
      if (reportItemIndex == -1)
      {
        throw new InvalidOperationException();
      }

      DefineFields(new ReportTupleField(reportItemIndex, ReportHelper.FieldOfName, new ReportField(ReportHelper.FieldOfName, "Наименование"), null));
    }

    public void DefineBalanceCommonFields()
    {
      DefineBalanceCommonFields(ReportItem);
    }

    public override string ToString()
    {
      return this.Name;
    }
  }
}
