using System;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data;

/// <summary>
///     Конвертация беззнакового 16-ти битного числа в знаковое
/// </summary>
public class UInt16ToInt16ValueConverter: ValueConverter
{
    /// <summary>
    ///     Конвертация 16-ти битного числа из базы в число PostgreSQL 
    /// </summary>
    /// <param name="value">Входное значение</param>
    /// <returns>Знаковое число</returns>
    public override object ConvertFromStorageType(object value)
    {
        // Reads a signed 16-bit column and reinterprets the bits as unsigned, for example -1 gives
        // 65535; null passes through.
        return value == null ? null : (ushort) Convert.ToInt16(value);
    }

    /// <summary>
    ///     Конвертация 16-ти битного числа из числа PostgreSQL в базе в число
    /// </summary>
    /// <param name="value">Входное значение</param>
    /// <returns>Беззнаковое число</returns>
    public override object ConvertToStorageType(object value)
    {
        // Values above 32767 wrap to negative, for example 65535 is stored as -1, so the full
        // ushort range fits in a signed column.
        return value == null ? null : (short) Convert.ToUInt16(value);
    }

    /// <summary>
    ///     Возвращает marchine тип для хранения 16-ти битного значения
    /// </summary>
    public override Type StorageType => typeof(short);
}
