using System;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data;

/// <summary>
///     Конвертация беззнакового 32-х битного числа в знаковое
/// </summary>
public class UInt32ToInt32ValueConverter : ValueConverter
{
    /// <summary>
    ///     Конвертация 32-х битного числа из базы в число PostgreSQL 
    /// </summary>
    /// <param name="value">Входное значение</param>
    /// <returns>Знаковое число</returns>
    public override object ConvertFromStorageType(object value)
    {
        // Bit reinterpretation of a signed 32-bit column, for example -1 reads back as 4294967295.
        return value == null ? null : (uint) Convert.ToInt32(value);
    }

    /// <summary>
    ///     Конвертация 32-х битного числа из числа PostgreSQL в базе в число
    /// </summary>
    /// <param name="value">Входное значение</param>
    /// <returns>Беззнаковое число</returns>
    public override object ConvertToStorageType(object value)
    {
        // Values above 2147483647 wrap to negative, for example 4294967295 is stored as -1.
        return value == null ? null : (int) Convert.ToUInt32(value);
    }

    /// <summary>
    ///     Возвращает marchine тип для хранения 32-х битного значения
    /// </summary>
    public override Type StorageType => typeof(int);
}
