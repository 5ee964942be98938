/*
 * Ties one common parameter to the container that owns it, with visibility and measure type fixed
 * at construction. Names and ordering are delegated to SchemeHelper and SchemeParamComparer.
 */
namespace ObvaTo.Data
{
  public class SchemeParamInfo : System.IComparable
  {
    public SchemeParamСontainer Parent { get; private set; }
    public CommonParamInfo CommonParam { get; private set; }
    public bool Visible { get; private set; }
    public MeasureTypeEnum MeasureType { get; private set; }

    public SchemeChannelKey ChannelKey
    {
      get
      {
        // Exact type check: only a parent whose type is SchemeChannelInfo itself yields a key; any
        // other parent gives null.
        if (Parent != null && Parent.GetType() == typeof(SchemeChannelInfo))
        {
          return ((SchemeChannelInfo)Parent).Key;
        }

        return null;
      }
    }

    public SchemeSystemTypeEnum SystemType
    {
      get
      {
        // Unlike ChannelKey, this cast also accepts subclasses; without a channel parent, the
        // system type comes from the common parameter.
        var channel = Parent as SchemeChannelInfo;
        if (channel != null)
        {
          return channel.SystemType;
        }

        return CommonParamHelper.GetSystemType(CommonParam, true);
      }
    }

    public SchemeParamInfo(SchemeParamСontainer parent, CommonParamInfo commonParam, bool visible, MeasureTypeEnum measureType)
    {
      this.Parent = parent;
      this.CommonParam = commonParam;
      this.Visible = visible;
      this.MeasureType = measureType;
    }

    public string GetFieldName(string prefix = null, bool isTotal = false)
    {
      return SchemeHelper.GetFieldName(prefix, ChannelKey, CommonParam, isTotal);
    }

    public string GetShortName(bool isTotal = false)
    {
      return SchemeHelper.GetShortName(this, isTotal);
    }

    public override string ToString()
    {
      return SchemeHelper.GetFieldName(null, ChannelKey, CommonParam, false);
    }

    public int CompareTo(object obj)
    {
      // Null or objects that are not parameters sort as less than this one.
      var info = obj as SchemeParamInfo;
      if (info == null)
      {
        return -1;
      }

      return SchemeParamComparer.Value.Compare(this, info);
    }
  }
}
