using System;
using System.Collections.Generic;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Задача драйвера СП3: параметр запроса, стадия, ответ в текстовом виде и время записи архива
    /// (заполняется EquipManagerDotNet из задачи оборудования)
    /// </summary>
    internal class ClientTask
    {
        internal string m_Answer = "";
        internal string m_sVersion = "";
        internal string strThrow;
        internal int wasAsked;
        internal int timeout;
        internal int ver1, ver2, ver3, ver4;
        internal int[] ProductVersion = new int[4];
        internal int EqPhAdr;
        internal int EquipBusAdress;

        internal bool bClear;
        internal bool IsParseOnly;
        internal int iStage;

        internal int m_ParID;
        internal int m_Format;
        internal int m_ReadCode;
        internal int m_WriteCode;
        internal int m_ParCh;
        internal int m_ParPar;
        internal int m_CanCode;
        internal int m_AlgorithmCode;
        internal int m_UnitsID;
        internal int MassFormat;
        internal int MassID;
        internal int ArrayPeriod;
        internal int ArrayParam;

        // Заказ записи таблицы: начало и длина
        internal int m_mStart;
        internal int m_mLen;

        internal DateTime taskTime;
        internal int YearStart;
        internal DateTime TimeStamp;
        internal DateTime TimeStampNext;
        internal DateTime ContractStartTimeOfRow;
        internal DateTime ContractStartTimeStampOfRow;
        internal DateTime ContractStartTimeOfNextRow;
        internal DateTime ContractStartTimeStampOfNextRow;
        internal readonly EquipTableContractTime TableContractTime = new EquipTableContractTime();

        internal readonly EquipSettingMap EquipSettings = new EquipSettingMap();
        // Промежуточные значения драйвера между стадиями опроса (по имени)
        internal readonly StringMap TempData = new StringMap();
        internal readonly DOPSTRUCT pAddStruct = new DOPSTRUCT();
    }

    /// <summary>
    /// Дополнительные данные узла: единицы измерения 2-10, группа версии, пароль, буфер поверки
    /// </summary>
    internal class DOPSTRUCT
    {
        internal int iUnits2, iUnits3, iUnits4, iUnits5, iUnits6, iUnits7, iUnits8, iUnits9, iUnits10;
        internal int iEqVersion;
        internal string sPSW;
        internal byte[] pVerificationBuffer;
    }

    /// <summary>
    /// Поле записи архива: имя, смещение в записи, тип значения
    /// </summary>
    internal struct ARCSTRUCT
    {
        internal string ParamName;
        internal int ParamOffset;
        internal int ParamType;
        internal int ParamReserve;

        internal ARCSTRUCT(string paramName, int paramOffset, int paramType = 0, int paramReserve = 0)
        {
            ParamName = paramName;
            ParamOffset = paramOffset;
            ParamType = paramType;
            ParamReserve = paramReserve;
        }
    }
}
