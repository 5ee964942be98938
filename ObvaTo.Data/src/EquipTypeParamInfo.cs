/*
 * Holds how one equipment parameter's raw value maps to text and back, either through a function
 * pair or through a code-to-text dictionary. The internal Define methods set these and return the
 * same instance so calls can chain. Convert and ConvertReverce try the function first, then the
 * dictionary, and finally return the input unchanged.
 */
namespace ObvaTo.Data
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  public class EquipTypeParamInfo
  {
    public EquipTypeParamInfo(int paramId)
    {
      ParamId = paramId;
    }

    public int ParamId { get; private set; }

    public Dictionary<string, string> Values { get; private set; }

    public Func<string, EquipSettingsInfo, string> Func { get; private set; }

    public Func<string, EquipSettingsInfo, string> FuncReverce { get; private set; }

    internal EquipTypeParamInfo DefineValues(Dictionary<string, string> values)
    {
      Values = values;
      return this;
    }

    internal EquipTypeParamInfo DefineValues(params string[] values)
    {
      return DefineValues(GetValues(values));
    }

    internal EquipTypeParamInfo DefineValues(params (int code, string value)[] values)
    {
      return DefineValues(GetValues(values));
    }

    /// <summary>
    /// This overload wraps the function so that the stored delegate ignores the settings argument.
    /// </summary>
    internal EquipTypeParamInfo DefineFunc(Func<string, string> func)
    {
      Func = (value, equipSettings) => func(value);
      return this;
    }

    internal EquipTypeParamInfo DefineFunc(Func<string, EquipSettingsInfo, string> func)
    {
      Func = func;
      return this;
    }

    internal EquipTypeParamInfo DefineReverceFunc(Func<string, string> func)
    {
      FuncReverce = (value, equipSettings) => func(value);
      return this;
    }

    internal EquipTypeParamInfo DefineReverceFunc(Func<string, EquipSettingsInfo, string> func)
    {
      FuncReverce = func;
      return this;
    }

    internal static Dictionary<string, string> GetValues(string[] values)
    {
      // Keys are the array positions as strings, so ("Off", "On") becomes {"0": "Off", "1": "On"}.
      return values.Select((value, index) => new { value, index }).ToDictionary(it => it.index.ToString(), it => it.value);
    }

    internal static Dictionary<string, string> GetValues((int code, string value)[] values)
    {
      // ToDictionary throws on a repeated code.
      return values.ToDictionary(it => it.code.ToString(), it => it.value);
    }

    public string Convert(string value, EquipSettingsInfo equipSettingsInfo)
    {
      try
      {
        // A set Func decides the result even when Values is also defined. If it throws, the result
        // is the exception message when VspGlobal.IsDebug is set and the raw value otherwise, and
        // the dictionary is not consulted.
        if (Func != null)
          return Func(value, equipSettingsInfo);
      }
      catch (Exception ex)
      {
        return VspGlobal.IsDebug ? ex.Message : value;
      }


      string result;
      if (Values != null && Values.TryGetValue(value, out result))
        return result;

      return value;
    }

    public string ConvertReverce(string value, EquipSettingsInfo equipSettingsInfo)
    {
      try
      {
        if (FuncReverce != null)
          return FuncReverce(value, equipSettingsInfo);
      }
      catch (Exception ex)
      {
        return VspGlobal.IsDebug ? ex.Message : value;
      }

      if (Values != null)
      {
        // This is a linear search by value, so if several codes share the same text, the first key
        // in enumeration order wins.
        foreach (var item in Values)
        {
          if (item.Value == value)
            return item.Key;
        }
      }

      return value;
    }
  }
}
