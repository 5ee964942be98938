using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ObvaTo.Data
{
  /// <summary>
  /// Описание типа данных
  /// </summary>
  public class DataTypeInfo
  {
    /// <summary>
    /// Строка
    /// </summary>
    public static readonly DataTypeInfo String;

    /// <summary>
    /// Дата/время
    /// </summary>
    public static readonly DataTypeInfo DateTime;

    /// <summary>
    /// Логическое значение
    /// </summary>
    public static readonly DataTypeInfo Boolean;

    /// <summary>
    /// Целое число, со знаком, 8 бит
    /// </summary>
    public static readonly DataTypeInfo SByte;

    /// <summary>
    /// Целое число, без знака, 8 бит
    /// </summary>
    public static readonly DataTypeInfo Byte;

    /// <summary>
    /// Целое число, со знаком, 16 бит
    /// </summary>
    public static readonly DataTypeInfo Int16;

    /// <summary>
    /// Целое число, без знака, 16 бит
    /// </summary>
    public static readonly DataTypeInfo UInt16;

    /// <summary>
    /// Целое число, со знаком, 32 бита
    /// </summary>
    public static readonly DataTypeInfo Int32;

    /// <summary>
    /// Целое число, без знака, 32 бита
    /// </summary>
    public static readonly DataTypeInfo UInt32;

    /// <summary>
    /// Целое число, со знаком, 64 бита
    /// </summary>
    public static readonly DataTypeInfo Int64;

    /// <summary>
    /// Целое число, без знака, 64 бита
    /// </summary>
    public static readonly DataTypeInfo UInt64;

    /// <summary>
    /// Вещественное число одинарной точности
    /// </summary>
    public static readonly DataTypeInfo Single;

    /// <summary>
    /// Вещественное число двойной точности
    /// </summary>
    public static readonly DataTypeInfo Double;

    private static readonly DataTypeInfo[] dataTypesArray;

    /// <summary>
    /// Код типа данных
    /// </summary>
    public TypeCode TypeCode { get; private set; }

    /// <summary>
    /// .NET тип
    /// </summary>
    public Type Type { get; private set; }

    /// <summary>
    /// Название
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// Примечание
    /// </summary>
    public string Note { get; private set; }

    static DataTypeInfo()
    {
      DataTypeInfo[] dataTypes = new[]
      {
        String = new DataTypeInfo(TypeCode.String,  typeof(string),   "String",     "Строка"),
        DateTime = new DataTypeInfo(TypeCode.DateTime,typeof(System.DateTime),   "DateTime",   "Дата/время"),
        Boolean = new DataTypeInfo(TypeCode.Boolean, typeof(bool),     "Boolean",    "Логическое значение"),
        SByte = new DataTypeInfo(TypeCode.SByte,   typeof(sbyte),    "SByte",      "Целое число, со знаком, 8 бит"),
        Byte = new DataTypeInfo(TypeCode.Byte,    typeof(byte),     "Byte",       "Целое число, без знака, 8 бит"),
        Int16 = new DataTypeInfo(TypeCode.Int16,   typeof(short),    "Int16",      "Целое число, со знаком, 16 бит"),
        UInt16 = new DataTypeInfo(TypeCode.UInt16,  typeof(ushort),   "UInt16",     "Целое число, без знака, 16 бит"),
        Int32 = new DataTypeInfo(TypeCode.Int32,   typeof(int),      "Int32",      "Целое число, со знаком, 32 бита"),
        UInt32 = new DataTypeInfo(TypeCode.UInt32,  typeof(uint),     "UInt32",     "Целое число, без знака, 32 бита"),
        Int64 = new DataTypeInfo(TypeCode.Int64,   typeof(long),     "Int64",      "Целое число, со знаком, 64 бита"),
        UInt64 = new DataTypeInfo(TypeCode.UInt64,  typeof(ulong),    "UInt64",     "Целое число, без знака, 64 бита"),
        Single = new DataTypeInfo(TypeCode.Single,  typeof(float),    "Single",     "Вещественное число одинарной точности"),
        Double = new DataTypeInfo(TypeCode.Double,  typeof(double),   "Double",     "Вещественное число двойной точности"),
      };

      // Types are stored in an array indexed by TypeCode, so codes must lie in 0..127. Every code
      // listed here is within System.TypeCode, which keeps the array small.
      int maxIndex = dataTypes.Max(c => (int)c.TypeCode);
      if(maxIndex >= 128)
      {
        throw new Exception("Ошибка описания типов данных");
      }

      if(dataTypes.Min(c => (int)c.TypeCode) < 0)
      {
        throw new Exception("Ошибка описания типов данных");
      }

      // Entries with no description stay null, and FindDataType treats those as not found.
      dataTypesArray = new DataTypeInfo[maxIndex + 1];
      foreach(DataTypeInfo dataType in dataTypes)
      {
        dataTypesArray[(int)dataType.TypeCode] = dataType;
      }
    }

    private DataTypeInfo(TypeCode typeCode, Type type, string name, string note)
    {
      TypeCode = typeCode;
      Type = type;
      Name = name;
      Note = note;
    }

    /// <summary>
    /// Получить строковое представление
    /// </summary>
    public override string ToString()
    {
      return Name;
    }

    /// <summary>
    /// Получить описание типа данных
    /// </summary>
    public static DataTypeInfo FindDataType(TypeCode typeCode, bool throwOnNotExists = false)
    {
      return FindDataType((int)typeCode, throwOnNotExists);
    }

    /// <summary>
    /// Получить описание типа данных
    /// </summary>
    public static DataTypeInfo FindDataType(int typeCode, bool throwOnNotExists = false)
    {
      // Codes out of range, or ones with no entry (for example TypeCode.Object), give null, or
      // KeyNotFoundException when throwOnNotExists is set.
      DataTypeInfo result = typeCode >= 0 && typeCode < dataTypesArray.Length ? dataTypesArray[typeCode] : null;
      if(throwOnNotExists && result == null)
      {
        throw new KeyNotFoundException();
      }

      return result;
    }
  }

  /// <summary>
  /// Измерение
  /// </summary>
  public class MeasureValue
  {
    /// <summary>
    /// Код ошибки
    /// </summary>
    public ErrorEnum Error { get; private set; }

    /// <summary>
    /// Значение
    /// </summary>
    public object Value { get; private set; }

    /// <summary>
    /// Единица измерения
    /// </summary>
    public MeasureUnitInfo MeasureUnit { get; private set; }

    // CONSTRUCTOR
    //---------------------------------------------------
    private MeasureValue(ErrorEnum error)
    {
      Error = error;
    }

    // CONSTRUCTOR
    //---------------------------------------------------
    private MeasureValue(object val, MeasureUnitInfo measureUnit)
    {
      Value = val;
      MeasureUnit = measureUnit;
      Error = ErrorEnum.Ok;
    }


    // METHOD OVERRIDE
    //---------------------------------------------------

    /// <summary>
    /// Получить строковое представление
    /// </summary>
    public override string ToString()
    {
      return Pack(Value);
    }

    // METHODS
    //---------------------------------------------------
    /// <summary>
    /// Создать объект из кода ошибки
    /// </summary>
    public static MeasureValue FromError(ErrorEnum error)
    {
      // An error object must never carry Ok, so Ok is replaced by an internal error code.
      if(error == ErrorEnum.Ok)
      {
        error = ErrorEnum.Err208_InternalError;
      }
      return new MeasureValue(error);
    }

    /// <summary>
    /// Создать объект из значения
    /// </summary>
    public static MeasureValue FromValue(object val, DataTypeInfo dataType, MeasureUnitInfo measureUnit)
    {
      MeasureValue result = new MeasureValue(val, measureUnit);
      // The instance ConvertDataType returns a new object rather than changing this one, so its
      // result is returned: the value takes the requested type, and a failed conversion sets Error.
      return result.ConvertDataType(dataType);
    }

    /// <summary>
    /// Создать объект из строки
    /// </summary>
    public static MeasureValue Parse(string strVal, MeasureUnitInfo measureUnit, DataTypeInfo defaultDataType = null)
    {
      if(measureUnit == null)
      {
        measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.None];
      }

      // An empty or null string is a valid empty measurement with no error, not a parse failure.
      if(strVal == null || strVal == string.Empty)
      {
        return new MeasureValue(null, measureUnit);
      }

      DataTypeInfo dataType;
      // The unit decides the type: DateTime units parse as DateTime, and any unit with a group
      // parses as Double so it can be converted. defaultDataType is used only for units with no
      // group.
      if(measureUnit.Type == MeasureUnitTypeEnum.DateTime)
      {
        dataType = DataTypeInfo.DateTime;
      }
      else if(measureUnit.Group != null)
      {
        dataType = DataTypeInfo.Double;
      }
      else
      {
        if(defaultDataType != null)
        {
          dataType = defaultDataType;
        }
        else
        {
          dataType = DataTypeInfo.String;
        }
      }

      object val;
      if(TryUnpack(strVal, dataType, out val))
      {
        return new MeasureValue(val, measureUnit);
      }
      else
      {
        return new MeasureValue(ErrorEnum.Err293_ParamInvalidCastDataType);
      }
    }

    /// <summary>
    /// Преобразует строковое представление в значение указанного типа данных
    /// </summary>
    public static object Unpack(string strVal, DataTypeInfo dataType, bool throwOnError = false)
    {
      object result;
      if(TryUnpack(strVal, dataType, out result))
      {
        return result;
      }

      if(throwOnError)
      {
        throw new InvalidCastException();
      }

      return null;
    }

    /// <summary>
    /// Преобразует строковое представление в указанный тип данных. Обработка ошибок
    /// </summary>
    public static bool TryUnpack<T>(string strVal, out T val)
    {
      // Only types listed in DataTypeInfo can be unpacked; for any other T this returns false with
      // default(T).
      DataTypeInfo dataType = DataTypeInfo.FindDataType(Type.GetTypeCode(typeof(T)), false);
      if(dataType != null)
      {
        object tmp;
        if(TryUnpack(strVal, dataType, out tmp))
        {
          if(VspCommonHelper.IsAssignableTo(tmp, typeof(T)))
          {
            val = (T)tmp;
            return true;
          }
        }
      }

      val = default;
      return false;
    }

    /// <summary>
    /// Преобразует строковое представление в указанный тип данных. Обработка ошибок
    /// </summary>
    public static bool TryUnpack(string strVal, DataTypeInfo dataType, out object val)
    {
      try
      {
        if(dataType.TypeCode == TypeCode.DateTime)
        {
          DateTime tmpDT;
          // Dates must match "dd.MM.yyyy HH:mm:ss" exactly, with invariant culture; this is the
          // same format Pack writes, so Pack and Unpack round-trip.
          if(DateTime.TryParseExact(strVal, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out tmpDT))
          {
            val = tmpDT;
          }
          else
          {
            val = null;
            return false;
          }
        }
        else if(dataType.TypeCode == TypeCode.Single)
        {
          // When there is no dot and exactly one comma, the comma is taken as the decimal
          // separator: "12,5" becomes 12.5. With several commas they stay, and NumberStyles.Any
          // reads them as thousands separators.
          if(!strVal.Any(c => c == '.'))
          {
            if(strVal.Count(c => c == ',') == 1)
            {
              strVal = strVal.Replace(',', '.');
            }
          }

          float tmpSingle;
          if(float.TryParse(strVal, NumberStyles.Any, CultureInfo.InvariantCulture, out tmpSingle))
          {
            val = tmpSingle;
          }
          else
          {
            val = null;
            return false;
          }
        }
        else if(dataType.TypeCode == TypeCode.Double)
        {
          // Same comma rule as for Single: "3,25" parses as 3.25, while "1,234,5" is left
          // unchanged.
          if(!strVal.Any(c => c == '.'))
          {
            if(strVal.Count(c => c == ',') == 1)
            {
              strVal = strVal.Replace(',', '.');
            }
          }

          double tmpDouble;
          if(double.TryParse(strVal, NumberStyles.Any, CultureInfo.InvariantCulture, out tmpDouble))
          {
            val = tmpDouble;
          }
          else
          {
            val = null;
            return false;
          }
        }
        else if(dataType.TypeCode == TypeCode.Boolean)
        {
          bool tmpBool;
          if(bool.TryParse(strVal, out tmpBool))
          {
            val = tmpBool;
          }
          else
          {
            double tmpDouble;
            // A boolean that is not "True" or "False" falls back to a number, where any non-zero
            // value is true: "0" gives false, "2.5" gives true.
            if(double.TryParse(strVal, NumberStyles.Any, CultureInfo.InvariantCulture, out tmpDouble))
            {
              val = tmpDouble == 0 ? false : true;
            }
            else
            {
              val = null;
              return false;
            }
          }
        }
        else
        {
          // Integer types go through Convert.ChangeType with invariant culture; overflow or a bad
          // format throws and is turned into false by the catch below.
          val = Convert.ChangeType(strVal, dataType.TypeCode, CultureInfo.InvariantCulture);
        }

        return true;
      }
      catch
      {
        val = null;
        return false;
      }
    }

    /// <summary>
    /// Преобразует значение указанного типа данных в строковое представление. Обработка ошибок
    /// </summary>
    public static string Pack(object val)
    {
      if(val == null)
      {
        return null;
      }

      if(val.GetType() == typeof(string))
      {
        return (string)val;
      }

      if(val.GetType() == typeof(DateTime))
      {
        return ((DateTime)val).ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
      }

      if(val.GetType() == typeof(float))
      {
        // "R" round-trip format with invariant culture keeps full precision, so TryUnpack gets
        // back the same float or double.
        return ((float)val).ToString("R", CultureInfo.InvariantCulture);
      }

      if(val.GetType() == typeof(double))
      {
        return ((double)val).ToString("R", CultureInfo.InvariantCulture);
      }

      return Convert.ToString(val, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Представление значения для отображения пользователю
    /// (Вещественные числа округляются до 3-х знаков после запятой)
    /// </summary>
    public string GetDisplayText()
    {
      return GetDisplayText(Value);
    }

    /// <summary>
    /// Представление значения для отображения пользователю
    /// (Вещественные числа округляются до 3-х знаков после запятой)
    /// </summary>
    public static string GetDisplayText(object val)
    {
      if(val == null)
      {
        return null;
      }

      if(val.GetType() == typeof(string))
      {
        return (string)val;
      }

      if(val.GetType() == typeof(DateTime))
      {
        // Unlike Pack, these display formats use the current culture, so the decimal separator may
        // differ from the stored text: 1.23456 shows as "1,235" in a comma culture.
        return ((DateTime)val).ToString("dd.MM.yyyy HH:mm:ss");
      }

      if(val.GetType() == typeof(float))
      {
        return ((float)val).ToString("0.###");
      }

      if(val.GetType() == typeof(double))
      {
        return ((double)val).ToString("0.###");
      }

      return Convert.ToString(val, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Преобразует значение указанного типа данных в другой тип данных. Обработка ошибок.
    /// </summary>
    public static object ConvertDataType(object val, DataTypeInfo dataType, bool throwOnError = false)
    {
      object result;
      if(TryConvertDataType(val, dataType, out result))
      {
        return result;
      }

      if(throwOnError)
      {
        throw new InvalidCastException();
      }

      return null;
    }

    /// <summary>
    /// Преобразует объект в другой тип данных. Обработка ошибок
    /// </summary>
    public static bool TryConvertDataType(object val, DataTypeInfo dataType, out object result)
    {
      try
      {
        result = null;
        if(dataType == null)
        {
          return false;
        }

        if(val == null)
        {
          return true;
        }

        // When the value already has the target type code it is returned as is, without
        // conversion.
        if(Convert.GetTypeCode(val) == dataType.TypeCode)
        {
          result = val;
          return true;
        }

        // Strings are parsed with the same comma and date rules as TryUnpack, not with
        // Convert.ChangeType.
        if(val.GetType() == typeof(string))
        {
          return TryUnpack((string)val, dataType, out result);
        }

        if(dataType.TypeCode == TypeCode.String)
        {
          result = Pack(val);
          return true;
        }

        // Convert.ChangeType here uses the current culture, unlike the invariant parsing above.
        result = Convert.ChangeType(val, dataType.TypeCode);
        return true;
      }
      catch
      {
        result = null;
        return false;
      }
    }

    /// <summary>
    /// Преобразует значение с одной единицой измерения в другую
    /// </summary>
    public MeasureValue ConvertMeasureUnit(MeasureUnitInfo measureUnit)
    {
      if(measureUnit == null)
      {
        return new MeasureValue(ErrorEnum.Err290_ParamUnknownMeasureUnit);
      }

      // An error propagates unchanged, and no conversion is attempted.
      if(Error != ErrorEnum.Ok)
      {
        return new MeasureValue(Error);
      }

      // Same unit type: the value is returned as it is, with no numeric conversion.
      if(MeasureUnit.Type == measureUnit.Type)
      {
        return new MeasureValue(Value, MeasureUnit);
      }

      if(MeasureUnitHelper.IsSameGroup(MeasureUnit, measureUnit))
      {
        if(Value == null)
        {
          return new MeasureValue(null, measureUnit);
        }

        object valDouble;
        // Conversion inside a group works in double, so the result is always a double whatever the
        // original type was.
        if(TryConvertDataType(Value, DataTypeInfo.Double, out valDouble))
        {
          return new MeasureValue(MeasureUnitHelper.Convert((double)valDouble, MeasureUnit, measureUnit), measureUnit);
        }
      }

      return new MeasureValue(ErrorEnum.Err291_ParamInvalidConvertMeasureUnit);
    }

    /// <summary>
    /// Преобразует значение указанного типа данных в другой тип данных
    /// </summary>
    public MeasureValue ConvertDataType(DataTypeInfo dataType)
    {
      if(dataType == null)
      {
        return new MeasureValue(ErrorEnum.Err292_ParamUnknownDataType);
      }

      if(Error != ErrorEnum.Ok)
      {
        return new MeasureValue(Error);
      }

      object result;
      if(TryConvertDataType(Value, dataType, out result))
      {
        return new MeasureValue(result, MeasureUnit);
      }

      return new MeasureValue(ErrorEnum.Err293_ParamInvalidCastDataType);
    }
  }
}
