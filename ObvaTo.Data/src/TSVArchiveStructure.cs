using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Структура для описания элемента архива "Тепловые сети ВИ"
    /// </summary>
    public class TSVArchiveStructure
    {
        /// <summary>
        /// Признак того, что в элементе архива присутствует "минимум" или "максимум" (хотя стекстологических данных)
        /// </summary>
        public bool IsSecondHalf { get; private set; }
        /// <summary>
        /// Байт DIF (мастер-версия протокола)
        /// </summary>
        public byte Dif { get; private set; }
        /// <summary>
        /// Байты DIFЕ (расширения для DIF)
        /// </summary>
        public byte[] Difes { get; private set; }
        /// <summary>
        /// Байт VIF (мастер-версия протокола)
        /// </summary>
        public byte Vif { get; private set; }
        /// <summary>
        /// Байты VIFE (расширения для VIF)
        /// </summary>
        public byte[] Vifes { get; private set; }

        /// <summary>
        /// Признак того, что в данной колонке хранятся различные единицы измерения
        /// (используется для тока, расхода теплотеносителя и тепловой энергии при отображении в АРМе).
        /// </summary>
        public bool IsVariousMeasureUnit { get; private set; }

        /// <summary>
        /// Конструктор для ситуации, когда колонка не содержит единиц измерений (для списков событий, параметров, режимов работы).
        /// </summary>
        /// <param name="isSecondHalf">Признак наличия или отсутствия минимума и максимума</param>
        public TSVArchiveStructure(bool isSecondHalf)
        {
            // Only IsSecondHalf is set here; Dif and Vif stay 0, Difes and Vifes stay null, and
            // IsVariousMeasureUnit stays false, so readers must check for null before using the
            // extension arrays.
            IsSecondHalf = isSecondHalf;
        }
        /// <summary>
        /// Конструктор для ситуации, когда колонка содержит блок "чистых данных", т.е. без занчений единиц измерения.
        /// </summary>
        public TSVArchiveStructure(byte dif, byte vif, bool isSecondHalf = false) : this(dif, null, vif, null, isSecondHalf) { }
        public TSVArchiveStructure(byte dif, byte dife1, byte vif, bool isSecondHalf = false) : this(dif, new[] { dife1 }, vif, null, isSecondHalf) { }
        public TSVArchiveStructure(byte dif, byte dife1, byte dife2, byte vif, bool isSecondHalf = false) : this(dif, new[] { dife1, dife2 }, vif, null, isSecondHalf) { }
        public TSVArchiveStructure(byte dif, byte dife1, byte dife2, byte dife3, byte vif, bool isSecondHalf = false) : this(dif, new[] { dife1, dife2, dife3 }, vif, null, isSecondHalf) { }
        public TSVArchiveStructure(byte dif, byte dife1, byte dife2, byte dife3, byte dife4, byte vif, bool isSecondHalf = false) : this(dif, new[] { dife1, dife2, dife3, dife4 }, vif, null, isSecondHalf) { }
        public TSVArchiveStructure(byte dif, byte[] extraDifes, byte vif, byte[] extraVifes, bool isSecondHalf)
        {
            // The extension arrays are stored by reference, so changes the caller makes to them
            // later show through Difes and Vifes.
            Dif = dif;
            Difes = extraDifes;
            Vif = vif;
            Vifes = extraVifes;
            // IsVariousMeasureUnit is left false; use the six-argument overload when the unit
            // inside the column varies.
            IsSecondHalf = isSecondHalf;
        }
        /// <summary>
        /// Конструктор для ситуации, когда колонка содержит блок net-данных для расхода теплоносителя
        /// (внутри колонки различные единицы измерения, которые разрешаются после получения net данных в VIF, но до начала записи DIF).
        /// </summary>
        public TSVArchiveStructure(byte dif, byte[] extraDifes, byte vif, byte[] extraVifes, bool isSecondHalf, bool isVarious)
        {
            // Same as the five-argument overload, except that IsVariousMeasureUnit is taken from
            // isVarious instead of defaulting to false.
            Dif = dif;
            Difes = extraDifes;
            Vif = vif;
            Vifes = extraVifes;
            IsSecondHalf = isSecondHalf;
            IsVariousMeasureUnit = isVarious;
        }

        /// <summary>
        /// DIB байт (используется в выделенных DIF/VIF байтах для хранения obis). 0 - если не используется. 
        /// </summary>
        public Int64 Dib { get; private set; }
        /// <summary>
        /// VIB байт (используется в выделенных DIF/VIF байтах для хранения obis). 0 - если не используется. 
        /// </summary>
        public Int32 Vib { get; private set; }
        /// <summary>
        /// Конструктор для выделенных DIF/VIF байтов. Используется для хранения Obis.
        /// </summary>
        public TSVArchiveStructure(Int64 fieldNameDIB, Int32 measureUnitVIB, bool isSecondHalf)
        {
            // Dif, Difes, Vif and Vifes are not set here, so this form carries only Dib and Vib
            // and the DIF/VIF fields keep their defaults.
            Dib = fieldNameDIB;
            Vib = measureUnitVIB;
            IsSecondHalf = isSecondHalf;
        }
        /// <summary>
        /// Конструктор для выделенных DIF/VIF байтов. Используется для хранения Obis. isVariousMeasureUnit используется для хранения мажорного номера (кода).
        /// </summary>
        /// <param name="fieldNameDIB">Байт DIB для хранения мажорного номера Obis.</param>
        /// <param name="measureUnitVIB">Байт VIB для хранения минорного номера Obis.</param>
        /// <param name="isSecondHalf">Признак того, что в элементе архива содержится 2 блока данных (обычные + min или max)</param>
        /// <param name="isVariousMeasureUnit">Признак мажорного номера Obis (должно быть true для однозначной интерпретации).</param>
        public TSVArchiveStructure(Int64 fieldNameDIB, Int32 measureUnitVIB, bool isSecondHalf, bool isVariousMeasureUnit)
        {
            // Here IsVariousMeasureUnit holds the Obis major-number flag rather than a unit flag,
            // so code reading it must know which constructor built the instance.
            Dib = fieldNameDIB;
            Vib = measureUnitVIB;
            IsSecondHalf = isSecondHalf;
            IsVariousMeasureUnit = isVariousMeasureUnit;
        }
    }
}
