using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ObvaTo.Data;

namespace ObvaTo.Adapters.Setup
{
    /// <summary>
    /// Объект - модель адаптера.
    /// </summary>
    internal class AdapterModel
    {
        /// <summary>
        /// Части номера версии адаптера.
        /// </summary>
        internal List<int> VersionParts { get; private set; }

        /// <summary>
        /// Тип адаптера.
        /// </summary>
        internal AssvDeviceTypeEnum AdapterType { get; private set; }

        /// <summary>
        /// Номер версии ОС адаптера.
        /// </summary>
        internal int KernelRelease { get; private set; } = 0;

        /// <summary>
        /// Создаёт новый объект из кодового участка EEPROM-памяти.
        /// </summary>
        /// <param name="pCodeArea">Кодовый участок EEPROM-памяти.</param>
        /// <param name="offset">Смещение до версии адаптера.</param>
        /// <param name="defaultType">Тип адаптера по умолчанию.</param>
        internal static AdapterModel FromCodeArea(byte[] pCodeArea, int offset, AssvDeviceTypeEnum defaultType)
        {
            // Until a valid version is read, the model keeps the zero version and the default
            // type, so IsNoVersion reports true for it.
            AdapterModel mdl = new AdapterModel();
            // At least 22 bytes must follow the offset because the release byte is read at offset
            // + 18 or offset + 20. A first byte of 0xFF is treated as having no version.
            if (pCodeArea != null && pCodeArea.Length - offset >= 22 && pCodeArea[offset] != 0xFF)
            {
                // At most 20 bytes are read, decoded with code page 866, and cut at the first
                // control character.
                string ver = StringHelper.StringFromBytes(866, pCodeArea.Skip(offset).Take(20).TakeWhile(c => !char.IsControl(c.ToCharDos())).ToArray());
                // The text is cut to 18 characters, except for versions starting with "97." or
                // "98.". Those keep up to 20 characters, and their release byte is read at offset
                // + 20 instead of offset + 18.
                if (ver.Length >= 18 && !ver.ToLowerInvariant().StartsWith("galleza 97.") && !ver.ToLowerInvariant().StartsWith("galleza 98."))
                    ver = ver.Substring(0, 18);

                mdl.VersionParts = EquipTypeInfo.GetVersionParts(ver, 2, 4);
                // Fewer than four parts fall back to zeros, so the [3] index below cannot throw.
                if (mdl.VersionParts == null || mdl.VersionParts.Count < 4)
                    mdl.VersionParts = new List<int>() { 0, 0, 0, 0 };

                if (mdl.VersionParts[0] == 0x61 || mdl.VersionParts[0] == 0x62) //97, 98
                {
                    if (mdl.VersionParts[0] == 0x61) //97
                        mdl.AdapterType = AssvDeviceTypeEnum.AssvMaster5;
                    else //98
                        mdl.AdapterType = AssvDeviceTypeEnum.AssvMaster10;

                    mdl.KernelRelease = pCodeArea[offset + 20];
                }
                else if (mdl.VersionParts[0] == 0x57) //87
                {
                    // The thresholds are checked from highest to lowest, so 0x08 and above must be
                    // tested before 0x05.
                    if (mdl.VersionParts[3] >= 0x08) //0x08 SIM800F
                        mdl.AdapterType = AssvDeviceTypeEnum.AssvRemoteSim800F;
                    else if (mdl.VersionParts[3] >= 0x05) //0x05 SIM800
                        mdl.AdapterType = AssvDeviceTypeEnum.AssvRemoteSim800;
                    else
                        mdl.AdapterType = AssvDeviceTypeEnum.AssvRemoteSim900;

                    mdl.KernelRelease = pCodeArea[offset + 18];
                }
                else if (mdl.VersionParts[0] == 0x58) //88
                {
                    mdl.AdapterType = AssvDeviceTypeEnum.AssvSlave;
                    mdl.KernelRelease = pCodeArea[offset + 18];
                }
                else
                {
                    mdl.AdapterType = defaultType;
                    mdl.KernelRelease = pCodeArea[offset + 18];
                }
            }
            else
            {
                mdl.VersionParts = new List<int>() { 0, 0, 0, 0 };
                mdl.AdapterType = defaultType;
            }

            return mdl;
        }

