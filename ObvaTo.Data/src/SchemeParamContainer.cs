/*
 * Base for objects that own a keyed set of scheme parameters. The set is built once, on the first
 * read of SchemeParams. A fresh dictionary is handed to the subclass's OnFillSchemeParams, which
 * fills it through the AddParam overloads, and the result is wrapped in a ReadOnlyDictionary and
 * cached. Every created SchemeParamInfo points back at this container as its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
  public abstract class SchemeParamСontainer
  {
    private ReadOnlyDictionary<CommonParamEnum, SchemeParamInfo> schemeParams;

    public ReadOnlyDictionary<CommonParamEnum, SchemeParamInfo> SchemeParams
    {
      get
      {
        // Because the fill happens on first read and not in a constructor, fields a subclass sets
        // in its own constructor are already assigned when OnFillSchemeParams runs.
        if (schemeParams == null)
        {
          schemeParams = InitSchemeParams();
        }

        return schemeParams;
      }
    }

    private ReadOnlyDictionary<CommonParamEnum, SchemeParamInfo> InitSchemeParams()
    {
      var tempSchemeParams = new Dictionary<CommonParamEnum, SchemeParamInfo>();
      OnFillSchemeParams(tempSchemeParams);

      return new ReadOnlyDictionary<CommonParamEnum, SchemeParamInfo>(tempSchemeParams);
    }

    protected abstract void OnFillSchemeParams(Dictionary<CommonParamEnum, SchemeParamInfo> tempSchemeParams);

    /// <summary>
    /// The shorthand overloads default visible to true and the measure type to All.
    /// </summary>
    protected SchemeParamInfo AddParam(Dictionary<CommonParamEnum, SchemeParamInfo> tempSchemeParams, CommonParamEnum commonParamType)
    {
      return AddParam(tempSchemeParams, commonParamType, true, MeasureTypeEnum.All);
    }

    protected SchemeParamInfo AddParam(Dictionary<CommonParamEnum, SchemeParamInfo> tempSchemeParams, CommonParamEnum commonParamType, MeasureTypeEnum measureType)
    {
      return AddParam(tempSchemeParams, commonParamType, true, measureType);
    }

    protected SchemeParamInfo AddParam(Dictionary<CommonParamEnum, SchemeParamInfo> tempSchemeParams, CommonParamEnum commonParamType, bool visible)
    {
      return AddParam(tempSchemeParams, commonParamType, visible, MeasureTypeEnum.All);
    }

    protected SchemeParamInfo AddParam(Dictionary<CommonParamEnum, SchemeParamInfo> tempSchemeParams, CommonParamEnum commonParamType, bool visible, MeasureTypeEnum measureType)
    {
      var paramInfo = CommonParamHelper.FindCommonParam(commonParamType);
      if (paramInfo == null)
      {
        // An enum value with no registered common parameter stops the fill with an exception that
        // names that value.
        throw new Exception(string.Format("Не найден измеряемый параметр '{0}'", commonParamType.ToString()));
      }

      return AddParam(tempSchemeParams, paramInfo, visible, measureType);
    }

    private SchemeParamInfo AddParam(Dictionary<CommonParamEnum, SchemeParamInfo> tempSchemeParams, CommonParamInfo commonParam, bool visible, MeasureTypeEnum measureType)
    {
      var param = new SchemeParamInfo(this, commonParam, visible, measureType);
      // Indexer assignment, so adding the same parameter type twice keeps the last one instead of
      // throwing.
      tempSchemeParams[commonParam.Type] = param;
      return param;
    }

    public abstract string GetName();

    public abstract string GetFullName();

    /// <summary>
    /// Returns null when the parameter is not in this container.
    /// </summary>
    public SchemeParamInfo FindParam(CommonParamEnum commonParam)
    {
      SchemeParamInfo param;
      SchemeParams.TryGetValue(commonParam, out param);
      return param;
    }

    public virtual string GetPosfix()
    {
      return string.Empty;
    }
  }
}
