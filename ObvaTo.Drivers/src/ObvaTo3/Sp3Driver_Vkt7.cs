/*
 * Drives a device that is talked to through ModBus-style 0x03 reads and 0x10 writes, turning each
 * task into one or more request and reply exchanges. FillRequestRead builds the request for the
 * task's format and current iStage. UnpackAnswer parses the reply, advances iStage and sets bClear
 * when another exchange must follow, so the two methods must agree on every stage number. Results
 * are text fields (tab, value, tab, unit, form feed) in myTask.m_Answer. Archive formats first
 * read the device's parameter list and keep it, followed by the data replies, in
 * myUzel.pDopStruct.pVerificationBuffer, which both methods reread. Writes are always refused.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    //Class Sp3Driver_Vkt7 derived from Sp3Driver
    internal class Sp3Driver_Vkt7 : Sp3Driver
    {
        /// <summary>
        /// Quality codes as used by OPC DA. In archive replies, a quality byte follows each value.
        /// </summary>
        const byte OPC_QUALITY_GOOD = 0xC0;
        const byte OPC_QUALITY_BAD = 0x00;
        /// <summary>
        /// Config error and device failure make an archive value print empty. In
        /// FORMAT_DEEP_ARCHIVE_DATA_UNITS these two, along with uncertain and sensor-cal, become
        /// result codes instead of a value.
        /// </summary>
        const byte OPC_QUALITY_CONFIG_ERROR = 0x04;
        const byte OPC_QUALITY_DEVICE_FAILURE = 0x0C;
        const byte OPC_QUALITY_UNCERTAIN = 0x40;
        const byte OPC_QUALITY_SENSOR_CAL = 0x50;

        //Форматы заданий
        const int FORMAT_SET_TIME = 0;
        /// <summary>
        /// These, like FORMAT_SET_TIME above, are m_Format values. Each one selects a branch in
        /// both FillRequestRead and UnpackAnswer. A value that has no branch in FillRequestRead is
        /// refused with RESULT_NOT_SUPPORTED.
        /// </summary>
        const int FORMAT_PARAMETER = 1;
        const int FORMAT_P1_TYPE = 2;
        const int FORMAT_G1 = 3;
        const int FORMAT_G2 = 4;
        const int FORMAT_TIME = 5;
        const int FORMAT_RATES = 6;
        const int FORMAT_VOLUME = 7;
        const int FORMAT_PRESSURE1 = 8;
        const int FORMAT_PRESSURE3 = 9;
        const int FORMAT_PRESSURE2 = 10;
        const int FORMAT_SERIAL = 11;
        const int FORMAT_DEEP_ARCHIVE_PARAMS = 15;
        const int FORMAT_ARCH_GRM = 17;
        const int FORMAT_P1_PARAMETERS_TEXT = 30;
        const int FORMAT_DEEP_ARCHIVE_DATA_UNITS = 45;

        //Типы запросов архивов
        const int PARPAR_HOUR = 1500;
        /// <summary>
        /// These, like PARPAR_HOUR above, are m_ParPar values for the archive formats. They choose
        /// the archive code sent in the select write, the day sent in the date write, and the
        /// timestamp line written before the values.
        /// </summary>
        const int PARPAR_DAY = 1501;
        const int PARPAR_MONTH = 1502;
        const int PARPAR_TOTAL = 1503;
        const int PARPAR_MONTH_AND_TOTAL = 1504;
        /// <summary>
        /// Only FORMAT_DEEP_ARCHIVE_DATA_UNITS uses these two, to select archive code 4 or 5.
        /// </summary>
        const int PARPAR_DANGERZONE_UNITS = 1000;
        const int PARPAR_DANGERZONE_UNITS2 = 1001;

        /// <summary>
        /// The swGrType value for which replies are parsed without the handshake stages and without
        /// CheckAnswer.
        /// </summary>
        const int GRTYPE_TV7 = 128;
        /// <summary>
        /// The m_UnitsID value meaning the unit is chosen from device settings instead of from
        /// Units.
        /// </summary>
        const int UNITS_NOT_DEFINED = 36;
        /// <summary>
        /// The index of the equipment setting that holds the day of the month for monthly and total
        /// archives. Its value must be 1–31, or the request fails with
        /// RESULT_WRONG_DAY_FOR_LSGM_REQUEST.
        /// </summary>
        const int SETTING_DAY_FOR_LSGM_REQUEST = 12;

        //Коды результата
        const int RESULT_INCORRECT_VERSION = 2;
        const int RESULT_NOT_SUPPORTED = 2;
        const int RESULT_NO_ANSWER = 6;
        // Конец поля ответа ("\t значение \t единица \f") и кодовая страница текста прибора
        const string END_STRING = "\f";
        const int CP866 = 866;
        const int RESULT_WRONG_DAY_FOR_LSGM_REQUEST = 12;
        /// <summary>
        /// RESULT_MEMORY is returned when a later archive stage finds no stored parameter list.
        /// RESULT_FILE_SEEK is returned when m_mLen is -1, or when the stored list is shorter than
        /// its own byte count says.
        /// </summary>
        const int RESULT_MEMORY = 13;
        const int RESULT_WRITE_NOT_AVAILABLE = 38;
        const int RESULT_FILE_SEEK = 39;
        /// <summary>
        /// RESULT_DATE_MIN_ERROR is returned for task years before 1970.
        /// </summary>
        const int RESULT_DATE_MIN_ERROR = 40;
        const int RESULT_PARAMETER_NOT_FOUND = 101;
        /// <summary>
        /// These are the results for the wanted parameter's quality in
        /// FORMAT_DEEP_ARCHIVE_DATA_UNITS: device failure, uncertain or sensor-cal, and config
        /// error, in that order.
        /// </summary>
        const int RESULT_UNITS_QUALITY_DIA_ERR = 40494;
        const int RESULT_UNITS_QUALITY_OLD_VALUE = 40495;
        const int RESULT_UNITS_QUALITY_GOOD_NOT_USED = 40496;

        /// <summary>
        /// The stage 3 request for FORMAT_G1, FORMAT_G2 and FORMAT_P1_PARAMETERS_TEXT, sent byte
        /// for byte in this order.
        /// </summary>
        private static readonly byte[] bProp = new byte[]
        {
            0x10, 0x3f, 0xff, 0x00, 0x00, 0x60,
            0x2c, 0x00, 0x00, 0x40, 0x07, 0x00,
            0x2d, 0x00, 0x00, 0x40, 0x07, 0x00,
            0x2e, 0x00, 0x00, 0x40, 0x07, 0x00,
            0x2f, 0x00, 0x00, 0x40, 0x07, 0x00,
            0x30, 0x00, 0x00, 0x40, 0x07, 0x00,
            0x35, 0x00, 0x00, 0x40, 0x07, 0x00,
            0x37, 0x00, 0x00, 0x40, 0x07, 0x00,
            0x38, 0x00, 0x00, 0x40, 0x07, 0x00,
            0x39, 0x00, 0x00, 0x40, 0x01, 0x00,
            0x3b, 0x00, 0x00, 0x40, 0x01, 0x00,
            0x3c, 0x00, 0x00, 0x40, 0x01, 0x00,
            0x3d, 0x00, 0x00, 0x40, 0x01, 0x00,
            0x42, 0x00, 0x00, 0x40, 0x01, 0x00,
            0x46, 0x00, 0x00, 0x40, 0x01, 0x00,
            0x45, 0x00, 0x00, 0x40, 0x01, 0x00,
            0x4c, 0x00, 0x00, 0x40, 0x01, 0x00
        };

        /// <summary>
        /// One parameter: its 4-byte address, the column name for archive values, and the column
        /// name for totals (empty when there is none). iType picks the decoding: 1 float; 2 one
        /// CP866 character, or else as 3; 3 five 16-bit words when 10 bytes long; anything else an
        /// integer of the value's size.
        /// </summary>
        private struct VKTHEADER
        {
            internal int address;
            internal string sHeader;
            internal string sHeaderItog;
            internal int iType;
            internal int iNumOfPre;
            internal VKTHEADER(int address, string sHeader, string sHeaderItog, int iType, int iNumOfPre)
            {
                this.address = address;
                this.sHeader = sHeader;
                this.sHeaderItog = sHeaderItog;
                this.iType = iType;
                this.iNumOfPre = iNumOfPre;
            }
        };

        #region ============================== Таблица, полученная из ТВ  ==========================================
        /// <summary>
        /// Column names per address. Row 0 is for equipment type 59 and row 1 for 211, the same
        /// choice as iHeaders and GetElementIndex. The rows differ only in the P3 entries.
        /// Positions matter, because UnpackAnswer treats indices 17 and 18 specially. Addresses
        /// 0x40000025 and 0x40000026 are absent, so lookups for them return -1.
        /// </summary>
        VKTHEADER[][] arrHeaders = {
         new VKTHEADER[] {
         //Тв 1
         //Тв 1, основные параметры
         new VKTHEADER(0x40000000,"t1_Тв1","",0,3),
         new VKTHEADER(0x40000001,"t2_Тв1","",0,3),
         new VKTHEADER(0x40000002,"t3_Тв1","",0,3),
         new VKTHEADER(0x40000003,"V1_Тв1","V1_Тв1_итог",0,4),
         new VKTHEADER(0x40000004,"V2_Тв1","V2_Тв1_итог",0,4),
         new VKTHEADER(0x40000005,"V3_Тв1","V3_Тв1_итог",0,4),
         new VKTHEADER(0x40000006,"M1_Тв1","M1_Тв1_итог",0,5),
         new VKTHEADER(0x40000007,"M2_Тв1","M2_Тв1_итог",0,5),
         new VKTHEADER(0x40000008,"M3_Тв1","M3_Тв1_итог",0,5),
         new VKTHEADER(0x40000009,"P1_Тв1","",0,6),
         new VKTHEADER(0x4000000A,"P2_Тв1","",0,6),
         new VKTHEADER(0x4000000B,"Mг_Тв1","Mг_Тв1_итог",0,5),
         new VKTHEADER(0x4000000C,"Qо_Тв1","Qо_Тв1_итог",0,7),
         new VKTHEADER(0x4000000D,"Qг_Тв1","Qг_Тв1_итог",0,7),
         new VKTHEADER(0x4000000E,"dt_Тв1","",0,3),
         new VKTHEADER(0x4000000F,"tх","",0,3),
         new VKTHEADER(0x40000010,"tа","",0,3),
         new VKTHEADER(0x40000011,"ВНР_Тв1","ВНР_Тв1_итог",0,0),
         new VKTHEADER(0x40000012,"ВОС_Тв1","ВОС_Тв1_итог",0,0),
         //Тв 1, дополнительные параметры
         new VKTHEADER(0x40000013,"G1_Тв1","",1,0),
         new VKTHEADER(0x40000014,"G2_Тв1","",1,0),
         new VKTHEADER(0x40000015,"G3_Тв1","",1,0),

         //Тв 2
         //Тв 2, основные параметры
         new VKTHEADER(0x40000016,"t1_Тв2","",0,3),
         new VKTHEADER(0x40000017,"t2_Тв2","",0,3),
         new VKTHEADER(0x40000018,"t3_Тв2","",0,3),
         new VKTHEADER(0x40000019,"V1_Тв2","V1_Тв2_итог",0,9),
         new VKTHEADER(0x4000001A,"V2_Тв2","V2_Тв2_итог",0,9),
         new VKTHEADER(0x4000001B,"V3_Тв2","V3_Тв2_итог",0,9),
         new VKTHEADER(0x4000001C,"M1_Тв2","M1_Тв2_итог",0,8),
         new VKTHEADER(0x4000001D,"M2_Тв2","M2_Тв2_итог",0,8),
         new VKTHEADER(0x4000001E,"M3_Тв2","M3_Тв2_итог",0,8),
         new VKTHEADER(0x4000001F,"P1_Тв2","",0,6),
         new VKTHEADER(0x40000020,"P2_Тв2","",0,6),
         new VKTHEADER(0x40000021,"Mг_Тв2","Mг_Тв2_итог",0,8),
         new VKTHEADER(0x40000022,"Qо_Тв2","Qо_Тв2_итог",0,10),
         new VKTHEADER(0x40000023,"Qг_Тв2","Qг_Тв2_итог",0,10),
         new VKTHEADER(0x40000024,"dt_Тв2","",0,3),
         new VKTHEADER(0x40000027,"ВНР_Тв2","ВНР_Тв2_итог",0,0),
         new VKTHEADER(0x40000028,"ВОС_Тв2","ВОС_Тв2_итог",0,0),
         //Тв 2, дополнительные параметры
         new VKTHEADER(0x40000029,"G1_Тв2","",1,0),
         new VKTHEADER(0x4000002A,"G2_Тв2","",1,0),
         new VKTHEADER(0x4000002B,"G3_Тв2","",1,0),

         //Другие параметры
         new VKTHEADER(0x4000004D,"НС_Тв1","",0,0),
         new VKTHEADER(0x4000004E,"НС_Тв2","",0,0),
         new VKTHEADER(0x4000004F,"TНС_Тв1","TНС_Тв1_итог",3,0),
         new VKTHEADER(0x40000050,"TНС_Тв2","TНС_Тв2_итог",3,0),
         new VKTHEADER(0x40000051,"DI","DI_итог",1,0),
         new VKTHEADER(0x40000052,"P3","",0,6)
         },


		new VKTHEADER[] {
		  //Тв 1
		  //Тв 1, основные параметры
		  new VKTHEADER(0x40000000,"t1_Тв1","",0,3),
		  new VKTHEADER(0x40000001,"t2_Тв1","",0,3),
		  new VKTHEADER(0x40000002,"t3_Тв1","",0,3),
		  new VKTHEADER(0x40000003,"V1_Тв1","V1_Тв1_итог",0,4),
		  new VKTHEADER(0x40000004,"V2_Тв1","V2_Тв1_итог",0,4),
		  new VKTHEADER(0x40000005,"V3_Тв1","V3_Тв1_итог",0,4),
		  new VKTHEADER(0x40000006,"M1_Тв1","M1_Тв1_итог",0,5),
		  new VKTHEADER(0x40000007,"M2_Тв1","M2_Тв1_итог",0,5),
		  new VKTHEADER(0x40000008,"M3_Тв1","M3_Тв1_итог",0,5),
		  new VKTHEADER(0x40000009,"P1_Тв1","",0,6),
		  new VKTHEADER(0x4000000A,"P2_Тв1","",0,6),
		  new VKTHEADER(0x4000000B,"Mг_Тв1","Mг_Тв1_итог",0,5),
		  new VKTHEADER(0x4000000C,"Qо_Тв1","Qо_Тв1_итог",0,7),
		  new VKTHEADER(0x4000000D,"Qг_Тв1","Qг_Тв1_итог",0,7),
		  new VKTHEADER(0x4000000E,"dt_Тв1","",0,3),
		  new VKTHEADER(0x4000000F,"tх","",0,3),
		  new VKTHEADER(0x40000010,"tа","",0,3),
		  new VKTHEADER(0x40000011,"ВНР_Тв1","ВНР_Тв1_итог",0,0),
		  new VKTHEADER(0x40000012,"ВОС_Тв1","ВОС_Тв1_итог",0,0),
		  //Тв 1, дополнительные параметры
		  new VKTHEADER(0x40000013,"G1_Тв1","",1,0),
		  new VKTHEADER(0x40000014,"G2_Тв1","",1,0),
		  new VKTHEADER(0x40000015,"G3_Тв1","",1,0),

		  //Тв 2
		  //Тв 2, основные параметры
		  new VKTHEADER(0x40000016,"t1_Тв2","",0,3),
		  new VKTHEADER(0x40000017,"t2_Тв2","",0,3),
		  new VKTHEADER(0x40000018,"t3_Тв2","",0,3),
		  new VKTHEADER(0x40000019,"V1_Тв2","V1_Тв2_итог",0,9),
		  new VKTHEADER(0x4000001A,"V2_Тв2","V2_Тв2_итог",0,9),
		  new VKTHEADER(0x4000001B,"V3_Тв2","V3_Тв2_итог",0,9),
		  new VKTHEADER(0x4000001C,"M1_Тв2","M1_Тв2_итог",0,8),
		  new VKTHEADER(0x4000001D,"M2_Тв2","M2_Тв2_итог",0,8),
		  new VKTHEADER(0x4000001E,"M3_Тв2","M3_Тв2_итог",0,8),
		  new VKTHEADER(0x4000001F,"P1_Тв2","",0,6),
		  new VKTHEADER(0x40000020,"P2_Тв2","",0,6),
		  new VKTHEADER(0x40000021,"Mг_Тв2","Mг_Тв2_итог",0,8),
		  new VKTHEADER(0x40000022,"Qо_Тв2","Qо_Тв2_итог",0,10),
		  new VKTHEADER(0x40000023,"Qг_Тв2","Qг_Тв2_итог",0,10),
		  new VKTHEADER(0x40000024,"dt_Тв2","",0,3),
		  new VKTHEADER(0x40000027,"ВНР_Тв2","ВНР_Тв2_итог",0,0),
		  new VKTHEADER(0x40000028,"ВОС_Тв2","ВОС_Тв2_итог",0,0),
		  //Тв 2, дополнительные параметры
		  new VKTHEADER(0x40000029,"G1_Тв2","",1,0),
		  new VKTHEADER(0x4000002A,"G2_Тв2","",1,0),
		  new VKTHEADER(0x4000002B,"G3_Тв2","",1,0),

		  //Другие параметры
		  new VKTHEADER(0x4000004D,"НС_Тв1","",0,0),
		  new VKTHEADER(0x4000004E,"НС_Тв2","",0,0),
		  new VKTHEADER(0x4000004F,"TНС_Тв1","TНС_Тв1_итог",3,0),
		  new VKTHEADER(0x40000050,"TНС_Тв2","TНС_Тв2_итог",3,0),
		  new VKTHEADER(0x40000051,"DI","DI_итог",1,0),
		  new VKTHEADER(0x40000052,"P3_Тв1","",0,6),
		  new VKTHEADER(0x40000053,"P3_Тв2","",0,6)
	}
	  };
        #endregion

        //Преобразовать точность в делитель
        private float GetDivider(int scale)
        {
            // Returns 10^-scale, e.g. scale 3 builds "1000" and gives 0.001. A zero or negative
            // scale gives 1. A scale of 10 or more exceeds the int range, and int.Parse throws
            // OverflowException.
            string divider = "1";
            float result = 1.0f;
            int dim = 1;
            for (int i = 0; i < scale; i++)
            {
                divider += "0";
            }
            dim = int.Parse(divider);
            result /= dim;
            return result;
        }

        /// <summary>
        /// Returns the request day from setting 12, the same setting as
        /// SETTING_DAY_FOR_LSGM_REQUEST, clamped to the length of the task's month, e.g. 31 in
        /// April gives 30. Values below 1 pass through unchanged, and a DateTime built from them
        /// would throw.
        /// </summary>
        private int GetRequestMonth(ClientTask myTask)
        {
            int requestMonth = myTask.EquipSettings.GetSetting(12);
            int maxDayInMonth = DateTime.DaysInMonth(myTask.taskTime.Year, myTask.taskTime.Month);
            if (requestMonth > maxDayInMonth)
            {
                requestMonth = maxDayInMonth;
            }
            if (DateTime.IsLeapYear(myTask.taskTime.Year))
            {
                if (myTask.taskTime.Month == 2)
                {
                    if (requestMonth > 28)
                    {
                        requestMonth = 28;
                    }
                }
            }

            return requestMonth;
        }

        /// <summary>
        /// Looks up an address given low byte first in the table for the node's equipment type; 211
        /// uses table 1, 59 and any other type table 0. Returns -1 when the address is absent. E.g.
        /// 0x13, 0x00, 0x00, 0x40 is 0x40000013, index 19 (G1_Тв1).
        /// </summary>
        private int GetElementIndex(byte Byte1, byte Byte2, byte Byte3, byte Byte4, UzelDesc myUzel)
        {
            int index = -1;
            int address = Byte1 + (Byte2 << 8) + (Byte3 << 16) + (Byte4 << 24);
            int i = 0;
            int dim = 0;

            if (myUzel.m_iEqTypeID == 59) dim = 0;
            else if (myUzel.m_iEqTypeID == 211) dim = 1;

            for (i = 0; i < arrHeaders[dim].Length; i++)
            {
                // A zero address would end the search early; every row carries a 0x40xxxxxx
                // address.
                if (arrHeaders[dim][i].address == 0) break;
                if (arrHeaders[dim][i].address == address)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Returns an error when the reply is shorter than 2 bytes or does not match the request
        /// sent.
        /// </summary>
        private ErrorEnum CheckAnswer(byte[] Answer, ClientTask myTask, int iFunc, int iAddr_hi, int iAddr_lo)
        {
            if (Answer.GetSize() < 2)
                return ErrorEnum.HASNOT_ANSWER;
            // The function check is skipped only for a 0x83 reply at stage 3 or 5 of a
            // PARPAR_MONTH_AND_TOTAL task. Those are the placeholder replies built in
            // FORMAT_ARCH_GRM. Their masked code 0x03 would not match the 0x10 of the date write
            // still held in RequestData.
            if (myTask.m_ParPar != PARPAR_MONTH_AND_TOTAL || ((myTask.iStage != 3) && (myTask.iStage != 5) || (Answer.GetAt(0) != 0x83)))
            {
                // A reply's function byte is the request function, with the high bit set for an
                // exception, e.g. 0x83 answers 0x03.
                if (iFunc != (Answer.GetAt(0) & (~0x80)))
                    return ErrorEnum.MEASURERUN_WRONG_FUNC4;
            }
            // Only a normal reply to a 0x10 write must echo the register address in bytes 1 and 2.
            if (iFunc == 0x10 && (((Answer.GetAt(0)) & 0x80) <= 0))
            {
                if (Answer.GetAt(1) != iAddr_hi || Answer.GetAt(2) != iAddr_lo)
                    return ErrorEnum.MEASURERUN_WRONG_ADDR4;
            }

            return ErrorEnum.Ok;
        }


        /// <summary>
        /// True when count bytes, starting at the span's current offset, still lie inside the whole
        /// backing array. For example, offset 1020 in a 1024-byte array allows 4 bytes but not 5.
        /// It measures to the end of the array, not to any stored length.
        /// </summary>
        private static bool HasRoom(VspSpan<byte> span, int count)
        {
            return span.Offset + count <= span.Array.Length;
        }

        /// <summary>
        /// The number of records in the first of the two requests: half, rounded up, e.g. 7 gives 4
        /// and 8 gives 4. The second request takes the rest.
        /// </summary>
        private int GetFirstCount(int iLen)
        {
            int iFirstCount;
            if ((iLen & 1) > 0)
                iFirstCount = (iLen >> 1) + 1;
            else
                iFirstCount = iLen >> 1;
            return iFirstCount;
        }

        //Разбор ответов
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            // dim, variant, n, k, i and w are reused throughout for sizes, counts and indices,
            // with a different meaning in each branch. Read each use from its own nearest
            // assignment.
            byte bTemp;
            UInt16 wTemp;
            int dim, variant;
            int i;
            int n;
            int k;
            int w, m2;
            int k1, k2;
            int elementIndex;
            int iSize;
            int iCount;
            int DataOffset, DataLen;
            int AlgorithmCodeMask = 0;
            int _sp2, _sp3;
            string stmp2 = "";
            string stmp3;
            string m1;
            long lTemp = 0;
            float ftemp;
            DOPSTRUCT dop;
            VspSpan<byte> ptr, ptr2, ptr3;
            DateTime dt;
            int iHeaders = 0;

            // This must pick the same table as GetElementIndex, since the indices it returns are
            // used on arrHeaders[iHeaders].
            if (myUzel.m_iEqTypeID == 59)
                iHeaders = 0;
            else if (myUzel.m_iEqTypeID == 211)
                iHeaders = 1;

            // bClear is set true wherever the stage advances and another exchange follows, and
            // false where the answer is final. Returns that do not set it leave it false.
            myTask.bClear = false;

            //Костыли для неопознанных протоколов
            if (myUzel.swGrType == GRTYPE_TV7)
            {
                // TV7 replies skip the handshake stages. The stage is forced so the reply is
                // parsed as the final or data reply, and CheckAnswer below is not applied.
                switch (myTask.m_Format)
                {
                    case FORMAT_SET_TIME:
                        {
                            myTask.iStage = 1;
                            break;
                        }
                    case FORMAT_G1:
                    case FORMAT_G2:
                    case FORMAT_P1_PARAMETERS_TEXT:
                        {
                            // For TV7 the text layout is judged from the reply length: 98 or 99
                            // bytes means fixed 7-byte fields (0), anything else length-prefixed
                            // fields (1).
                            if ((Answer.GetSize() == 99) || (Answer.GetSize() == 98))
                            {
                                myUzel.m_iUnits10 = 0;
                            }
                            else
                            {
                                myUzel.m_iUnits10 = 1;
                            }
                            myTask.iStage = 4;
                            break;
                        }
                    // For the archive formats, the first-exchange branch that stores the parameter
                    // list still runs while m_mLen and m_mStart are both 0, because it does not
                    // look at the stage. Later replies are handled as stage 1, which for TV7
                    // stores the reply as the data block and goes straight on to the parse.
                    case FORMAT_DEEP_ARCHIVE_PARAMS:
                    case FORMAT_ARCH_GRM:
                        {
                            myTask.iStage = 1;
                            break;
                        }
                }//switch
            }//if (myUzel.swGrType == GRTYPE_TV7)

            // These stay 0 for TV7, because no reply check is made there.
            int iAddr_hi=0;
            int iAddr_lo=0;
            int iFunc=0;

            if (myUzel.swGrType != GRTYPE_TV7)
            {
                byte[] RequestData = ((EquipTask)parameters.EquipTask).RequestData;

                // RequestData holds the function code at offset 3 and the register address high
                // and low bytes at 4 and 5. CheckAnswer matches the reply against them.
                iFunc = RequestData[3];
                iAddr_hi = RequestData[4];
                iAddr_lo = RequestData[5];

                var errorResult = CheckAnswer(Answer, myTask, iFunc, iAddr_hi, iAddr_lo);
                if (errorResult != ErrorEnum.Ok)
                {
                    // A failed check returns through GetSp4Result, whereas the format branches
                    // below return the plain RESULT_ numbers.
                    return EquipTypeHelper.GetSp4Result(errorResult);
                }
            }//if (myUzel.swGrType != GRTYPE_TV7)
            // Each case either returns early, with bClear and iStage set for the next exchange, or
            // breaks to the end of the method, which clears bClear and returns 0.
            switch (myTask.m_Format)
            {
                case FORMAT_SET_TIME:
                    {
                        // The reply at stage 0 only acknowledges the write sent first. The task
                        // moves on to the stage 1 read and returns without output.
                        if (myTask.iStage == 0)
                        {
                            myTask.bClear = true;
                            myTask.iStage = 1;
                            return 0;
                        }
                        // The stage 1 reply must reach 67 bytes so that byte 63 lies inside it. A
                        // shorter reply ends the task as no answer.
                        dim = Answer.GetSize();
                        if (dim < 67) return RESULT_NO_ANSWER;
                        // Byte 63 is stored on the node as m_iUnits10, the value that selects the
                        // text layout when G1, G2 and P1 text replies are parsed.
                        bTemp = Answer.GetAt(63);
                        myUzel.m_iUnits10 = bTemp;
                        myTask.m_Answer = "\t" + bTemp + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + END_STRING;
                        myTask.bClear = false;
                        break;
                    }
                case FORMAT_PARAMETER:
                    {
                        // FORMAT_PARAMETER, P1_TYPE, RATES, VOLUME and the three pressure formats
                        // all send the same read. Each picks its own bytes from one reply of at
                        // least 18 bytes.
                        dim = Answer.GetSize();
                        if (dim < 18) return RESULT_NO_ANSWER;
                        // Takes 8 CP866 bytes from offset 7, cut at the first byte below 0x20.
                        // Skip and Take past the end only yield fewer bytes.
                        stmp2 = StringHelper.StringFromBytes(CP866, Answer.Skip(7).Take(8).TakeWhile(c => c >= ' ').ToArray(), 0);
                        // This appends with +=, whereas the other single-value formats replace
                        // m_Answer.
                        myTask.m_Answer += "\t" + stmp2 + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + END_STRING;
                        break;
                    }
                case FORMAT_P1_TYPE:
                    {
                        dim = Answer.GetSize();
                        if (dim < 18) return RESULT_NO_ANSWER;
                        bTemp = Answer.GetAt(2);
                        // The high nibble is the major version and the low nibble the minor, e.g.
                        // 0x23 prints "2.3". A zero major is rejected.
                        w = (bTemp & 0xf0) >> 4;
                        m2 = bTemp & 0x0f;
                        if (w == 0) return RESULT_INCORRECT_VERSION;
                        myTask.m_Answer = "\t" + w + "." + m2 + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + END_STRING;


                        break;
                    }
                case FORMAT_RATES:
                case FORMAT_VOLUME:
                    {
                        dim = Answer.GetSize();
                        if (dim < 18) return RESULT_NO_ANSWER;

                        // A little-endian 16-bit value at offset 3 for rates and 5 for volume,
                        // e.g. 0x10, 0x27 gives 10000.
                        if (myTask.m_Format == FORMAT_RATES)
                            bTemp = 3;
                        else
                            bTemp = 5;


                        wTemp = (UInt16)(Answer.GetAt(bTemp + 1) << 8);
                        wTemp += Answer.GetAt(bTemp);
                        myTask.m_Answer = "\t" + wTemp + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + END_STRING;


                        break;
                    }
                case FORMAT_PRESSURE1:
                case FORMAT_PRESSURE2:
                    {
                        dim = Answer.GetSize();
                        if (dim < 18) return RESULT_NO_ANSWER;
                        // Each pressure is a single byte: byte 15 for pressure 1 and byte 17 for
                        // pressure 2. The 18-byte minimum keeps both inside the reply.
                        if (myTask.m_Format == FORMAT_PRESSURE1)
                            bTemp = 15;
                        else
                            bTemp = 17;
                        wTemp = Answer.GetAt(bTemp);
                        myTask.m_Answer = "\t" + wTemp + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + END_STRING;
                        break;
                    }
                case FORMAT_PRESSURE3:
                    {
                        dim = Answer.GetSize();
                        if (dim < 3) return RESULT_NO_ANSWER;
                        // Short replies carry the value at byte 2, replies of 18 bytes or more at
                        // byte 16.
                        if (dim < 18)
                            bTemp = 2;
                        else
                            bTemp = 16;
                        wTemp = Answer.GetAt(bTemp);
                        myTask.m_Answer = "\t" + wTemp + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + END_STRING;
                        break;
                    }
                case FORMAT_SERIAL:
                    {
                        // As with FORMAT_SET_TIME, the stage 0 write is only acknowledged, and the
                        // stage 1 read carries the value.
                        if (myTask.iStage == 0)
                        {
                            myTask.bClear = true;
                            myTask.iStage = 1;
                            return 0;
                        }
                        dim = Answer.GetSize();
                        // Five bytes keep bytes 2 and 3 inside the reply.
                        if (dim < 5) return RESULT_NO_ANSWER;
                        // Byte 2 is printed only when byte 3 is the good-quality code. Otherwise
                        // the value column is left empty, but the line keeps its shape.
                        if (Answer.GetAt(3) == OPC_QUALITY_GOOD)
                        {
                            wTemp = Answer.GetAt(2);
                            myTask.m_Answer = "\t" + wTemp + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + END_STRING;
                        }
                        else
                        {
                            myTask.m_Answer = "\t" + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + END_STRING;

                        }


                        break;
                    }
                case FORMAT_P1_PARAMETERS_TEXT:
                    {
                        // Stages 0–3 are the exchanges that come before the text read. Only stage
                        // 1's reply is used, for its byte 63.
                        if (myTask.iStage == 0)
                        {
                            myTask.bClear = true;
                            myTask.iStage = 1;
                            return 0;
                        }
                        else if (myTask.iStage == 1)
                        {
                            dim = Answer.GetSize();
                            if (dim < 67)
                                return RESULT_NO_ANSWER;
                            bTemp = Answer.GetAt(63);
                            myUzel.m_iUnits10 = bTemp;
                            myTask.bClear = true;
                            myTask.iStage = 2;
                            return 0;
                        }
                        else if (myTask.iStage == 2)
                        {
                            myTask.bClear = true;
                            myTask.iStage = 3;
                            return 0;
                        }
                        else if (myTask.iStage == 3)
                        {
                            myTask.bClear = true;
                            myTask.iStage = 4;
                            return 0;
                        }
                        // Walks eight text fields from offset 2 and outputs only the eighth.
                        // Layout 0 has 7 text bytes then 2 more, a 9-byte stride, so field 7
                        // starts at 2 + 7 * 9 = 65. Layout 1 has a 2-byte little-endian length,
                        // the text, then 2 more bytes.
                        dim = Answer.GetSize();
                        // n starts after the reply's function byte and byte-count byte, at the
                        // first text field.
                        n = 2;
                        for (i = 0; i < 8; i++)
                        {
                            if (myUzel.m_iUnits10 == 0)
                            {
                                // Field text stops at the first byte below 0x20, so padding bytes
                                // are dropped. For example, "ABC" followed by zero bytes gives
                                // "ABC".
                                stmp2 = StringHelper.StringFromBytes(CP866, Answer.Skip(n).Take(7).TakeWhile(c => c >= ' ').ToArray(), 0);
                                if (i == 7)
                                {
                                    myTask.m_Answer = "\t" + stmp2 + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + END_STRING;
                                    myTask.bClear = false;
                                    return 0;
                                }
                                else
                                {
                                    n += 7;
                                    n++;
                                    n++;

                                }

                            }
                            else
                            {
                                // With fewer than 24 bytes left the walk stops, and the task
                                // finishes with m_Answer untouched.
                                if ((dim - n) < 24)
                                    break;
                                // The field length is little-endian; for example, 0x05, 0x00 gives
                                // 5.
                                bTemp = Answer.GetAt(n);
                                wTemp = Answer.GetAt(n + 1);
                                wTemp <<= 8;
                                wTemp += bTemp;
                                // A length beyond the reply is cut to the bytes left minus 5. The
                                // 24-byte check above keeps that positive, so the UInt16 cast
                                // cannot wrap.
                                if (wTemp > (dim - n))
                                    wTemp = (UInt16)(dim - n - 5);
                                stmp2 = StringHelper.StringFromBytes(CP866, Answer.Skip(n + 2).Take(wTemp).TakeWhile(c => c >= ' ').ToArray(), 0);
                                if (i == 7)
                                {
                                    myTask.m_Answer = "\t" + stmp2 + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + END_STRING;
                                    myTask.bClear = false;
                                    return 0;
                                }
                                else
                                {
                                    // The stride in layout 1 is 2 length bytes, the text and 2
                                    // more bytes. For example, a length of 5 moves n from 2 to 11.
                                    n += 2;
                                    n += wTemp;
                                    n++;
                                    n++;
                                }
                            }
                        }
                        // Reaching this line means the walk stopped early. The task ends with
                        // m_Answer as it was before.
                        break;
                    }
                case FORMAT_G1:
                case FORMAT_G2:
                    {
                        if (myTask.iStage == 0)
                        {
                            myTask.bClear = true;
                            myTask.iStage = 1;
                            return 0;
                        }
                        else if (myTask.iStage == 1)
                        {
                            dim = Answer.GetSize();
                            if (dim < 67)
                                return RESULT_NO_ANSWER;
                            bTemp = Answer.GetAt(63);
                            myUzel.m_iUnits10 = bTemp;
                            myTask.bClear = true;
                            myTask.iStage = 2;
                            return 0;
                        }
                        else if (myTask.iStage == 2)
                        {
                            myTask.bClear = true;
                            myTask.iStage = 3;
                            return 0;
                        }
                        else if (myTask.iStage == 3)
                        {
                            myTask.bClear = true;
                            myTask.iStage = 4;
                            return 0;
                        }
                        // The stage 4 walk is the same as for FORMAT_P1_PARAMETERS_TEXT. FORMAT_G1
                        // returns from inside it, while FORMAT_G2 only uses it to move n past the
                        // eight fields to the codes after them.
                        dim = Answer.GetSize();
                        n = 2;
                        for (i = 0; i < 8; i++)
                        {
                            if (myUzel.m_iUnits10 == 0)
                            {
                                stmp2 = StringHelper.StringFromBytes(CP866, Answer.Skip(n).Take(7).TakeWhile(c => c >= ' ').ToArray(), 0);
                                // FORMAT_G1 takes fields 4 and 5 and prints field 5 first. E.g.
                                // "12" and "34" give a tab, then "34,12".
                                if (myTask.m_Format == FORMAT_G1)
                                {
                                    if (i == 4)
                                    {
                                        myTask.m_Answer = stmp2;
                                    }
                                    else if (i == 5)
                                    {
                                        stmp2 = "\t" + stmp2;
                                        stmp2 += ",";
                                        myTask.m_Answer = stmp2 + myTask.m_Answer;
                                        myTask.m_Answer += "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + END_STRING;
                                        myTask.bClear = false;
                                        return 0;
                                    }
                                }
                                n += 7;
                                n++;
                                n++;
                            }
                            else
                            {
                                if ((dim - n) < 24)
                                    break;
                                bTemp = Answer.GetAt(n);
                                wTemp = Answer.GetAt(n + 1);
                                wTemp <<= 8;
                                wTemp += bTemp;
                                if (wTemp > (dim - n))
                                    wTemp = (UInt16)(dim - n - 5);
                                stmp2 = StringHelper.StringFromBytes(CP866, Answer.Skip(n + 2).Take(wTemp).TakeWhile(c => c >= ' ').ToArray(), 0);
                                if (myTask.m_Format == FORMAT_G1)
                                {
                                    if (i == 4)
                                    {
                                        myTask.m_Answer = stmp2;
                                    }
                                    else if (i == 5)
                                    {
                                        stmp2 = "\t" + stmp2;
                                        stmp2 += ",";
                                        myTask.m_Answer = stmp2 + myTask.m_Answer;
                                        myTask.m_Answer += "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + END_STRING;
                                        myTask.bClear = false;
                                        return 0;
                                    }
                                }
                                n += 2;
                                n += wTemp;
                                n++;
                                n++;
                            }
                        }
                        // For FORMAT_G2, up to eight one-byte codes follow the eight fields at a
                        // 3-byte stride. Each must be 0–7 or the reply is rejected. They are
                        // joined with commas, e.g. 1, 0, 3 gives "1,0,3".
                        myTask.m_Answer = "\t";
                        for (i = 0; i < 8; i++)
                        {
                            if ((dim - n) < 2)
                                break;
                            bTemp = Answer.GetAt(n);

                            if (bTemp > 7)
                                return RESULT_NO_ANSWER;
                            stmp2 = bTemp.ToString();
                            myTask.m_Answer += stmp2;
                            myTask.m_Answer += ",";
                            n += 3;
                        }
                        dim = myTask.m_Answer.GetLength();
                        myTask.m_Answer = myTask.m_Answer.Left(dim - 1); //Удаляем последнюю запятую
                        myTask.m_Answer += "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + END_STRING;
                        break;
                    }
                case FORMAT_TIME:
                    {
                        // Version 0 takes the time from the local clock, not from the reply.
                        if (myUzel.m_iEqVersion == 0)
                        {
                            stmp2 = "\t" + Sp3DriverHelper.FormatDateTime(DateTime.Now, false, 0) + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + END_STRING;
                            myTask.m_Answer = stmp2;
                        }
                        else
                        {
                            // Bytes 2–5 are the day, month, year and hour, each a plain binary
                            // number.
                            byte Day = Answer.GetAt(2);
                            byte Month = Answer.GetAt(3);
                            byte Year = Answer.GetAt(4);
                            byte Hour = Answer.GetAt(5);
                            byte Min = 0, Sec = 0;
                            // Minutes and seconds come from bytes 6 and 7 only from version 2 on;
                            // older versions report whole hours.
                            if (myUzel.m_iEqVersion >= 2)
                            {
                                Min = Answer.GetAt(6);
                                Sec = Answer.GetAt(7);
                            }
                            // The year byte counts from 2000. An impossible date in the reply
                            // makes this constructor throw ArgumentOutOfRangeException, and
                            // nothing here catches it.
                            var t = new DateTime(Year + 2000, Month, Day, Hour, Min, Sec);
                            stmp2 = "\t" + Sp3DriverHelper.FormatDateTime(t, false, 0) + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + END_STRING;
                            myTask.m_Answer = stmp2;
                        }
                        break;
                    }
                case FORMAT_DEEP_ARCHIVE_PARAMS:
                    {
                        // First exchange: the parameter-list reply is kept in a fresh 1024-byte
                        // buffer behind a 2-byte little-endian length. Request stages 2 and 4 and
                        // the parse reread it from there. Any earlier content of the buffer is
                        // discarded.
                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        {
                            dim = Answer.GetSize();
                            dop = myUzel.pDopStruct;
                            dop.pVerificationBuffer = new byte[1024];
                            ptr = new VspSpan<byte>(dop.pVerificationBuffer);
                            // For example, a 50-byte list reply gives the prefix 0x32, 0x00.
                            // FillRequestRead stages 2 and 4, and the parse, read the list back
                            // through this prefix.
                            ptr[0] = (byte)(dim & 0xff);
                            ptr.Offset++;
                            ptr[0] = (byte)((dim >> 8) & 0xff);
                            ptr.Offset++;
                            // A list reply longer than the 1022 bytes left after the prefix
                            // returns 0 with bClear false, before any header is written.
                            if (!HasRoom(ptr, dim))
                            {
                                myTask.bClear = false;
                                return 0;
                            }
                            for (n = 0; n < dim; n++)
                            {
                                ptr[n] = Answer.GetAt(n);
                            }

                            // variant keeps the reply size so that the record count can be checked
                            // against it.
                            variant = dim;
                            bTemp = Answer.GetAt(1);//Длина
                            // Byte 1 of the list reply is the byte count of the 6-byte records,
                            // e.g. 48 gives 8 parameters.
                            dim = bTemp / 6;
                            myTask.m_Answer = "";
                            n = 2;
                            // If the byte count claims more records than the reply holds, the task
                            // ends without headers.
                            if (dim * 6 > variant)
                            {
                                myTask.bClear = false;
                                return 0;
                            }
                            for (i = 0; i < dim; i++)
                            {
                                // An unknown address still gets an empty header line, and the
                                // parse writes an empty value for it, so header and value lines
                                // stay paired. PARPAR_TOTAL takes the total column names, which
                                // are empty for parameters without a total.
                                w = GetElementIndex(Answer.GetAt(n), Answer.GetAt(n + 1), Answer.GetAt(n + 2), Answer.GetAt(n + 3), myUzel);
                                if (w < 0)
                                {
                                    myTask.m_Answer += "\t";
                                    myTask.m_Answer += END_STRING;
                                }
                                else if (myTask.m_ParPar == PARPAR_TOTAL)
                                {
                                    myTask.m_Answer += "\t";
                                    myTask.m_Answer += arrHeaders[iHeaders][w].sHeaderItog;
                                    myTask.m_Answer += END_STRING;
                                }
                                else
                                {
                                    myTask.m_Answer += "\t";
                                    myTask.m_Answer += arrHeaders[iHeaders][w].sHeader;
                                    myTask.m_Answer += END_STRING;
                                }
                                n += 6;
                            }
                            // The first exchange ends here. The header lines become the task's
                            // answer, with bClear false. The data comes in a later call, made when
                            // m_mLen and m_mStart are no longer both 0.
                            break;
                        }
                        // dt is the task time. It selects the archive record in the date write and
                        // supplies the timestamp below.
                        dt = myTask.taskTime;
                        switch (myTask.iStage)
                        {
                            case 1:
                                {
                                    // Setting 12 is the day used for monthly and total requests;
                                    // it must be 1–31.
                                    if (myTask.m_ParPar == PARPAR_MONTH || myTask.m_ParPar == PARPAR_TOTAL)
                                        if (myTask.EquipSettings.GetSetting(SETTING_DAY_FOR_LSGM_REQUEST) < 1 || myTask.EquipSettings.GetSetting(SETTING_DAY_FOR_LSGM_REQUEST) > 31)
                                        {
                                            return RESULT_WRONG_DAY_FOR_LSGM_REQUEST;
                                        }

                                    // The timestamp is the end of the requested hour or day.
                                    // Monthly and total archives use the setting-12 day of the
                                    // task month at 23:59:59.
                                    if (myTask.m_ParPar == PARPAR_HOUR)
                                        stmp2 = Sp3DriverHelper.FormatDateTime(new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 59, 59), true, 1);
                                    else if (myTask.m_ParPar == PARPAR_DAY)
                                        stmp2 = Sp3DriverHelper.FormatDateTime(new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59), true, 1);
                                    else
                                        stmp2 = Sp3DriverHelper.FormatDateTime(new DateTime(dt.Year, dt.Month, GetRequestMonth(myTask), 23, 59, 59), true, 1);

                                    stmp2 += "\tDopUkazatel" + END_STRING;
                                    // This replaces m_Answer. The values added by the parse follow
                                    // this timestamp line.
                                    myTask.m_Answer = stmp2;

                                    // A set high bit in the function byte is an exception reply.
                                    // It is reported as no data and the task ends.
                                    k = Answer.GetAt(0);
                                    if ((k & 0x80) > 0)
                                    {
                                        myTask.m_Answer += "\tНет данных" + END_STRING;
                                        myTask.bClear = false;
                                        return 0;
                                    }

                                    // Outside TV7, this reply only acknowledges the date write and
                                    // the stage moves on. For TV7 the reply is the data and is
                                    // stored as a block.
                                    if (myUzel.swGrType != GRTYPE_TV7)
                                        goto case 0;
                                    dop = myUzel.pDopStruct;
                                    ptr = new VspSpan<byte>(dop.pVerificationBuffer);
                                    // dim is the stored list size. The block is placed directly
                                    // after the prefix and the list.
                                    dim = ptr[0] + ptr[1] * 256;
                                    ptr.Offset += (2 + dim);
                                    dim = Answer.GetSize();
                                    // A stored block takes reply size + 5 bytes: 2 length bytes,
                                    // code byte 1, the reply and two zeros. Its length field
                                    // counts everything after itself (size + 3).
                                    if (!HasRoom(ptr, dim + 5))
                                    {
                                        myTask.bClear = false;
                                        return 0;
                                    }
                                    k = dim + 3;
                                    ptr[0] = (byte)(k & 255);
                                    ptr[1] = (byte)((k >> 8) & 255);
                                    ptr.Offset += 2;
                                    ptr[0] = 1;
                                    ptr.Offset++;
                                    for (n = 0; n < dim; n++)
                                    {
                                        ptr[n] = Answer.GetAt(n);
                                    }
                                    ptr[n++] = 0x00;
                                    ptr[n++] = 0x00;


                                    // For TV7 the stored block goes straight on to the parse.
                                    break;
                                }
                            case 0:
                            case 2:
                            case 4:
                                {
                                    // Stages 0, 2 and 4 answer writes (archive select and the two
                                    // parameter halves); their replies are not kept.
                                    myTask.bClear = true;
                                    myTask.iStage++;
                                    return 0;
                                }
                            case 3:
                            case 5:
                                {
                                    k = Answer.GetAt(0);
                                    if ((k & 0x80) > 0)
                                    {
                                        myTask.m_Answer += "\tНет данных" + END_STRING;
                                        myTask.bClear = false;
                                        return 0;
                                    }
                                    dop = myUzel.pDopStruct;

                                    // The stage 3 rebuild works as in FORMAT_ARCH_GRM: only the
                                    // prefix and the list are kept, and only the low prefix byte
                                    // is used.
                                    if (myTask.iStage == 3)
                                    {
                                        ptr = new VspSpan<byte>(dop.pVerificationBuffer.Take(dop.pVerificationBuffer[0] + 2).ToArray());
                                        dop.pVerificationBuffer = new byte[1024];
                                        Array.Copy(ptr.Array, dop.pVerificationBuffer, ptr.Array.Length);
                                        ptr = new VspSpan<byte>(dop.pVerificationBuffer);
                                    }
                                    else
                                        ptr = new VspSpan<byte>(dop.pVerificationBuffer);
                                    // ptr moves past the prefix and the list to the block's length
                                    // field.
                                    dim = (ptr[0]) + (ptr[1] * 256);

                                    ptr.Offset += (2 + dim); //Сдвигаем в конец выборки
                                    // The block length field needs 2 bytes of room, or the task
                                    // ends without output.
                                    if (!HasRoom(ptr, 2))
                                    {
                                        myTask.bClear = false;
                                        return 0;
                                    }
                                    // dim is now the size of this reply.
                                    dim = Answer.GetSize();

                                    // Stage 5 merges into the stage 3 block. The length grows by
                                    // size + 3, and the new sub-block goes after the old content.
                                    if (myTask.iStage == 5)
                                    {
                                        // For example, a 30-byte first reply stored a length of
                                        // 33. A 20-byte second reply raises it to 33 + 20 + 3 =
                                        // 56, and its sub-block starts right after those 33 bytes.
                                        i = ptr[0] + ptr[1] * 256;
                                        dim += i;
                                        dim += 3;
                                        ptr[0] = (byte)(dim & 255);
                                        ptr[1] = (byte)((dim >> 8) & 255);
                                        ptr.Offset += (2 + i);
                                        dim = Answer.GetSize();
                                    }
                                    else
                                    {
                                        k = dim + 3;
                                        ptr[0] = (byte)(k & 255); //Длина пакета
                                        ptr[1] = (byte)((k >> 8) & 255);
                                        ptr.Offset += 2;
                                    }

                                    // The sub-block needs the code byte, the reply and 2 zero
                                    // bytes: the reply size + 3.
                                    if (!HasRoom(ptr, dim + 3))
                                    {
                                        myTask.bClear = false;
                                        return 0;
                                    }
                                    // Code byte 1 precedes every stored reply. The parse skips it,
                                    // together with the reply's function and count bytes.
                                    ptr[0] = 1; //Код выполнения
                                    ptr.Offset++;

                                    for (n = 0; n < dim; n++)
                                    {
                                        ptr[n] = Answer.GetAt(n);
                                    }

                                    // The two zero bytes close the sub-block and are counted in
                                    // its length.
                                    ptr[n++] = 0x00;
                                    ptr[n++] = 0x00;

                                    // After stage 3 the second half still has to be requested;
                                    // stage 5 goes on to the parse.
                                    if (myTask.iStage == 3)
                                    {
                                        myTask.bClear = true;
                                        myTask.iStage++;
                                        return 0;
                                    }
                                    // After stage 5 both halves are stored, and the code falls
                                    // through to the parse.
                                    break;
                                }
                            default:
                                myTask.bClear = false;
                                return 0;
                        }

                        // Parse: ptr2 walks the parameter records of the list and ptr3 the stored
                        // replies. Both halves sit in one block, each laid out as
                        // [1][function][count][values][0,0].
                        dop = myUzel.pDopStruct;
                        ptr2 = new VspSpan<byte>(dop.pVerificationBuffer);

                        // dim is at first the stored list reply size. ptr3 then skips the prefix,
                        // the list and the block length, to land on the first sub-block's code
                        // byte.
                        dim = ptr2[0] + ptr2[1] * 256; //Длина пакета
                        ptr2.Offset += 2;
                        ptr3 = new VspSpan<byte>(dop.pVerificationBuffer);
                        ptr3.Offset = 2 + dim; //Смещение данных в пакете
                        ptr3.Offset += 2; //Длина данных
                        // The list reply's own length is divided, so its 2 header bytes drop out.
                        // E.g. a reply of 2 + 48 bytes gives 50 / 6 = 8.
                        dim /= 6; //Длина данных/6=кол-во элементов
                        // The first reply holds ceil(dim/2) records and the second the rest, as
                        // requested in stages 2 and 4.
                        k = GetFirstCount(dim);
                        // ptr2 skips the list reply's function and count bytes, to land on the
                        // first 6-byte record.
                        ptr2.Offset += 2;

                        for (variant = 0; variant < 2; variant++)
                        {
                            // Each half needs its code, function and count bytes inside the
                            // buffer, or the task ends without output.
                            if (!HasRoom(ptr3, 3))
                            {
                                myTask.bClear = false;
                                return 0;
                            }
                            DataOffset = ptr3.Offset;
                            // DataLen spans the code, function and count bytes (3), the
                            // ptr3[2]-byte payload and the 2 trailing zeros. The next half starts
                            // there, however far the record walk got.
                            DataLen = ptr3[2] + 3 + 2;
                            ptr3.Offset += 3; //Пропустим версию ТВ и время

                            for (n = 0; n < k; n++) //Кол-во в байтах
                            {
                                // Each record needs 6 bytes of list left, and its value plus 2
                                // bytes must fit after ptr3. Otherwise the task ends with the
                                // values gathered so far.
                                if (!HasRoom(ptr2, 6))
                                {
                                    myTask.bClear = false;
                                    return 0;
                                }
                                // Each record's payload is m2 value bytes followed by 2 bytes, the
                                // first of which is the quality byte.
                                m2 = ptr2[4] + ptr2[5] * 256;
                                if (!HasRoom(ptr3, m2 + 2))
                                {
                                    myTask.bClear = false;
                                    return 0;
                                }

                                elementIndex = GetElementIndex(ptr2[0], ptr2[1], ptr2[2], ptr2[3], myUzel);

                                if (elementIndex < 0)
                                {
                                    myTask.m_Answer += "\t";
                                    myTask.m_Answer += END_STRING;
                                    ptr2.Offset += 6;
                                    ptr3.Offset += m2;
                                    ptr3.Offset += 2;
                                    continue;
                                }

                                // A configuration-error or device-failure quality gives an empty
                                // value instead of the raw bytes.
                                if (ptr3[m2] == OPC_QUALITY_CONFIG_ERROR || ptr3[m2] == OPC_QUALITY_DEVICE_FAILURE)
                                {
                                    myTask.m_Answer += "\t";
                                    myTask.m_Answer += END_STRING;
                                    ptr2.Offset += 6;
                                    ptr3.Offset += m2;
                                    ptr3.Offset += 2;
                                    continue;
                                }

                                // The iType of the matched row picks the decoding. The value
                                // always starts at ptr3[0], and its quality byte sits at ptr3[m2].
                                k2 = arrHeaders[iHeaders][elementIndex].iType;

                                switch (k2)
                                {
                                    case 1://Float
                                        {
                                            // BitConverter reads in host byte order, little-endian
                                            // on common hosts. "R" with the invariant culture
                                            // prints a round-trippable value with a dot.
                                            ftemp = BitConverter.ToSingle(ptr3.Take(4).ToArray(), 0);
                                            stmp2 = ftemp.ToString("R", CultureInfo.InvariantCulture);

                                            break;
                                        }
                                    case 2:
                                        {
                                            // Type 2 prints a 1-byte value as one CP866 character;
                                            // other sizes use the word-list or integer decoding.
                                            if (m2 == 1)//Строка
                                                stmp2 = StringHelper.StringFromBytes(CP866, new byte[] { ptr3[0] }, 0);
                                            else
                                                goto case 3;
                                            break;
                                        }
                                    case 3://Строка 16-битных слов
                                        {
                                            // Only a 10-byte value is read as five 16-bit words,
                                            // printed comma-separated, e.g. "1,2,3,4,5". Any other
                                            // size is decoded as an integer.
                                            if (m2 != 10)
                                                goto default;
                                            stmp2 = "";
                                            for (k1 = 0; k1 < 5; k1++)
                                            {
                                                wTemp = BitConverter.ToUInt16(ptr3.Skip(k1 * 2).Take(2).ToArray(), 0);
                                                stmp2 += wTemp.ToString();
                                                if (k1 != 4)
                                                    stmp2 += ",";
                                            }
                                            break;
                                        }
                                    default://Целое
                                        {
                                            switch (m2)
                                            {
                                                // A 1-byte value is signed; for example, 0xFF gives
                                                // -1.
                                                case 1: //SBYTE
                                                    lTemp = (sbyte)ptr3[0];
                                                    break;
                                                case 2: //SWORD
                                                    lTemp = BitConverter.ToInt16(ptr3.Take(2).ToArray(), 0);
                                                    break;
                                                // A 3-byte value is read as a little-endian signed
                                                // number. The signed 16-bit number in bytes 1–2 is
                                                // shifted up 8 bits, and byte 0 is added. For
                                                // example, 0x01, 0x00, 0x02 gives 512 * 256 + 1 =
                                                // 131073.
                                                case 3:
                                                    lTemp = BitConverter.ToInt16(ptr3.Skip(1).Take(2).ToArray(), 0);
                                                    lTemp *= 256;
                                                    if (lTemp < 0)
                                                        lTemp -= ptr3[0];
                                                    else
                                                        lTemp += ptr3[0];
                                                    break;
                                                case 4: //SINT
                                                    lTemp = BitConverter.ToInt32(ptr3.Take(4).ToArray(), 0);
                                                    // Indices 17 and 18 are ВНР_Тв1 and ВОС_Тв1 in both
                                                    // tables, and only their low 16 bits are kept, e.g.
                                                    // 0x00010005 gives 5. Inserting rows before them in
                                                    // arrHeaders moves this rule onto other parameters.
                                                    if ((elementIndex == 17) || (elementIndex == 18))
                                                        lTemp &= 0xffff;
                                                    break;
                                                default:
                                                    break;
                                            }
                                            stmp2 = lTemp.ToString();
                                            break;
                                        }

                                }
                                myTask.m_Answer += "\t";
                                myTask.m_Answer += stmp2;
                                myTask.m_Answer += END_STRING;

                                ptr2.Offset += 6; //Указываем на следующую запись в пакете
                                //следующий набор в выборке
                                ptr3.Offset += m2; //На код версии ТВ
                                ptr3.Offset += 2; //На первый байт времени
                            }

                            ptr3.Offset = DataOffset + DataLen; //На следующий пакет
                            // The second half covers the remaining dim - k records.
                            k = dim - k;
                        }
                        break;
                    }

                case FORMAT_ARCH_GRM:
                    {
                        dim = Answer.GetSize();
                        // variant keeps the reply size for the record-count check below.
                        variant = dim;

                        // First exchange of a task. The reply lists the archive's parameters as
                        // 6-byte records after its function and byte-count bytes: a 4-byte address
                        // low byte first, then a 2-byte value size. It is kept in a fresh
                        // 1536-byte buffer behind a 2-byte little-endian length, and later
                        // requests and the parse reread it from there.
                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        {
                            myTask.m_Answer = "";
                            dop = myUzel.pDopStruct;
                            dop.pVerificationBuffer = new byte[1024 + 512];
                            ptr = new VspSpan<byte>(dop.pVerificationBuffer);
                            ptr[0] = (byte)(dim & 0xff);
                            ptr.Offset++;
                            ptr[0] = (byte)((dim >> 8) & 0xff);
                            ptr.Offset++;
                            // A list reply longer than the 1534 bytes left after the prefix ends
                            // the task without headers.
                            if (!HasRoom(ptr, dim))
                            {
                                myTask.bClear = false;
                                return 0;
                            }
                            for (n = 0; n < dim; n++)
                            {
                                ptr[n] = Answer.GetAt(n);
                            }

                            // Byte 1 of the list reply is the byte count of the records, e.g. 48
                            // gives 8 parameters. A count that cannot fit the reply ends the task.
                            bTemp = Answer.GetAt(1);//Длина
                            dim = bTemp / 6;
                            myTask.m_Answer = "";
                            n = 2;
                            if (dim * 6 > variant)
                            {
                                myTask.bClear = false;
                                return 0;
                            }

                            for (i = 0; i < dim; i++)
                            {
                                w = GetElementIndex(Answer.GetAt(n), Answer.GetAt(n + 1), Answer.GetAt(n + 2), Answer.GetAt(n + 3), myUzel);
                                // Unknown addresses get no header here, and the parse writes
                                // nothing for them either, so columns stay aligned.
                                if (w >= 0)
                                {
                                    myTask.m_Answer += "\t";
                                    myTask.m_Answer += arrHeaders[iHeaders][w].sHeader;
                                    myTask.m_Answer += END_STRING;
                                }
                                n += 6;
                            }

                            // The second header set adds one "_НС" column per known parameter, for
                            // the quality values written after the data values.
                            n = 2;
                            for (i = 0; i < dim; i++)
                            {
                                w = GetElementIndex(Answer.GetAt(n), Answer.GetAt(n + 1), Answer.GetAt(n + 2), Answer.GetAt(n + 3), myUzel);
                                if (w >= 0)
                                {
                                    stmp2 = arrHeaders[iHeaders][w].sHeader;
                                    stmp2 += "_НС";
                                    myTask.m_Answer += "\t";
                                    myTask.m_Answer += stmp2;
                                    myTask.m_Answer += END_STRING;
                                }
                                n += 6;
                            }
                            // Total headers, and their "_НС" columns, appear only for parameters
                            // with a non-empty sHeaderItog. The parse skips the others in the
                            // totals pass the same way.
                            if (myTask.m_ParPar != PARPAR_MONTH_AND_TOTAL)
                                break;

                            n = 2;
                            for (i = 0; i < dim; i++)
                            {
                                w = GetElementIndex(Answer.GetAt(n), Answer.GetAt(n + 1), Answer.GetAt(n + 2), Answer.GetAt(n + 3), myUzel);
                                if (w >= 0)
                                {
                                    if (arrHeaders[iHeaders][w].sHeaderItog != "")
                                    {
                                        myTask.m_Answer += "\t";
                                        myTask.m_Answer += arrHeaders[iHeaders][w].sHeaderItog;
                                        myTask.m_Answer += END_STRING;
                                    }
                                }
                                n += 6;
                            }
                            n = 2;
                            for (i = 0; i < dim; i++)
                            {
                                w = GetElementIndex(Answer.GetAt(n), Answer.GetAt(n + 1), Answer.GetAt(n + 2), Answer.GetAt(n + 3), myUzel);
                                if (w >= 0)
                                {
                                    if (arrHeaders[iHeaders][w].sHeaderItog != "")
                                    {
                                        myTask.m_Answer += "\t";
                                        myTask.m_Answer += arrHeaders[iHeaders][w].sHeaderItog;
                                        myTask.m_Answer += "_НС";
                                        myTask.m_Answer += END_STRING;
                                    }
                                }
                                n += 6;
                            }
                            // With the header lines in place, the first exchange ends here with
                            // bClear false.
                            break;
                        }


                        dt = myTask.taskTime;

                        // A task with no time cannot place its record, so it ends without output.
                        if (dt == DateTime.MinValue)
                        {
                            myTask.bClear = false;
                            return 0;
                        }
                        switch (myTask.iStage)
                        {
                            case 1:
                                {
                                    // The day check applies only to month-and-total tasks; hourly
                                    // and daily tasks use the task's own day.
                                    if (myTask.m_ParPar == PARPAR_MONTH_AND_TOTAL)
                                        if (myTask.EquipSettings.GetSetting(SETTING_DAY_FOR_LSGM_REQUEST) < 1 || myTask.EquipSettings.GetSetting(SETTING_DAY_FOR_LSGM_REQUEST) > 31)
                                        {
                                            return RESULT_WRONG_DAY_FOR_LSGM_REQUEST;
                                        }

                                    stmp2 = "";
                                    // Any exception while building the timestamp ends the task
                                    // with no output.
                                    try
                                    {
                                        if (myTask.m_ParPar == PARPAR_HOUR)
                                            stmp2 = Sp3DriverHelper.FormatDateTime(new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, 59, 59), true, 1);
                                        else if (myTask.m_ParPar == PARPAR_DAY)
                                            stmp2 = Sp3DriverHelper.FormatDateTime(new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59), true, 1);
                                        else
                                            stmp2 = Sp3DriverHelper.FormatDateTime(new DateTime(dt.Year, dt.Month, GetRequestMonth(myTask), 23, 59, 59), true, 1);

                                        stmp2 += "\tDopUkazatel" + END_STRING;
                                    }
                                    catch
                                    {
                                        myTask.bClear = false;
                                        return 0;
                                    }
                                    myTask.m_Answer = stmp2;
                                    // m_AlgorithmCode collects the empty-half bits of this pass.
                                    // It must be zero before any later stage sets them.
                                    myTask.m_AlgorithmCode = 0;

                                    // A set high bit in the function byte marks an exception reply
                                    // to the date write.
                                    k = Answer.GetAt(0);
                                    if ((k & 0x80) > 0)
                                    {
                                        if (myTask.m_ParPar != PARPAR_MONTH_AND_TOTAL)
                                        {
                                            myTask.m_Answer += "\tНет данных" + END_STRING;
                                            myTask.bClear = false;
                                            return 0;
                                        }
                                        else//Если данных нет
                                        {
                                            // For month and total, a missing month archive is not
                                            // final. Bits 1 and 2 mark both month halves empty,
                                            // and the totals archive is still read.
                                            myTask.m_AlgorithmCode |= 3;
                                            if (!myTask.IsParseOnly)
                                            {
                                                // Outside parse-only mode, two exception replies
                                                // (0x83 followed by four zero bytes) are fed back
                                                // through UnpackAnswer as the stage 3 and stage 5
                                                // reads. This stores placeholder blocks where the
                                                // parse walk expects the month data. CheckAnswer
                                                // lets them through only because the task is
                                                // PARPAR_MONTH_AND_TOTAL, the stage is 3 or 5 and
                                                // byte 0 is 0x83.
                                                List<byte> _request = new List<byte>();
                                                // Each placeholder is function 0x83 followed by four
                                                // zero bytes. Its exception code in byte 1 is 0, so
                                                // the code-5 retry at the read stages does not
                                                // apply, and the placeholder is padded at once.
                                                _request.Add(0x83); _request.Add(0x00); _request.Add(0x00); _request.Add(0x00); _request.Add(0);
                                                myTask.iStage = 3;
                                                // The nested call takes the same path as a real
                                                // reply, because m_mLen and m_mStart are unchanged.
                                                // At stage 3 it rebuilds the buffer, pads the
                                                // placeholder, sets bit 1, stores the block, and
                                                // moves to stage 4 with bClear set.
                                                var res = UnpackAnswer(parameters, myTask, myUzel, _request.ToArray(), Units, iFlagReadWrite);
                                                if (res == 0)
                                                {
                                                    _request.Clear();
                                                    _request.Add(0x83); _request.Add(0x00); _request.Add(0x00); _request.Add(0x00); _request.Add(0);
                                                    myTask.iStage = 5;
                                                    // At stage 5 the placeholder is padded for the
                                                    // second half, sets bit 2 and is appended to the
                                                    // same block. The nested call leaves iStage at 6.
                                                    res = UnpackAnswer(parameters, myTask, myUzel, _request.ToArray(), Units, iFlagReadWrite);
                                                }
                                                // With both placeholders stored, the task resumes at
                                                // stage 6, which selects the totals archive. A
                                                // non-zero result from either call is returned
                                                // unchanged.
                                                if (res == 0)
                                                {
                                                    myTask.bClear = true;
                                                    myTask.iStage = 6;
                                                }
                                                return res;
                                            }
                                        }
                                    }

                                    // Outside TV7, this reply only acknowledges the date write;
                                    // the data comes in later stages.
                                    if (myUzel.swGrType != GRTYPE_TV7)
                                    {
                                        myTask.bClear = true;
                                        myTask.iStage++;
                                        return 0;
                                    }
                                    // For TV7 the reply itself is the archive data and is stored
                                    // as the first block.
                                    dop = myUzel.pDopStruct;
                                    ptr = new VspSpan<byte>(dop.pVerificationBuffer);
                                    if (ptr is null)
                                    {
                                        myTask.bClear = false;
                                        return 0;
                                    }
                                    dim = ptr[0] + ptr[1] * 256;

                                    // Bounds here are checked against the 1536 bytes the first
                                    // exchange allocates. A block needs 2 length bytes plus reply
                                    // size + 3.
                                    variant = 1024 + 512;
                                    if (dim > (variant - 6))
                                    {
                                        myTask.bClear = false;
                                        return 0;
                                    }
                                    ptr.Offset += (2 + dim); //Сдвигаем в конец выборки
                                    variant -= (dim + 2); //Осталось буфер
                                    dim = Answer.GetSize();
                                    // w is the block length field: the code byte, the reply and
                                    // two zero bytes. It must fit in what is left after the list.
                                    w = dim + 3;
                                    if (w > variant)
                                    {
                                        myTask.bClear = false;
                                        return 0;
                                    }
                                    ptr[0] = (byte)(w & 255); //Длина пакета
                                    ptr[1] = (byte)((w >> 8) & 255);
                                    ptr.Offset += 2;

                                    ptr[0] = 1; //Код выполнения
                                    ptr.Offset++;

                                    for (n = 0; n < dim; n++)
                                    {
                                        ptr[n] = Answer.GetAt(n);
                                    }
                                    // The block ends with two zero bytes, which are included in
                                    // its length.
                                    ptr[n++] = 0x00;
                                    ptr[n++] = 0x00;

                                    // For TV7 the code goes on from here to the parse.
                                    break;
                                }
                            case 0:
                            case 6:
                                {
                                    // Stages 0 and 6 start an archive pass (first archive, then
                                    // totals), so the retry counter restarts here.
                                    myTask.m_ReadCode = 0;
                                    myTask.bClear = true;
                                    myTask.iStage++;
                                    return 0;
                                }
                            // The replies to the parameter-half writes, for both the first archive
                            // and the totals, are only acknowledged.
                            case 2:
                            case 4:
                            case 8:
                            case 10:
                                {
                                    myTask.bClear = true;
                                    myTask.iStage++;
                                    return 0;
                                }
                            case 7:
                                {
                                    k = Answer.GetAt(0);
                                    if ((k & 0x80) > 0)
                                    {
                                        // The totals date write was refused. If the month archive
                                        // is already marked fully empty (exactly 3), nothing is
                                        // left to report. Otherwise the totals are marked empty
                                        // (12) and the reads continue, with their exception
                                        // replies padded as in the read stages.
                                        if (myTask.m_AlgorithmCode == 3)
                                        {
                                            myTask.m_Answer += "\tНет данных" + END_STRING;
                                            myTask.bClear = false;
                                            return 0;
                                        }
                                        myTask.m_AlgorithmCode |= 12;
                                    }
                                    // From stage 8 the first half of the list is written again,
                                    // this time for the totals.
                                    myTask.bClear = true;
                                    myTask.iStage++;
                                    return 0;
                                }
                            case 3:
                            case 5:
                            case 9:
                            case 11:
                                {
                                    bTemp = Answer.GetAt(0);
                                    if ((bTemp & 0x80) > 0)
                                    {
                                        bTemp = Answer.GetAt(1);
                                        if (bTemp == 5)
                                        {
                                            // Exception code 5 is retried once by repeating the
                                            // same read without advancing the stage. m_ReadCode is
                                            // cleared only at stages 0 and 6, so both halves of
                                            // one archive pass share that single retry.
                                            if (++myTask.m_ReadCode < 2)
                                            {
                                                myTask.bClear = true;
                                                return 0;
                                            }
                                        }
                                        dop = myUzel.pDopStruct;
                                        ptr = new VspSpan<byte>(dop.pVerificationBuffer);
                                        // An exception reply is padded with zeros to the length a
                                        // real reply for this half would have: each record's value
                                        // size + 2, plus 2. E.g. four 4-byte records need 4 * 6 +
                                        // 2 = 26 bytes. The later walk over this block then finds
                                        // a slot for every record of the half.
                                        ptr.Offset += 2;
                                        // After the 2-byte prefix, ptr[1] is the list reply's byte
                                        // count; divided by 6, it gives the number of records.
                                        bTemp = ptr[1];
                                        dim = bTemp / 6;
                                        k = GetFirstCount(dim);
                                        ptr.Offset += 2;
                                        if (myTask.iStage == 5 || myTask.iStage == 11)
                                        {
                                            // For the second half, the records of the first half
                                            // are skipped and the remaining ones are counted.
                                            ptr.Offset += (k * 6);
                                            k = dim - k;
                                        }
                                        dim = 0;

                                        for (n = 0; n < k; n++)
                                        {
                                            dim += (ptr[4] + ptr[5] * 256);
                                            dim += 2;
                                            ptr.Offset += 6;
                                        }
                                        // The extra 2 bytes stand for the reply's own function and
                                        // count bytes, which come before the values.
                                        dim += 2;
                                        variant = Answer.GetSize();
                                        variant = dim - variant;

                                        if (variant > 0)
                                        {
                                            var tempBuffer = new List<byte>(Answer);
                                            while (variant > 0)
                                            {
                                                tempBuffer.Add(0x00);
                                                variant--;
                                            }
                                            Answer = tempBuffer.ToArray();
                                        }
                                        // Records which half came back empty: stage 3 sets 1, 5
                                        // sets 2, 9 sets 4 and 11 sets 8. The parse blanks the
                                        // first archive when any bit of mask 3 is set, and the
                                        // totals when any bit of mask 12 is set.
                                        variant = 0;
                                        switch (myTask.iStage)
                                        {
                                            case 3: variant = 1; break;
                                            case 5: variant = 2; break;
                                            case 9: variant = 4; break;
                                            case 11: variant = 8; break;
                                            default: break;
                                        }
                                        myTask.m_AlgorithmCode |= variant;
                                    }//if ((bTemp & 0x80) > 0)

                                    dop = myUzel.pDopStruct;
                                    // Stage 3 is the first data read of a pass. The buffer is
                                    // rebuilt from the 2-byte prefix and the list reply alone,
                                    // which drops blocks left by an earlier pass, so data always
                                    // starts right after the list. Only the low prefix byte is
                                    // used, so the list reply must stay under 256 bytes to survive
                                    // this.
                                    if (myTask.iStage == 3)
                                    {
                                        ptr = new VspSpan<byte>(dop.pVerificationBuffer.Take(dop.pVerificationBuffer[0] + 2).ToArray());
                                        dop.pVerificationBuffer = new byte[1024];
                                        Array.Copy(ptr.Array, dop.pVerificationBuffer, ptr.Array.Length);
                                        ptr = new VspSpan<byte>(dop.pVerificationBuffer);
                                    }
                                    else
                                        ptr = new VspSpan<byte>(dop.pVerificationBuffer);
                                    // ptr moves past the prefix and the list to the block's length
                                    // field.
                                    dim = (ptr[0]) + (ptr[1] * 256);
                                    ptr.Offset += (2 + dim); //Сдвигаем в конец выборки
                                    // The block's length field needs 2 bytes of room before it is
                                    // read or written.
                                    if (!HasRoom(ptr, 2))
                                    {
                                        myTask.bClear = false;
                                        return 0;
                                    }
                                    dim = Answer.GetSize();

                                    // Stages 5, 9 and 11 extend the existing block instead of
                                    // opening a new one. Its length grows by this reply's size +
                                    // 3, and a new sub-block [1][reply][0,0] follows the old
                                    // content. After a full month-and-total pass, the single block
                                    // holds four sub-blocks in read order: month first half, month
                                    // second half, totals first half, totals second half.
                                    if (myTask.iStage == 5 || myTask.iStage == 9 || myTask.iStage == 11)
                                    {
                                        // i is the block length so far; for example, 33 after one
                                        // 30-byte reply. Adding a 26-byte reply makes it 33 + 26 +
                                        // 3 = 62.
                                        i = ptr[0] + ptr[1] * 256;
                                        dim += i;
                                        dim += 3;
                                        ptr[0] = (byte)(dim & 255);
                                        ptr[1] = (byte)((dim >> 8) & 255);
                                        ptr.Offset += (2 + i);
                                        dim = Answer.GetSize();
                                    }
                                    else
                                    {
                                        // A new block stores size + 3: the code byte, the reply
                                        // and two trailing zero bytes. E.g. a 30-byte reply takes
                                        // 35 bytes: 2 length, 1 code, 30 reply, 2 zeros.
                                        k = dim + 3;
                                        ptr[0] = (byte)(k & 255); //Длина пакета
                                        ptr[1] = (byte)((k >> 8) & 255);
                                        ptr.Offset += 2;
                                    }

                                    // The new sub-block needs the reply size + 3 bytes: the code
                                    // byte, the reply and two zero bytes.
                                    if (!HasRoom(ptr, dim + 3))
                                    {
                                        myTask.bClear = false;
                                        return 0;
                                    }
                                    ptr[0] = 1; //Код выполнения
                                    ptr.Offset++;

                                    for (n = 0; n < dim; n++)
                                    {
                                        ptr[n] = Answer.GetAt(n);
                                    }
                                    ptr[n++] = 0x00;
                                    ptr[n++] = 0x00;

                                    // Only the last read of a pass falls through to the parse:
                                    // stage 5 for a single archive, stage 11 for month and total.
                                    if (myTask.m_ParPar != PARPAR_MONTH_AND_TOTAL)
                                    {
                                        if (myTask.iStage == 3)
                                        {
                                            myTask.bClear = true;
                                            myTask.iStage++;
                                            return 0;
                                        }
                                    }
                                    else
                                    {
                                        if ((myTask.iStage == 3) || (myTask.iStage == 5) || (myTask.iStage == 9))
                                        {
                                            myTask.bClear = true;
                                            myTask.iStage++;
                                            return 0;
                                        }
                                    }
                                    // Only the last read of the pass gets here and falls through
                                    // to the parse.
                                    break;
                                }
                            default:
                                myTask.bClear = false;
                                return 0;
                        }//switch (myTask.iStage)

                        dop = myUzel.pDopStruct;
                        ptr2 = new VspSpan<byte>(dop.pVerificationBuffer);
                        // _sp2 and _sp3 count the bytes from ptr2 and ptr3 to the buffer end.
                        // Every offset move is mirrored on them.
                        _sp2 = dop.pVerificationBuffer.Length;
                        // dim is the stored list reply size. ptr3 is set to the block's length
                        // field, which follows the list.
                        dim = ptr2[0] + ptr2[1] * 256; //Длина пакета
                        ptr2.Offset += 2;
                        _sp2 -= 2;
                        ptr3 = new VspSpan<byte>(dop.pVerificationBuffer);
                        _sp3 = dop.pVerificationBuffer.Length;
                        ptr3.Offset = 2 + dim; //Смещение данных в пакете
                        _sp3 -= 2 + dim;
                        // Early exits during this parse all return 0 with bClear set to true.
                        if (!HasRoom(ptr3, 2))
                        {
                            myTask.bClear = true;
                            return 0;
                        }
                        // i counts the bytes left in the block, starting from its stored length.
                        // It shrinks as each part is walked.
                        i = ptr3[0] + ptr3[1] * 256; //i-длина данных
                        ptr3.Offset += 2; //Длина данных
                        _sp3 -= 2;
                        // For example, a 50-byte list reply gives 8 records, split 4 and 4.
                        dim /= 6; //Длина данных/6=кол-во элементов
                        k = GetFirstCount(dim);
                        // ptr2 skips the list's function and count bytes to reach its first
                        // record.
                        ptr2.Offset += 2;
                        _sp2 -= 2;
                        m1 = "";

                        // Variants 0 and 1 walk the two halves of the first archive, 2 and 3 those
                        // of the totals. k alternates between the halves: with 7 records it is 4,
                        // 3, 4, 3.
                        for (variant = 0; variant < 4; variant++)
                        {
                            // m1 gathers the quality columns of both halves of one archive. It is
                            // written after their values, matching the "_НС" headers that follow
                            // the value headers.
                            if ((variant == 0) || (variant == 2))
                                m1 = "";
                            // AlgorithmCodeMask picks this archive's pair of empty-half bits: 3
                            // for the first archive and 12 for the totals.
                            switch (variant)
                            {
                                case 0:
                                case 1:
                                    {
                                        AlgorithmCodeMask = 3;
                                        break;
                                    }
                                case 2:
                                case 3:
                                    {
                                        AlgorithmCodeMask = 12;
                                        break;
                                    }
                            }//switch

                            // Each sub-block must still hold its code, function and count bytes.
                            if (!HasRoom(ptr3, 3))
                            {
                                myTask.bClear = true;
                                return 0;
                            }
                            // ptr3[1] is the function byte of the stored reply. An exception reply
                            // blanks every value of its group.
                            if ((ptr3[1] & 0x80) > 0)
                                myTask.m_AlgorithmCode |= AlgorithmCodeMask;

                            DataOffset = ptr3.Offset;//Смещение к началу данных (Данные выбранные)
                            DataLen = ptr3[2] + 3 + 2;//Общая длина данных
                            ptr3.Offset += 3; //Пропустим версию ТВ и время
                            _sp3 -= 3;
                            i -= 3;
                            // Fewer than 5 bytes left in the block also blanks the group.
                            if (i < 5)
                                myTask.m_AlgorithmCode |= AlgorithmCodeMask;

                            for (n = 0; n < k; n++) //Кол-во в байтах
                            {
                                // A record needs 6 bytes of list left; _sp2 tracks how many
                                // remain.
                                if (_sp2 < 6)
                                {
                                    myTask.bClear = true;
                                    return 0;
                                }
                                // m2 is the record's value size, taken from its last two bytes.
                                m2 = ptr2[4] + ptr2[5] * 256;

                                elementIndex = GetElementIndex(ptr2[0], ptr2[1], ptr2[2], ptr2[3], myUzel);
                                // Unknown addresses get no value and no quality column, which
                                // matches the header lines. ptr2 and ptr3 still move past them
                                // below.
                                if (elementIndex >= 0)
                                {
                                    // The totals rows list only parameters that have a total
                                    // column, matching the sHeaderItog header lines.
                                    if ((variant == 2) || (variant == 3))
                                    {
                                        if (arrHeaders[iHeaders][elementIndex].sHeaderItog == "")
                                        {
                                            ptr2.Offset += 6;
                                            _sp2 -= 6;
                                            ptr3.Offset += m2;
                                            ptr3.Offset += 2;
                                            i -= (m2 + 2);
                                            _sp3 -= (m2 + 2);
                                            continue;
                                        }
                                    }
                                    // When this archive's bits are set in m_AlgorithmCode, every
                                    // value and quality column of the group is left empty.
                                    if ((myTask.m_AlgorithmCode & AlgorithmCodeMask) != 0)
                                    {
                                        myTask.m_Answer += "\t";
                                        myTask.m_Answer += END_STRING;
                                        m1 += "\t";
                                        m1 += END_STRING;
                                    }
                                    else
                                    {
                                        // The value and its two quality bytes must fit in what is
                                        // left of the buffer.
                                        if (_sp3 < m2 + 2)//проверка на переполнение буфера
                                        {
                                            myTask.bClear = true;
                                            return 0;
                                        }
                                        // The quality column reads the two bytes after the value
                                        // high byte first. E.g. 0xC0, 0x00 gives 49152.
                                        w = ptr3[m2] * 256 + ptr3[m2 + 1];

                                        // The quality column is always written, even when the
                                        // value itself is blanked below.
                                        stmp2 = "\t" + w + END_STRING;
                                        m1 += stmp2;

                                        if (ptr3[m2] == OPC_QUALITY_CONFIG_ERROR || ptr3[m2] == OPC_QUALITY_DEVICE_FAILURE)
                                        {
                                            myTask.m_Answer += "\t";
                                            myTask.m_Answer += END_STRING;
                                        }
                                        else
                                        {
                                            // The decoding matches FORMAT_DEEP_ARCHIVE_PARAMS,
                                            // including the rule that keeps only the low 16 bits
                                            // for indices 17 and 18.
                                            k2 = arrHeaders[iHeaders][elementIndex].iType;
                                            switch (k2)
                                            {
                                                case 1://Float
                                                    {
                                                        ftemp = BitConverter.ToSingle(ptr3.Take(4).ToArray(), 0);
                                                        stmp2 = ftemp.ToString("R", CultureInfo.InvariantCulture);
                                                        break;
                                                    }
                                                case 2:
                                                    {
                                                        if (m2 == 1)//Строка
                                                            stmp2 = StringHelper.StringFromBytes(CP866, new byte[] { ptr3[0] }, 0);
                                                        else
                                                            goto case 3;
                                                        break;
                                                    }
                                                case 3://Строка 16-битных слов
                                                    {
                                                        if (m2 != 10)
                                                            goto default;
                                                        stmp2 = "";
                                                        for (k1 = 0; k1 < 5; k1++)
                                                        {
                                                            wTemp = BitConverter.ToUInt16(ptr3.Skip(k1 * 2).Take(2).ToArray(), 0);
                                                            stmp2 += wTemp.ToString();
                                                            if (k1 != 4)
                                                                stmp2 += ",";
                                                        }
                                                        break;
                                                    }
                                                default://Целое
                                                    {
                                                        switch (m2)
                                                        {
                                                            case 1: //SBYTE
                                                                lTemp = (sbyte)ptr3[0];
                                                                break;
                                                            case 2: //SWORD
                                                                lTemp = BitConverter.ToInt16(ptr3.Take(2).ToArray(), 0);
                                                                break;
                                                            case 3:
                                                                lTemp = BitConverter.ToInt16(ptr3.Skip(1).Take(2).ToArray(), 0);
                                                                lTemp *= 256;
                                                                if (lTemp < 0)
                                                                    lTemp -= ptr3[0];
                                                                else
                                                                    lTemp += ptr3[0];
                                                                break;
                                                            case 4: //SINT
                                                                lTemp = BitConverter.ToInt32(ptr3.Take(4).ToArray(), 0);
                                                                if ((elementIndex == 17) || (elementIndex == 18))
                                                                    lTemp &= 0xffff;
                                                                break;
                                                            default:
                                                                break;
                                                        }
                                                        stmp2 = lTemp.ToString();
                                                        break;
                                                    }
                                            }
                                            myTask.m_Answer += "\t";
                                            myTask.m_Answer += stmp2;
                                            myTask.m_Answer += END_STRING;

                                        }
                                    }

                                }
                                ptr2.Offset += 6; //Указываем на следующую запись в пакете

                                _sp2 -= 6;

                                //следующий набор в выборке
                                ptr3.Offset += m2; //На код версии ТВ
                                ptr3.Offset += 2; //На первый байт времени

                                // i and _sp3 fall by the same m2 + 2 bytes that ptr3 advances.
                                i -= (m2 + 2);
                                _sp3 -= (m2 + 2);
                            }//for
                            // When the records fill the payload exactly, ptr3 sits at DataOffset +
                            // DataLen after these 2 bytes. The shift is then 0, and i and _sp3
                            // lose only those 2 bytes.
                            ptr3.Offset += 2; //На вторую контрольную сумму.
                            i -= 2 + (DataOffset + DataLen - ptr3.Offset); // на длину сдвига
                            _sp3 -= 2 + (DataOffset + DataLen - ptr3.Offset); //на длину сдвига
                            ptr3.Offset = DataOffset + DataLen;
                            k = dim - k;

                            // After each second half, the collected quality columns follow. A task
                            // that is not month and total stops after the first archive.
                            if ((variant == 1) || (variant == 3))
                            {
                                if ((variant == 1) || (variant == 3))
                                    myTask.m_Answer += m1;//Добавляем байты качества
                                if (myTask.m_ParPar != PARPAR_MONTH_AND_TOTAL)
                                    break;
                                else
                                {
                                    // The totals walk the same parameter list again from its first
                                    // record: 2 prefix bytes, then the function and count bytes.
                                    ptr2 = new VspSpan<byte>(dop.pVerificationBuffer);
                                    ptr2.Offset += 4;
                                    _sp2 = dop.pVerificationBuffer.Length - 4;
                                }
                            }
                        }//for variant

                        // After the parse the task finishes with bClear false.
                        break;
                    }
                case FORMAT_DEEP_ARCHIVE_DATA_UNITS:
                    {
                        switch (myTask.iStage)
                        {
                            // Here stage 0 selects the archive and stage 1 reads the parameter
                            // list, the reverse of the other archive formats. The list goes into a
                            // fresh 1024-byte buffer behind a 2-byte length.
                            case 1:
                                {
                                    dim = Answer.GetSize();
                                    dop = myUzel.pDopStruct;
                                    dop.pVerificationBuffer = new byte[1024];
                                    ptr = new VspSpan<byte>(dop.pVerificationBuffer);
                                    ptr[0] = (byte)(dim & 0xff);
                                    ptr.Offset++;
                                    ptr[0] = (byte)((dim >> 8) & 0xff);
                                    ptr.Offset++;
                                    // Failures in this format return HASNOT_ANSWER through
                                    // GetSp4Result, unlike the silent exits of the other archive
                                    // formats.
                                    if (!HasRoom(ptr, dim))
                                    {
                                        myTask.bClear = false;
                                        return EquipTypeHelper.GetSp4Result(ErrorEnum.HASNOT_ANSWER);
                                    }
                                    for (n = 0; n < dim; n++)
                                    {
                                        ptr[n] = Answer.GetAt(n);
                                    }

                                    bTemp = Answer.GetAt(1);//Длина
                                    dim = bTemp / 6;
                                    // The list is stored. Stage 2 sends its first half.
                                    myTask.bClear = true;
                                    myTask.iStage++;
                                    return 0;
                                }
                            // Stages 0, 2 and 4 answer the archive select and the two
                            // parameter-half writes; their replies are not kept.
                            case 0:
                            case 2:
                            case 4:
                                {
                                    myTask.bClear = true;
                                    myTask.iStage++;
                                    return 0;
                                }
                            case 3:
                            case 5:
                                {
                                    // An exception reply to a data read ends the task as no
                                    // answer.
                                    k = Answer.GetAt(0);
                                    if ((k & 0x80) > 0)
                                    {
                                        myTask.bClear = false;
                                        return EquipTypeHelper.GetSp4Result(ErrorEnum.HASNOT_ANSWER);
                                    }

                                    dop = myUzel.pDopStruct;
                                    // There is no rebuild at stage 3 here, because the buffer is
                                    // new from stage 1 and the blocks follow the list directly.
                                    ptr = new VspSpan<byte>(dop.pVerificationBuffer);
                                    // ptr moves past the prefix and the list to the block's length
                                    // field.
                                    dim = (ptr[0]) + (ptr[1] * 256);
                                    ptr.Offset += (2 + dim); //Сдвигаем в конец выборки
                                    if (!HasRoom(ptr, 2))
                                    {
                                        myTask.bClear = false;
                                        return EquipTypeHelper.GetSp4Result(ErrorEnum.HASNOT_ANSWER);
                                    }
                                    dim = Answer.GetSize();

                                    // Stage 5 extends the stage 3 block by the reply size + 3 and
                                    // appends its sub-block after the old content, as the other
                                    // archive formats do.
                                    if (myTask.iStage == 5)
                                    {
                                        i = ptr[0] + ptr[1] * 256;
                                        dim += i;
                                        dim += 3;
                                        ptr[0] = (byte)(dim & 255);
                                        ptr[1] = (byte)((dim >> 8) & 255);
                                        ptr.Offset += (2 + i);
                                        dim = Answer.GetSize();
                                    }
                                    else
                                    {
                                        k = dim + 3;
                                        ptr[0] = (byte)(k & 255); //Длина пакета
                                        ptr[1] = (byte)((k >> 8) & 255);
                                        ptr.Offset += 2;
                                    }
                                    // The sub-block needs room for the code byte, the reply and
                                    // two zero bytes.
                                    if (!HasRoom(ptr, dim + 3))
                                    {
                                        myTask.bClear = false;
                                        return EquipTypeHelper.GetSp4Result(ErrorEnum.HASNOT_ANSWER);
                                    }
                                    ptr[0] = 1; //Код выполнения
                                    ptr.Offset++;

                                    for (n = 0; n < dim; n++)
                                    {
                                        ptr[n] = Answer.GetAt(n);
                                    }

                                    ptr[n++] = 0x00;
                                    ptr[n++] = 0x00;

                                    // After stage 3 the second half still has to be requested.
                                    // Stage 5 falls through to the search.
                                    if (myTask.iStage == 3)
                                    {
                                        myTask.bClear = true;
                                        myTask.iStage++;
                                        return 0;
                                    }

                                    break;
                                }
                            default:
                                myTask.bClear = false;
                                return 0;
                        }
                        dop = myUzel.pDopStruct;
                        ptr2 = new VspSpan<byte>(dop.pVerificationBuffer);
                        dim = ptr2[0] + ptr2[1] * 256; //Длина пакета
                        ptr2.Offset += 2;

                        // i is the list reply's byte count, read from the reply itself; for
                        // example, 48 gives 8 records.
                        i = ptr2[1];
                        ptr3 = new VspSpan<byte>(dop.pVerificationBuffer);
                        // ptr3 skips the prefix, the list and the block length, to land on the
                        // first sub-block's code byte.
                        ptr3.Offset += (2 + dim); //Смещение данных в пакете
                        ptr3.Offset += 2; //Длина данных

                        dim = i / 6; //Длина данных/6=кол-во элементов
                        k = GetFirstCount(dim);
                        // ptr2 moves to the first 6-byte record, past the function and count
                        // bytes.
                        ptr2.Offset += 2;

                        // iCount counts records walked. Walking them all without meeting the
                        // wanted parameter means it is not in the list.
                        iCount = 0;

                        for (variant = 0; variant < 2; variant++)
                        {
                            // ptr3 is moved by counting rather than by DataLen. Each payload must
                            // therefore be exactly the sum of its records' size + 2.
                            ptr3.Offset += 3; //Пропустим версию ТВ и время

                            for (n = 0; n < k; n++) //Кол-во в байтах
                            {
                                if (!HasRoom(ptr2, 6))
                                {
                                    myTask.bClear = false;
                                    return EquipTypeHelper.GetSp4Result(ErrorEnum.HASNOT_ANSWER);
                                }
                                // iSize is the value size, taken from the record's last two bytes.
                                iSize = ptr2[4] + ptr2[5] * 256;
                                if (!HasRoom(ptr3, iSize + 2))
                                {
                                    myTask.bClear = false;
                                    return EquipTypeHelper.GetSp4Result(ErrorEnum.HASNOT_ANSWER);
                                }

                                // The table lookup decides the decoding; the raw address below
                                // decides whether this record is the wanted parameter.
                                elementIndex = GetElementIndex(ptr2[0], ptr2[1], ptr2[2], ptr2[3], myUzel);
                                // This is the same address GetElementIndex assembles. The wanted
                                // parameter is 0x40000000 + m_ReadCode, e.g. m_ReadCode 12 asks
                                // for 0x4000000C.
                                int _param = ptr2[0] + (ptr2[1] * 0x100) + (ptr2[2] * 0x10000) + (ptr2[3] * 0x1000000);
                                ftemp = 1.0f;
                                // dwScale stays 0 for addresses without a scale setting, so their
                                // integers are printed with "R".
                                var dwScale = 0;
                                // Each address group takes its decimal count from its own
                                // equipment setting: 2 temperatures, 3 Тв1 volumes, 4 Тв1 masses,
                                // 5 pressures, 6 Тв1 heat, 7 Тв2 masses, 8 Тв2 volumes, 9 Тв2
                                // heat. Other addresses keep scale 0 and divider 1.
                                switch (_param)
                                {
                                    //Температуры
                                    case 0x40000000:
                                    case 0x40000001:
                                    case 0x40000002:
                                    case 0x4000000E:
                                    case 0x4000000F:
                                    case 0x40000010:
                                    case 0x40000016:
                                    case 0x40000017:
                                    case 0x40000018:
                                    case 0x40000024:
                                        {
                                            dwScale = myTask.EquipSettings.GetSetting(2);
                                            ftemp = GetDivider(dwScale);
                                            break;
                                        }
                                    //Объёмы Тв1
                                    case 0x40000003:
                                    case 0x40000004:
                                    case 0x40000005:
                                        {
                                            dwScale = myTask.EquipSettings.GetSetting(3);
                                            ftemp = GetDivider(dwScale);
                                            break;
                                        }
                                    //Массы Тв1
                                    case 0x40000006:
                                    case 0x40000007:
                                    case 0x40000008:
                                    case 0x4000000B:
                                        {
                                            dwScale = myTask.EquipSettings.GetSetting(4);
                                            ftemp = GetDivider(dwScale);
                                            break;
                                        }
                                    //Давления
                                    case 0x40000009:
                                    case 0x4000000A:
                                    case 0x4000001F:
                                    case 0x40000020:
                                    case 0x40000052:
                                    case 0x40000053:
                                        {
                                            dwScale = myTask.EquipSettings.GetSetting(5);  //Уровень точности
                                            ftemp = GetDivider(dwScale);
                                            break;
                                        }
                                    //Тепло Тв1
                                    case 0x4000000C:
                                    case 0x4000000D:
                                        {
                                            dwScale = myTask.EquipSettings.GetSetting(6);
                                            ftemp = GetDivider(dwScale);
                                            break;
                                        }
                                    //Массы Тв2
                                    case 0x4000001C:
                                    case 0x4000001D:
                                    case 0x4000001E:
                                    case 0x40000021:
                                        {
                                            dwScale = myTask.EquipSettings.GetSetting(7);
                                            ftemp = GetDivider(dwScale);
                                            break;
                                        }
                                    //Объёмы Тв2
                                    case 0x40000019:
                                    case 0x4000001A:
                                    case 0x4000001B:
                                        {
                                            dwScale = myTask.EquipSettings.GetSetting(8);
                                            ftemp = GetDivider(dwScale);
                                            break;
                                        }
                                    //Тепло Тв2
                                    case 0x40000022:
                                    case 0x40000023:
                                        {
                                            dwScale = myTask.EquipSettings.GetSetting(9);
                                            ftemp = GetDivider(dwScale);
                                            break;
                                        }
                                    default:
                                        break;
                                }
                                // A negative setting is rejected; GetDivider has already returned
                                // 1 for it.
                                if (dwScale < 0)
                                {
                                    return RESULT_NO_ANSWER;
                                }

                                // An unknown address that is the wanted one ends the search as not
                                // found. Any other unknown address is passed over.
                                if (elementIndex < 0)
                                {
                                    if (_param == (myTask.m_ReadCode + 0x40000000)) //Параметр не найден в таблице 
                                    {
                                        return RESULT_PARAMETER_NOT_FOUND;
                                    }
                                }
                                else if (_param == (myTask.m_ReadCode + 0x40000000))
                                {
                                    // A non-good quality on the wanted parameter becomes a result
                                    // code instead of a value. A quality byte not listed here
                                    // returns nothing, and the walk goes on to the next record.
                                    if (ptr3[iSize] != OPC_QUALITY_GOOD)
                                    {
                                        if (ptr3[iSize] == OPC_QUALITY_DEVICE_FAILURE)
                                        {
                                            return RESULT_UNITS_QUALITY_DIA_ERR;
                                        }
                                        else if ((ptr3[iSize] == OPC_QUALITY_UNCERTAIN) || (ptr3[iSize] == OPC_QUALITY_SENSOR_CAL))
                                        {
                                            return RESULT_UNITS_QUALITY_OLD_VALUE;
                                        }
                                        else if (ptr3[iSize] == OPC_QUALITY_CONFIG_ERROR)//Плохое качество, не используется
                                        {
                                            return RESULT_UNITS_QUALITY_GOOD_NOT_USED;
                                        }
                                    }
                                    else
                                    {
                                        // stmp3 will hold the unit name. It stays empty when no
                                        // rule below sets it.
                                        stmp3 = "";
                                        // The decoding follows the archive formats, except that
                                        // integers are scaled below.
                                        k2 = arrHeaders[iHeaders][elementIndex].iType;
                                        switch (k2)
                                        {
                                            case 1://Float
                                                {
                                                    float fsTemp = BitConverter.ToSingle(ptr3.Take(4).ToArray(), 0);
                                                    stmp2 = fsTemp.ToString("R", CultureInfo.InvariantCulture);
                                                    break;
                                                }
                                            case 2:
                                                {
                                                    if (iSize == 1)//Строка
                                                        stmp2 = StringHelper.StringFromBytes(CP866, new byte[] { ptr3[0] }, 0);
                                                    else
                                                        goto case 3;
                                                    break;
                                                }
                                            case 3://Строка 16-битных слов
                                                {
                                                    if (iSize != 10)
                                                        goto default;
                                                    stmp2 = "";
                                                    for (k1 = 0; k1 < 5; k1++)
                                                    {
                                                        wTemp = BitConverter.ToUInt16(ptr3.Skip(k1 * 2).Take(2).ToArray(), 0);
                                                        stmp2 += wTemp.ToString();
                                                        if (k1 != 4)
                                                            stmp2 += ",";
                                                    }
                                                    break;
                                                }
                                            default://Целое
                                                {
                                                    switch (iSize)
                                                    {
                                                        case 1: //SBYTE
                                                            lTemp = (sbyte)ptr3[0];
                                                            break;
                                                        case 2: //SWORD
                                                            lTemp = BitConverter.ToInt16(ptr3.Take(2).ToArray(), 0);
                                                            break;
                                                        case 3:
                                                            lTemp = BitConverter.ToInt16(ptr3.Skip(1).Take(2).ToArray(), 0);
                                                            lTemp *= 256;
                                                            if (lTemp < 0)
                                                                lTemp -= ptr3[0];
                                                            else
                                                                lTemp += ptr3[0];
                                                            break;
                                                        case 4: //SINT
                                                            // Here a 4-byte integer keeps all 32 bits. The
                                                            // low-16-bit rule of the archive formats is not
                                                            // applied.
                                                            lTemp = BitConverter.ToInt32(ptr3.Take(4).ToArray(), 0);
                                                            break;
                                                        default:
                                                            break;
                                                    }
                                                    // Integers are scaled by 10^-scale and printed with
                                                    // that many decimals, e.g. raw 12345 at scale 2
                                                    // prints "123.45". Scale 0 or above 6 uses "R".
                                                    // One-byte values print unscaled, and floats are
                                                    // never scaled.
                                                    float fltemp = lTemp;
                                                    fltemp *= ftemp;

                                                    if (iSize == 1) //SBYTE
                                                        stmp2 = lTemp.ToString();
                                                    else if (dwScale == 1)//Если 1, выводим с 1 знаком
                                                        stmp2 = fltemp.ToString("f1", CultureInfo.InvariantCulture);
                                                    else if (dwScale == 2)
                                                        stmp2 = fltemp.ToString("f2", CultureInfo.InvariantCulture);
                                                    else if (dwScale == 3)
                                                        stmp2 = fltemp.ToString("f3", CultureInfo.InvariantCulture);
                                                    else if (dwScale == 4)
                                                        stmp2 = fltemp.ToString("f4", CultureInfo.InvariantCulture);
                                                    else if (dwScale == 5)
                                                        stmp2 = fltemp.ToString("f5", CultureInfo.InvariantCulture);
                                                    else if (dwScale == 6)
                                                        stmp2 = fltemp.ToString("f6", CultureInfo.InvariantCulture);
                                                    else
                                                        stmp2 = fltemp.ToString("R", CultureInfo.InvariantCulture);
                                                    break;
                                                }
                                        } //switch (k2)

                                        // A defined unit must be found in Units, or the read
                                        // fails. Otherwise the unit comes from the device settings
                                        // below. It stays empty for setting values outside 0–2 and
                                        // for other parameters.
                                        if (myTask.m_UnitsID != UNITS_NOT_DEFINED)
                                        {
                                            int u;
                                            // The unit is looked up by m_UnitsID in Units, and the
                                            // first match supplies its SI name.
                                            for (u = 0; u < Units.Count; u++)
                                            {
                                                if (myTask.m_UnitsID == Units[u].m_UnitsID)
                                                {
                                                    stmp3 = Units[u].m_sUnitsSI;
                                                    break;
                                                }
                                            }
                                            if (u == Units.Count)
                                                return RESULT_NO_ANSWER;
                                        }
                                        else
                                        {
                                            if (_param == 0x40000051) //DI
                                            {
                                                variant = myTask.EquipSettings.GetSetting(11);
                                                switch (variant)
                                                {
                                                    case 0:
                                                        stmp3 = "кВт*ч";
                                                        break;
                                                    case 1:
                                                        stmp3 = "т";
                                                        break;
                                                    case 2:
                                                        stmp3 = "м3";
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                            else if (_param == 0x4000000D || _param == 0x4000000C ||
                                                _param == 0x40000022 || _param == 0x40000023
                                                ) //Гкал. ГДж. МВт*ч.
                                            {
                                                variant = myTask.EquipSettings.GetSetting(1);
                                                switch (variant)
                                                {
                                                    case 0:
                                                        stmp3 = "Гкал";
                                                        break;
                                                    case 1:
                                                        stmp3 = "ГДж";
                                                        break;
                                                    case 2:
                                                        stmp3 = "МВт*ч";
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                            else if (_param == 0x40000009 || _param == 0x4000000A ||
                                                _param == 0x4000001F || _param == 0x40000020 ||
                                                _param == 0x40000052 || _param == 0x40000053)
                                            {
                                                variant = myTask.EquipSettings.GetSetting(1);
                                                switch (variant)
                                                {
                                                    case 0:
                                                        stmp3 = "кгс/см2";
                                                        break;
                                                    case 1:
                                                        stmp3 = "МПа";
                                                        break;
                                                    case 2:
                                                        stmp3 = "бар";
                                                        break;
                                                    default:
                                                        break;
                                                }
                                            }
                                        }

                                        // This single result field replaces m_Answer and ends the
                                        // task, so only the wanted parameter is ever output.
                                        myTask.m_Answer = "\t" + stmp2 + "\t" + stmp3 + END_STRING;
                                        myTask.bClear = false;
                                        return 0;
                                    }
                                }

                                // Records that are not the wanted one are stepped over: 6 bytes in
                                // the list, and the value plus 2 bytes in the data.
                                ptr2.Offset += 6; //Указываем на следующую запись в пакете

                                //следующий набор в выборке
                                ptr3.Offset += iSize; //На код версии ТВ
                                ptr3.Offset += 2; //На первый байт времени

                                iCount++;
                            }
                            // ptr3 skips the half's two trailing zero bytes to reach the next
                            // sub-block's code byte.
                            ptr3.Offset += 2; //На вторую контрольную сумму.
                            // The second half walks the remaining dim - k records.
                            k = dim - k;
                        }
                        // If fewer records were walked than listed, the task ends without a value.
                        // A full walk without a match is reported as not found.
                        if (iCount < dim)
                        {
                            break;
                        }
                        return RESULT_PARAMETER_NOT_FOUND;
                    }
                default:
                    break;
            }//switch (myTask.m_Format)
            myTask.bClear = false;
            return 0;
        }

        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            // Writes are refused for every format.
            return RESULT_WRITE_NOT_AVAILABLE;
        }

        //Сформировать запрос на чтение для ВКТ-7 
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            int dim;
            int i, j, k;
            VspSpan<byte> ptr;

            // The first byte added to Request is the ModBus function: 0x10 for the writes and 0x03
            // for the reads.
            switch (myTask.m_Format)
            {
                case FORMAT_SET_TIME:
                    {
                        // Stage 0 sends the same 10-byte write as stage 0 of the text formats, and
                        // its reply is only acknowledged. The later stage reads the block whose
                        // byte 63 UnpackAnswer uses.
                        if (myTask.iStage == 0)
                        {
                            Request.Add(0x10);
                            Request.Add(0x3f);
                            Request.Add(0xff);
                            Request.Add(0x00);
                            Request.Add(0x00);
                            Request.Add(0xcc);
                            Request.Add(0x80);
                            Request.Add(0x00);
                            Request.Add(0x00);
                            Request.Add(0x00);
                        }
                        else
                        {
                            Request.Add(0x03);
                            Request.Add(0x3f);
                            Request.Add(0xfe);
                            Request.Add(0x00);
                            Request.Add(0x00);
                        }
                        break;
                    }
                case FORMAT_PARAMETER:
                case FORMAT_P1_TYPE:
                case FORMAT_RATES:
                case FORMAT_VOLUME:
                case FORMAT_PRESSURE1:
                case FORMAT_PRESSURE3:
                case FORMAT_PRESSURE2:
                    {
                        // All these formats send one identical read, and UnpackAnswer picks each
                        // format's bytes out of its reply.
                        Request.Add(0x03);
                        Request.Add(0x3f);
                        Request.Add(0xf9);
                        // The fourth byte depends on equipment type: 0x00 for 59, 0x80 for 211.
                        if (myUzel.m_iEqTypeID == 59)
                            Request.Add(0x00);
                        else if (myUzel.m_iEqTypeID == 211)
                            Request.Add(0x80);
                        Request.Add(0x00);
                        break;
                    }
                case FORMAT_SERIAL:
                    {
                        // A write is sent at stage 0, then the read that UnpackAnswer parses at
                        // stage 1.
                        if (myTask.iStage == 0)
                        {
                            Request.Add(0x10);
                            Request.Add(0x3f);
                            Request.Add(0xfd);
                            Request.Add(0x00);
                            Request.Add(0x00);
                            Request.Add(0x02);
                            Request.Add(0x04);
                            Request.Add(0x00);
                        }
                        else
                        {
                            Request.Add(0x03);
                            Request.Add(0x3f);
                            Request.Add(0xe9);
                            Request.Add(0x00);
                            Request.Add(0x01);
                        }
                        break;
                    }
                case FORMAT_G1:
                case FORMAT_G2:
                case FORMAT_P1_PARAMETERS_TEXT:
                    {
                        // The stages are: 0 a write; 1 the read whose byte 63 picks the text
                        // layout; 2 another write; 3 the bProp write; 4 the read of the text
                        // fields, which is parsed at stage 4.
                        if (myTask.iStage == 0)
                        {
                            Request.Add(0x10);
                            Request.Add(0x3f);
                            Request.Add(0xff);
                            Request.Add(0x00);
                            Request.Add(0x00);
                            Request.Add(0xcc);
                            Request.Add(0x80);
                            Request.Add(0x00);
                            Request.Add(0x00);
                            Request.Add(0x00);
                        }
                        else if (myTask.iStage == 1)
                        {
                            Request.Add(0x03);
                            Request.Add(0x3f);
                            Request.Add(0xfe);
                            Request.Add(0x00);
                            Request.Add(0x00);
                        }
                        else if (myTask.iStage == 2)
                        {
                            Request.Add(0x10);
                            Request.Add(0x3f);
                            Request.Add(0xfd);
                            Request.Add(0x00);
                            Request.Add(0x00);
                            Request.Add(0x02);
                            Request.Add(0x06);
                            Request.Add(0x00);
                        }
                        else if (myTask.iStage == 3)
                        {
                            // The bProp table is sent unchanged as the whole stage 3 request.
                            for (i = 0; i < bProp.Length; i++)
                            {
                                Request.Add(bProp[i]);
                            }
                        }
                        else if (myTask.iStage == 4)
                        {
                            Request.Add(0x03);
                            Request.Add(0x3f);
                            Request.Add(0xfe);
                            Request.Add(0x00);
                            Request.Add(0x00);
                        }
                        break;
                    }
                case FORMAT_TIME:
                    {
                        // The time is read in one request. For version 0 devices, UnpackAnswer
                        // replaces it with the local clock.
                        Request.Add(0x03);
                        Request.Add(0x3f);
                        Request.Add(0xfb);
                        Request.Add(0x00);
                        Request.Add(0x00);
                        break;
                    }
                case FORMAT_DEEP_ARCHIVE_PARAMS:
                    {
                        // An m_mLen of -1 refuses the read before any request is built.
                        if (myTask.m_mLen == -1)//Длина
                        {
                            return RESULT_FILE_SEEK;
                        }
                        // With m_mLen and m_mStart both 0, the task first reads the parameter
                        // list, which UnpackAnswer stores for the later stages.
                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        {
                            Request.Add(0x03);
                            Request.Add(0x3f);
                            Request.Add(0xfc);
                            Request.Add(0x00);
                            Request.Add(0x00);
                        }
                        else
                        {
                            // Later stages need a valid setting-12 day for monthly and total
                            // archives, because stage 1 sends it.
                            if (myTask.m_ParPar == PARPAR_MONTH || myTask.m_ParPar == PARPAR_TOTAL)
                            {
                                if (myTask.EquipSettings.GetSetting(SETTING_DAY_FOR_LSGM_REQUEST) < 1 || myTask.EquipSettings.GetSetting(SETTING_DAY_FOR_LSGM_REQUEST) > 31)
                                {
                                    return RESULT_WRONG_DAY_FOR_LSGM_REQUEST;
                                }
                            }
                            // Later stages reread the stored list; without it no request can be
                            // built.
                            if (myUzel.pDopStruct.pVerificationBuffer == null)
                            {
                                return RESULT_MEMORY;
                            }

                            // The stages are: 0 selects the archive, 1 writes the date, 2 and 4
                            // write the two halves of the parameter list, and 3 and 5 read the
                            // data for each half.
                            switch (myTask.iStage)
                            {
                                case 0:
                                    {
                                        Request.Add(0x10);
                                        Request.Add(0x3f);
                                        Request.Add(0xfd);
                                        Request.Add(0x00);
                                        Request.Add(0x00);
                                        Request.Add(0x02);

                                        // Archive code: 0 hourly, 1 daily, 2 monthly, and 3 for
                                        // any other m_ParPar.
                                        if (myTask.m_ParPar == PARPAR_HOUR)
                                            Request.Add(0x00);
                                        else if (myTask.m_ParPar == PARPAR_DAY)
                                            Request.Add(0x01);
                                        else if (myTask.m_ParPar == PARPAR_MONTH)
                                            Request.Add(0x02);
                                        else
                                            Request.Add(0x03);
                                        Request.Add(0x00);
                                        break;
                                    }
                                case 1:
                                    {
                                        // The date write carries a byte count of 4, followed by
                                        // the day, month, year and hour.
                                        Request.Add(0x10);
                                        Request.Add(0x3f);
                                        Request.Add(0xfb);
                                        Request.Add(0x00);
                                        Request.Add(0x00);
                                        Request.Add(0x04);

                                        // Monthly and total archives are addressed by the
                                        // setting-12 day, the others by the task's own day.
                                        if (myTask.m_ParPar == PARPAR_MONTH || myTask.m_ParPar == PARPAR_TOTAL)
                                            Request.Add((byte)GetRequestMonth(myTask));
                                        else
                                            Request.Add((byte)myTask.taskTime.Day);
                                        Request.Add((byte)myTask.taskTime.Month);
                                        int year = myTask.taskTime.Year;
                                        // The year byte is year - 1900 for 1970–1999 (1998 gives
                                        // 98) and year - 2000 for later years (2023 gives 23).
                                        // Earlier years are refused after the day and month bytes
                                        // were already added.
                                        if ((year >= 1970) && (year <= 1999))
                                            Request.Add((byte)(year - 1900));
                                        if (year > 1999)
                                            Request.Add((byte)(year - 2000));
                                        if (year < 1970)
                                        {
                                            return RESULT_DATE_MIN_ERROR;
                                        }
                                        Request.Add((byte)myTask.taskTime.Hour);
                                        break;
                                    }
                                case 2:
                                case 4:
                                    {
                                        ptr = new VspSpan<byte>(myUzel.pDopStruct.pVerificationBuffer);
                                        dim = ptr[0] + ptr[1] * 256;
                                        ptr.Offset += 2;
                                        // i is byte 1 of the list reply, the byte count of its
                                        // records; the stored length must cover it plus the 2
                                        // header bytes.
                                        i = ptr[1];
                                        if (dim < i + 2)
                                            return RESULT_FILE_SEEK;
                                        dim = i / 6;
                                        k = GetFirstCount(dim);
                                        // Stage 2 sends the first GetFirstCount(dim) records and
                                        // stage 4 the rest, e.g. 8 records as 4 and 4.
                                        if (myTask.iStage == 2)
                                        {
                                            ptr.Offset += 2; //Пропускаем первый пакет.
                                        }
                                        else
                                        {
                                            // For example, with 7 records, stage 4 skips the first
                                            // 4 records (24 bytes) and sends the remaining 3.
                                            ptr.Offset += (2 + k * 6); //Пропускаем первый пакет, д.б. 252 или меньше
                                            k = dim - k;
                                        }
                                        Request.Add(0x10);
                                        Request.Add(0x3f);
                                        Request.Add(0xff);
                                        Request.Add(0x00);
                                        Request.Add(0x00);
                                        // The byte count is cast to a byte, so a half must stay at
                                        // 42 records (252 bytes) or fewer.
                                        Request.Add((byte)(k * 6));

                                        for (i = 0; i < k; i++)
                                        {
                                            for (j = 0; j < 6; j++)
                                            {
                                                // Records are copied as the device listed them: 4
                                                // address bytes, low byte first, then 2 size bytes.
                                                Request.Add(ptr[i * 6 + j]);
                                            }
                                        }

                                        break;
                                    }
                                case 3:
                                case 5:
                                    {
                                        // Each data read is the same 5-byte request. The reply
                                        // covers the half written just before it.
                                        Request.Add(0x03);
                                        Request.Add(0x3f);
                                        Request.Add(0xfe);
                                        Request.Add(0x00);
                                        Request.Add(0x00);
                                        break;
                                    }
                            }//switch (myTask.iStage)
                        }
                        break;
                    }
                case FORMAT_ARCH_GRM:
                    {
                        // As in FORMAT_DEEP_ARCHIVE_PARAMS, an m_mLen of -1 is refused, and 0, 0
                        // reads the parameter list first.
                        if (myTask.m_mLen == -1)
                        {
                            return RESULT_FILE_SEEK;
                        }
                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        {
                            Request.Add(0x03);
                            Request.Add(0x3f);
                            Request.Add(0xfc);
                            Request.Add(0x00);
                            Request.Add(0x00);
                        }
                        else
                        {
                            // Only month-and-total tasks need the setting-12 day here.
                            if (myTask.m_ParPar == PARPAR_MONTH_AND_TOTAL)
                            {
                                if (myTask.EquipSettings.GetSetting(SETTING_DAY_FOR_LSGM_REQUEST) < 1 ||
                                    myTask.EquipSettings.GetSetting(SETTING_DAY_FOR_LSGM_REQUEST) > 31)
                                {
                                    return RESULT_WRONG_DAY_FOR_LSGM_REQUEST;
                                }
                            }
                            // As in FORMAT_DEEP_ARCHIVE_PARAMS, every later stage needs the stored
                            // list.
                            if (myUzel.pDopStruct.pVerificationBuffer == null)
                            {
                                return RESULT_MEMORY;
                            }

                            switch (myTask.iStage)
                            {
                                // Stages 0–5 read the first archive and 6–11 repeat them for the
                                // totals. At stage 6 a month-and-total task selects code 3, while
                                // hourly and daily tasks send 0 or 1 again.
                                case 6:
                                case 0:
                                    {
                                        Request.Add(0x10);
                                        Request.Add(0x3f);
                                        Request.Add(0xfd);
                                        Request.Add(0x00);
                                        Request.Add(0x00);
                                        Request.Add(0x02);

                                        if (myTask.m_ParPar == PARPAR_HOUR)
                                            Request.Add(0x00);
                                        else if (myTask.m_ParPar == PARPAR_DAY)
                                            Request.Add(0x01);
                                        else if (myTask.iStage == 0)
                                            Request.Add(0x02);
                                        else
                                            Request.Add(0x03);
                                        Request.Add(0x00);
                                        break;
                                    }
                                case 7:
                                case 1:
                                    {
                                        Request.Add(0x10);
                                        Request.Add(0x3f);
                                        Request.Add(0xfb);
                                        Request.Add(0x00);
                                        Request.Add(0x00);
                                        Request.Add(0x04);

                                        // Month-and-total tasks send the setting-12 day at both
                                        // date writes; other tasks send the task's own day.
                                        if (myTask.m_ParPar == PARPAR_MONTH_AND_TOTAL)
                                            Request.Add((byte)GetRequestMonth(myTask));
                                        else
                                            Request.Add((byte)myTask.taskTime.Day);
                                        Request.Add((byte)myTask.taskTime.Month);
                                        int year = myTask.taskTime.Year;
                                        // The year byte follows the same rule as in
                                        // FORMAT_DEEP_ARCHIVE_PARAMS.
                                        if ((year >= 1970) && (year <= 1999))
                                            Request.Add((byte)(year - 1900));
                                        if (year > 1999)
                                            Request.Add((byte)(year - 2000));
                                        if (year < 1970)
                                        {
                                            return RESULT_DATE_MIN_ERROR;
                                        }
                                        Request.Add((byte)myTask.taskTime.Hour);
                                        break;
                                    }
                                case 2:
                                case 4:
                                    {
                                        // The halves of the first archive are built from the
                                        // stored list exactly as in FORMAT_DEEP_ARCHIVE_PARAMS.
                                        ptr = new VspSpan<byte>(myUzel.pDopStruct.pVerificationBuffer);
                                        dim = ptr[0] + ptr[1] * 256;
                                        ptr.Offset += 2;
                                        i = ptr[1];
                                        if (dim < i + 2)
                                            return RESULT_FILE_SEEK;
                                        dim = i / 6;//кол-во элементов в пакете
                                        k = GetFirstCount(dim);//Сколько параметров запрашивать
                                        if (myTask.iStage == 2)
                                        {
                                            ptr.Offset += 2; //Пропускаем первый пакет.
                                        }
                                        else
                                        {
                                            ptr.Offset += (2 + k * 6);//Пропускаем первый пакет, д.б. 252 или меньше
                                            k = dim - k;
                                        }

                                        Request.Add(0x10);
                                        Request.Add(0x3f);
                                        Request.Add(0xff);
                                        Request.Add(0x00);
                                        Request.Add(0x00);
                                        Request.Add((byte)(k * 6));

                                        for (i = 0; i < k; i++)
                                        {
                                            for (j = 0; j < 6; j++)
                                            {
                                                Request.Add(ptr[i * 6 + j]);
                                            }
                                        }
                                        break;
                                    }
                                // These are the reads for the first archive's halves, answered at
                                // stages 3 and 5.
                                case 3:
                                case 5:
                                    {
                                        Request.Add(0x03);
                                        Request.Add(0x3f);
                                        Request.Add(0xfe);
                                        Request.Add(0x00);
                                        Request.Add(0x00);
                                        break;
                                    }
                                // Stages 8 and 10 resend the two parameter halves for the totals
                                // archive.
                                case 8:
                                case 10:
                                    {//Дочитываем данные

                                        // These requests are built exactly like stages 2 and 4,
                                        // from the same stored list.
                                        ptr = new VspSpan<byte>(myUzel.pDopStruct.pVerificationBuffer);
                                        dim = ptr[0] + ptr[1] * 256;
                                        ptr.Offset += 2;
                                        i = ptr[1];
                                        if (dim < i + 2)
                                            return RESULT_FILE_SEEK;
                                        dim = i / 6;//кол-во элементов в пакете
                                        k = GetFirstCount(dim);//Сколько параметров запрашивать
                                        if (myTask.iStage == 8)
                                        {
                                            ptr.Offset += 2; //Пропускаем первый пакет.
                                        }
                                        else
                                        {
                                            ptr.Offset += (2 + k * 6);//Пропускаем первый пакет, д.б. 252 или меньше
                                            k = dim - k;
                                        }
                                        Request.Add(0x10);
                                        Request.Add(0x3f);
                                        Request.Add(0xff);
                                        Request.Add(0x00);
                                        Request.Add(0x00);
                                        Request.Add((byte)(k * 6));
                                        for (i = 0; i < k; i++)
                                        {
                                            for (j = 0; j < 6; j++)
                                            {
                                                Request.Add(ptr[i * 6 + j]);
                                            }
                                        }
                                        break;
                                    }
                                case 9:
                                case 11:
                                    {
                                        // These are the reads for the totals halves, answered at
                                        // stages 9 and 11.
                                        Request.Add(0x03);
                                        Request.Add(0x3f);
                                        Request.Add(0xfe);
                                        Request.Add(0x00);
                                        Request.Add(0x00);
                                        break;
                                    }

                            }
                        }
                        break;
                    }
                case FORMAT_DEEP_ARCHIVE_DATA_UNITS:
                    {
                        switch (myTask.iStage)
                        {
                            // Stage 1 reads the parameter list, which UnpackAnswer stores in a
                            // fresh buffer. Stages 2 and 4 then split it, as in the other archive
                            // formats.
                            case 1:
                                {
                                    Request.Add(0x03);
                                    Request.Add(0x3f);
                                    Request.Add(0xfc);
                                    Request.Add(0x00);
                                    Request.Add(0x00);
                                    break;
                                }
                            case 0:
                                {
                                    Request.Add(0x10);
                                    Request.Add(0x3f);
                                    Request.Add(0xfd);
                                    Request.Add(0x00);
                                    Request.Add(0x00);
                                    Request.Add(0x02);
                                    // PARPAR_DANGERZONE_UNITS selects code 4 and
                                    // PARPAR_DANGERZONE_UNITS2 code 5.
                                    if (myTask.m_ParPar == PARPAR_DANGERZONE_UNITS)
                                        Request.Add(0x04);
                                    else if (myTask.m_ParPar == PARPAR_DANGERZONE_UNITS2)
                                        Request.Add(0x05);
                                    Request.Add(0x00);
                                    break;
                                }
                            case 2:
                            case 4:
                                {
                                    // The list halves are built from the buffer stored at stage 1,
                                    // as in the other archive formats.
                                    ptr = new VspSpan<byte>(myUzel.pDopStruct.pVerificationBuffer);
                                    dim = ptr[0] + ptr[1] * 256;
                                    ptr.Offset += 2;
                                    i = ptr[1];
                                    if (dim < i + 2)
                                        return RESULT_FILE_SEEK;
                                    dim = i / 6;//кол-во элементов в пакете
                                    k = GetFirstCount(dim);//Сколько параметров запрашивать
                                    if (myTask.iStage == 2)
                                    {
                                        ptr.Offset += 2; //Пропускаем первый пакет.
                                    }
                                    else
                                    {
                                        ptr.Offset += (2 + k * 6);//Пропускаем первый пакет, д.б. 252 или меньше
                                        k = dim - k;
                                    }

                                    Request.Add(0x10);
                                    Request.Add(0x3f);
                                    Request.Add(0xff);
                                    Request.Add(0x00);
                                    Request.Add(0x00);
                                    Request.Add((byte)(k * 6));
                                    for (i = 0; i < k; i++)
                                    {
                                        for (j = 0; j < 6; j++)
                                        {
                                            Request.Add(ptr[i * 6 + j]);
                                        }
                                    }
                                    break;
                                }
                            case 3:
                            case 5:
                                {
                                    Request.Add(0x03);
                                    Request.Add(0x3f);
                                    Request.Add(0xfe);
                                    Request.Add(0x00);
                                    Request.Add(0x00);
                                    break;
                                }
                        }
                        break;
                    }
                default:
                    // Formats with no request here are refused.
                    return RESULT_NOT_SUPPORTED;
            }//switch (myTask.m_Format)
            // A return of 0 means a request was built for the current stage.
            return 0;
        }
    }//class Sp3Driver_Vkt7
}//namespace ObvaTo.Drivers.ObvaTo3