        /// <summary>
        /// Обновляет тип адаптера по модулю в его памяти.
        /// </summary>
        /// <param name="pEepromKernArea">Ядерный участок памяти модулей.</param>
        internal void UpdateTypeAssv2ByModule(in byte[] pEepromKernArea)
        {
            if (!AssvHelper.HasAssv2(AdapterType)) //Только для АССВ-2.
                return;
            // A buffer shorter than the structure is ignored, and the type stays as it was.
            if (pEepromKernArea == null || pEepromKernArea.Length < Marshal.SizeOf<ASSV_EEPROM_KERNEL>())
                return;

            ASSV_EEPROM_KERNEL eepromKern = VspCommonHelper.StructFromBytes<ASSV_EEPROM_KERNEL>(pEepromKernArea);
            if (eepromKern.SysSts.FlagVer == 0xAA) //Для модуля ShIntName может совпадать.
            {
                string mdlType = StringHelper.StringFromBytes(866, eepromKern.SysSts.NumberVer.TakeWhile(c => '\x20' <= c.ToCharDos() && c.ToCharDos() <= 'z').ToArray());
                // The name must also be at least 16 characters long, not only contain "SIM800F".
                if (!StringHelper.IsNullOrEmpty(mdlType) && mdlType.Length >= 16 && mdlType.Contains("SIM800F"))
                    AdapterType = AssvDeviceTypeEnum.AssvMaster10Sim800F; //Принудительно ставим SIM800F.
            }
        }

        /// <summary>
        /// Возвращает адрес версии драйвера и её ветки в EEPROM-памяти.
        /// </summary>
        internal int GetDriverVersionAddress()
        {
            // This is the default when there is no version. Subtracting 4 below gives, for
            // example, 0xEFFA - 4 = 0xEFF6 or 0xF7FA - 4 = 0xF7F6.
            int address = 0xF7FA;
            if (!IsNoVersion())
            {
                if (AssvHelper.HasAnyNewAdapter(AdapterType))
                    address = 0xEFFA;
                else if ((VersionParts[0] == 0x57 && (VersionParts[3] == 0x08 || KernelRelease >= 15)) || //Для 87.7 ядра 15 тоже.
                         (VersionParts[0] == 0x58 && KernelRelease >= 15)) //Для 88.7 ядра 15 тоже.
                    address = 0xEFFA;
            }

            // This applies even when IsNoVersion is true, although IsDriverTypeExInOldAdapter
            // itself needs a non-zero first part.
            if (IsDriverTypeExInOldAdapter()) //В старых адаптерах специальные ядра, что версия вверх, что типа высвечивают.
                address -= 4; //Смещаем на типовой кодовый участок.

            return address;
        }

        /// <summary>
        /// Возвращает тип и версию драйвера платы из кодового участка EEPROM-памяти.
        /// </summary>
        /// <param name="pCodeArea">Кодовый участок EEPROM-памяти.</param>
        internal int[] GetDriverTypeAndVersionFromCodeArea(in byte[] pCodeArea)
        {
            // Both values stay 0 when the area holds 0xFF at the checked bytes.
            int[] result = new int[2];

            // HasFlag is true for any type whose bits include the AssvMaster10 bits, not only for
            // AssvMaster10 itself.
            if (AdapterType.HasFlag(AssvDeviceTypeEnum.AssvMaster10))
            {
                // Indexes here are absolute, not relative to the version offset. The array needs
                // at least 26 bytes, or 28 in the special branch, or it throws.
                if (pCodeArea[22] != 0xFF)
                {
                    // These are little-endian 16-bit values, so bytes 0x34, 0x12 give 0x1234.
                    result[0] = pCodeArea[22] | (pCodeArea[23] << 8);
                    result[1] = pCodeArea[24] | (pCodeArea[25] << 8);
                }
            }
            else if (!IsDriverTypeExInOldAdapter())
            {
                if (pCodeArea[22] != 0xFF)
                {
                    result[0] = pCodeArea[22];
                    result[1] = pCodeArea[23];
                }
            }
            else if (pCodeArea[22] != 0xFF || pCodeArea[26] != 0xFF) //Специальные.
            {
                // The special area at bytes 26 and 27 is used first. A type of 250 there switches
                // to the 16-bit values at bytes 22 to 25.
                result[0] = pCodeArea[26];
                result[1] = pCodeArea[27];
                //Типовые ядра начиная со старой прошивки с релизом 32 и кое-где выше (у модели Remote 87.6).
                if (result[0] == 250)
                {
                    result[0] = pCodeArea[22] | (pCodeArea[23] << 8);
                    result[1] = pCodeArea[24] | (pCodeArea[25] << 8);
                }
            }

            return result;
        }

