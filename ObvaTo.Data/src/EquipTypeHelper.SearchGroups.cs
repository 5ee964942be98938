/*
 * Builds the search-group records that say which device parameter to read for a group's firmware
 * version and, for a few groups, its serial number, and decodes the extended version a group
 * reports into a specific equipment type. DefineSearchGroup picks the parameter definitions for
 * the group. It wraps them in an EquipSearchGroupInfo along with the maker for the given type and
 * every maker in the class's static EquipTypeMakers collection whose settings name this group. It
 * then stores that record in the caller's dictionary. GetEquipTypeByExtendedVersion later takes
 * such a record and switches on its Type to turn the version string into a type code, falling back
 * to None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Вспомогательный класс для типов оборудования
    /// </summary>
    public static partial class EquipTypeHelper
    {
        /// <summary>
        /// Определение группы для поиска
        /// </summary>
        private static EquipSearchGroupInfo DefineSearchGroup(string name, 
            EquipSearchGroupEnum equipSearchGroup,
            EquipTypeCodeEnum equipType,
            Dictionary<EquipSearchGroupEnum, EquipSearchGroupInfo> equipSearchGroups)
        {
            // For each group, versionParam is the parameter read to get the firmware version and
            // serialNumberParam is the serial-number parameter. Both start null, so a case that sets
            // only one leaves the other null.
            ParamDef versionParam = null;
            ParamDef serialNumberParam = null;
            // Each call builds new ParamDef objects, so no two returned records share a definition
            // object, even where two cases hold the same values.
            switch (equipSearchGroup)
            {
                case EquipSearchGroupEnum.GallezaBitbus:
                    // ParamNumber is 1100 here and 99 for Sp3DataBus below, while most other cases
                    // use 1000.
                    versionParam = new ParamDef { Id = 0x8740, Format = 1, ParamNumber = 1100, MeasureUnitCode = 37 };
                    break;
                case EquipSearchGroupEnum.Sp3DataBus:
                    // This is the only case that sets ArrayFormat.
                    versionParam = new ParamDef { Id = 0xF297, ChannelNumber = 0, Format = 1, ParamNumber = 99, MeasureUnitCode = 1, ArrayFormat = 1 };
                    break;
                case EquipSearchGroupEnum.M4Data:
                    versionParam = new ParamDef { Id = 0x9953, ChannelNumber = 0, Format = 0, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.Km5:
                    versionParam = new ParamDef { Id = 0x9D09, ChannelNumber = 0, Format = 2, ParamNumber = 1000, MeasureUnitCode = 1 };
                    // Km5 is one of four groups, with ApzTs11, MKTS and VTE, that also get a
                    // serial-number parameter; here it differs from the version parameter in Id
                    // and Format.
                    serialNumberParam = new ParamDef { Id = 0x9D0D, ChannelNumber = 0, Format = 0, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.Vkt7:
                    versionParam = new ParamDef { Id = 0x9984, ChannelNumber = 0, Format = 2, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.Vkt7M:
                    versionParam = new ParamDef { Id = 0x278D0, ChannelNumber = 0, Format = 2, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.Vkt5Modbus:
                    versionParam = new ParamDef { Id = 0x10874, ChannelNumber = 0, Format = 0, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.Vkg2:
                    versionParam = new ParamDef { Id = 0x108D8, ChannelNumber = 0, Format = 0, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.Vkg3:
                    versionParam = new ParamDef { Id = 0x31553, ChannelNumber = 0, Format = 0, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.TV7:
                    // TV7 and TV7M below differ only in Id.
                    versionParam = new ParamDef { Id = 0x107F3, ChannelNumber = 0, Format = 1, ParamNumber = 1000, MeasureUnitCode = 1, ReadCode = 1 };
                    break;
                case EquipSearchGroupEnum.TV7M:
                    versionParam = new ParamDef { Id = 0x27D49, ChannelNumber = 0, Format = 1, ParamNumber = 1000, MeasureUnitCode = 1, ReadCode = 1 };
                    break;
                case EquipSearchGroupEnum.Mercury230:
                    // ReadCode is set to the same value as Id in this case, and AlgorithmCode 1 is
                    // shared with SET4TM03 and PSCH_SET_SEB.
                    versionParam = new ParamDef { Id = 0xAB1B, Format = 3, ParamNumber = 1000, ReadCode = 0xAB1B, MeasureUnitCode = 37, AlgorithmCode = 1 };
                    break;
                case EquipSearchGroupEnum.SET4TM03:
                    versionParam = new ParamDef { Id = 0xB0A2, Format = 3, ParamNumber = 1000, MeasureUnitCode = 49, AlgorithmCode = 1 };
                    break;
                case EquipSearchGroupEnum.Pch3Art:
                    versionParam = new ParamDef { Id = 0x10813, Format = 3, ParamNumber = 1000, MeasureUnitCode = 49 };
                    break;
                case EquipSearchGroupEnum.PSCH_SET_SEB:
                    // No ParamNumber or MeasureUnitCode is set here, unlike most groups. The
                    // definition is driven by ReadCode, FunctionNumber and a raw-data offset of 4.
                    versionParam = new ParamDef { Id = 0x48495, Format = 3, ReadCode = 18, FunctionNumber = 8, AlgorithmCode = 1, RawDataOffset = 4 };
                    break;
                case EquipSearchGroupEnum.ApzTs11:
                    versionParam = new ParamDef { Id = 0x111D4, ParamNumber = 1000, Format = 1, MeasureUnitCode = 37, ReadCode = 1 };
                    // The serial-number parameter uses Format 5 and ReadCode 0, against Format 1
                    // and ReadCode 1 for the version parameter.
                    serialNumberParam = new ParamDef { Id = 0x111D5, ParamNumber = 1000, Format = 5, MeasureUnitCode = 37, ReadCode = 0 };
                    break;
                case EquipSearchGroupEnum.Vkt:
                    // No Format is set for this group; FunctionNumber 0x11 is also used by
                    // Esco_Terra_M, Mayak, Irga_2, TessModbus and TVKModbus.
                    versionParam = new ParamDef { Id = 0x1C138, ParamNumber = 1000, MeasureUnitCode = 1, AlgorithmCode = 0, FunctionNumber = 0x11 };
                    break;
                case EquipSearchGroupEnum.Vkt4:
                    versionParam = new ParamDef { Id = 0x17CDC, Format = 461, ParamNumber = 1000, MeasureUnitCode = 1, AlgorithmCode = 0, ReadCode = 70 };
                    break;
                case EquipSearchGroupEnum.TeplokomModbus:
                    // The three Teplokom Modbus groups share Format 0x11; only this one uses
                    // MeasureUnitCode 0.
                    versionParam = new ParamDef { Id = 0x14820, Format = 0x11, ParamNumber = 1000, MeasureUnitCode = 0 };
                    break;
                case EquipSearchGroupEnum.TeplokomTMKModbus:
                    versionParam = new ParamDef { Id = 0x18767, Format = 0x11, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;

                case EquipSearchGroupEnum.TeplokomKSRModbus:
                    versionParam = new ParamDef { Id = 0x251C0, Format = 0x11, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.VtdExtended:
                    versionParam = new ParamDef { Id = 0x1820A, Format = 0, ParamNumber = 1000, MeasureUnitCode = 1, FunctionNumber = 0x50 };
                    break;
                case EquipSearchGroupEnum.EscoT:
                    versionParam = new ParamDef { Id = 0xF833, Format = 4, ParamNumber = 1000, MeasureUnitCode = 1, ReadCode = 0x10 };
                    break;
                case EquipSearchGroupEnum.Esco_Terra_M:
                    // Only Id and FunctionNumber are set; every other ParamDef property is left
                    // unset.
                    versionParam = new ParamDef { Id = 0x43A08, FunctionNumber = 0x11 };
                    break;
                case EquipSearchGroupEnum.TEM:
                    versionParam = new ParamDef { Id = 0xF981, ChannelNumber = 0, Format = 11, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.Mayak:
                    versionParam = new ParamDef { Id = 0x1B580, Format = 0, FunctionNumber = 0x11, ParamNumber = 1000, MeasureUnitCode = 0 };
                    break;
                case EquipSearchGroupEnum.RT2010:
                    // RT2010 and ECL_Comfort below set only Id and FunctionNumber 0x3, differing
                    // in Id.
                    versionParam = new ParamDef { Id = 0x23C44, FunctionNumber = 0x3 };
                    break;
                case EquipSearchGroupEnum.ECL_Comfort:
                    versionParam = new ParamDef { Id = 0x3400C, FunctionNumber = 0x3 };
                    break;
                case EquipSearchGroupEnum.TMK:
                    versionParam = new ParamDef { Id = 0x1BD50, ChannelNumber = 0, Format = 301, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.Elf:
                    versionParam = new ParamDef { Id = 0xA906, Format = 22, ParamNumber = 1000, MeasureUnitCode = 1, ReadCode = 0x400 };
                    break;
                case EquipSearchGroupEnum.IM2300:
                    versionParam = new ParamDef { Id = 0xC0F9, Format = 1, ParamNumber = 1000, MeasureUnitCode = 1, ReadCode = 16399 };
                    break;
                case EquipSearchGroupEnum.UNIMEX_KPR:
                    versionParam = new ParamDef { Id = 0x1CCF0, ParamNumber = 1000, MeasureUnitCode = 1, ReadCode = 4, FunctionNumber = 0x4B, DataType = 6 };
                    break;
                case EquipSearchGroupEnum.SKU_01:
                    versionParam = new ParamDef { Id = 0x1CD50, ParamNumber = 1000, MeasureUnitCode = 1, ReadCode = 5, FunctionNumber = 0x20, DataType = 6 };
                    break;
                case EquipSearchGroupEnum.Multical60x:
                    versionParam = new ParamDef { Id = 0x1E0C5, ParamNumber = 1000, Format = 17, MeasureUnitCode = 1, FunctionNumber = 0x1 };
                    break;
                case EquipSearchGroupEnum.Multical66CDE:
                    versionParam = new ParamDef { Id = 0x1E244, ParamNumber = 1000, Format = 13, MeasureUnitCode = 1, ReadCode = 0x2 };
                    break;
                case EquipSearchGroupEnum.MulticalIII:
                    versionParam = new ParamDef { Id = 0x1E2E1, ParamNumber = 1000, Format = 2, MeasureUnitCode = 1, ReadCode = 0x7 };
                    break;
                case EquipSearchGroupEnum.Karat:
                    versionParam = new ParamDef { Id = 0x1F7FF, ParamNumber = 1000, MeasureUnitCode = 1, ReadCode = 1800, Format = 0x132 };

                    break;
                case EquipSearchGroupEnum.EU20M:
                    // Format evaluates to 13, the same Format that Multical66CDE uses.
                    versionParam = new ParamDef { Id = 0x117E1, ParamNumber = 1000, MeasureUnitCode = 1, ReadCode = 0, Format = 11 + 2 };
                    break;
                case EquipSearchGroupEnum.MKTS:
                    versionParam = new ParamDef { Id = 0x2078C, ParamNumber = 1000, MeasureUnitCode = 1, ReadCode = 1 };
                    // As with ApzTs11, the serial-number parameter has ReadCode 0 and the version
                    // parameter ReadCode 1.
                    serialNumberParam = new ParamDef { Id = 0x20788, ParamNumber = 1000, MeasureUnitCode = 1, ReadCode = 0 };
                    break;
                case EquipSearchGroupEnum.Irga_2:
                    versionParam = new ParamDef { Id = 0x21D93, ParamNumber = 1000, MeasureUnitCode = 1, FunctionNumber = 0x11 };
                    break;
                case EquipSearchGroupEnum.Irga_2_AS485_Master:
                    // Here the value is picked from raw data by offset 1 and size 8 instead of a
                    // ReadCode or FunctionNumber.
                    versionParam = new ParamDef { Id = 0x4C2C0, ParamNumber = 1000, MeasureUnitCode = 1, RawDataOffset = 1, RawDataSize = 8 };
                    break;
                case EquipSearchGroupEnum.ElsterModbus:
                    versionParam = new ParamDef { Id = 0x226C8, ParamNumber = 1000, MeasureUnitCode = 1, ReadCode = 0x331 };
                    break;
                case EquipSearchGroupEnum.ElsterLIS200:
                    versionParam = new ParamDef { Id = 0x23E38, ParamNumber = 1000, MeasureUnitCode = 1, ChannelCode = 1, ReadCode = 0x1B5, FunctionNumber = 0 };
                    break;
                case EquipSearchGroupEnum.Adi:
                    // Adi and Magika below hold the same values except Id.
                    versionParam = new ParamDef { Id = 0x23A50, ParamNumber = 1000, MeasureUnitCode = 1, ChannelCode = 1, ReadCode = 0, FunctionNumber = 3, Format = 0x3F2, DataType = 8 };

                    break;
                case EquipSearchGroupEnum.Signur:
                    versionParam = new ParamDef { Id = 0x24DD8, ParamNumber = 1000, MeasureUnitCode = 1, ReadCode = 0, FunctionNumber = 101, Format = 1, DataType = 8 };
                    break;
                case EquipSearchGroupEnum.TSV:
                    // TSV, VIST and SKM_2 below hold the same values except Id, all with ReadCode
                    // 0x16 and RawDataType 0x9E.
                    versionParam = new ParamDef { Id = 0x24220, ParamNumber = 1000, MeasureUnitCode = 1, ChannelCode = 1, ReadCode = 0x16, RawDataType = 0x9E };
                    break;
                case EquipSearchGroupEnum.VIST:
                    versionParam = new ParamDef { Id = 0x24608, ParamNumber = 1000, MeasureUnitCode = 1, ChannelCode = 1, ReadCode = 0x16, RawDataType = 0x9E };
                    break;
                case EquipSearchGroupEnum.SKM_2:
                    versionParam = new ParamDef { Id = 0x249F0, ParamNumber = 1000, MeasureUnitCode = 1, ChannelCode = 1, ReadCode = 0x16, RawDataType = 0x9E };
                    break;
                case EquipSearchGroupEnum.SA94:
                    versionParam = new ParamDef { Id = 0x1D1E1, ChannelNumber = 0, Format = 0x32, FunctionNumber = 4, ParamNumber = 1000, ReadCode = 0 };
                    break;

                case EquipSearchGroupEnum.Magika:
                    versionParam = new ParamDef { Id = 0x25990, ParamNumber = 1000, MeasureUnitCode = 1, ChannelCode = 1, ReadCode = 0, FunctionNumber = 3, Format = 0x3F2, DataType = 8 };
                    break;
                case EquipSearchGroupEnum.Irvis:
                    versionParam = new ParamDef { Id = 0x26548, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.Teross:
                    // Only Id and ChannelNumber are set for this group.
                    versionParam = new ParamDef { Id = 0x26930, ChannelNumber = 0 };
                    break;
                case EquipSearchGroupEnum.Pulsar:
                    versionParam = new ParamDef { Id = 0x280A0, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.PulsarM:
                    versionParam = new ParamDef { Id = 0x281CC, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.VTE: //ВТЭ
                    // Serial is assigned before version here. Both are plain locals, so the order
                    // has no effect; the two differ in Id and ReadCode, 1 versus 0.
                    serialNumberParam = new ParamDef { Id = 0x284A2, ReadCode = 1, FunctionNumber = 0x00 };
                    versionParam = new ParamDef { Id = 0x284A3, ReadCode = 0, FunctionNumber = 0x00 };
                    break;
                case EquipSearchGroupEnum.TessModbus:
                    versionParam = new ParamDef { Id = 0x28C58, FunctionNumber = 0x11, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.KrohneModbusIFC070:
                    // The three Krohne groups share FunctionNumber 0x2B and differ only in Id.
                    versionParam = new ParamDef { Id = 0x2BB38, FunctionNumber = 0x2B, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.KrohneModbusIFC050:
                    versionParam = new ParamDef { Id = 0x2C6F0, FunctionNumber = 0x2B, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.KrohneModbusUFC400:
                    versionParam = new ParamDef { Id = 0x2CAD8, FunctionNumber = 0x2B, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.TERMModbus:
                    versionParam = new ParamDef { Id = 0x2DE60, FunctionNumber = 4, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.UVP280Modbus:
                    versionParam = new ParamDef { Id = 0x31128, FunctionNumber = 4, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.MasterFlow:
                    versionParam = new ParamDef { Id = 0x31CE0, Format = 17, ParamNumber = 1000, MeasureUnitCode = 1, ReadCode = 0 };
                    break;
                case EquipSearchGroupEnum.Pramer:
                    // RawDataSize 16 limits how much raw data is taken for the version, with
                    // ReadCode 1402 as the read code.
                    versionParam = new ParamDef { Id = 0x3289A, ParamNumber = 1000, MeasureUnitCode = 1, Format = 0, ReadCode = 1402, RawDataSize = 16 };
                    break;
                case EquipSearchGroupEnum.TST_1M:
                    //Версия прошивки
                    versionParam = new ParamDef { Id = 0x33450, ParamNumber = 1000, MeasureUnitCode = 1, FunctionNumber = 0, DataType = 6 };

                    break;
                case EquipSearchGroupEnum.Piterflow:
                    //Версия прошивки
                    versionParam = new ParamDef { Id = 0x3519C, ParamNumber = 1000, MeasureUnitCode = 1, FunctionNumber = 0x3, ReadCode = 0 };

                    break;
                case EquipSearchGroupEnum.SKM_2_V2:
                    //Версия прошивки
                    versionParam = new ParamDef { Id = 0x36718, ParamNumber = 1000, MeasureUnitCode = 1, ChannelCode = 1, FunctionNumber = 0x16, RawDataOffset = 0x98 };
                    break;
                case EquipSearchGroupEnum.TVKModbus:
                    versionParam = new ParamDef { Id = 0x38A40, Format = 17, ParamNumber = 1000, FunctionNumber = 0x11 };
                    break;
                case EquipSearchGroupEnum.MICONT186Modbus:
                    versionParam = new ParamDef { Id = 0x395F8, FunctionNumber = 2, ParamNumber = 1000, MeasureUnitCode = 1 };
                    break;
                case EquipSearchGroupEnum.RusFlow:
                    // RusFlow and STREAMLUX_SLS_720 below are given identical values, Id included.
                    versionParam = new ParamDef { Id = 0x39A35, FunctionNumber = 3, ParamNumber = 1000, ReadCode = 0x5D3 };
                    break;
                case EquipSearchGroupEnum.STREAMLUX_SLS_720:
                    versionParam = new ParamDef { Id = 0x39A35, FunctionNumber = 3, ParamNumber = 1000, ReadCode = 0x5D3 };
                    break;
                case EquipSearchGroupEnum.STREAMLUX_SLD_850:
                    versionParam = new ParamDef { Id = 0x45958, FunctionNumber = 3, ParamNumber = 1000, ReadCode = 0x1E };
                    break;
                case EquipSearchGroupEnum.SevenKT:
                    //Версия прошивки
                    versionParam = new ParamDef { Id = 0x493E1, FunctionNumber = 0x10, ParamNumber = 1000, MeasureUnitCode = 1, ReadCode = 1 };


                    break;
                // Groups with no case, for example GallezaModbus, get no version or serial
                // parameter but are still registered.
                default:
                    versionParam = null;
                    serialNumberParam = null;
                    break;
            }
            // The second argument to the constructor is a lazy LINQ Where. It filters
            // EquipTypeMakers by Settings.SearchGroup when the sequence is enumerated, so the
            // group's members come from the maker settings rather than from this switch.
            // EquipTypeMakers must already hold equipType for the indexer lookup to succeed.
            var equipSearchGroupInfo = new EquipSearchGroupInfo(name, equipSearchGroup, EquipTypeMakers[equipType],
                EquipTypeMakers.Values.Where(c => c.Settings.SearchGroup == equipSearchGroup));
            // The parameters are set on the record after it is built. A group that matched no case
            // ends up with both null.
            equipSearchGroupInfo.VersionParam = versionParam;
            equipSearchGroupInfo.SerialNumberParam = serialNumberParam;


            // Dictionary.Add throws ArgumentException if the key is already present, so each group
            // can be defined only once per dictionary. The key is the record's Type, not the
            // equipSearchGroup argument.
            equipSearchGroups.Add(equipSearchGroupInfo.Type, equipSearchGroupInfo);
            // The returned record is the same instance that was stored in the dictionary, so later
            // changes to it show in both places.
            return equipSearchGroupInfo;
        }

        /// <summary>
        /// Определить тип оборудования по расширенной версии
        /// </summary>
        public static EquipTypeCodeEnum GetEquipTypeByExtendedVersion(string extendedVersion,
            EquipSearchGroupInfo equipSearchGroup, EquipTypeInfo knownTypeInfo)
        {
            // A missing group record cannot be decoded and yields None rather than an exception.
            if (equipSearchGroup == null)
                return EquipTypeCodeEnum.None;
            // Only the groups listed below are decoded. Any other group leaves the switch without
            // a match and returns None at the end.
            switch (equipSearchGroup.Type)
            {
                // The Bitbus and Modbus Galleza groups share the same decoding.
                case EquipSearchGroupEnum.GallezaBitbus:
                case EquipSearchGroupEnum.GallezaModbus:
                    // GetVersionParts splits the string into numeric parts. A null result skips
                    // both checks, and the case then breaks to None.
                    var parts = EquipTypeInfo.GetVersionParts(extendedVersion, 2, 4);
                    if (parts != null)
                    {
                        // The three-part test must come first. 76.2.32 would also satisfy the
                        // two-part test below and would be classed as 5XXC.
                        if (parts[0] == 76 && parts[1] == 2 && parts[2] == 32)
                        {
                            return EquipTypeCodeEnum.Galleza_MR_URSV_5XXN;
                        }
                        // Any version starting 76.2 whose third part is not 32 lands here, for
                        // example 76.2.10. Other leading parts fall through to None.
                        if (parts[0] == 76 && parts[1] == 2)
                        {
                            return EquipTypeCodeEnum.Galleza_MR_URSV_5XXC;
                        }
                    }

                    break;
                case EquipSearchGroupEnum.TMK:
                    byte typeTMK;
                    // byte.TryParse fails for non-numeric text and for values above 255, and that
                    // failure ends in None rather than a TMK type.
                    if (byte.TryParse(extendedVersion, out typeTMK))
                    {
                        // Both low bits must be set and the value must lie strictly between 160
                        // and 224. For example, 163 (0xA3) gives TMK_N5. 162 has low bits 2 and
                        // gives TMK_N3, and 227 has both bits set but is too large and gives
                        // TMK_N3.
                        if ((typeTMK & 0x3) == 0x3 && typeTMK > 160 && typeTMK < 224)
                        {
                            return EquipTypeCodeEnum.TMK_N5;
                        }
                        // Any parsed byte that fails the N5 test is taken as TMK_N3, including 0.
                        return EquipTypeCodeEnum.TMK_N3;
                    }
                    break;
                case EquipSearchGroupEnum.PulsarM:
                    ushort typePulsar;
                    // A ushort holds 0 to 65535, so larger or negative numbers fail the parse and
                    // give None.
                    if (ushort.TryParse(extendedVersion, out typePulsar))
                    {
                        // Only 44 and 45 map to a type. Any other parsed value leaves the inner
                        // switch and ends in None.
                        switch (typePulsar)
                        {
                            case 44:
                                return EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V44;
                            case 45:
                                return EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V45;
                        }
                    }
                    break;
                case EquipSearchGroupEnum.SevenKT:
                    byte typeSevenKT;
                    // Codes 14 and 15 map to the 442 model and 11 and 12 to the 240 model. Other
                    // bytes, such as 13, and unparseable text give None.
                    if (byte.TryParse(extendedVersion, out typeSevenKT))
                    {
                        if (typeSevenKT == 14 || typeSevenKT == 15)
                            return EquipTypeCodeEnum.SevenKT_442; //442.XXXX
                        if (typeSevenKT == 11 || typeSevenKT == 12)
                            return EquipTypeCodeEnum.SevenKT_240; //240.XXXX
                    }
                    break;
                case EquipSearchGroupEnum.Mercury230:
                    byte typeMercury230;
                    // Zero marks the variant without profile. Any other byte from 1 to 255 gives
                    // plain Mercury230, while text like 256 fails the parse and gives None.
                    if (byte.TryParse(extendedVersion, out typeMercury230))
                    {
                        if (typeMercury230 == 0)
                            return EquipTypeCodeEnum.Mercury230_no_profile;
                        return EquipTypeCodeEnum.Mercury230;
                    }
                    break;
                case EquipSearchGroupEnum.EscoT:
                    int typeEscoT;
                    // Only bit 0x40 decides the type. For example, 64 and 65 give Esco_TM_3E and
                    // 63 gives EscoT_MTR06; -1 has every bit set and also gives Esco_TM_3E.
                    if (int.TryParse(extendedVersion, out typeEscoT))
                    {
                        if ((typeEscoT & 0x40) > 0)
                            return EquipTypeCodeEnum.Esco_TM_3E;
                        return EquipTypeCodeEnum.EscoT_MTR06;
                    }
                    break;
            }
            // Reached for unlisted groups and for listed groups whose string failed to parse or
            // matched no rule.
            return EquipTypeCodeEnum.None;
        }
    }
}
