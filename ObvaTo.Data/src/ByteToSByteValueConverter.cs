using System;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data;

/// <summary>
///     Конвертация беззнакового 8-ми битного числа в знаковое
/// </summary>
public class ByteToSByteValueConverter : ValueConverter
{
    /// <summary>
    ///     Конвертация 8-ми битного числа из базы
    /// </summary>
    /// <param name="value">Входное число</param>
    /// <returns>Знаковое число</returns>
    public override object ConvertFromStorageType(object value)
    {
        // Direct unboxing needs the stored value to be boxed exactly as sbyte; -1 reads back as
        // 255.
        return value == null ? null : (byte?) (sbyte) value;
    }

    /// <summary>
    ///     Конвертация 8-ми битного числа
    /// </summary>
    /// <param name="value">Входное значение</param>
    /// <returns>Беззнаковое число</returns>
    public override object ConvertToStorageType(object value)
    {
        // The value must be a boxed byte; 200 is stored as -56 and reads back unchanged.
        return value == null ? null : (sbyte) (byte) value;
    }

    /// <summary>
    ///     Возвращает marchine тип для хранения 8-ти битного значения
    /// </summary>
    public override Type StorageType => typeof(sbyte);
}