        /// <summary>
        /// Строковое представление версии адаптера.
        /// </summary>
        public override string ToString() => VersionParts?.Count >= 4 ?
            $"{VersionParts[0]}.{VersionParts[1]}.{VersionParts[2]}.{VersionParts[3]} R{KernelRelease}" : "";

        /// <summary>
        /// Проверяет, что нет версии у модели.
        /// </summary>
        internal bool IsNoVersion() => AdapterType == AssvDeviceTypeEnum.Unknown ||
            VersionParts == null || VersionParts.Count < 4 || VersionParts.All(c => c == 0);

        /// <summary>
        /// Проверяет, что у текущего адаптера типовые коды версии драйвера в старом кодовом участке EEPROM-памяти.
        /// </summary>
        internal bool IsDriverTypeExInOldAdapter()
        {
            // A zero first part means no parsed version, so the release thresholds are not
            // checked.
            if (VersionParts?.Count >= 4 && VersionParts[0] != 0)
            {
                if ((AdapterType == AssvDeviceTypeEnum.AssvSlave && KernelRelease >= 32) || //Начиная с 32-го ядра.
                    (AdapterType == AssvDeviceTypeEnum.AssvRemoteSim900 && KernelRelease >= 38) || //Начиная с 38-го ядра.
                    (AdapterType == AssvDeviceTypeEnum.AssvRemoteSim800F && KernelRelease >= 19) || //Начиная с 19-го ядра.
                    (AdapterType == AssvDeviceTypeEnum.AssvRemoteSim800 && KernelRelease >= 66)) //Начиная с 66-го ядра.
                    return true; //Проверка только для типов адаптеров, имеющих 2 кодовых участка с данными о типе и версии драйвера.
            }

            return false;
        }

        ///<summary>Возвращает признак того, что у адаптера ошибочная версия ядра.</summary>
        internal bool IsBadRemoteKernel()
        {
            if (AdapterType.HasFlag(AssvDeviceTypeEnum.AssvRemote))
            {
                //Для Remote 243 ядра обрезано до 239 символов, из-за этого невозможно определить текущее и предыдущее поколения вариантов ядра.
                if (VersionParts?.Count > 3 && VersionParts[3] == 5) //Т.е. у 87.5.х.х, где номер подверсии не определён.
                    return KernelRelease == 30 || KernelRelease == 31 || KernelRelease == 32;
            }
            return false;
        }

        ///<summary>Возвращает признак того, что у адаптера не поддерживается обновление прошивки ядра по сети GPRS.</summary>
        internal bool IsNotSupportedRemoteUpdate()
        {
            if (AdapterType.HasFlag(AssvDeviceTypeEnum.AssvRemote))
            {
                if (VersionParts?.Count > 3)
                {
                    //В 87.2.6.6 плох обмен по Modbus, не поможет даже обновление. Не поддерживают 87.2.6.7, 87.3.7.7, 87.7.15 и ниже.
                    return VersionParts[3] < 3 || (VersionParts[3] != 8 && KernelRelease < 15);
                }
            }
            return false;
        }

        ///<summary>Возвращает признак того, что у адаптера устаревшая прошивка ядра для устройств АССВ-2.</summary>
        internal bool IsNotSupportedAdapter()
        {
            // IsNoVersion is evaluated first, which guarantees four parts before [3] is read.
            return !IsNoVersion() && AdapterType.HasFlag(AssvDeviceTypeEnum.AssvRemote) && VersionParts[3] < 3; //87.2.6.6 (<87.2.x.3).
        }
    }
}
