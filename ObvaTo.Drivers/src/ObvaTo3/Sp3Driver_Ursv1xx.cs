/*
 * Builds request frames for a device that speaks Modbus-style function codes, and turns its
 * replies into display text. FillRequestRead and FillRequestWrite encode a ClientTask's m_Format,
 * register codes and new value into request bytes. UnpackAnswer checks each reply with
 * CheckAnswer, then either renders a change-journal record (format 16) using arcStructure, or
 * decodes a typed value with UnpackFormat and formats it with Algoritm or SpecAlgoritm. Results go
 * into myTask.m_Answer as fields that start with a tab and end with a 0x0C byte. State passes
 * between calls only through the task: a write stores the sent value in m_Answer for the echo
 * decode, and format 19 carries iStage and m_Answer across two successive reads.
 */
using ObvaTo.Data.Transport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Overrides the Sp3Driver request and answer hooks for one device family. All per-request
    /// state lives in ClientTask; the only instance data is the arcStructure table, which the shown
    /// code only reads.
    /// </summary>
    class Sp3Driver_Ursv1xx : Sp3Driver
    {

	/// <summary>
	/// One entry of the change-journal parameter table: a display name and a type code. The type
	/// code chooses how UnpackAnswer decodes the record's value bytes: 1 is a float, 2 a byte, 3 a
	/// UInt16, and 4 or anything else a UInt32.
	/// </summary>
	private struct ControlJournal
	{
	    internal readonly string ParamName;
	    internal readonly int ParamType;
	    internal ControlJournal(string ParamName, int ParamType)
		{
			this.ParamName = ParamName; this.ParamType = ParamType;
		}
	};

	/// <summary>
	/// Indexed directly by the 16-bit parameter index in a journal record (reply bytes 6 and 7), so
	/// an entry's position is its index and inserting or removing entries shifts every later name
	/// and type. The trailing numbers give each position. An index at or beyond Length is shown as
	/// a bare number and decoded as UInt32.
	/// </summary>
	private ControlJournal[] arcStructure =
        {
		new ControlJournal("Скорость УЗС для рассчета осевой базы Соб 0", 1),               //0
		new ControlJournal("Скорость УЗС для рассчета осевой базы Соб 1", 1),               //1
		new ControlJournal("Тип выхода УНИВ.ВЫХОД 1 ", 2),                                  //2
		new ControlJournal("Тип выхода УНИВ.ВЫХОД 2 ", 2),                                  //3
		new ControlJournal("Тип выхода УНИВ.ВЫХОД 3 ", 2),                                  //4
		new ControlJournal("Тип выхода УНИВ.ВЫХОД 4 ", 2),                                  //5
		new ControlJournal("Индекс связи для частотного выхода УНИВ.ВЫХОД 1", 1),           //6
		new ControlJournal("Индекс связи для частотного выхода УНИВ.ВЫХОД 2", 1),           //7
		new ControlJournal("Индекс связи для частотного выхода УНИВ.ВЫХОД 3", 1),           //8
		new ControlJournal("Индекс связи для частотного выхода УНИВ.ВЫХОД 4", 1),           //9
		new ControlJournal("Индекс связи для импульсного  выхода УНИВ.ВЫХОД 1", 1),         //10
		new ControlJournal("Индекс связи для импульсного  выхода УНИВ.ВЫХОД 2", 1),         //11
		new ControlJournal("Индекс связи для импульсного  выхода УНИВ.ВЫХОД 3", 1),         //12
		new ControlJournal("Индекс связи для импульсного  выхода УНИВ.ВЫХОД 4", 1),         //13
		new ControlJournal("Индекс связи для логического выхода УНИВ.ВЫХОД 1", 1),          //14
		new ControlJournal("Индекс связи для логического выхода УНИВ.ВЫХОД 2", 1),          //15
		new ControlJournal("Индекс связи для логического выхода УНИВ.ВЫХОД 3", 1),          //16
		new ControlJournal("Индекс связи для логического выхода УНИВ.ВЫХОД 4", 1),          //17
		new ControlJournal("Активное состояние УНИВ.ВЫХОД 1", 1),                           //18
		new ControlJournal("Активное состояние УНИВ.ВЫХОД 2", 1),                           //19
		new ControlJournal("Активное состояние УНИВ.ВЫХОД 3", 1),                           //20
		new ControlJournal("Активное состояние УНИВ.ВЫХОД 4", 1),                           //21
		new ControlJournal("Длительность импульса УНИВ.ВЫХОД 1", 3),                        //22
		new ControlJournal("Длительность импульса УНИВ.ВЫХОД 2", 3),                        //23
		new ControlJournal("Длительность импульса УНИВ.ВЫХОД 3", 3),                        //24
		new ControlJournal("Длительность импульса УНИВ.ВЫХОД 4", 3),                        //25
		new ControlJournal("Коэффициент преобразования KP 0", 1),                           //26
		new ControlJournal("Коэффициент преобразования KP 1", 1),                           //27
		new ControlJournal("Коэффициент преобразования KP 2", 1),                           //28
		new ControlJournal("Коэффициент преобразования KP 3", 1),                           //29
		new ControlJournal("Вес импульса KI 0", 1),                                         //30
		new ControlJournal("Вес импульса KI 1", 1),                                         //31
		new ControlJournal("Вес импульса KI 2", 1),                                         //32
		new ControlJournal("Вес импульса KI 3", 1),                                         //33
		new ControlJournal("Максимальная частота Fmax 0", 1),                              //34
		new ControlJournal("Максимальная частота Fmax 1", 1),                              //35
		new ControlJournal("Максимальная частота Fmax 2", 1),                              //36
		new ControlJournal("Максимальная частота Fmax 3", 1),                              //37
		new ControlJournal("Максимальное значение параметра Qвп 0", 1),                     //38
		new ControlJournal("Максимальное значение параметра Qвп 1", 1),                     //39
		new ControlJournal("Максимальное значение параметра Qвп 2", 1),                     //40
		new ControlJournal("Максимальное значение параметра Qвп 3", 1),                     //41
		new ControlJournal("Минимальное значение параметра Qнп 0", 1),                      //42
		new ControlJournal("Минимальное значение параметра Qнп 1", 1),                      //43
		new ControlJournal("Минимальное значение параметра Qнп 2", 1),                      //44
		new ControlJournal("Минимальное значение параметра Qнп 3", 1),                      //45
		new ControlJournal("Тип датчика ОСН.ПАРАМ. 1к", 2),                                 //46
		new ControlJournal("Тип датчика ОСН.ПАРАМ. 2к", 2),                                 //47
		new ControlJournal("Схема уcтановки датчиков ОСН.ПАРАМ. 1к", 2),                    //48
		new ControlJournal("Схема уcтановки датчиков ОСН.ПАРАМ. 2к", 2),                    //49
		new ControlJournal("Схема уcтановки датчиков (для modbus) ОСН.ПАРАМ. 1к", 2),       //50
		new ControlJournal("Схема уcтановки датчиков (для modbus) ОСН.ПАРАМ. 2к", 2),       //51
		new ControlJournal("Материал стенки МАТЕР.СТ. 1к", 2),                              //52
		new ControlJournal("Материал стенки МАТЕР.СТ. 2к", 2),                              //53
		new ControlJournal("Скорость УЗ в стенке Сст. 0", 1),                               //54
		new ControlJournal("Скорость УЗ в стенке Сст. 1", 1),                               //55
		new ControlJournal("Толщина стенки hст 0", 1),                                      //56
		new ControlJournal("Толщина стенки hст 1", 1),                                      //57
		new ControlJournal("Материал покрытия МАТ.ПОКР. 1к", 2),                           //58
		new ControlJournal("Материал покрытия МАТ.ПОКР. 2к", 2),                           //59
		new ControlJournal("Скорость УЗ в покрытии для ручного ввода МАТ.ПОКР. 1к", 1),     //60
		new ControlJournal("Скорость УЗ в покрытии для ручного ввода МАТ.ПОКР. 2к", 1),     //61
		new ControlJournal("Толщина покрытия hпок  0", 1),                                 //62
		new ControlJournal("Толщина покрытия hпок  1", 1),                                 //63
		new ControlJournal("Длина окружности Lокр 0", 1),                                  //64
		new ControlJournal("Длина окружности Lокр 1", 1),                                  //65
		new ControlJournal("Диаметр наружный Dнар 0", 1),                                  //66
		new ControlJournal("Диаметр наружный Dнар 1", 1),                                  //67
		new ControlJournal("Диаметр в плоскости ПЭА Dпэа 0", 1),                           //68
		new ControlJournal("Диаметр в плоскости ПЭА Dпэа 1", 1),                           //69
		new ControlJournal("Диаметр внутренний Dвн 0", 1),                                 //70
		new ControlJournal("Диаметр внутренний Dвн 1", 1),                                 //71
		new ControlJournal("База прибора Lб 0", 1),                                        //72
		new ControlJournal("База прибора Lб 1", 1),                                        //73
		new ControlJournal("Осевая база Lоб 0", 1),                                        //74
		new ControlJournal("Осевая база Lоб 1", 1),                                        //75
		new ControlJournal("Шероховатость d 0", 1),                                        //76
		new ControlJournal("Шероховатость d 1", 1),                                        //77
		new ControlJournal("Вязкость 0", 1),                                               //78
		new ControlJournal("Вязкость 1", 1),                                               //79
		new ControlJournal("Аксиальная база прибора Lакс 0", 1),                           //80
		new ControlJournal("Аксиальная база прибора Lакс 1", 1),                           //81
		new ControlJournal("K1 0", 1),                                                     //82
		new ControlJournal("K1 1", 1),                                                     //83
		new ControlJournal("K2 0", 1),                                                     //84
		new ControlJournal("K2 1", 1),                                                     //85
		new ControlJournal("K3 0", 1),                                                     //86
		new ControlJournal("K3 1", 1),                                                     //87
		new ControlJournal("Kп КАЛИБ.КОЭФ. 1к", 1),                                        //88
		new ControlJournal("Kп КАЛИБ.КОЭФ. 2к", 1),                                        //89
		new ControlJournal("Фазовая скорость U 0", 1),                                     //90
		new ControlJournal("Фазовая скорость U 1", 1),                                     //91
		new ControlJournal("Время инерции ОБРАБ.РЕЗ. 1к", 3),                               //92
		new ControlJournal("Время инерции ОБРАБ.РЕЗ. 2к", 3),                               //93
		new ControlJournal("Максимальное Ускорение Уск. 0", 1),                            //94
		new ControlJournal("Максимальное Ускорение Уск. 1", 1),                            //95
		new ControlJournal("Максимальная скорость потока Vmax 0", 1),                      //96
		new ControlJournal("Максимальная скорость потока Vmax 1", 1),                      //97
		new ControlJournal("Отсечка Отс 0", 1),                                            //98
		new ControlJournal("Отсечка Отс 1", 1),                                            //99
		new ControlJournal("Знак потока (индекс) ОБРАБ.РЕЗ. 1к", 2),                        //100
		new ControlJournal("Знак потока (индекс) ОБРАБ.РЕЗ. 2к", 2),                        //101
		new ControlJournal("Смещение нуля dT0 0", 1),                                      //102
		new ControlJournal("Смещение нуля dT0 1", 1),                                      //103
		new ControlJournal("Дополнительная задержка Pд 0", 1),                             //104
		new ControlJournal("Дополнительная задержка Pд 1", 1),                             //105
		new ControlJournal("Скорость ультразвука табличная Cтаб 0", 1),                    //106
		new ControlJournal("Скорость ультразвука табличная Cтаб 1", 1),                    //107
		new ControlJournal("Весовой коэфициент КАЛИБ.КОЭФ. 1к", 1),                         //108
		new ControlJournal("Весовой коэфициент КАЛИБ.КОЭФ. 2к", 1),                         //109
		new ControlJournal("Секретный коэфициент Ks 0", 1),                                //110
		new ControlJournal("Секретный коэфициент Ks 1", 1),                                //111
		new ControlJournal("Размер буфера медианного усреднения ОБРАБ.РЕЗ. 1к", 2),         //112
		new ControlJournal("Размер буфера медианного усреднения ОБРАБ.РЕЗ. 2к", 2),         //113
		new ControlJournal("Размер буфера арифметического усреднения ОБРАБ.РЕЗ. 1к", 3),    //114
		new ControlJournal("Размер буфера арифметического усреднения ОБРАБ.РЕЗ. 2к", 3),    //115
		new ControlJournal("Коэффициент фильтра усреднения времени пролета ОБРАБ.РЕЗ. 1к", 1),    //116
		new ControlJournal("Коэффициент фильтра усреднения времени пролета ОБРАБ.РЕЗ. 2к", 1),    //117
		new ControlJournal("Частота зонда Fзонд 0", 2),                                         //118
		new ControlJournal("Частота зонда Fзонд 1", 2),                                         //119
		new ControlJournal("Длина зонда ОСН.ПАРАМ. 1к", 2),                                     //120
		new ControlJournal("Длина зонда ОСН.ПАРАМ. 2к", 2),                                     //121
		new ControlJournal("Включение АРУ ОСН.ПАРАМ. 1к", 2),                                   //122
		new ControlJournal("Включение АРУ ОСН.ПАРАМ. 2к", 2),                                   //123
		new ControlJournal("Нижняя граница мощности сигнала для регулировки АРУ ОСН.ПАРАМ. 1к", 3),    //124
		new ControlJournal("Нижняя граница мощности сигнала для регулировки АРУ ОСН.ПАРАМ. 2к", 3),    //125
		new ControlJournal("Верхняя граница мощности сигнала для регулировки АРУ ОСН.ПАРАМ. 1к", 3),    //126
		new ControlJournal("Верхняя граница мощности сигнала для регулировки АРУ ОСН.ПАРАМ. 2к", 3),    //127
		new ControlJournal("Включение контроля по амплитуде ОСН.ПАРАМ. 1к", 2),                          //128
		new ControlJournal("Включение контроля по амплитуде ОСН.ПАРАМ. 2к", 2),                          //129
		new ControlJournal("Коэффициент усиления при ручной регулировке ОСН.ПАРАМ. 1к", 2),         //130
		new ControlJournal("Коэффициент усиления при ручной регулировке ОСН.ПАРАМ. 2к", 2),         //131
		new ControlJournal("Напряжение зонда", 2),                                                  //132
		new ControlJournal("Нижняя граница зоны поиска сигнала, мкс Tмин 0", 1),                    //133
		new ControlJournal("Нижняя граница зоны поиска сигнала, мкс Tмин 1", 1),                    //134
		new ControlJournal("Верхняя граница зоны поиска сигнала, мкс Tмакс 0", 1),                  //135
		new ControlJournal("Верхняя граница зоны поиска сигнала, мкс Tмакс 1", 1),                  //136
		new ControlJournal("Нижняя граница фильтра по частоте ОСН.ПАРАМ. 1к", 2),                   //137
		new ControlJournal("Нижняя граница фильтра по частоте ОСН.ПАРАМ. 2к", 2),                   //138
		new ControlJournal("Верхняя граница фильтра по частоте ОСН.ПАРАМ. 1к", 2),                  //139
		new ControlJournal("Верхняя граница фильтра по частоте ОСН.ПАРАМ. 2к", 2),                  //140
		new ControlJournal("Включение измерений на канале ОСН.ПАРАМ. 1к", 2),                       //141
		new ControlJournal("Включение измерений на канале ОСН.ПАРАМ. 2к", 2),                       //142
		new ControlJournal("Порог обнаружения полезного сигнала ОСН.ПАРАМ. 1к", 4),                 //143
		new ControlJournal("Порог обнаружения полезного сигнала ОСН.ПАРАМ. 2к", 4),                 //144
		new ControlJournal("Частота опорного кварца", 4),                                           //145
		new ControlJournal("Нижняя уставка НУ 0", 1),                                               //146
		new ControlJournal("Нижняя уставка НУ 1", 1),                                               //147
		new ControlJournal("Верхняя уставка ВУ 0", 1),                                              //148
		new ControlJournal("Верхняя уставка ВУ 1", 1),                                              //149
		new ControlJournal("Обнуление глобальных объемов по ModBus", 2),                            //150
		new ControlJournal("Обнуление глобальных объемов из меню", 2),                              //151
		new ControlJournal("Запуск автоматической калибровки частоты УСТ.част. 1 канал", 2),       //152
		new ControlJournal("Запуск автоматической калибровки частоты УСТ.част. 2 канал", 2),       //153
		new ControlJournal("Сброс настроек измерений по умолчанию Сброс 0", 2),                     //154
		new ControlJournal("Сброс настроек измерений по умолчанию Сброс 1", 2),                     //155
		new ControlJournal("Статус поверки", 2),                                                    //156
		new ControlJournal("Запуск и остановка поверки по Modbus", 2),                              //157
		new ControlJournal("Инициализация прибора по умолчанию", 2),                                //158
		new ControlJournal("Конфигурация прибора (канальный/лучевой)", 2),                          //159
		new ControlJournal("Серийный номер", 4),                                                    //160
        };

	/// <summary>
	/// Puts the column-title row into m_Answer, but only for format 16; any other format leaves
	/// m_Answer untouched. The fields use the same tab prefix and 0x0C terminator as the journal
	/// rows built in UnpackAnswer.
	/// </summary>
	private void FillStruct(ClientTask myTask)
	{
	    if (myTask.m_Format == 16)
		{
		myTask.m_Answer = "\tДатаВремя1" + (char)0x0C + "\tНазвание параметра" + (char)0x0C + "\tЗначение после изменения" + (char)0x0C;
		}
	}

	/// <summary>
	/// Maps the task format and direction (iFlag 0 for read, anything else for write) to the
	/// function code the reply must start with, then compares that code with byte 0. Returns 0 on a
	/// match, 51 for a reply shorter than two bytes, 2 for an unknown format and 52 for any other
	/// leading code. A reply carrying the expected code with bit 0x80 set is a Modbus exception: it
	/// returns 60 when byte 1 is 2 or 3 and 50 otherwise. For example, format 9 on write expects 6,
	/// so a reply starting 0x86, 0x02 gives 60.
	/// </summary>
	private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
	{
	    // Two bytes are the most the checks below read: the function code and, for an exception,
	    // its code.
	    if (Answer.GetSize() < 2)
		return 51;

	    byte bCode; // Code received

	    switch(iFormat)
	    {
		case 1: // 0x01 LONG (DWORD, UINT32)
		case 3: // 0x03 FLOAT
		    if (iFlag==0)
			bCode = 3;
		    else
			bCode = 16;
		    break;
		case 2: // 0x02 LONG (DWORD, UINT32)
		case 4: // 0x04 FLOAT
		case 6: // 0x06 INT8
		case 8: // 0x08 INT16
		case 10:// 0x10 UINT16
		case 12:// 0x12 STRING
		    bCode = 4;
		    break;
		case 32:// 0x20 ОБОБЩЕННОЕ ДЕРЕВО УСТРОЙСТВА
		    if (iFlag == 0)
			bCode = 4;
		    else // Mассив для записи дерева
			bCode = 16;
		    break;
		case 5: // 0x05 BOOL/BYTE
		case 7: // 0x07 INT8
		case 9: // 0x09 INT16
		case 11:// 0x11 UINT16
		    if (iFlag==0)
			bCode = 3;
		    else
			bCode = 6;
		    break;
		case 13: // 0x13 STRING НАЗВАНИЕ ПРИБОРА
		    bCode = 17;
		    break;
		// Matches FillRequestRead, which sends bare function 17 for the header request (length and
		// start both zero) and function 65 for a journal record.
		case 16: // 0x10 STRUCT
		    if (m_mLen==0 && m_mStart==0)
			bCode = 17;//запрос идентификатора строки таблицы 1 ИС для отображения стр форматом 16(нужен идентификатор строки ДВИ конкретного узла)
		    else
			bCode = 65; // (Запрос ИС)
		    break;
		case 17:// 0x11 DOUBLE
		    if (iFlag==0) // Ответы на чтение
			bCode = 4;
		    else // Ответы на запись
			bCode = 16;
		    break;
		case 19:// 0x13 DOUBLE (дробное)
		    if (iFlag==0) // Ответы на чтение
			bCode = 4;
		    else // Ответы на запись
			bCode = 16;
		    break;
		case 21:// 0x15 BYTE
		    if (iFlag==0) // Ответы на чтение
			bCode = 3;
		    else // Ответы на запись
			bCode = 16;
		    break;
		default:
		    return 2;
	    }

	    if (Answer.GetAt(0) != bCode)
	    {
		// Byte 1 is read as an exception code only when the high bit is set on the expected
		// function. UnpackAnswer treats both 50 and 60 as a refusal by the device.
		if (Answer.GetAt(0) == (bCode | 128))
		{
		    bCode = Answer.GetAt(1);
		    if (bCode == 2 || bCode == 3)
			return 60;
		    return 50;
		}
		else
		    return 52;
	    }

	    return 0;
	}

        /// <summary>
        /// Decodes the reply body into one of the ref value slots and sets iDataType to name that
        /// slot. Multi-byte values arrive most significant byte first and are reversed before
        /// BitConverter, so they decode correctly on a little-endian host. On a read the value
        /// comes from the reply. On a write the reply only echoes register and count, so after
        /// checking them the value is parsed back from myTask.m_Answer, where FillRequestWrite left
        /// the sent value. Returns 51 for a short reply, 53 for a wrong echoed register, 22 for a
        /// wrong echoed count, 23 if m_Answer does not parse and 2 for a format with no case.
        /// </summary>
        private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType,
	    ref UInt32 dwValue,
	    ref float flValue,
	    ref byte bValue,
	    ref sbyte chValue,
	    ref UInt16 wValue,
	    ref Int16 shValue,
	    ref string strValue,
	    ref double dValue,
	    ClientTask myTask,
	    byte[] Answer,
	    ref int iFlagReadWrite)
	{
	    UInt32 dwTemp;

	    switch (myTask.m_Format)
	    {
		case 1: // 0x01 LONG (DWORD, UINT32)
		    if (iFlagReadWrite == 0)
		    {
			if (Answer.GetSize() < 6)
			    return 51;
			iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
			// The value sits in bytes 2..5, after the function code and byte count; for example 00
			// 00 01 2C gives 300.
			dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
		    }
		    else
		    {
			if (Answer.GetSize() < 5)
			    return 51;
			dwTemp = Answer.GetAt(1);
			dwTemp <<= 8;
			dwTemp |= Answer.GetAt(2);
			// Bytes 1..2 of a function-16 echo hold the starting register, which must equal the
			// m_ReadCode that FillRequestWrite put in the request.
			if (dwTemp != myTask.m_ReadCode)
			    return 53;
			dwTemp = Answer.GetAt(3);
			dwTemp <<= 8;
			dwTemp |= Answer.GetAt(4);
			// Bytes 3..4 hold the number of registers written. Format 1 writes two, so any other
			// count returns 22, which UnpackAnswer reports as rejected data.
			if (dwTemp != 0x02)
			    return 22;
			iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
			// The echo carries no value, so the value shown is the text FillRequestWrite stored in
			// m_Answer.
			if (!myTask.m_Answer.Scanf(out dwValue))
			    return 23;
		    }
		    break;
		case 2: // 0x02 LONG (DWORD, UINT32)
		    if (iFlagReadWrite == 0)
		    {
			if (Answer.GetSize() < 6)
			    return 51;
			iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
			dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
		    }
		    else
		    {
			if (Answer.GetSize() < 5)
			    return 51;
			dwTemp = Answer.GetAt(1);
			dwTemp <<= 8;
			dwTemp |= Answer.GetAt(2);
			if (dwTemp != myTask.m_ReadCode)
			    return 53;
			dwTemp = Answer.GetAt(3);
			dwTemp <<= 8;
			dwTemp |= Answer.GetAt(4);
			if (dwTemp != 0x02)
			    return 22;
			iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
			if (!myTask.m_Answer.Scanf(out dwValue))
			    return 23;
		    }
		    break;
		case 3: // 0x03 FLOAT
		    if (iFlagReadWrite == 0)
		    {
			if (Answer.GetSize() < 6)
			    return 51;
			iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
			flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
		    }
		    else
		    {
			if (Answer.GetSize() < 5)
			    return 51;
			dwTemp = Answer.GetAt(1);
			dwTemp <<= 8;
			dwTemp |= Answer.GetAt(2);
			// The register the echo must name depends on iStage: m_ReadCode at stage 0 and
			// m_WriteCode afterwards.
			if (myTask.iStage == 0)
			{
			    if (dwTemp != myTask.m_ReadCode)
				return 53;
			}
			else
			{
			    if (dwTemp != myTask.m_WriteCode)
				return 53;
			}
			dwTemp = Answer.GetAt(3);
			dwTemp <<= 8;
			dwTemp |= Answer.GetAt(4);
			if (dwTemp != 0x02)
			    return 22;
			iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
			if (!myTask.m_Answer.Scanf(out flValue))
			    return 23;
		    }
		    break;
		case 4: // 0x04 FLOAT
		    // Format 4 has no write branch, so this float decoding runs whatever iFlagReadWrite
		    // is.
		    if (Answer.GetSize() < 6)
			return 51;
		    iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
		    flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
		    break;
		case 5: // 0x05 BYTE,BOOL
		    if (iFlagReadWrite == 0)
		    {
			if (Answer.GetSize() < 4)
			    return 51;
			// Byte 1 is the byte count, which is 2 for a one-register read. The value is the low
			// byte at index 3; the high byte at index 2 is ignored.
			if (Answer.GetAt(1) != 0x02)
			    return 54;
			iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
			bValue = Answer.GetAt(3);
		    }
		    else
		    {
			if (Answer.GetSize() < 5)
			    return 51;
			dwTemp = Answer.GetAt(1);
			dwTemp <<= 8;
			dwTemp |= Answer.GetAt(2);
			if (dwTemp != myTask.m_ReadCode)
			    return 53;
			iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
			// A function-6 echo repeats the register (bytes 1..2) and the 16-bit value (bytes
			// 3..4). Index 4 is the low byte, where FillRequestWrite put the written byte.
			bValue = Answer.GetAt(4);
		    }
		    break;
		case 6: // 0x06 INT8
		    if (Answer.GetSize() < 4)
			return 51;
		    if (Answer.GetAt(1) != 0x02)
			return 54;

		    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
		    bValue = Answer.GetAt(3);
		    break;
		case 9: // 0x09 INT16
		    if (iFlagReadWrite == 0)
		    {
			if (Answer.GetSize() < 4)
			    return 51;
			if (Answer.GetAt(1) != 0x02)
			    return 54;
			iDataType = Sp3DriverDataTypeEnum.t5_UShort;
			wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
		    }
		    else
		    {
			if (Answer.GetSize() < 5)
			    return 51;
			dwTemp = Answer.GetAt(1);
			dwTemp <<= 8;
			dwTemp |= Answer.GetAt(2);
			if (dwTemp != myTask.m_ReadCode)
			    return 53;
			iDataType = Sp3DriverDataTypeEnum.t5_UShort;
			// Function 6 echoes the written value, so bytes 3..4 are decoded directly instead of
			// parsing m_Answer.
			wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
		    }
		    break;
		case 10: // 0x10 INT16
		    if (Answer.GetSize() < 4)
			return 51;
		    if (Answer.GetAt(1) != 0x02)
			return 54;

		    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
		    wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
		    break;
		case 13: // 0x13 STRING НАЗВАНИЕ ПРИБОРА
		    if (Answer.GetSize() < 2)
			return 51;
		    iDataType = Sp3DriverDataTypeEnum.t7_String;
		    // The function-17 reply text starts at index 2 and is cut at the first zero byte; with
		    // no zero byte, the whole rest is taken. It is decoded with Windows code page 1251.
		    strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
		    break;
		case 17: // 0x11 DOUBLE
		    if (iFlagReadWrite == 0)
		    {
			if (Answer.GetSize() < 10)
			    return 51;
			iDataType = Sp3DriverDataTypeEnum.t8_Double;
			// The double is the sum of two 32-bit parts: a signed integer at bytes 2..5 and a
			// float at bytes 6..9. For example, 5 and 0.25 give 5.25.
			dValue = BitConverter.ToInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
			dValue += BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
		    }
		    else
		    {
			if (Answer.GetSize() < 5)
			    return 51;
			dwTemp = Answer.GetAt(1);
			dwTemp <<= 8;
			dwTemp |= Answer.GetAt(2);
			if (dwTemp != myTask.m_ReadCode)
			    return 53;
			dwTemp = Answer.GetAt(3);
			dwTemp <<= 8;
			dwTemp |= Answer.GetAt(4);
			// A format-17 write covers four registers, the count that FillRequestWrite sends for
			// this format.
			if (dwTemp != 0x04)
			    return 22;
			iDataType = Sp3DriverDataTypeEnum.t8_Double;
			if (!myTask.m_Answer.Scanf(out dValue))
			    return 23;
		    }
		    break;
		case 19: // 0x13 DOUBLE (дробное)
		    int iTempInt;
		    // Format 19 reads the whole part and the fraction with two separate requests. Stage 0
		    // keeps the integer part as text in m_Answer and returns before iDataType is set;
		    // UnpackAnswer then moves the task to stage 1.
		    if (myTask.iStage == 0)
		    {
			if (Answer.GetSize() < 6)
			    return 51;
			iTempInt = BitConverter.ToInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
			myTask.m_Answer = iTempInt.ToString();
                        myTask.bClear = true;
			return 0;
		    }
		    else
		    {
			if (Answer.GetSize() < 6)
			    return 51;
			// The stage-1 reply holds the float part at bytes 2..5, read from m_WriteCode by
			// FillRequestRead. It is added to the integer recovered from m_Answer, so "12" and 0.5
			// give 12.5.
			if (!myTask.m_Answer.Scanf(out iTempInt))
			    return 23;
			iDataType = Sp3DriverDataTypeEnum.t8_Double;
			dValue = iTempInt;
			dValue += BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
		    }
		    break;
		default:
		    return 2;
	    }
	    return 0;
	}

        /// <summary>
        /// Turns the decoded value into display text. Algorithm codes 5 and 14 read dwValue
        /// whatever iDataType says. Any other code formats the slot named by iDataType, with floats
        /// and doubles given seven significant digits and a point as the decimal mark. Returns 9
        /// when iDataType is t0_Unknown or has no case here.
        /// </summary>
        private int Algoritm(ref Sp3DriverDataTypeEnum iDataType,
	    ref UInt32 dwValue,
	    ref float flValue,
	    ref byte bValue,
	    ref sbyte chValue,//8 бит
	    ref UInt16 wValue,
	    ref Int16 shValue,//16 бит
	    ref string strValue,
	    ref double dValue,
	    ClientTask myTask,
	    ref int iFlagReadWrite,
	    ref string Value)
	{
	    UInt32 dwTemp1, dwTemp2;

	    switch (myTask.m_AlgorithmCode)
	    {
		case 5: // DateTime
		    // dwValue is taken as a count of seconds and turned into a date-time; FillRequestWrite
		    // does the reverse with DateToSecs.
		    Value = dwValue.TranslateSecsToDate().FormatDateTime(false, 0);
		    break;
		case 14: // тут эмуляция
		    // Seconds are shown as hours:minutes, with minutes padded to two digits and leftover
		    // seconds dropped. For example, 3725 gives 3725/3600 = 1 hour and 125/60 = 2 minutes,
		    // so "1:02".
		    dwTemp1 = dwValue / 3600;
		    dwTemp2 = dwValue % 3600;
		    dwTemp2 /= 60;
		    Value = dwTemp1.ToString() + ":" + dwTemp2.ToString("D2");
		    break;
		default:
		    switch (iDataType)
		    {
			case Sp3DriverDataTypeEnum.t1_DWORD:
			    Value = dwValue.ToString();
			    break;
			case Sp3DriverDataTypeEnum.t2_FLOAT:
			    Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
			    break;
			case Sp3DriverDataTypeEnum.t3_BYTE:
			    Value = bValue.ToString();
			    break;
			case Sp3DriverDataTypeEnum.t4_SByte:
			    Value = chValue.ToString();
			    break;
			case Sp3DriverDataTypeEnum.t5_UShort:
			    Value = wValue.ToString();
			    break;
			case Sp3DriverDataTypeEnum.t6_Short:
			    Value = shValue.ToString();
			    break;
			case Sp3DriverDataTypeEnum.t7_String:
			    Value = strValue;
			    break;
			case Sp3DriverDataTypeEnum.t8_Double:
			    Value = dValue.ToString("G7", CultureInfo.InvariantCulture);
			    break;
			default:
			    return 9;
		    }
		    break;
	    }
	    return 0;
	}

	/// <summary>
	/// Used when the task's units ID is 36. It takes the unit text from the node's own unit
	/// settings and rescales the value, keyed by m_ParPar: 1004 treats the float as m3/h and 1006
	/// treats the value as m3. Returns 12 for an unknown unit setting and 11 for any other
	/// parameter. The result has four decimals with a point.
	/// </summary>
	private int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType,
	    ref UInt32 dwValue,
	    ref float flValue,
	    ref byte bValue,
	    ref sbyte chValue,
	    ref UInt16 wValue,
	    ref Int16 shValue,
	    ref string strValue,
	    ref double dValue,
	    ClientTask myTask,
	    UzelDesc myUzel,
	    ref int iFlagReadWrite,
	    ref string Value,
	    ref string Unit)
	{
	    switch (myTask.m_ParPar)
	    {
		case 1004:
		    // Only flValue is read here, so parameter 1004 relies on a format that decodes into
		    // the float slot.
		    dValue = flValue;

		    switch (myUzel.m_iUnits1)
		    {
			case 1:
			    Unit = "м3/ч";
			    break;
			case 2:
			    Unit = "л/мин";
			    // 16.666667 is 1000 litres per 60 minutes: 3.6 m3/h becomes 60.0000 l/min, or with
			    // setting 3, 3.6/3600 = 0.0010 m3/s.
			    dValue *= 16.666667; // Перевод в л/мин
			    break;
			case 3:
			    Unit = "м3/с";
			    dValue /= 3600; // Перевод в м3/с
			    break;
			default:
			    return 12;
		    }
		    Value = dValue.ToString("f4", System.Globalization.CultureInfo.InvariantCulture);
		    break;
		case 1006:
		    // A float is widened into dValue, and a value already decoded as a double is used as
		    // is. Any other type leaves dValue unchanged.
		    if (iDataType == Sp3DriverDataTypeEnum.t2_FLOAT)
		    {
			dValue = flValue;
			iDataType = Sp3DriverDataTypeEnum.t8_Double;
		    }
		    switch (myUzel.m_iUnits2)
		    {
			case 1:
			// Settings 1 and 3 both show cubic metres without scaling. Setting 2 multiplies by
			// 1000, so 1.5 m3 becomes 1500.0000 l.
			case 3:
			    Unit = "м3";
			    break;
			case 2:
			    Unit = "л";
			    dValue *= 1000; // Перевод в л
			    break;
			default:
			    return 12;
		    }

		    Value = dValue.ToString("f4", CultureInfo.InvariantCulture);
		    break;
		default:
		    return 11;
	    }
	    return 0;
	}

	/// <summary>
	/// Entry point for a reply. It validates the reply with CheckAnswer, then writes the result
	/// text into myTask.m_Answer and sets bClear, which the shown code sets true only after the
	/// first stage of format 19. Device refusals become readable text with codes 0x65 for reads or
	/// 0x64 for writes, and a journal request yields one row. Every other format goes through
	/// UnpackFormat and then Algoritm or SpecAlgoritm; a nonzero code from those steps is passed
	/// back to the caller.
	/// </summary>
	internal override int UnpackAnswer(EquipManagerParams parameters,
	    ClientTask myTask,
	    UzelDesc myUzel,
	    byte[] Answer,
	    List<UnitsDescription> Units,
	    int iFlagReadWrite)
	    {
		//
		// return 0 success
		//
		int iCode;

		// Every slot starts at zero or empty so it is assigned before being passed by ref;
		// UnpackFormat fills only the slot it names in iDataType.
		Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
		UInt32 dwValue = 0;
		float flValue = 0;
		byte bValue = 0;
		sbyte chValue = 0;
		UInt16 wValue = 0;
		Int16 shValue = 0;
		string strValue = "";
		double dValue = 0;

		int i;

		string Value = "";
		string sUnitsSI = "";

		// Проверить коректность ответа
                iCode = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);
                // 0x32 and 0x3C are 50 and 60, the two codes CheckAnswer gives for an exception
                // reply: the device answered but refused the request.
                if (iCode == 0x32 || iCode == 0x3C) // исключительная ситуация
                {
                    if (myTask.m_Format == 16) // Формат запроса идентификаторов ДВИ
                    {
                        // For the journal, a refusal still yields a row with the requested record
                        // number and "Нет данных" and returns 0, so the caller gets an empty
                        // record rather than an error.
                        strValue = $"\t{myTask.m_mStart}" + (char)0x0C; // пробел как ответ
                        strValue += "\tDopUkazatel" + (char)0x0C; // название параметра (Нет данных)
                        strValue += "\tНет данных" + (char)0x0C; // новое значение параметра (Нет данных)
                        myTask.m_Answer = strValue;
                        myTask.bClear = false;
                        return 0;
                    }
                    else
                    {
                        // Read and write refusals get different texts and codes: 0x65 for reads,
                        // 0x64 (100) for writes. A write whose echoed count is wrong also returns
                        // 100 further down.
                        if (iFlagReadWrite == 0)
                        {
                            myTask.m_Answer = "\tФункция не поддерживается" + (char)0x0C;
                            myTask.bClear = false;
                            return 0x65; // Чистить поле не нужно
                        }
                        else
                        {
                            myTask.m_Answer = "\tДанные отвергнуты" + (char)0x0C;
                            myTask.bClear = false;
                            return 0x64;
                        }
                    }
                }

		if (iCode != 0)
		    return iCode;

		if (myTask.m_Format == 16) // Формат запроса идентификаторов ДВИ
		{
		    if (myTask.m_mLen==0 && myTask.m_mStart==0)
		    {
			// запрос идентификатора строки таблицы 1 ИС для отображения стр форматом 16(нужен идентификатор строки ДВИ конкретного узла)
			strValue = "";
			int iSize = Answer.GetSize();

			// Scans from index 2, stopping at a 0 or 10 byte and never reaching the last two
			// bytes; each byte is appended as its decimal number, not as a character. m_Answer is
			// then set by FillStruct to the header row.
			for (i=2;i<iSize-2;i++)
			{
			    if (Answer.GetAt(i) == 0 || Answer.GetAt(i) == 10)
				break;
			    strValue += Answer.GetAt(i).ToString();
			}

			FillStruct(myTask);
			myTask.bClear = false;
			return 0;
		    }

		    if (Answer.GetSize() < 7)
			return 51;

		    // Row fields in order: the requested record number, the fixed DopUkazatel text, the
		    // time, the parameter name and the value.
		    strValue = $"\t{myTask.m_mStart}" + (char)0x0C;

		    strValue += "\tDopUkazatel" + (char)0x0C;

		    // A record whose four time bytes are all zero is treated as absent, and its row ends
		    // with "Нет данных" after the first two fields.
		    bool bEmpty = true;

		    if (Answer.GetAt(2) != 0)
			bEmpty = false;
		    else if (Answer.GetAt(3) != 0)
			bEmpty = false;
		    else if (Answer.GetAt(4) != 0)
			bEmpty = false;
		    else if (Answer.GetAt(5) != 0)
			bEmpty = false;

		    if (bEmpty)
		    {
			strValue += "\tНет данных" + (char)0x0C;
			myTask.m_Answer = strValue;
			myTask.bClear = false;
			return 0;
		    }

		    // The time is a 32-bit count of seconds, most significant byte first.
		    dwValue = Answer.GetAt(2);
		    dwValue <<= 8;
		    dwValue |= Answer.GetAt(3);
		    dwValue <<= 8;
		    dwValue |= Answer.GetAt(4);
		    dwValue <<= 8;
		    dwValue |= Answer.GetAt(5);
		    if (dwValue==0)
		    {
			strValue += "\t0" + (char)0x0C;
		    }
		    else
		    {
			// Shown as days followed by hh:mm:ss. For example, 90061 gives 90061/86400 = 1 day
			// with a remainder of 3661 = 01:01:01, so "1 01:01:01".
			strValue += $"\t{dwValue / 86400} {(dwValue % 86400 / 3600).ToString("D2")}:{(dwValue % 86400 %3600 / 60).ToString("D2")}:{(dwValue % 86400 % 3600 % 60).ToString("D2")}" + (char)0x0C;
		    }

		    // Bytes 6..7 form the index into arcStructure, most significant byte first.
		    int cjIndex = Answer.GetAt(6);
		    cjIndex <<= 8;
		    cjIndex |= Answer.GetAt(7);
		    if(cjIndex < arcStructure.Length)
			strValue += "\t"+arcStructure[cjIndex].ParamName+ (char)0x0C;
		    else
			strValue += "\t"+cjIndex.ToString()+ (char)0x0C;

		    string sValue = "";

		    // The table's type code sets the width of the value starting at byte 8, and an index
		    // outside the table is read as UInt32. Floats go through the Format extension;
		    // integers use plain decimal text.
		    switch (cjIndex < arcStructure.Length ? arcStructure[cjIndex].ParamType : 4)
		    {
			case 1://float
			    sValue = $"\t{BitConverter.ToSingle(Answer.Skip(8).Take(4).Reverse().ToArray(), 0).Format()}" + (char)0x0C;
			    break;
			case 2://byte
			    sValue = $"\t{Answer.GetAt(8)}" + (char)0x0C;
			    break;
			case 3://UINT16
			    sValue = $"\t{BitConverter.ToUInt16(Answer.Skip(8).Take(2).Reverse().ToArray(), 0)}" + (char)0x0C;
			    break;
			case 4://UINT32
			default:
			    sValue = $"\t{BitConverter.ToUInt32(Answer.Skip(8).Take(4).Reverse().ToArray(), 0)}" + (char)0x0C;
			    break;
		    }
		    strValue += sValue;

		    myTask.m_Answer = strValue;
		    myTask.bClear = false;
		    return 0;
		}

		// Распаковать ответы
		iCode = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
		// 22 means the echoed register count differed from the count written; it is reported as
		// rejected data with code 100, the same as a device exception on write.
		if (iCode == 22)
		{
		    myTask.m_Answer = "\tДанные отвергнуты" + (char)0x0C;
		    myTask.bClear = false;
		    return 100;
		}
		if (iCode != 0)
		    return iCode;

		// After the first stage of format 19 the task moves to stage 1, and 0 is returned with
		// bClear true and no display text built. The next FillRequestRead call then reads the
		// fraction from m_WriteCode.
		if (myTask.m_Format == 19) // Если 2 запроса
		{
		    if(myTask.iStage == 0)
		    {
			myTask.iStage = 1;
			myTask.bClear = true;
			return 0;
		    }
		    else
		    {
			myTask.bClear = false;
		    }
		}

		// Получить строку из единиц измерения
		if (myTask.m_UnitsID!=36)
		{
		    // Units ID 36 goes to SpecAlgoritm, which picks its own unit. Any other ID must be
		    // present in Units; when the loop runs off the end (i equals the count), the method
		    // returns 6.
		    for (i = 0; i < Units.GetSize(); i++)
			if (myTask.m_UnitsID == Units.GetAt(i).m_UnitsID)
			    {
				sUnitsSI = Units.GetAt(i).m_sUnitsSI;
				break;
			    }
		    if (i == Units.GetSize())
			return 6; // Не нашли строку

		    // Выполнить алгоритм
		    iCode = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);
		    if (iCode != 0)
			return iCode;
		}
		else
		{
		    iCode = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value, ref sUnitsSI);
		    if (iCode != 0)
			return iCode;
		}

		// Формируем ответ
		myTask.m_Answer = "\t" + Value + "\t" + sUnitsSI + (char)0x0C;
		myTask.bClear = false;
		return 0;
	    }

	/// <summary>
	/// Builds a write request from the text NewValue. The text is first normalised per parameter: a
	/// decimal comma becomes a point, units are converted back to m3/h or m3 for 1004 and 1006, and
	/// a date becomes a seconds count for algorithm 5. It is then encoded by m_Format into a
	/// function-16 or function-6 frame for register m_ReadCode. For formats 1, 3 and 17 the value
	/// actually sent is stored in m_Answer, where UnpackFormat reads it back after the echo.
	/// Returns 0x0D for unparseable text or a missing unit, and 38 for a format with no write
	/// encoding.
	/// </summary>
	internal override int FillRequestWrite(EquipManagerParams parameters,
	    ClientTask myTask,
	    UzelDesc myUzel,
	    List<byte> Request,
	    string NewValue
	    )
	    {
		// Подставить новую строку
		NewValue = NewValue.Replace(",", ".");

		byte b;
		UInt16 ui16;
		uint ui32;
		float fl32;
		double dbl;

		switch (myTask.m_ParPar)
		{
		case 1004:
			// выполним обратное преобразование для переменной, которая измеряется в м3/час
			if (!NewValue.Scanf(out dbl) || parameters.EquipTask.MeasureUnit is null)
				return 0x0D;
			// The entered value is in the task's measure unit. MeasureUnitHelper converts it back
			// to m3/h, the unit SpecAlgoritm treats the device value as holding; the result is
			// cast to float and turned back into text for the encoding below.
			NewValue = ((float)MeasureUnitHelper.Convert(dbl, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.Расход_м3_час)).Format();
			break;
		case 1006:
			// выполним обратное преобразование для переменной, которая измеряется в м3
			if (!NewValue.Scanf(out dbl) || parameters.EquipTask.MeasureUnit is null)
				return 0x0D;
			NewValue = ((float)MeasureUnitHelper.Convert(dbl, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.ОбъемМ3)).Format();
			break;
		default:
			if (myTask.m_AlgorithmCode == 5) // Дата/Время, то переводим число в число секунд
			{
			    if (!NewValue.Scanf(out DateTime dt))
				return 0x0D;
			    // DateToSecs is the inverse of the TranslateSecsToDate used in Algoritm for code
			    // 5.
			    uint uiValue = dt.DateToSecs();
			    NewValue = uiValue.ToString();
			}
			break;
		}

		// Подставить формат фунции
		switch (myTask.m_Format)
		{
		    case 1: // 0x01 LONG (DWORD, UINT32)
			// Function-16 frame: the register, then the 0 and 2 bytes that form the register count
			// of 2 checked in the echo, then a byte count of 4 and the value with its most
			// significant byte first. For example, 300 is sent as 00 00 01 2C.
			Request.Add(16);
			Request.Add((byte)(myTask.m_ReadCode >> 8));
			Request.Add((byte)(myTask.m_ReadCode));
			Request.Add(0); // Номер устройства
			Request.Add(2); // 2 числа
			Request.Add(4); // 4 байта числа
			if (!NewValue.Scanf(out ui32))
			    return 0x0D;
			Request.Add((byte)(ui32 >> 24));
			Request.Add((byte)(ui32 >> 16));
			Request.Add((byte)(ui32 >> 8));
			Request.Add((byte)(ui32));
			// Stored so UnpackFormat can show the written value once the echo is verified.
			myTask.m_Answer = ui32.ToString();
			break;
		    case 3: // 0x03 FLOAT
			Request.Add(16);
			Request.Add((byte)(myTask.m_ReadCode >> 8));
			Request.Add((byte)(myTask.m_ReadCode));
			Request.Add(0); // Номер устройства
			Request.Add(2); // 2 числа
			Request.Add(4); // 4 байта числа
			if (!NewValue.Scanf(out fl32))
			    return 0x0D;
			// The float's bytes are reversed so the most significant byte goes first on a
			// little-endian host, the order in which replies are decoded.
			Request.AddRange(BitConverter.GetBytes(fl32).Reverse().ToArray());
			myTask.m_Answer = fl32.Format();
			break;
		    case 5: // 0x05 BYTE,BOOL
			// Function 6 writes one register: the byte value goes in the low byte with a zero high
			// byte, and UnpackFormat reads it back from index 4 of the echo.
			Request.Add(6);
			Request.Add((byte)(myTask.m_ReadCode >> 8));
			Request.Add((byte)(myTask.m_ReadCode));
			if (!NewValue.Scanf(out b))
			    return 0x0D;
			Request.Add(0);
			Request.Add(b);
			break;
		    case 9: // 0x09 INT16
			// The 16-bit value is sent high byte first; the echo's bytes 3..4 carry it back to
			// UnpackFormat.
			Request.Add(6);
			Request.Add((byte)(myTask.m_ReadCode >> 8));
			Request.Add((byte)(myTask.m_ReadCode));
			if (!NewValue.Scanf(out ui16))
			    return 0x0D;
			Request.Add((byte)(ui16 >> 8));
			Request.Add((byte)(ui16));
			break;
		    case 17: // 0x11 DOUBLE
			// Format 17 writes four registers (count 0x0004, 8 bytes): the float fills the first
			// four bytes and four zero bytes follow.
			Request.Add(16);
			Request.Add((byte)(myTask.m_ReadCode >> 8));
			Request.Add((byte)(myTask.m_ReadCode));
			Request.Add(0x00);
			Request.Add(0x04);
			Request.Add(0x08);
			if (!NewValue.Scanf(out fl32))
			    return 0x0D;
			Request.AddRange(BitConverter.GetBytes(fl32).Reverse().ToArray());
			Request.Add(0); // Эти точки всегда равны
			Request.Add(0);
			Request.Add(0);
			Request.Add(0);
			// Stored for the echo branch of UnpackFormat, which parses it as a double.
			myTask.m_Answer = fl32.Format();
			break;
		    default:
			return 38;
		}

		return 0;
	    }

	/// <summary>
	/// Builds the read request for m_Format. Most formats send function 3 or 4 with register
	/// m_ReadCode and a 16-bit register count: one register for byte and 16-bit formats, two for
	/// 32-bit ones, four for format 17. Format 13 and the journal header send bare function 17, and
	/// journal records use function 65. Format 19 reads two registers from m_ReadCode or
	/// m_WriteCode by iStage. Returns 39 for a journal length of -1 and 2 for an unknown format.
	/// </summary>
	internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
	    {
		switch (myTask.m_Format)
		{
		    case 1: // 0x01 LONG (DWORD, UINT32)
		    case 3: // 0x03 FLOAT
			Request.Add(3);
			Request.Add((byte)(myTask.m_ReadCode >> 8));
			Request.Add((byte)(myTask.m_ReadCode));
			Request.Add(0); // Номер устройства
			Request.Add(2); // 2 числа
			break;
		    case 2: // 0x02 LONG (DWORD, UINT32)
		    case 4: // 0x04 FLOAT
			Request.Add(4);
			Request.Add((byte)(myTask.m_ReadCode >> 8));
			Request.Add((byte)(myTask.m_ReadCode));
			Request.Add(0); // Номер устройства
			Request.Add(2); // 2 числа
			break;
		    case 5: // BYTE
		    case 7: // 0x07 INT8
		    case 9: // 0x09 INT16
		    case 11:// 0x11 UINT16
			Request.Add(3);
			Request.Add((byte)(myTask.m_ReadCode >> 8));
			Request.Add((byte)(myTask.m_ReadCode));
			Request.Add(0); // Номер устройства
			Request.Add(1);
			break;
		    case 6: // 0x06 INT8
		    case 8: // 0x08 INT16
		    case 10:// 0x10 UINT16
		    case 12:// 0x12 STRING
			Request.Add(4);
			Request.Add((byte)(myTask.m_ReadCode >> 8));
			Request.Add((byte)(myTask.m_ReadCode));
			Request.Add(0); // Номер устройства
			Request.Add(1);
			break;
		    case 13:// 0x13 STRING
			Request.Add(17);
			break;
		    case 16: // 0x10 STRUCT
			// Refused before any byte is added, so Request stays as the caller passed it.
			if (myTask.m_mLen==-1)
			    return 39; // Неопределённое значение STRING
			if (myTask.m_mLen==0 && myTask.m_mStart==0)
			{
			    Request.Add(17);// запрос идентификатора строки таблицы 1 ИС для отображения стр форматом 16(нужен идентификатор строки ДВИ конкретного узла)
			}
			else
			{
			    // Function-65 frame: the register, a count of 1, a 0 byte and then the record
			    // number m_mStart as 16 bits, high byte first. UnpackAnswer puts the same m_mStart
			    // in the row's first field.
			    Request.Add(65);
			    Request.Add((byte)(myTask.m_ReadCode >> 8));
			    Request.Add((byte)(myTask.m_ReadCode));
			    Request.Add(0); // Номер устройства
			    Request.Add(1);
			    Request.Add(0);
			    Request.Add((byte)(myTask.m_mStart >> 8));
			    Request.Add((byte)(myTask.m_mStart));
			}
			break;
		    // Four registers give the 8 bytes (an integer, then a float) that UnpackFormat
		    // decodes, hence its 10-byte minimum.
		    case 17:// 0x11 DOUBLE
			Request.Add(4);
			Request.Add((byte)(myTask.m_ReadCode >> 8));
			Request.Add((byte)(myTask.m_ReadCode));
			Request.Add(0); // Номер устройства
			Request.Add(4);
			break;
		    case 19:// 0x13 DOUBLE (дробное)
			// Stage 0 reads the integer part from m_ReadCode and stage 1 reads the fractional
			// float from m_WriteCode, each as two registers via function 4; UnpackAnswer advances
			// iStage between them.
			if(myTask.iStage == 0)
			{
			    Request.Add(4);
			    Request.Add((byte)(myTask.m_ReadCode >> 8));
			    Request.Add((byte)(myTask.m_ReadCode));
			    Request.Add(0); // Номер устройства
			    Request.Add(2);
			}
			else
			{
			    Request.Add(4);
			    Request.Add((byte)(myTask.m_WriteCode >> 8));
			    Request.Add((byte)(myTask.m_WriteCode));
			    Request.Add(0); // Номер устройства
			    Request.Add(2);
			}
			break;
		    default:
			return 2;
		}

		return 0;
	    }
    }
}
