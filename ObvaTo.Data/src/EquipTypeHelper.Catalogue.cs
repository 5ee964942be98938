/*
 * Builds, once per process, every static lookup table the helper exposes. These are a dictionary
 * from equipment type code to the maker that creates that type's info object from settings, a
 * named MemoryCache with sliding expiry, fixed default types, membership sets that switch
 * behaviour per type, a wireless M-Bus identification table, the search groups, legacy names and
 * the list of channel-addressed types. Order matters: the maker dictionary is filled first,
 * because the defaults and the sample code of every search group are read from it by indexer, and
 * one missing code aborts the whole static constructor. Search groups and legacy names are first
 * collected in local dictionaries and only then published as read-only views. The membership sets
 * are plain code lists, checked neither against the catalogue nor against one another, so a type's
 * behaviour is the union of all the sets that list it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Caching;
using static Project_WMBus.wMBusModule;

namespace ObvaTo.Data
{
    public static partial class EquipTypeHelper
    {
        /// <summary>
        /// Static constructor that builds every lookup table of the helper once, before any static
        /// member is first used. If anything in it throws, for example a duplicate key or a missing
        /// code, the type fails to initialise and every later use of the helper throws
        /// TypeInitializationException.
        /// </summary>
        static EquipTypeHelper()
        {
            // Entries stay cached for 15 minutes after their last access; each read resets the
            // timer, so an entry that is read often never expires on time alone.
            CachePolicy = new CacheItemPolicy { Priority = CacheItemPriority.Default, SlidingExpiration = TimeSpan.FromMinutes(15) };
            // Named MemoryCache instance owned by this helper, separate from MemoryCache.Default,
            // so its entries never collide with keys that other code stores in the default cache.
            Cache       = new MemoryCache("EquipTypeHelperCache");

            // Master catalogue: one maker per equipment type, keyed by the code in its settings.
            // ToDictionary throws ArgumentException on a duplicate code, so each EquipTypeCodeEnum
            // value may appear here at most once. Every code that is read by indexer further down
            // (the defaults and the search-group examples) must have an entry here, or the indexer
            // throws KeyNotFoundException during initialisation. The order of entries does not
            // matter for lookup, because the result is a dictionary.
            EquipTypeMakers = new(new EquipTypeInfoMaker[]
                {
                    new(EquipTypeCodeEnum.Modbus, ReprealCodeEnum.Modbus, "ModBus-прибор", UsageStateEnum.Release, EquipSearchGroupEnum.Modbus, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Modbus(settings)),
                    new(EquipTypeCodeEnum.MT200DS, ReprealCodeEnum.MT200DS, "MT200DS", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaBitbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_MT200DS(settings)),
                    new(EquipTypeCodeEnum.TSRV_010, ReprealCodeEnum.TSRV_010, "ТСРВ-010", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaBitbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_010(settings)),
                    new(EquipTypeCodeEnum.TSRV_010M, ReprealCodeEnum.TSRV_010M, "ТСРВ-010М", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaBitbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_010M(settings)),
                    new(EquipTypeCodeEnum.Galleza_ER_ERSV_3XX_0XX, ReprealCodeEnum.Galleza_ER_ERSV_3XX_0XX, "Взлет ЭР (ЭРСВ-310, -0хх)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaBitbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_ER_ERSV_3XX_0XX(settings)),
                    new(EquipTypeCodeEnum.Galleza_ER_ERSV_0XX, ReprealCodeEnum.Any, "Взлет ЭР (0хх)", UsageStateEnum.None, EquipSearchGroupEnum.GallezaBitbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_ER_ERSV_0XX(settings)),
                    new(EquipTypeCodeEnum.Galleza_ER_ERSV_3XX, ReprealCodeEnum.Any, "Взлет ЭР (3хх)", UsageStateEnum.None, EquipSearchGroupEnum.GallezaBitbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_ER_ERSV_3XX(settings)),
                    new(EquipTypeCodeEnum.TSRV_020_021, ReprealCodeEnum.TSRV_020_021, "ТСРВ-020 (-021)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_020_021(settings)),
                    new(EquipTypeCodeEnum.TSRV_022_023, ReprealCodeEnum.TSRV_022_023, "ТСРВ-022 (-023)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_022_023(settings)),
                    new(EquipTypeCodeEnum.TSRV_024, ReprealCodeEnum.TSRV_024, "ТСРВ-024", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_024(settings)),
                    new(EquipTypeCodeEnum.TSRV_024M, ReprealCodeEnum.TSRV_024M, "ТСРВ-024М", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_024M(settings)),
                    new(EquipTypeCodeEnum.TSRV_024M_Plus, ReprealCodeEnum.TSRV_024M_Plus, "ТСРВ-024М+", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_024M_Plus(settings)),
                    new(EquipTypeCodeEnum.TSRV_025, ReprealCodeEnum.TSRV_025, "ТСРВ-025", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_025(settings)),
                    new(EquipTypeCodeEnum.TSRV_026, ReprealCodeEnum.TSRV_026, "ТСРВ-026", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_026(settings)),
                    new(EquipTypeCodeEnum.TSRV_026M, ReprealCodeEnum.TSRV_026M, "ТСРВ-026М", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_026M(settings)),
                    new(EquipTypeCodeEnum.TSRV_026M_03_50, ReprealCodeEnum.TSRV_026M_03_50, "ТСРВ-026М (65.00.03.50)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_026M_03_50(settings)),
                    new(EquipTypeCodeEnum.TSRV_027, ReprealCodeEnum.TSRV_027, "ТСРВ-027", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_027(settings)),
                    new(EquipTypeCodeEnum.TSRV_030_031_032, ReprealCodeEnum.TSRV_030_031_032, "ТСРВ-030 (-031, -032)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_030_031_032(settings)),
                    new(EquipTypeCodeEnum.TSRV_033_034, ReprealCodeEnum.TSRV_033_034, "ТСРВ-033 (-034)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_033_034(settings)),
                    new(EquipTypeCodeEnum.TSRV_042, ReprealCodeEnum.TSRV_042, "ТСРВ-042", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_042(settings)),
                    new(EquipTypeCodeEnum.TSRV_043, ReprealCodeEnum.TSRV_043, "ТСРВ-043", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_043(settings)),
                    new(EquipTypeCodeEnum.TSRV_SMART, ReprealCodeEnum.TSRV_SMART, "ТСРВ-СМАРТ", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_SMART(settings)),
                    new(EquipTypeCodeEnum.GallezaTSRK, ReprealCodeEnum.GallezaTSRK, "ТСР-К", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRK(settings)),
                    new(EquipTypeCodeEnum.TSRV_044_PRO, ReprealCodeEnum.TSRV_044_PRO, "ТСРВ-044 ПРО", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_044_PRO(settings)),
                    new(EquipTypeCodeEnum.TSRV_024M_New, ReprealCodeEnum.TSRV_024M_New, "ТСРВ-024М Новый", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_024M_New(settings)),
                    new(EquipTypeCodeEnum.TSRV_043_New, ReprealCodeEnum.TSRV_043_New, "ТСРВ-043 Новый", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_043_New(settings)),
                    new(EquipTypeCodeEnum.TSRV_044_LITE, ReprealCodeEnum.TSRV_044_LITE, "ТСРВ-044 ЛАЙТ", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSRV_044_LITE(settings)),
                    new(EquipTypeCodeEnum.Galleza_EM_Expert_M, ReprealCodeEnum.Galleza_EM_Expert_M, "Взлет ЭМ (Эксперт М)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_EM_Expert_M(settings)),
                    new(EquipTypeCodeEnum.Galleza_IVK_101, ReprealCodeEnum.Galleza_IVK_101, "Взлет ИВК-101", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_IVK_101(settings)),
                    new(EquipTypeCodeEnum.Galleza_IVK_102, ReprealCodeEnum.Galleza_IVK_102, "Взлет ИВК-102", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_IVK_102(settings)),
                    new(EquipTypeCodeEnum.Galleza_IVK_102P, ReprealCodeEnum.Galleza_IVK_102P, "Взлет ИВК-102П", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_IVK_102P(settings)),
                    new(EquipTypeCodeEnum.Galleza_IVK_103, ReprealCodeEnum.Galleza_IVK_103, "Взлет ИВК-103", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_IVK_103(settings)),
                    new(EquipTypeCodeEnum.Galleza_IVK_TER, ReprealCodeEnum.Galleza_IVK_TER, "Взлет ИВК-ТЭР", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_IVK_TER(settings)),
                    new(EquipTypeCodeEnum.Galleza_IVK_TER_PROFI, ReprealCodeEnum.Galleza_IVK_TER_PROFI, "Взлет ИВК-ТЭР-Профи", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_IVK_TER_PROFI(settings)),
                    new(EquipTypeCodeEnum.Galleza_RS_URSV_010M, ReprealCodeEnum.Galleza_RS_URSV_010M, "Взлет РС (УРСВ-010М)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_RS_URSV_010M(settings)),
                    new(EquipTypeCodeEnum.Galleza_RS_URSV_010M_143, ReprealCodeEnum.Galleza_RS_URSV_010M_143, "Взлет РС (УРСВ-010М v1.43)", UsageStateEnum.Debug, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_RS_URSV_010M_143(settings)),
                    new(EquipTypeCodeEnum.Galleza_MR_URSV_02X, ReprealCodeEnum.Galleza_MR_URSV_02X, "Взлет МР (УРСВ-02х)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_MR_URSV_02X(settings)),
                    new(EquipTypeCodeEnum.Galleza_MR_URSV_02X_2L, ReprealCodeEnum.Galleza_MR_URSV_02X_2L, "Взлет МР (УРСВ-02х 2л)", UsageStateEnum.None, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_MR_URSV_02X_2L(settings)),
                    new(EquipTypeCodeEnum.Galleza_MR_URSV_04X, ReprealCodeEnum.Galleza_MR_URSV_04X, "Взлет МР (УРСВ-04х)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_MR_URSV_04X(settings)),
                    new(EquipTypeCodeEnum.Galleza_MR_URSV_04X_2L_2L, ReprealCodeEnum.Galleza_MR_URSV_04X_2L_2L, "Взлет МР (УРСВ-04х 2л+2л)", UsageStateEnum.None, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_MR_URSV_04X_2L_2L(settings)),
                    new(EquipTypeCodeEnum.Galleza_MR_URSV_04X_4K, ReprealCodeEnum.Galleza_MR_URSV_04X_4K, "Взлет МР (УРСВ-04х 4к)", UsageStateEnum.None, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_MR_URSV_04X_4K(settings)),
                    new(EquipTypeCodeEnum.Galleza_MR_URSV_110, ReprealCodeEnum.Galleza_MR_URSV_110, "Взлет МР (УРСВ-110)", UsageStateEnum.None, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_MR_URSV_110(settings)),
                    new(EquipTypeCodeEnum.Galleza_MR_URSV_1XXC, ReprealCodeEnum.Galleza_MR_URSV_1XXC, "Взлет МР (УРСВ-1ххЦ)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_MR_URSV_1XXC(settings)),
                    new(EquipTypeCodeEnum.Galleza_MR_URSV_311, ReprealCodeEnum.Galleza_MR_URSV_311, "Взлет МР (УРСВ-31х)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_MR_URSV_311(settings)),
                    new(EquipTypeCodeEnum.Galleza_MR_URSV_311_Vega, ReprealCodeEnum.Galleza_MR_URSV_311_Vega, "Взлет МР (УРСВ-31х, LoRa)", UsageStateEnum.Debug, EquipSearchGroupEnum.Unknown, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_MR_URSV_311_LoRa(settings)),
                    new(EquipTypeCodeEnum.Galleza_MR_URSV_322, ReprealCodeEnum.Galleza_MR_URSV_322, "Взлет МР (УРСВ-322)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_MR_URSV_322(settings)),
                    new(EquipTypeCodeEnum.Galleza_MR_URSV_5XX, ReprealCodeEnum.Galleza_MR_URSV_5XX, "Взлет МР (УРСВ-5хх)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_MR_URSV_5XX(settings)),
                    new(EquipTypeCodeEnum.Galleza_MR_URSV_5XXC, ReprealCodeEnum.Galleza_MR_URSV_5XXC, "Взлет МР (УРСВ-5ххЦ)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_MR_URSV_5XXC(settings)),
                    new(EquipTypeCodeEnum.Galleza_MR_URSV_5XXN, ReprealCodeEnum.Galleza_MR_URSV_5XXN, "Взлет МР (УРСВ-5ххN)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_MR_URSV_5XXN(settings)),
                    new(EquipTypeCodeEnum.Galleza_MR_URSV_7XX, ReprealCodeEnum.Galleza_MR_URSV_7XX, "Взлет МР (УРСВ-7хх)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_MR_URSV_7XX(settings)),
                    new(EquipTypeCodeEnum.Galleza_MR_URSV_011, ReprealCodeEnum.Galleza_MR_URSV_011, "Взлет МР (УРСВ-011)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_MR_URSV_011(settings)),
                    new(EquipTypeCodeEnum.Galleza_EM_Expert, ReprealCodeEnum.Galleza_EM_Expert, "Взлет ЭМ (Эксперт)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_EM_Expert(settings)),
                    new(EquipTypeCodeEnum.Galleza_ER_Lite, ReprealCodeEnum.Galleza_ER_Lite, "Взлет ЭР (Лайт)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_ER_Lite(settings)),
                    new(EquipTypeCodeEnum.Galleza_ER_Lite_M, ReprealCodeEnum.Galleza_ER_Lite_M, "Взлет ЭР (Лайт М)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_ER_Lite_M(settings)),
                    new(EquipTypeCodeEnum.Galleza_ER_Lite_Plus, ReprealCodeEnum.Galleza_ER_Lite_Plus, "Взлет ЭР (Лайт+)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_ER_Lite_Plus(settings)),
                    new(EquipTypeCodeEnum.Galleza_EM_Profi_M, ReprealCodeEnum.Galleza_EM_Profi_M, "Взлет ЭМ (Профи М)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_EM_Profi_M(settings)),
                    new(EquipTypeCodeEnum.Galleza_KG, ReprealCodeEnum.Galleza_KG, "Взлет КГ", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_KG(settings)),
                    new(EquipTypeCodeEnum.Galleza_RO, ReprealCodeEnum.Galleza_RO, "Взлет РО", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_RO(settings)),
                    new(EquipTypeCodeEnum.Galleza_RO_2, ReprealCodeEnum.Galleza_RO_2, "Взлет РО-2", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_RO_2(settings)),
                    new(EquipTypeCodeEnum.Galleza_RO_2M, ReprealCodeEnum.Galleza_RO_2M, "Взлет РО-2М", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_RO_2M(settings)),
                    new(EquipTypeCodeEnum.Galleza_RO_2_Vent, ReprealCodeEnum.Galleza_RO_2_Vent, "Взлет РО-2 вент", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_RO_2_Vent(settings)),
                    new(EquipTypeCodeEnum.GallezaRSL, ReprealCodeEnum.GallezaRSL, "Взлет РСЛ", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_GallezaRSL(settings)),
                    new(EquipTypeCodeEnum.GallezaRSL_2XX, ReprealCodeEnum.GallezaRSL_2XX, "Взлет РСЛ-2хх", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_GallezaRSL_2XX(settings)),
                    new(EquipTypeCodeEnum.GallezaRbp, ReprealCodeEnum.GallezaRbp, "Взлет РБП", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_GallezaRBP(settings)),
                    new(EquipTypeCodeEnum.GallezaRT, ReprealCodeEnum.GallezaRT, "Взлет РТ", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_GallezaRT(settings)),
                    new(EquipTypeCodeEnum.GallezaTER, ReprealCodeEnum.GallezaTER, "Взлет ТЭР", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_GallezaTER(settings)),
                    new(EquipTypeCodeEnum.GallezaUR, ReprealCodeEnum.GallezaUR, "Взлет УР", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.LevelGauge, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_GallezaUR(settings)),
                    new(EquipTypeCodeEnum.GallezaUR_2XX, ReprealCodeEnum.GallezaUR_2XX, "Взлет УР-2хх", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.LevelGauge, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_GallezaUR_2XX(settings)),
                    new(EquipTypeCodeEnum.GallezaControl, ReprealCodeEnum.GallezaControl, "Взлет Контроль", UsageStateEnum.Debug, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_GallezaControl(settings)),
                    new(EquipTypeCodeEnum.Galleza_ASPD051A, ReprealCodeEnum.Galleza_ASPD051A, "Взлет АСПД-051А", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.Concentrator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_ASPD051A(settings)),
                    new(EquipTypeCodeEnum.Galleza_US_01, ReprealCodeEnum.Galleza_US_01, "Взлет УС-01", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_US_01(settings)),
                    new(EquipTypeCodeEnum.GallezaASDT, ReprealCodeEnum.GallezaASDT, "Взлет АСДТ", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_ASDT(settings)),
                    new(EquipTypeCodeEnum.Galleza_ASVD_010, ReprealCodeEnum.Galleza_ASVD_010, "Взлет АСВД-010", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_ASVD_010(settings)),
                    new(EquipTypeCodeEnum.Galleza_ASSV2, ReprealCodeEnum.Galleza_ASSV2, "Взлет АССВ-030 2.0", UsageStateEnum.Release, EquipSearchGroupEnum.Sp3DataBus, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_ASSV2(settings)),
                    new(EquipTypeCodeEnum.Galleza_SK, ReprealCodeEnum.Galleza_SK, "Взлет СК", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_SK(settings)),
                    new(EquipTypeCodeEnum.Galleza_RU, ReprealCodeEnum.Galleza_RU, "Взлет РУ", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.LevelGauge, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_RU(settings)),
                    new(EquipTypeCodeEnum.Galleza_ER_Lite_M_bat, ReprealCodeEnum.Galleza_ER_Lite_M_bat, "Взлет ЭР (Лайт М) (батарейный)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_ER_Lite_M_bat(settings)),
                    new(EquipTypeCodeEnum.Galleza_SK_bat, ReprealCodeEnum.Galleza_SK_bat, "Взлет СК (батарейный)", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_SK_bat(settings)),
                    new(EquipTypeCodeEnum.Galleza_RG, ReprealCodeEnum.Galleza_RG, "Взлет РГ", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_RG(settings)),
                    new(EquipTypeCodeEnum.Galleza_ER_Lite_M_D, ReprealCodeEnum.Galleza_ER_Lite_M_D, "Взлет ЭР (Лайт М (Д))", UsageStateEnum.Release, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Galleza_ER_Lite_M_D(settings)),
                    new(EquipTypeCodeEnum.SPE542, ReprealCodeEnum.SPE542, "СПЕ542", UsageStateEnum.Debug, EquipSearchGroupEnum.Sp3DataBus, EquipTypePurposeEnum.ElectricityMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPE542(settings)),
                    new(EquipTypeCodeEnum.SPG761, ReprealCodeEnum.SPG761, "СПГ761", UsageStateEnum.Release, EquipSearchGroupEnum.Sp3DataBus, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPG761(settings)),
                    new(EquipTypeCodeEnum.SPG761_1_2, ReprealCodeEnum.SPG761_1_2, "СПГ761.1(2)", UsageStateEnum.Release, EquipSearchGroupEnum.Sp3DataBus, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPG761_1_2(settings)),
                    new(EquipTypeCodeEnum.SPG762, ReprealCodeEnum.SPG762, "СПГ762", UsageStateEnum.Release, EquipSearchGroupEnum.Sp3DataBus, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPG762(settings)),
                    new(EquipTypeCodeEnum.SPG762_1_2, ReprealCodeEnum.SPG762_1_2, "СПГ762.1(2)", UsageStateEnum.Release, EquipSearchGroupEnum.Sp3DataBus, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPG762_1_2(settings)),
                    new(EquipTypeCodeEnum.SPG763, ReprealCodeEnum.SPG763, "СПГ763", UsageStateEnum.Release, EquipSearchGroupEnum.Sp3DataBus, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPG763(settings)),
                    new(EquipTypeCodeEnum.SPG763_1_2, ReprealCodeEnum.SPG763_1_2, "СПГ763.1(2)", UsageStateEnum.Release, EquipSearchGroupEnum.Sp3DataBus, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPG763_1_2(settings)),
                    new(EquipTypeCodeEnum.SPT961, ReprealCodeEnum.SPT961, "СПТ961", UsageStateEnum.Release, EquipSearchGroupEnum.Sp3DataBus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPT961(settings)),
                    new(EquipTypeCodeEnum.SPT961_1_2, ReprealCodeEnum.SPT961_1_2, "СПТ961.1(2)", UsageStateEnum.Release, EquipSearchGroupEnum.Sp3DataBus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPT961_1_2(settings)),
                    new(EquipTypeCodeEnum.SPT961M, ReprealCodeEnum.SPT961M, "СПТ961М", UsageStateEnum.Release, EquipSearchGroupEnum.Sp3DataBus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPT961M(settings)),
                    new(EquipTypeCodeEnum.APS79, ReprealCodeEnum.APS79, "АПС79", UsageStateEnum.Release, EquipSearchGroupEnum.Sp3DataBus, EquipTypePurposeEnum.Adapter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_APS79(settings)),
                    new(EquipTypeCodeEnum.SPT961_1_2M, ReprealCodeEnum.SPT961_1_2M, "СПТ961.1М(2М)", UsageStateEnum.Release, EquipSearchGroupEnum.Sp3DataBus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPT961_1_2M(settings)),
                    new(EquipTypeCodeEnum.SPT962, ReprealCodeEnum.SPT962, "СПТ962", UsageStateEnum.Release, EquipSearchGroupEnum.Sp3DataBus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPT962(settings)),
                    new(EquipTypeCodeEnum.SPT963, ReprealCodeEnum.SPT963, "СПТ963", UsageStateEnum.Release, EquipSearchGroupEnum.Sp3DataBus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPT963(settings)),
                    new(EquipTypeCodeEnum.SPG740, ReprealCodeEnum.SPG740, "СПГ740", UsageStateEnum.Release, EquipSearchGroupEnum.M4Data, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPG740(settings)),
                    new(EquipTypeCodeEnum.SPG741, ReprealCodeEnum.unused6, "СПГ741", UsageStateEnum.Release, EquipSearchGroupEnum.M4Data, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPG741(settings)),
                    new(EquipTypeCodeEnum.SPG742, ReprealCodeEnum.SPG742, "СПГ742", UsageStateEnum.Release, EquipSearchGroupEnum.M4Data, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPG742(settings)),
                    new(EquipTypeCodeEnum.SPT940, ReprealCodeEnum.SPT940, "СПТ940", UsageStateEnum.Release, EquipSearchGroupEnum.M4Data, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPT940(settings)),
                    new(EquipTypeCodeEnum.SPT941, ReprealCodeEnum.SPT941, "СПТ941", UsageStateEnum.Release, EquipSearchGroupEnum.M4Data, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPT941(settings)),
                    new(EquipTypeCodeEnum.SPT941_11, ReprealCodeEnum.SPT941_11, "СПТ941.11", UsageStateEnum.Release, EquipSearchGroupEnum.M4Data, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPT941_11(settings)),
                    new(EquipTypeCodeEnum.SPT941_20, ReprealCodeEnum.SPT941_20, "СПТ941.20", UsageStateEnum.Release, EquipSearchGroupEnum.M4Data, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPT941_20(settings)),
                    new(EquipTypeCodeEnum.SPT942_Full, ReprealCodeEnum.SPT942_Full, "СПТ942 ТВ1+ТВ2", UsageStateEnum.Release, EquipSearchGroupEnum.M4Data, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPT942_Full(settings)),
                    new(EquipTypeCodeEnum.SPT943_Full, ReprealCodeEnum.SPT943_Full, "СПТ943 ТВ1+ТВ2", UsageStateEnum.Release, EquipSearchGroupEnum.M4Data, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPT943_Full(settings)),
                    new(EquipTypeCodeEnum.SPT943_1, ReprealCodeEnum.SPT943_1, "СПТ943.1", UsageStateEnum.Release, EquipSearchGroupEnum.M4Data, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPT943_1(settings)),
                    new(EquipTypeCodeEnum.SPT944, ReprealCodeEnum.SPT944, "СПТ944", UsageStateEnum.Release, EquipSearchGroupEnum.M4Data, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SPT944(settings)),
                    new(EquipTypeCodeEnum.LGK410, ReprealCodeEnum.LGK410, "ЛГК410", UsageStateEnum.Release, EquipSearchGroupEnum.M4Data, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_LGK410(settings)),
                    new(EquipTypeCodeEnum.Mercury230, ReprealCodeEnum.Mercury230, "Меркурий-230 P", UsageStateEnum.Release, EquipSearchGroupEnum.Mercury230, EquipTypePurposeEnum.ElectricityMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Mercury230(settings)),
                    new(EquipTypeCodeEnum.Mercury230_no_profile, ReprealCodeEnum.Mercury230_no_profile, "Меркурий-230", UsageStateEnum.Release, EquipSearchGroupEnum.Mercury230, EquipTypePurposeEnum.ElectricityMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Mercury230_no_profile(settings)),
                    new(EquipTypeCodeEnum.Mercury234, ReprealCodeEnum.Mercury234, "Меркурий-234 P", UsageStateEnum.Release, EquipSearchGroupEnum.Mercury230, EquipTypePurposeEnum.ElectricityMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Mercury234(settings)),
                    new(EquipTypeCodeEnum.Mercury236, ReprealCodeEnum.Mercury236, "Меркурий-236 P", UsageStateEnum.Release, EquipSearchGroupEnum.Mercury230, EquipTypePurposeEnum.ElectricityMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Mercury236(settings)),
                    // Not built: its model table (Pch3Art: variants and their impulse coefficients) is declared nowhere.
                    // new(EquipTypeCodeEnum.Pch3Art, ReprealCodeEnum.Pch3Art, "ПСЧ-3АРТ.07(08)", UsageStateEnum.Release, EquipSearchGroupEnum.Pch3Art, EquipTypePurposeEnum.ElectricityMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Pch3Art(settings)),
                    new(EquipTypeCodeEnum.SET4TM03, ReprealCodeEnum.SET4TM03, "СЭТ-4ТМ.03", UsageStateEnum.Release, EquipSearchGroupEnum.SET4TM03, EquipTypePurposeEnum.ElectricityMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SET4TM03(settings)),
                    new(EquipTypeCodeEnum.PSCH4TM_05MK, ReprealCodeEnum.PSCH4TM_05MK, "ПСЧ-4ТМ.05МК", UsageStateEnum.Debug, EquipSearchGroupEnum.PSCH_SET_SEB, EquipTypePurposeEnum.ElectricityMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PSCH4TM_05MK(settings)),
                    new(EquipTypeCodeEnum.EU20M, ReprealCodeEnum.EU20M, "ЭУ20М", UsageStateEnum.Release, EquipSearchGroupEnum.EU20M, EquipTypePurposeEnum.ElectricityMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_EU20M(settings)),
                    new(EquipTypeCodeEnum.Mayak302Art, ReprealCodeEnum.Mayak302Art, "Маяк-302АРТ", UsageStateEnum.Release, EquipSearchGroupEnum.Mayak, EquipTypePurposeEnum.ElectricityMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Mayak_302Art(settings)),
                    new(EquipTypeCodeEnum.ApzTs11, ReprealCodeEnum.ApzTs11, "АПЗ ТС-11", UsageStateEnum.Release, EquipSearchGroupEnum.ApzTs11, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_ApzTs11(settings)),
                    new(EquipTypeCodeEnum.ELF, ReprealCodeEnum.ELF, "Эльф", UsageStateEnum.Release, EquipSearchGroupEnum.Elf, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_ELF(settings)),
                    new(EquipTypeCodeEnum.IM2300, ReprealCodeEnum.IM2300, "ИМ2300", UsageStateEnum.Release, EquipSearchGroupEnum.IM2300, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_IM2300(settings)),
                    new(EquipTypeCodeEnum.VKT_2M, ReprealCodeEnum.VKT_2M, "ВКТ-2M", UsageStateEnum.Debug, EquipSearchGroupEnum.Vkt, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VKT_2M(settings)),
                    new(EquipTypeCodeEnum.VKT_4, ReprealCodeEnum.VKT_4, "ВКТ-4", UsageStateEnum.Release, EquipSearchGroupEnum.Vkt4, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VKT_4(settings)),
                    new(EquipTypeCodeEnum.VKT_4M, ReprealCodeEnum.VKT_4M, "ВКТ-4M", UsageStateEnum.Release, EquipSearchGroupEnum.Vkt4, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VKT_4M(settings)),
                    new(EquipTypeCodeEnum.VKT_5, ReprealCodeEnum.VKT_5, "ВКТ-5", UsageStateEnum.Release, EquipSearchGroupEnum.Vkt5Modbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VKT_5(settings)),
                    new(EquipTypeCodeEnum.VKT_7, ReprealCodeEnum.VKT_7, "ВКТ-7", UsageStateEnum.Release, EquipSearchGroupEnum.Vkt7, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VKT_7(settings)),
                    new(EquipTypeCodeEnum.VKT_7M, ReprealCodeEnum.VKT_7M, "ВКТ-7М", UsageStateEnum.Debug, EquipSearchGroupEnum.Vkt7M, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VKT_7M(settings)),
                    new(EquipTypeCodeEnum.VKT_9, ReprealCodeEnum.VKT_9, "ВКТ-9", UsageStateEnum.Release, EquipSearchGroupEnum.TeplokomModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VKT_9(settings)),
                    new(EquipTypeCodeEnum.VKG_2, ReprealCodeEnum.VKG_2, "ВКГ-2", UsageStateEnum.Release, EquipSearchGroupEnum.Vkg2, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VKG_2(settings)),
                    new(EquipTypeCodeEnum.VKG_3T, ReprealCodeEnum.VKG_3T, "ВКГ-3Т", UsageStateEnum.Release, EquipSearchGroupEnum.Vkg3, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VKG_3T(settings)),
                    new(EquipTypeCodeEnum.TV7, ReprealCodeEnum.TV7, "ТВ7", UsageStateEnum.Release, EquipSearchGroupEnum.TV7, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TV7(settings)),
                    new(EquipTypeCodeEnum.TV7M, ReprealCodeEnum.TV7M, "ТВ7M", UsageStateEnum.Release, EquipSearchGroupEnum.TV7M, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TV7M(settings)),
                    new(EquipTypeCodeEnum.GRAN_KST, ReprealCodeEnum.GRAN_KST, "ГРАН КСТ", UsageStateEnum.Debug, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_GRAN_KST(settings)),
                    new(EquipTypeCodeEnum.VTD, ReprealCodeEnum.VTD, "ВТД", UsageStateEnum.Debug, EquipSearchGroupEnum.Vtd, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VTD(settings)),
                    new(EquipTypeCodeEnum.VTD_G, ReprealCodeEnum.VTD_G, "ВТД-Г", UsageStateEnum.Debug, EquipSearchGroupEnum.VtdExtended, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VTD_G(settings)),
                    new(EquipTypeCodeEnum.VTD_L, ReprealCodeEnum.VTD_L, "ВТД-Л", UsageStateEnum.Debug, EquipSearchGroupEnum.VtdExtended, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VTD_L(settings)),
                    new(EquipTypeCodeEnum.VTD_U, ReprealCodeEnum.VTD_U, "ВТД-У", UsageStateEnum.Debug, EquipSearchGroupEnum.VtdExtended, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VTD_U(settings)),
                    new(EquipTypeCodeEnum.VTD_UV, ReprealCodeEnum.VTD_UV, "ВТД-УВ", UsageStateEnum.Release, EquipSearchGroupEnum.VtdExtended, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VTD_UV(settings)),
                    new(EquipTypeCodeEnum.VTD_V, ReprealCodeEnum.VTD_V, "ВТД-В", UsageStateEnum.Debug, EquipSearchGroupEnum.VtdExtended, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VTD_V(settings)),
                    new(EquipTypeCodeEnum.Karat306, ReprealCodeEnum.Karat306, "КАРАТ-306", UsageStateEnum.Release, EquipSearchGroupEnum.Karat, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Karat306(settings)),
                    new(EquipTypeCodeEnum.Karat307, ReprealCodeEnum.Karat307, "КАРАТ-307", UsageStateEnum.Release, EquipSearchGroupEnum.Karat, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Karat307(settings)),
                    new(EquipTypeCodeEnum.Karat308, ReprealCodeEnum.Karat308, "КАРАТ-308", UsageStateEnum.Release, EquipSearchGroupEnum.Karat, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Karat308(settings)),
                    new(EquipTypeCodeEnum.KaratCompact_2_223, ReprealCodeEnum.KaratCompact_2_223, "КАРАТ-Компакт 2-223", UsageStateEnum.Release, EquipSearchGroupEnum.Karat, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_KaratCompact_2_223(settings)),
                    new(EquipTypeCodeEnum.KaratCompact_2_213, ReprealCodeEnum.KaratCompact_2_213, "КАРАТ-Компакт 2-213", UsageStateEnum.Release, EquipSearchGroupEnum.Karat, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_KaratCompact_2_213(settings)),
                    new(EquipTypeCodeEnum.Beluga_Segnetics, ReprealCodeEnum.Beluga_Segnetics, "Белуга", UsageStateEnum.Debug, EquipSearchGroupEnum.GallezaModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Beluga_Segnetics(settings)),
                    new(EquipTypeCodeEnum.Irga_2, ReprealCodeEnum.Irga_2, "Ирга-2", UsageStateEnum.Debug, EquipSearchGroupEnum.Irga_2, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Irga2(settings)),
                    new(EquipTypeCodeEnum.Irga_2_OLD_AS485_Master, ReprealCodeEnum.Irga_2_OLD_AS485_Master, "Ирга-2 (предыдущее поколение) АС-485 Master", UsageStateEnum.Debug, EquipSearchGroupEnum.Irga_2_AS485_Master, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Irga2_AS485_Master(settings)),
                    new(EquipTypeCodeEnum.EK270, ReprealCodeEnum.EK270, "ЕК270", UsageStateEnum.Debug, EquipSearchGroupEnum.ElsterModbus, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_EK270(settings)),
                    new(EquipTypeCodeEnum.ADI, ReprealCodeEnum.ADI, "АДИ", UsageStateEnum.Release, EquipSearchGroupEnum.Adi, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_ADI(settings)),
                    new(EquipTypeCodeEnum.Magika, ReprealCodeEnum.Magika, "Магика", UsageStateEnum.Release, EquipSearchGroupEnum.Magika, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Magika(settings)),
                    new(EquipTypeCodeEnum.PRAMER_TS_100, ReprealCodeEnum.PRAMER_TS_100, "ПРАМЕР-ТС-100", UsageStateEnum.Release, EquipSearchGroupEnum.Pramer, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PRAMER_TS_100(settings)),
                    new(EquipTypeCodeEnum.VTE_1_K12M, ReprealCodeEnum.VTE_1_K12M_225, "ВТЭ-1(2) К1(2)(М) тип 225", UsageStateEnum.Release, EquipSearchGroupEnum.VTE, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VTE_1_K12M_225(settings)),
                    new(EquipTypeCodeEnum.VTE_1_K3_227, ReprealCodeEnum.VTE_1_K3_227, "ВТЭ-1(2) К3 тип 227", UsageStateEnum.Release, EquipSearchGroupEnum.VTE, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VTE_1_K3_227(settings)),
                    new(EquipTypeCodeEnum.VTE_1_P14X_229, ReprealCodeEnum.VTE_1_P14X_229, "ВТЭ-1 П14х тип 229", UsageStateEnum.Release, EquipSearchGroupEnum.VTE, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VTE_1_P14X_229(settings)),
                    new(EquipTypeCodeEnum.VTE_1_P14XM_234, ReprealCodeEnum.VTE_1_P14XM_234, "ВТЭ-1 П14хМ тип 234", UsageStateEnum.Release, EquipSearchGroupEnum.VTE, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VTE_1_P14XM_234(settings)),
                    new(EquipTypeCodeEnum.VTE_1_P15XM_235, ReprealCodeEnum.VTE_1_P15XM_235, "ВТЭ-1 П15хМ тип 235", UsageStateEnum.Release, EquipSearchGroupEnum.VTE, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VTE_1_P15XM_235(settings)),
                    new(EquipTypeCodeEnum.VTE_1_P14XM_236, ReprealCodeEnum.VTE_1_P14XM_236, "ВТЭ-1 П14хМ тип 236", UsageStateEnum.Release, EquipSearchGroupEnum.VTE, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VTE_1_P14XM_236(settings)),
                    new(EquipTypeCodeEnum.VTE_1_P15XM_237, ReprealCodeEnum.VTE_1_P15XM_237, "ВТЭ-1 П15хМ тип 237", UsageStateEnum.Release, EquipSearchGroupEnum.VTE, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VTE_1_P15XM_237(settings)),
                    new(EquipTypeCodeEnum.VTE_2_P14XM_238, ReprealCodeEnum.VTE_2_P14XM_238, "ВТЭ-2 П14хМ тип 238", UsageStateEnum.Release, EquipSearchGroupEnum.VTE, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VTE_2_P14XM_238(settings)),
                    new(EquipTypeCodeEnum.VTE_2_P15XM_239, ReprealCodeEnum.VTE_2_P15XM_239, "ВТЭ-2 П15хМ тип 239", UsageStateEnum.Release, EquipSearchGroupEnum.VTE, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VTE_2_P15XM_239(settings)),
                    new(EquipTypeCodeEnum.TMK_N20, ReprealCodeEnum.TMK_N20, "ТМК-Н20", UsageStateEnum.Release, EquipSearchGroupEnum.TeplokomTMKModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TMK_N20(settings)),
                    new(EquipTypeCodeEnum.TMK_N30, ReprealCodeEnum.TMK_N30, "ТМК-Н30", UsageStateEnum.Release, EquipSearchGroupEnum.TeplokomTMKModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TMK_N30(settings)),
                    // Not built: its parameter ids (ParamIdEnum, EquipSettingParamEnum) are declared nowhere.
                    // new(EquipTypeCodeEnum.TMK_N120, ReprealCodeEnum.TMK_N120, "ТМК-Н120", UsageStateEnum.Release, EquipSearchGroupEnum.TeplokomTMKModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TMK_N120(settings)),
                    new(EquipTypeCodeEnum.TMK_N130, ReprealCodeEnum.TMK_N130, "ТМК-Н130", UsageStateEnum.Release, EquipSearchGroupEnum.TeplokomTMKModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TMK_N130(settings)),
                    new(EquipTypeCodeEnum.TMK_N100, ReprealCodeEnum.TMK_N100, "ТМК-Н100", UsageStateEnum.Release, EquipSearchGroupEnum.TeplokomTMKModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TMK_N100(settings)),
                    new(EquipTypeCodeEnum.TMK_N90, ReprealCodeEnum.TMK_N90, "ТМК-Н90", UsageStateEnum.Release, EquipSearchGroupEnum.TeplokomTMKModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TMK_N90(settings)),
                    new(EquipTypeCodeEnum.TMK_N60, ReprealCodeEnum.TMK_N60, "ТМК-Н60", UsageStateEnum.Release, EquipSearchGroupEnum.TeplokomTMKModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TMK_N60(settings)),
                    new(EquipTypeCodeEnum.KSR_BI_03, ReprealCodeEnum.KSR_BI_03, "КСР БИ-03", UsageStateEnum.Release, EquipSearchGroupEnum.TeplokomKSRModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_KSR_BI_03(settings)),
                    new(EquipTypeCodeEnum.MasterFlow_MF_Ix, ReprealCodeEnum.MasterFlow_MF_Ix, "МастерФлоу МФ-Их", UsageStateEnum.Release, EquipSearchGroupEnum.MasterFlow, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_MasterFlow_MF_Ix(settings)),
                    new(EquipTypeCodeEnum.Irvis_RS_4, ReprealCodeEnum.Irvis_RS_4, "ИРВИС-РС4", UsageStateEnum.Release, EquipSearchGroupEnum.Irvis, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Irvis_RS_4(settings)),
                    new(EquipTypeCodeEnum.WATERFLUX_3070, ReprealCodeEnum.WATERFLUX_3070, "WATERFLUX 3070 (IFC070)", UsageStateEnum.Release, EquipSearchGroupEnum.KrohneModbusIFC070, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Krohne_WATERFLUX_3070(settings)),
                    new(EquipTypeCodeEnum.OPTIFLUX_2050, ReprealCodeEnum.OPTIFLUX_2050, "OPTIFLUX 2050 (IFC050)", UsageStateEnum.Release, EquipSearchGroupEnum.KrohneModbusIFC050, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Krohne_OPTIFLUX_2050(settings)),
                    new(EquipTypeCodeEnum.OPTISONIC_3400, ReprealCodeEnum.OPTISONIC_3400, "OPTISONIC 3400 (UFC400)", UsageStateEnum.Release, EquipSearchGroupEnum.KrohneModbusUFC400, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Krohne_OPTISONIC_3400(settings)),
                    new(EquipTypeCodeEnum.STU_1_2, ReprealCodeEnum.STU_1_2, "СТУ-1 модель 2", UsageStateEnum.Release, EquipSearchGroupEnum.TessModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_STU_1_2(settings)),
                    new(EquipTypeCodeEnum.URG2KM_2, ReprealCodeEnum.URG2KM_2, "УРЖ2КМ модель 2", UsageStateEnum.Release, EquipSearchGroupEnum.TessModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_URG2KM_2(settings)),
                    new(EquipTypeCodeEnum.URG2KM_3, ReprealCodeEnum.URG2KM_3, "УРЖ2КМ модель 3", UsageStateEnum.Release, EquipSearchGroupEnum.TessModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_URG2KM_3(settings)),
                    new(EquipTypeCodeEnum.STU_1_3, ReprealCodeEnum.STU_1_3, "СТУ-1 модель 3", UsageStateEnum.Release, EquipSearchGroupEnum.TessModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_STU_1_3(settings)),
                    new(EquipTypeCodeEnum.TERM_02, ReprealCodeEnum.TERM_02, "ТЭРМ-02", UsageStateEnum.Release, EquipSearchGroupEnum.TERMModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TERM_02(settings)),
                    new(EquipTypeCodeEnum.UVP_280, ReprealCodeEnum.UVP_280, "УВП-280", UsageStateEnum.Release, EquipSearchGroupEnum.UVP280Modbus, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_UVP_280(settings)),
                    new(EquipTypeCodeEnum.UVR_011, ReprealCodeEnum.UVR_011, "УВР-011", UsageStateEnum.Release, EquipSearchGroupEnum.UVR011Modbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_UVR_011(settings)),
                    new(EquipTypeCodeEnum.MICONT_186, ReprealCodeEnum.MICONT_186, "МИКОНТ-186", UsageStateEnum.Release, EquipSearchGroupEnum.MICONT186Modbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_MICONT_186(settings)),
                    new(EquipTypeCodeEnum.Teplo3, ReprealCodeEnum.Teplo3, "Тепло-3", UsageStateEnum.Release, EquipSearchGroupEnum.Teplo3VModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Teplo3(settings)),
                    new(EquipTypeCodeEnum.Teplo3V, ReprealCodeEnum.Teplo3V, "Тепло-3В", UsageStateEnum.Release, EquipSearchGroupEnum.Teplo3VModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Teplo3V(settings)),
                    new(EquipTypeCodeEnum.TMK_N1, ReprealCodeEnum.TMK_N1, "ТМК-Н1", UsageStateEnum.Release, EquipSearchGroupEnum.TMK, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TMK_N1(settings)),
                    new(EquipTypeCodeEnum.TMK_N2, ReprealCodeEnum.TMK_N2, "ТМК-Н2", UsageStateEnum.Release, EquipSearchGroupEnum.TMK, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TMK_N2(settings)),
                    new(EquipTypeCodeEnum.TMK_N3, ReprealCodeEnum.TMK_N3, "ТМК-Н3", UsageStateEnum.Release, EquipSearchGroupEnum.TMK, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TMK_N3(settings)),
                    new(EquipTypeCodeEnum.TMK_N5, ReprealCodeEnum.TMK_N5, "ТМК-Н5", UsageStateEnum.Release, EquipSearchGroupEnum.TMK, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TMK_N5(settings)),
                    new(EquipTypeCodeEnum.TMK_N12, ReprealCodeEnum.TMK_N12, "ТМК-Н12", UsageStateEnum.Release, EquipSearchGroupEnum.TMK, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TMK_N12(settings)),
                    new(EquipTypeCodeEnum.TMK_N13, ReprealCodeEnum.TMK_N13, "ТМК-Н13", UsageStateEnum.Release, EquipSearchGroupEnum.TMK, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TMK_N13(settings)),
                    new(EquipTypeCodeEnum.MIRTEK_1_RU, ReprealCodeEnum.MIRTEK_1_RU, "МИРТЭК 1 РУ", UsageStateEnum.None, EquipSearchGroupEnum.MIRTEK_1_RU, EquipTypePurposeEnum.ElectricityMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Mirtek(settings)),
                    new(EquipTypeCodeEnum.KASKAD_1_MT, ReprealCodeEnum.KASKAD_1_MT, "КАСКАД-1-МТ", UsageStateEnum.Debug, EquipSearchGroupEnum.Kaskad, EquipTypePurposeEnum.ElectricityMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Kaskad(settings)),
                    new(EquipTypeCodeEnum.EscoT, ReprealCodeEnum.EscoT, "ЭСКО-Т", UsageStateEnum.Release, EquipSearchGroupEnum.EscoT, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_EskoT(settings)),
                    new(EquipTypeCodeEnum.EscoT_MTR06, ReprealCodeEnum.EscoT_MTR06, "ЭСКО МТР-06", UsageStateEnum.Release, EquipSearchGroupEnum.EscoT, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_EskoT_MTR06(settings)),
                    new(EquipTypeCodeEnum.Esco_TM_3E, ReprealCodeEnum.Esco_TM_3E, "ТМ-3Э", UsageStateEnum.Release, EquipSearchGroupEnum.EscoT, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Esco_TM_3E(settings)),
                    new(EquipTypeCodeEnum.Esco_Terra_M, ReprealCodeEnum.Esco_Terra_M, "ЭСКО-Терра М", UsageStateEnum.Release, EquipSearchGroupEnum.Esco_Terra_M, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Esco_Terra_M(settings)),
                    new(EquipTypeCodeEnum.Esco_R, ReprealCodeEnum.Esco_R, "ЭСКО-Р", UsageStateEnum.Release, EquipSearchGroupEnum.Esco_R, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Esco_R(settings)),
                    new(EquipTypeCodeEnum.KM_5, ReprealCodeEnum.KM_5, "КМ-5", UsageStateEnum.Release, EquipSearchGroupEnum.Km5, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_KM_5(settings)),
                    new(EquipTypeCodeEnum.KM_9, ReprealCodeEnum.KM_9, "КМ-9", UsageStateEnum.Debug, EquipSearchGroupEnum.Km5, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_KM9(settings)),
                    new(EquipTypeCodeEnum.KM_5_6_I, ReprealCodeEnum.KM_5_6_I, "КМ-5-6И", UsageStateEnum.Release, EquipSearchGroupEnum.Km5, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_KM_5_6_I(settings)),
                    new(EquipTypeCodeEnum.RM_5, ReprealCodeEnum.RM_5, "РМ-5", UsageStateEnum.Release, EquipSearchGroupEnum.Km5, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_RM_5(settings)),
                    new(EquipTypeCodeEnum.Multical601, ReprealCodeEnum.Multical601, "Multical 601", UsageStateEnum.Release, EquipSearchGroupEnum.Multical60x, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Multical601(settings)),
                    new(EquipTypeCodeEnum.Multical602, ReprealCodeEnum.Multical602, "Multical 602", UsageStateEnum.Release, EquipSearchGroupEnum.Multical60x, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Multical602(settings)),
                    new(EquipTypeCodeEnum.Multical66CDE, ReprealCodeEnum.Multical66CDE, "Multical 66-CDE", UsageStateEnum.Release, EquipSearchGroupEnum.Multical66CDE, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Multical66CDE(settings)),
                    new(EquipTypeCodeEnum.MulticalIII, ReprealCodeEnum.MulticalIII, "Multical III", UsageStateEnum.Release, EquipSearchGroupEnum.MulticalIII, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_MulticalIII(settings)),
                    new(EquipTypeCodeEnum.TEM104, ReprealCodeEnum.TEM104, "ТЭМ-104", UsageStateEnum.Release, EquipSearchGroupEnum.TEM, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TEM104(settings)),
                    new(EquipTypeCodeEnum.TEM104M, ReprealCodeEnum.TEM104M, "ТЭМ-104М", UsageStateEnum.Release, EquipSearchGroupEnum.TEM, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TEM104M(settings)),
                    new(EquipTypeCodeEnum.TEM104M1, ReprealCodeEnum.TEM104M1, "ТЭМ-104М-1", UsageStateEnum.Release, EquipSearchGroupEnum.TEM, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TEM104M1(settings)),
                    new(EquipTypeCodeEnum.TEM104_TESMART, ReprealCodeEnum.TEM104_TESMART, "ТЭМ-104 (ТЭСМАРТ)", UsageStateEnum.Release, EquipSearchGroupEnum.TEM, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TEM104_TESMART(settings)),
                    new(EquipTypeCodeEnum.TEM106, ReprealCodeEnum.TEM106, "ТЭМ-106/ТЕСМА-106", UsageStateEnum.Release, EquipSearchGroupEnum.TEM, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TEM106(settings)),
                    new(EquipTypeCodeEnum.TEM106_TESMART, ReprealCodeEnum.TEM106_TESMART, "ТЭМ-106 (ТЭСМАРТ)", UsageStateEnum.Release, EquipSearchGroupEnum.TEM, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TEM106_TESMART(settings)),
                    new(EquipTypeCodeEnum.TEM116, ReprealCodeEnum.TEM116, "ТЭМ-116", UsageStateEnum.Release, EquipSearchGroupEnum.TEM, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TEM116(settings)),
                    new(EquipTypeCodeEnum.TEM104K, ReprealCodeEnum.TEM104K, "ТЭМ-104-К", UsageStateEnum.Release, EquipSearchGroupEnum.TEM, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TEM104K(settings)),
                    new(EquipTypeCodeEnum.RT_05, ReprealCodeEnum.RT_05, "РТ-05", UsageStateEnum.Debug, EquipSearchGroupEnum.TEM, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_RT_05(settings)),
                    new(EquipTypeCodeEnum.TEM05M, ReprealCodeEnum.TEM05M, "ТЭМ-05М", UsageStateEnum.Debug, EquipSearchGroupEnum.TEM, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TEM05(settings)),
                    new(EquipTypeCodeEnum.RT2010, ReprealCodeEnum.RT2010, "РТ-2010", UsageStateEnum.Release, EquipSearchGroupEnum.RT2010, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_RT2010(settings)),
                    new(EquipTypeCodeEnum.ECL_Comfort_310, ReprealCodeEnum.ECL_Comfort_310, "ECL Comfort 310", UsageStateEnum.Release, EquipSearchGroupEnum.ECL_Comfort, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_ECL_Comfort_310(settings)),
                    new(EquipTypeCodeEnum.ECL_Comfort_210, ReprealCodeEnum.ECL_Comfort_210, "ECL Comfort 210", UsageStateEnum.Release, EquipSearchGroupEnum.ECL_Comfort, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_ECL_Comfort_210(settings)),
                    new(EquipTypeCodeEnum.UNIMEX_KPR, ReprealCodeEnum.UNIMEX_KPR, "Unimex KPR", UsageStateEnum.Debug, EquipSearchGroupEnum.UNIMEX_KPR, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Unimex_KPR(settings)),
                    new(EquipTypeCodeEnum.SKU_01, ReprealCodeEnum.SKU_01, "SKU-01", UsageStateEnum.Release, EquipSearchGroupEnum.SKU_01, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SKU01(settings)),
                    new(EquipTypeCodeEnum.MKTS_SB_04, ReprealCodeEnum.MKTS_SB_04, "МКТС СБ-04", UsageStateEnum.Release, EquipSearchGroupEnum.MKTS, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_MKTS_SB_04(settings)),
                    new(EquipTypeCodeEnum.MKTS_SB_05, ReprealCodeEnum.MKTS_SB_05, "МКТС СБ-05", UsageStateEnum.Release, EquipSearchGroupEnum.MKTS, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_MKTS_SB_05(settings)),
                    new(EquipTypeCodeEnum.EK270_LIS200, ReprealCodeEnum.EK270_LIS200, "ЕК270 LIS200", UsageStateEnum.Release, EquipSearchGroupEnum.ElsterLIS200, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_EK270_LIS200(settings)),
                    new(EquipTypeCodeEnum.TS220_LIS200, ReprealCodeEnum.TS220_LIS200, "ТС220 LIS200", UsageStateEnum.Release, EquipSearchGroupEnum.ElsterLIS200, EquipTypePurposeEnum.GasMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TS220_LIS200(settings)),
                    new(EquipTypeCodeEnum.SA_94_1, ReprealCodeEnum.SA_94_1, "SA-94/1", UsageStateEnum.Release, EquipSearchGroupEnum.SA94, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SA_94_1(settings)),
                    new(EquipTypeCodeEnum.SA_94_2, ReprealCodeEnum.SA_94_2, "SA-94/2", UsageStateEnum.Release, EquipSearchGroupEnum.SA94, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SA_94_2(settings)),
                    new(EquipTypeCodeEnum.SA_94_2M, ReprealCodeEnum.SA_94_2M, "SA-94/2M", UsageStateEnum.Release, EquipSearchGroupEnum.SA94, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SA_94_2M(settings)),
                    new(EquipTypeCodeEnum.SA_94_3, ReprealCodeEnum.SA_94_3, "SA-94/3", UsageStateEnum.Debug, EquipSearchGroupEnum.SA94, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SA_94_3(settings)),
                    new(EquipTypeCodeEnum.SA_94_3A, ReprealCodeEnum.SA_94_3A, "SA-94/3A", UsageStateEnum.Debug, EquipSearchGroupEnum.SA94, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SA_94_3A(settings)),
                    new(EquipTypeCodeEnum.VIST, ReprealCodeEnum.VIST, "ВИС.Т-ТС", UsageStateEnum.Release, EquipSearchGroupEnum.VIST, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VIST(settings)),
                    new(EquipTypeCodeEnum.TSV, ReprealCodeEnum.TSV, "ТСВ", UsageStateEnum.Release, EquipSearchGroupEnum.TSV, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSV(settings)),
                    new(EquipTypeCodeEnum.SKM_2, ReprealCodeEnum.SKM_2, "СКМ-2", UsageStateEnum.Release, EquipSearchGroupEnum.SKM_2, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SKM_2(settings)),
                    new(EquipTypeCodeEnum.Teross_TM, ReprealCodeEnum.Teross_TM, "ТеРосс-ТМ", UsageStateEnum.Release, EquipSearchGroupEnum.Teross, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Teross_TM(settings)),
                    new(EquipTypeCodeEnum.Akron_01, ReprealCodeEnum.Akron_01, "АКРОН-01", UsageStateEnum.Release, EquipSearchGroupEnum.Signur, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Akron_01(settings)),
                    new(EquipTypeCodeEnum.Echo_R_02, ReprealCodeEnum.Echo_R_02, "ЭХО-Р-02", UsageStateEnum.Release, EquipSearchGroupEnum.Signur, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Echo_R_02(settings)),
                    new(EquipTypeCodeEnum.Echo_R_03_1, ReprealCodeEnum.Echo_R_03_1, "ЭХО-Р-03-1", UsageStateEnum.Release, EquipSearchGroupEnum.Signur, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Echo_R_03_1(settings)),
                    new(EquipTypeCodeEnum.Akron_02_2, ReprealCodeEnum.Akron_02_2, "АКРОН-02-2", UsageStateEnum.Release, EquipSearchGroupEnum.Signur, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Akron_02_2(settings)),
                    new(EquipTypeCodeEnum.Echo_R_03_2, ReprealCodeEnum.Echo_R_03_2, "ЭХО-Р-03-2", UsageStateEnum.Release, EquipSearchGroupEnum.Signur, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Echo_R_03_2(settings)),
                    new(EquipTypeCodeEnum.Echo_As_01, ReprealCodeEnum.Echo_As_01, "ЭХО-АС-01", UsageStateEnum.Release, EquipSearchGroupEnum.Signur, EquipTypePurposeEnum.LevelGauge, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Echo_As_01(settings)),
                    new(EquipTypeCodeEnum.Echo_R_03_3, ReprealCodeEnum.Echo_R_03_3, "ЭХО-Р-03-3", UsageStateEnum.Release, EquipSearchGroupEnum.Signur, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Echo_R_03_3(settings)),
                    new(EquipTypeCodeEnum.Akron_02_3, ReprealCodeEnum.Akron_02_3, "АКРОН-02-3", UsageStateEnum.Release, EquipSearchGroupEnum.Signur, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Akron_02_3(settings)),
                    new(EquipTypeCodeEnum.Akron_02_1, ReprealCodeEnum.Akron_02_1, "АКРОН-02-1", UsageStateEnum.Release, EquipSearchGroupEnum.Signur, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Akron_02_1(settings)),
                    new(EquipTypeCodeEnum.Akron_01M, ReprealCodeEnum.Akron_01M, "АКРОН-01М", UsageStateEnum.Release, EquipSearchGroupEnum.Signur, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Akron_01M(settings)),
                    new(EquipTypeCodeEnum.SVTU_10M_Mx, ReprealCodeEnum.SVTU_10M_Mx, "СВТУ-10М (Мх)", UsageStateEnum.Release, EquipSearchGroupEnum.SVTU_10M, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SVTU_10M_Mx(settings)),
                    new(EquipTypeCodeEnum.SVTU_10M_5Mx, ReprealCodeEnum.SVTU_10M_5Mx, "СВТУ-10М (5Мх)", UsageStateEnum.Debug, EquipSearchGroupEnum.SVTU_10M, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SVTU_10M_5Mx(settings)),
                    new(EquipTypeCodeEnum.SVTU_10M_Mx_RP, ReprealCodeEnum.SVTU_10M_Mx_RP, "СВТУ-10М (Мх) RP", UsageStateEnum.Debug, EquipSearchGroupEnum.SVTU_10M, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SVTU_10M_Mx_RP(settings)),
                    new(EquipTypeCodeEnum.PulsarGPRSRegistar_V3, ReprealCodeEnum.PulsarGPRSRegistar_V3, "Пульсар GPRS V3", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarGPRSRegistar_V3(settings)),
                    new(EquipTypeCodeEnum.PulsarHeatMeterMechanical_V15, ReprealCodeEnum.PulsarHeatMeterMechanical_V15, "Пульсар теплосчетчик механический v15", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarHeatMeterMechanical_V15(settings)),
                    new(EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V45, ReprealCodeEnum.PulsarHeatMeterUltrasonic_V45, "Пульсар теплосчетчик ультразвуковой v45", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarHeatMeterUltrasonic_V45(settings)),
                    new(EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V44, ReprealCodeEnum.PulsarHeatMeterUltrasonic_V44, "Пульсар теплосчетчик ультразвуковой v44", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarHeatMeterUltrasonic_V44(settings)),
                    new(EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V46_OD, ReprealCodeEnum.PulsarHeatMeterUltrasonic_V46_OD, "Пульсар теплосчетчик ОД ультразвуковой v46", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarHeatMeterUltrasonic_V46_OD(settings)),
                    new(EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V46, ReprealCodeEnum.PulsarHeatMeterUltrasonic_V46, "Пульсар теплосчетчик ультразвуковой v46", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarHeatMeterUltrasonic_V46(settings)),
                    new(EquipTypeCodeEnum.PulsarWaterMeterElectronic_V1, ReprealCodeEnum.PulsarWaterMeterElectronic_V1, "Пульсар счетчик воды электронный v1", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarWaterMeterElectronic_V1(settings)),
                    new(EquipTypeCodeEnum.PulsarWaterMeterElectronic_V2, ReprealCodeEnum.PulsarWaterMeterElectronic_V2, "Пульсар счетчик воды электронный v2", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarWaterMeterElectronic_V2(settings)),
                    new(EquipTypeCodeEnum.PulsarWaterMeter_V1_1, ReprealCodeEnum.PulsarWaterMeter_V1_1, "Пульсар модуль счетчика воды v1.1", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarWaterMeter_V1_1(settings)),
                    new(EquipTypeCodeEnum.PulsarWaterMeter_V1_9, ReprealCodeEnum.PulsarWaterMeter_V1_9, "Пульсар модуль счетчика воды v1.9", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarWaterMeter_V1_9(settings)),
                    new(EquipTypeCodeEnum.PulsarWaterMeter_V1_20, ReprealCodeEnum.PulsarWaterMeter_V1_20, "Пульсар модуль счетчика воды v1.20", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarWaterMeter_V1_20(settings)),
                    new(EquipTypeCodeEnum.PulsarWaterMeterMini_V1, ReprealCodeEnum.PulsarWaterMeterMini_V1, "Пульсар модуль счетчика воды Mini v1", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarWaterMeterMini_V1(settings)),
                    new(EquipTypeCodeEnum.PulsarWaterMeterMini_V2, ReprealCodeEnum.PulsarWaterMeterMini_V2, "Пульсар модуль счетчика воды Mini v2", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarWaterMeterMini_V2(settings)),
                    // Not built: its parameter ids (ParamDescr.ID) are declared nowhere.
                    // new(EquipTypeCodeEnum.PulsarRegistar_3K_V1, ReprealCodeEnum.PulsarRegistar_3K_V1, "Пульсар счетчик импульсов 3К v1", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarRegistar_3K_V1(settings)),
                    new(EquipTypeCodeEnum.PulsarRegistar_3K_V2, ReprealCodeEnum.PulsarRegistar_3K_V2, "Пульсар счетчик импульсов 3К v2", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarRegistar_3K_V2(settings)),
                    new(EquipTypeCodeEnum.PulsarRegistar_6K_V1, ReprealCodeEnum.PulsarRegistar_6K_V1, "Пульсар счетчик импульсов 6К v1", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarRegistar_6K_V1(settings)),
                    new(EquipTypeCodeEnum.PulsarRegistar_10_16K_V1, ReprealCodeEnum.PulsarRegistar_10_16K_V1, "Пульсар счетчик импульсов 10/16К v1", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarRegistar_10_16K_V1(settings)),
                    new(EquipTypeCodeEnum.PulsarIoTReceiver, ReprealCodeEnum.PulsarIoTReceiver, "Пульсар IoT приемник", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.Adapter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarIoTReceiver(settings)),
                    new(EquipTypeCodeEnum.PulsarWaterMeterStandart, ReprealCodeEnum.PulsarWaterMeterStandart, "Пульсар водосчетчик стандартный", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarWaterMeterStandart(settings)),
                    new(EquipTypeCodeEnum.PulsarWaterMeterStandartUltrasonic, ReprealCodeEnum.PulsarWaterMeterStandartUltrasonic, "Пульсар водосчетчик стандартный УЗ", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarWaterMeterStandartUltrasonic(settings)),
                    new(EquipTypeCodeEnum.PulsarHeatMeterStandart, ReprealCodeEnum.PulsarHeatMeterStandart, "Пульсар теплосчетчик стандартный", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarM, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarHeatMeterStandart(settings)),
                    new(EquipTypeCodeEnum.PulsarWaterMeter_V6, ReprealCodeEnum.PulsarWaterMeter_V6, "Пульсар модуль счетчика воды v6", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarWaterMeter_V6(settings)),
                    new(EquipTypeCodeEnum.PulsarGPRSRegistar_V2, ReprealCodeEnum.PulsarGPRSRegistar_V2, "Пульсар GPRS V2", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarGPRSRegistar_V2(settings)),
                    new(EquipTypeCodeEnum.Pulsar2GSMRegistar, ReprealCodeEnum.Pulsar2GSMRegistar, "Пульсар2 GSM", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Pulsar2GSMRegistar(settings)),
                    new(EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V37, ReprealCodeEnum.PulsarHeatMeterUltrasonic_V37, "Пульсар теплосчетчик ультразвуковой v37", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarHeatMeterUltrasonic_V37(settings)),
                    new(EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V31, ReprealCodeEnum.PulsarHeatMeterUltrasonic_V31, "Пульсар теплосчетчик ультразвуковой v31", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarHeatMeterUltrasonic_V31(settings)),
                    new(EquipTypeCodeEnum.PulsarRadio_24M, ReprealCodeEnum.PulsarRadio_24M, "Пульсар24РМ-М", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarRadio_24M(settings)),
                    new(EquipTypeCodeEnum.Pulsar_16M, ReprealCodeEnum.Pulsar_16M, "Пульсар16-М", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Pulsar_16M(settings)),
                    new(EquipTypeCodeEnum.Pulsar_2M, ReprealCodeEnum.Pulsar_2M, "Пульсар2-М", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Pulsar_2M(settings)),
                    new(EquipTypeCodeEnum.Pulsar_4M, ReprealCodeEnum.Pulsar_4M, "Пульсар4-М", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Pulsar_4M(settings)),
                    new(EquipTypeCodeEnum.Pulsar_6M, ReprealCodeEnum.Pulsar_6M, "Пульсар6-М", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Pulsar_6M(settings)),
                    new(EquipTypeCodeEnum.Pulsar_10M, ReprealCodeEnum.Pulsar_10M, "Пульсар10-М", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Pulsar_10M(settings)),
                    new(EquipTypeCodeEnum.Pulsar2GPRSRegistar, ReprealCodeEnum.Pulsar2GPRSRegistar, "Пульсар2 GPRS", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Pulsar2GPRSRegistar(settings)),
                    new(EquipTypeCodeEnum.PulsarWaterMeter_M, ReprealCodeEnum.PulsarWaterMeter_M, "Счетчик Пульсар М", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarWaterMeter_M(settings)),
                    new(EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V42, ReprealCodeEnum.PulsarHeatMeterUltrasonic_V42, "Пульсар теплосчетчик ультразвуковой v42", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarHeatMeterUltrasonic_V42(settings)),
                    new(EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V40, ReprealCodeEnum.PulsarHeatMeterUltrasonic_V40, "Пульсар теплосчетчик ультразвуковой v40", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarHeatMeterUltrasonic_V40(settings)),
                    new(EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V29, ReprealCodeEnum.PulsarHeatMeterUltrasonic_V29, "Пульсар теплосчетчик ультразвуковой v29", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarHeatMeterUltrasonic_V29(settings)),
                    new(EquipTypeCodeEnum.PulsarHeatMeter_V8, ReprealCodeEnum.PulsarHeatMeter_V8, "Пульсар теплосчетчик v8", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarHeatMeter_V8(settings)),
                    new(EquipTypeCodeEnum.PulsarHeatMeter_V9, ReprealCodeEnum.PulsarHeatMeter_V9, "Пульсар теплосчетчик v9", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarHeatMeter_V9(settings)),
                    new(EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V2, ReprealCodeEnum.PulsarHeatMeterUltrasonic_V2, "Пульсар теплосчетчик ультразвуковой v2", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarHeatMeterUltrasonic_V2(settings)),
                    new(EquipTypeCodeEnum.PulsarWaterMeterRS485, ReprealCodeEnum.PulsarWaterMeterRS485, "Пульсар водосчетчик RS485", UsageStateEnum.Release, EquipSearchGroupEnum.Pulsar, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarWaterMeterRS485(settings)),
                    new(EquipTypeCodeEnum.PulsarIoTWaterMeter_V1, ReprealCodeEnum.PulsarIoTWaterMeter_V1, "Пульсар IoT модуль счетчика воды v1", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarIoT, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarIoTWaterMeter_V1(settings)),
                    new(EquipTypeCodeEnum.PulsarIoTWaterMeterMini_V1, ReprealCodeEnum.PulsarIoTWaterMeterMini_V1, "Пульсар IoT модуль счетчика воды Mini v1", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarIoT, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarIoTWaterMeterMini_V1(settings)),
                    new(EquipTypeCodeEnum.PulsarIoTWaterMeterElectronic_V1, ReprealCodeEnum.PulsarIoTWaterMeterElectronic_V1, "Пульсар IoT счетчик воды электронный v1", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarIoT, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarIoTWaterMeterElectronic_V1(settings)),
                    new(EquipTypeCodeEnum.PulsarIoTWaterMeterElectronic_V2, ReprealCodeEnum.PulsarIoTWaterMeterElectronic_V2, "Пульсар IoT счетчик воды электронный v2", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarIoT, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarIoTWaterMeterElectronic_V2(settings)),
                    new(EquipTypeCodeEnum.PulsarIoTHeatMeterCompact_V1, ReprealCodeEnum.PulsarIoTHeatMeterCompact_V1, "Пульсар IoT компактный теплосчетчик v1", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarIoT, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarIoTHeatMeterCompact_V1(settings)),
                    new(EquipTypeCodeEnum.PulsarIoTRegistar_2K_V1, ReprealCodeEnum.PulsarIoTRegistar_2K_V1, "Пульсар IoT счетчик импульсов 2К v1", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarIoT, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarIoTRegistar_2K_V1(settings)),
                    new(EquipTypeCodeEnum.PulsarIoTRegistar_3K_V1, ReprealCodeEnum.PulsarIoTRegistar_3K_V1, "Пульсар IoT счетчик импульсов 3К v1", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarIoT, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarIoTRegistar_3K_V1(settings)),
                    new(EquipTypeCodeEnum.PulsarIoTElectricMeter_1F4T_V1, ReprealCodeEnum.PulsarIoTElectricMeter_1F4T_V1, "Пульсар IoT электросчетчик 1Ф4Т v1", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarIoT, EquipTypePurposeEnum.ElectricityMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarIoTElectricMeter_1F4T_V1(settings)),
                    new(EquipTypeCodeEnum.PulsarIoTElectricMeter_3F4T_V1, ReprealCodeEnum.PulsarIoTElectricMeter_3F4T_V1, "Пульсар IoT электросчетчик 3Ф4Т v1", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarIoT, EquipTypePurposeEnum.ElectricityMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarIoTElectricMeter_3F4T_V1(settings)),
                    new(EquipTypeCodeEnum.PulsarIoTHeatDistributor_URT, ReprealCodeEnum.PulsarIoTHeatDistributor_URT, "Пульсар IoT УРТ", UsageStateEnum.Release, EquipSearchGroupEnum.PulsarIoT, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PulsarIoTHeatDistibutor_URT(settings)),
                    new(EquipTypeCodeEnum.SITRANS_F_M_MAG_6000, ReprealCodeEnum.SITRANS_F_M_MAG_6000, "SITRANS F M MAG 6000", UsageStateEnum.Debug, EquipSearchGroupEnum.SiemensModbus, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SITRANS_F_M_MAG_6000(settings)),
                    new(EquipTypeCodeEnum.TSSh_1M_02, ReprealCodeEnum.TSSh_1M_02, "ТСШ-1М-02", UsageStateEnum.Release, EquipSearchGroupEnum.TSSh_1M_02, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TSSh_1M_02(settings)),
                    new(EquipTypeCodeEnum.TST_1M, ReprealCodeEnum.TST_1M, "ТСТ-1М", UsageStateEnum.Release, EquipSearchGroupEnum.TST_1M, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TST_1M(settings)),
                    new(EquipTypeCodeEnum.OWEN_TRM_1032, ReprealCodeEnum.OWEN_TRM_1032, "ОВЕН ТРМ1032", UsageStateEnum.Release, EquipSearchGroupEnum.OWEN_TRM_Modbus, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_OWEN_TRM_1032(settings)),
                    new(EquipTypeCodeEnum.OWEN_TRM_232M, ReprealCodeEnum.OWEN_TRM_232M, "ОВЕН ТРМ232М", UsageStateEnum.Release, EquipSearchGroupEnum.OWEN_TRM_Modbus, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_OWEN_TRM_232M(settings)),
                    new(EquipTypeCodeEnum.OWEN_TRM_1033, ReprealCodeEnum.OWEN_TRM_1033, "ОВЕН ТРМ1033", UsageStateEnum.Release, EquipSearchGroupEnum.OWEN_TRM_Modbus, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_OWEN_TRM_1033(settings)),
                    new(EquipTypeCodeEnum.OWEN_TRM_1032M_X1, ReprealCodeEnum.OWEN_TRM_1032M_X1, "ОВЕН ТРМ1032M-X1", UsageStateEnum.Release, EquipSearchGroupEnum.OWEN_TRM_Modbus, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_OWEN_TRM_1032M_X1(settings)),
                    new(EquipTypeCodeEnum.OWEN_TRM_1032M_X2, ReprealCodeEnum.OWEN_TRM_1032M_X2, "ОВЕН ТРМ1032M-X2", UsageStateEnum.Release, EquipSearchGroupEnum.OWEN_TRM_Modbus, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_OWEN_TRM_1032M_X2(settings)),
                    new(EquipTypeCodeEnum.OWEN_PR200_1, ReprealCodeEnum.OWEN_PR200_1, "ОВЕН ПР200-Х.1(21).Х.Х", UsageStateEnum.Release, EquipSearchGroupEnum.OWEN_TRM_Modbus, EquipTypePurposeEnum.ProgrammableRelay, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_OWEN_PR200_1(settings)),
                    new(EquipTypeCodeEnum.OWEN_PR200_2, ReprealCodeEnum.OWEN_PR200_2, "ОВЕН ПР200-Х.2(22).Х.Х", UsageStateEnum.Release, EquipSearchGroupEnum.OWEN_TRM_Modbus, EquipTypePurposeEnum.ProgrammableRelay, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_OWEN_PR200_2(settings)),
                    new(EquipTypeCodeEnum.OWEN_PR200_3, ReprealCodeEnum.OWEN_PR200_3, "ОВЕН ПР200-Х.3(23).Х.Х", UsageStateEnum.Release, EquipSearchGroupEnum.OWEN_TRM_Modbus, EquipTypePurposeEnum.ProgrammableRelay, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_OWEN_PR200_3(settings)),
                    new(EquipTypeCodeEnum.OWEN_PR200_4, ReprealCodeEnum.OWEN_PR200_4, "ОВЕН ПР200-Х.4(24).Х.Х", UsageStateEnum.Release, EquipSearchGroupEnum.OWEN_TRM_Modbus, EquipTypePurposeEnum.ProgrammableRelay, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_OWEN_PR200_4(settings)),
                    new(EquipTypeCodeEnum.OWEN_PR200_5, ReprealCodeEnum.OWEN_PR200_5, "ОВЕН ПР200-Х.5(25).Х.Х", UsageStateEnum.Release, EquipSearchGroupEnum.OWEN_TRM_Modbus, EquipTypePurposeEnum.ProgrammableRelay, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_OWEN_PR200_5(settings)),
                    new(EquipTypeCodeEnum.OWEN_PR200_8, ReprealCodeEnum.OWEN_PR200_8, "ОВЕН ПР200-Х.8(28).Х.Х", UsageStateEnum.Release, EquipSearchGroupEnum.OWEN_TRM_Modbus, EquipTypePurposeEnum.ProgrammableRelay, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_OWEN_PR200_8(settings)),
                    new(EquipTypeCodeEnum.OWEN_PR100_24_0804_03_1, ReprealCodeEnum.OWEN_PR100_24_0804_03_1, "ОВЕН ПР100-24.0804.03.1", UsageStateEnum.Release, EquipSearchGroupEnum.OWEN_TRM_Modbus, EquipTypePurposeEnum.ProgrammableRelay, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_OWEN_PR100_24_0804_03_1(settings)),
                    new(EquipTypeCodeEnum.OWEN_PR100_230_0804_01_1, ReprealCodeEnum.OWEN_PR100_230_0804_01_1, "ОВЕН ПР100-230.0804.01.1", UsageStateEnum.Release, EquipSearchGroupEnum.OWEN_TRM_Modbus, EquipTypePurposeEnum.ProgrammableRelay, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_OWEN_PR100_230_0804_01_1(settings)),
                    new(EquipTypeCodeEnum.OWEN_PR100_24_1208_03_1, ReprealCodeEnum.OWEN_PR100_24_1208_03_1, "ОВЕН ПР100-24.1208.03.1", UsageStateEnum.Release, EquipSearchGroupEnum.OWEN_TRM_Modbus, EquipTypePurposeEnum.ProgrammableRelay, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_OWEN_PR100_24_1208_03_1(settings)),
                    new(EquipTypeCodeEnum.OWEN_PR100_230_1208_01_1, ReprealCodeEnum.OWEN_PR100_230_1208_01_1, "ОВЕН ПР100-230.1208.01.1", UsageStateEnum.Release, EquipSearchGroupEnum.OWEN_TRM_Modbus, EquipTypePurposeEnum.ProgrammableRelay, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_OWEN_PR100_230_1208_01_1(settings)),
                    new(EquipTypeCodeEnum.Piterflow_RS, ReprealCodeEnum.Piterflow_RS, "Питерфлоу РС", UsageStateEnum.Release, EquipSearchGroupEnum.Piterflow, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Piterflow_RS(settings)),
                    new(EquipTypeCodeEnum.Piterflow_K, ReprealCodeEnum.Piterflow_K, "Питерфлоу К", UsageStateEnum.Release, EquipSearchGroupEnum.Piterflow, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Piterflow_K(settings)),
                    new(EquipTypeCodeEnum.Piterflow_T1, ReprealCodeEnum.Piterflow_T1, "Питерфлоу Т1", UsageStateEnum.Release, EquipSearchGroupEnum.Piterflow, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Piterflow_T1(settings)),
                    new(EquipTypeCodeEnum.Piterflow_T3, ReprealCodeEnum.Piterflow_T3, "Питерфлоу Т3", UsageStateEnum.Release, EquipSearchGroupEnum.Piterflow, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Piterflow_T3(settings)),
                    new(EquipTypeCodeEnum.Piterflow_SV, ReprealCodeEnum.Piterflow_SV, "Питерфлоу СВ", UsageStateEnum.Release, EquipSearchGroupEnum.Piterflow, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Piterflow_SV(settings)),
                    new(EquipTypeCodeEnum.RusFlow, ReprealCodeEnum.RusFlow, "RusFlow", UsageStateEnum.Release, EquipSearchGroupEnum.RusFlow, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_RusFlow(settings)),
                    new(EquipTypeCodeEnum.ELDIS_EL_1203, ReprealCodeEnum.ELDIS_EL_1203, "EL-1203", UsageStateEnum.Release, EquipSearchGroupEnum.Unknown, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_ELDIS_EL_1203(settings)),
                    new(EquipTypeCodeEnum.SKM_2_V2, ReprealCodeEnum.SKM_2_V2, "СКМ-2 v2", UsageStateEnum.Release, EquipSearchGroupEnum.SKM_2_V2, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_SKM_2_V2(settings)),
                    new(EquipTypeCodeEnum.PLOT_3M, ReprealCodeEnum.PLOT_3M, "ПЛОТ-3М", UsageStateEnum.Release, EquipSearchGroupEnum.Unknown, EquipTypePurposeEnum.DensityMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_PLOT_3M(settings) ),
                    new(EquipTypeCodeEnum.APZ_3420, ReprealCodeEnum.APZ_3420, "APZ 3420", UsageStateEnum.Release, EquipSearchGroupEnum.Unknown, EquipTypePurposeEnum.PressureSensor, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_APZ_3420(settings) ),
                    new(EquipTypeCodeEnum.NEO_TERM_EKT_PRO, ReprealCodeEnum.NEO_TERM_EKT_PRO, "ЭКТ Про", UsageStateEnum.Release, EquipSearchGroupEnum.NEO_TERM_EKT_PRO, EquipTypePurposeEnum.Regulator, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_NEO_TERM_EKT_PRO(settings)),
                    new(EquipTypeCodeEnum.TVK_01, ReprealCodeEnum.TVK_01, "ТВК-01", UsageStateEnum.Release, EquipSearchGroupEnum.TVKModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TVK_01(settings)),
                    // Not built: its session sets need the Meta*Base constants, declared nowhere.
                    // new(EquipTypeCodeEnum.TVK_02, ReprealCodeEnum.TVK_02, "ТВК-02", UsageStateEnum.Release, EquipSearchGroupEnum.TVKModbus, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_TVK_02(settings)),
                    new(EquipTypeCodeEnum.STREAMLUX_SLS_720F, ReprealCodeEnum.STREAMLUX_SLS_720F, "STREAMLUX SLS-720F", UsageStateEnum.Release, EquipSearchGroupEnum.STREAMLUX_SLS_720, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_STREAMLUX_SLS_720F(settings)),
                    new(EquipTypeCodeEnum.STREAMLUX_SLD_850, ReprealCodeEnum.STREAMLUX_SLD_850, "STREAMLUX SLD-850", UsageStateEnum.Release, EquipSearchGroupEnum.STREAMLUX_SLD_850, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_STREAMLUX_SLD_850(settings)),
                    new(EquipTypeCodeEnum.VoStok, ReprealCodeEnum.VoStok, "ВоСток", UsageStateEnum.Release, EquipSearchGroupEnum.Unknown, EquipTypePurposeEnum.FlowMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_VoStok(settings)),
                    new(EquipTypeCodeEnum.VegaSI11, ReprealCodeEnum.VegaSI11, "Вега СИ-11", UsageStateEnum.Release, EquipSearchGroupEnum.Unknown, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Vega_SI11(settings)),
                    new(EquipTypeCodeEnum.VegaSI12, ReprealCodeEnum.VegaSI12, "Вега СИ-12", UsageStateEnum.Release, EquipSearchGroupEnum.Unknown, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Vega_SI12(settings)),
                    new(EquipTypeCodeEnum.VegaTP11, ReprealCodeEnum.VegaTP11, "Вега ТП-11", UsageStateEnum.Release, EquipSearchGroupEnum.Unknown, EquipTypePurposeEnum.Converter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Vega_TP11(settings)),
                    new(EquipTypeCodeEnum.VegaSI11_rev2, ReprealCodeEnum.VegaSI11_rev2, "Вега СИ-11 REV.2", UsageStateEnum.Release, EquipSearchGroupEnum.Unknown, EquipTypePurposeEnum.Registrar, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_Vega_SI11_rev2(settings)),
                    new(EquipTypeCodeEnum.SevenKT_442, ReprealCodeEnum.SevenKT_442, "7КТ-442", UsageStateEnum.Release, EquipSearchGroupEnum.SevenKT, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_7KT_442(settings)),
                    new(EquipTypeCodeEnum.SevenKT_240, ReprealCodeEnum.SevenKT_240, "7КТ-240", UsageStateEnum.Release, EquipSearchGroupEnum.SevenKT, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_7KT_240(settings)),
                    new(EquipTypeCodeEnum.SevenKT_444, ReprealCodeEnum.SevenKT_444, "7КТ-444", UsageStateEnum.Release, EquipSearchGroupEnum.SevenKT, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_7KT_444(settings)),
                    new(EquipTypeCodeEnum.SevenKT_442_old, ReprealCodeEnum.SevenKT_442_old, "7КТ-442 OLD", UsageStateEnum.Release, EquipSearchGroupEnum.SevenKT, EquipTypePurposeEnum.HeatMeter, EquipSerialNumberTypeEnum.Number, settings => new EquipTypeInfo_7KT_442_old(settings))
                }
                .ToDictionary(c => c.Settings.EquipTypeCode));

            // Fallback type used when no specific type is chosen. The code must be registered
            // above, otherwise initialisation fails.
            DefaultEquipType = EquipTypeMakers[EquipTypeCodeEnum.TSRV_043];

            // Types listed under the first free set. This is a plain list of codes and is not
            // checked against the catalogue, so a code can sit here without a maker.
            FreeEquipTypesV1 = new (new[]
            {
                EquipTypeCodeEnum.APS79,
                EquipTypeCodeEnum.Galleza_ASPD051A,
                EquipTypeCodeEnum.MT200DS,
                EquipTypeCodeEnum.TSRV_010,
                EquipTypeCodeEnum.TSRV_010M,
                EquipTypeCodeEnum.TSRV_020_021,
                EquipTypeCodeEnum.TSRV_022_023,
                EquipTypeCodeEnum.TSRV_024,
                EquipTypeCodeEnum.TSRV_024M,
                EquipTypeCodeEnum.TSRV_024M_Plus,
                EquipTypeCodeEnum.TSRV_025,
                EquipTypeCodeEnum.TSRV_026,
                EquipTypeCodeEnum.TSRV_026M,
                EquipTypeCodeEnum.TSRV_026M_03_50,
                EquipTypeCodeEnum.TSRV_027,
                EquipTypeCodeEnum.TSRV_030_031_032,
                EquipTypeCodeEnum.TSRV_033_034,
                EquipTypeCodeEnum.TSRV_042,
                EquipTypeCodeEnum.TSRV_043,
                EquipTypeCodeEnum.TSRV_SMART,
                EquipTypeCodeEnum.GallezaTSRK,
                EquipTypeCodeEnum.Galleza_IVK_102,
                EquipTypeCodeEnum.Galleza_IVK_102P,
                EquipTypeCodeEnum.TSRV_044_PRO,
                EquipTypeCodeEnum.TSRV_024M_New,
                EquipTypeCodeEnum.TSRV_044_LITE
            });

            // Second free set. It is much shorter than the first and holds the two concentrator or
            // adapter codes plus the IoT receiver.
            FreeEquipTypesV2 = new (new[]
            {
                EquipTypeCodeEnum.APS79,
                EquipTypeCodeEnum.Galleza_ASPD051A,
                EquipTypeCodeEnum.PulsarIoTReceiver
            });
            // Types flagged as apartment-level devices. The set mixes bus devices with IoT
            // wireless meters; membership is decided only by this list and not by search group or
            // purpose.
            ApartmentEquipTypes = new (new[]
            {
                EquipTypeCodeEnum.Galleza_MR_URSV_011,
                EquipTypeCodeEnum.GallezaTSRK,
                EquipTypeCodeEnum.Galleza_US_01,
                EquipTypeCodeEnum.KaratCompact_2_213,
                EquipTypeCodeEnum.KaratCompact_2_223,
                EquipTypeCodeEnum.TEM104K,
                EquipTypeCodeEnum.PulsarIoTHeatMeterCompact_V1,
                EquipTypeCodeEnum.PulsarIoTWaterMeterMini_V1,
                EquipTypeCodeEnum.PulsarIoTWaterMeter_V1,
                EquipTypeCodeEnum.PulsarIoTWaterMeterElectronic_V1,
                EquipTypeCodeEnum.PulsarIoTWaterMeterElectronic_V2,
                EquipTypeCodeEnum.PulsarIoTRegistar_2K_V1,
                EquipTypeCodeEnum.PulsarIoTRegistar_3K_V1,
                EquipTypeCodeEnum.PulsarIoTHeatDistributor_URT,
                EquipTypeCodeEnum.PulsarIoTElectricMeter_1F4T_V1,
                EquipTypeCodeEnum.PulsarWaterMeterRS485,
                EquipTypeCodeEnum.PulsarHeatMeterStandart
            });

            // Codes of the Galleza family. Some listed codes, such as ASPD05XP and
            // GallezaEM_PROFI_delete, have no maker in the catalogue above, so code that goes
            // from this set into EquipTypeMakers must not assume that every entry resolves.
            GallezaEquipTypes = new (new[]
            {
                EquipTypeCodeEnum.MT200DS,
                EquipTypeCodeEnum.TSRV_010,
                EquipTypeCodeEnum.TSRV_010M,
                EquipTypeCodeEnum.TSRV_020_021,
                EquipTypeCodeEnum.TSRV_022_023,
                EquipTypeCodeEnum.TSRV_024,
                EquipTypeCodeEnum.TSRV_024M,
                EquipTypeCodeEnum.TSRV_024M_Plus,
                EquipTypeCodeEnum.TSRV_025,
                EquipTypeCodeEnum.TSRV_026,
                EquipTypeCodeEnum.TSRV_026M,
                EquipTypeCodeEnum.TSRV_026M_03_50,
                EquipTypeCodeEnum.TSRV_027,
                EquipTypeCodeEnum.TSRV_030_031_032,
                EquipTypeCodeEnum.TSRV_033_034,
                EquipTypeCodeEnum.TSRV_042,
                EquipTypeCodeEnum.TSRV_043,
                EquipTypeCodeEnum.TSRV_SMART,
                EquipTypeCodeEnum.GallezaTSRK,
                EquipTypeCodeEnum.TSRV_044_PRO,
                EquipTypeCodeEnum.TSRV_024M_New,
                EquipTypeCodeEnum.TSRV_044_LITE,
                EquipTypeCodeEnum.Galleza_ASSV2,
                EquipTypeCodeEnum.Galleza_ASVD_010,
                EquipTypeCodeEnum.ASPD05XP,
                EquipTypeCodeEnum.Galleza_IVK_101,
                EquipTypeCodeEnum.Galleza_IVK_102,
                EquipTypeCodeEnum.Galleza_IVK_102P,
                EquipTypeCodeEnum.Galleza_IVK_103,
                EquipTypeCodeEnum.Galleza_IVK_TER,
                EquipTypeCodeEnum.Galleza_IVK_TER_PROFI,
                EquipTypeCodeEnum.GallezaEM_PROFI_delete,
                EquipTypeCodeEnum.Galleza_RS_URSV_010M,
                EquipTypeCodeEnum.Galleza_RS_URSV_010M_143,
                EquipTypeCodeEnum.Galleza_EM_Expert_M,
                EquipTypeCodeEnum.Galleza_ER_ERSV_3XX_0XX,
                EquipTypeCodeEnum.Galleza_ER_ERSV_0XX,
                EquipTypeCodeEnum.Galleza_ER_ERSV_3XX,
                EquipTypeCodeEnum.Galleza_EM_Expert,
                EquipTypeCodeEnum.Galleza_EM_Profi_M,
                EquipTypeCodeEnum.Galleza_ER_Lite,
                EquipTypeCodeEnum.Galleza_ER_Lite_M,
                EquipTypeCodeEnum.Galleza_ER_Lite_Plus,
                EquipTypeCodeEnum.Galleza_MR_URSV_011,
                EquipTypeCodeEnum.Galleza_MR_URSV_02X_2L,
                EquipTypeCodeEnum.Galleza_MR_URSV_02X,
                EquipTypeCodeEnum.Galleza_MR_URSV_04X,
                EquipTypeCodeEnum.Galleza_MR_URSV_04X_2L_2L,
                EquipTypeCodeEnum.Galleza_MR_URSV_04X_4K,
                EquipTypeCodeEnum.Galleza_MR_URSV_110,
                EquipTypeCodeEnum.Galleza_MR_URSV_5XXC,
                EquipTypeCodeEnum.Galleza_MR_URSV_311,
                EquipTypeCodeEnum.Galleza_MR_URSV_311_Vega,
                EquipTypeCodeEnum.Galleza_MR_URSV_322,
                EquipTypeCodeEnum.Galleza_MR_URSV_1XXC,
                EquipTypeCodeEnum.Galleza_MR_URSV_5XX,
                EquipTypeCodeEnum.Galleza_MR_URSV_5XXN,
                EquipTypeCodeEnum.GallezaRSL,
                EquipTypeCodeEnum.GallezaUR,
                EquipTypeCodeEnum.GallezaRT,
                EquipTypeCodeEnum.Galleza_RO,
                EquipTypeCodeEnum.Galleza_RO_2,
                EquipTypeCodeEnum.Galleza_RO_2_Vent,
                EquipTypeCodeEnum.Galleza_RO_2M,
                EquipTypeCodeEnum.Galleza_KG,
                EquipTypeCodeEnum.GallezaRSL_2XX,
                EquipTypeCodeEnum.GallezaUR_2XX,
                EquipTypeCodeEnum.GallezaTER,
                EquipTypeCodeEnum.GallezaRbp,
                EquipTypeCodeEnum.GallezaControl,
                EquipTypeCodeEnum.Galleza_US_01,
                EquipTypeCodeEnum.Galleza_SK,
                EquipTypeCodeEnum.GallezaASDT,
                EquipTypeCodeEnum.Galleza_RU,
                EquipTypeCodeEnum.Galleza_MR_URSV_7XX,
                EquipTypeCodeEnum.Galleza_ER_Lite_M_bat,
                EquipTypeCodeEnum.Galleza_SK_bat,
                EquipTypeCodeEnum.Galleza_RG,
                EquipTypeCodeEnum.Galleza_ER_Lite_M_D
            });


            // Types that can sit behind the Logika gateway: the adapter APS79 and the Sp3DataBus
            // heat and gas meters. SPE542 is in the same search group but is not listed, so search
            // group alone does not decide membership here.
            LogikaGatewayEquipTypes = new(new[]
            {
                EquipTypeCodeEnum.APS79,
                EquipTypeCodeEnum.SPT961,
                EquipTypeCodeEnum.SPT961M,
                EquipTypeCodeEnum.SPT961_1_2,
                EquipTypeCodeEnum.SPT961_1_2M,
                EquipTypeCodeEnum.SPT962,
                EquipTypeCodeEnum.SPT963,
                EquipTypeCodeEnum.SPG761,
                EquipTypeCodeEnum.SPG761_1_2,
                EquipTypeCodeEnum.SPG762,
                EquipTypeCodeEnum.SPG762_1_2,
                EquipTypeCodeEnum.SPG763,
                EquipTypeCodeEnum.SPG763_1_2
            });

            // Type suggested first for a gateway channel. It must also be registered in the
            // catalogue.
            DefaultLogikaGateWayEquipType = EquipTypeMakers[EquipTypeCodeEnum.SPT961];

            // Types allowed under the ASPD-051A concentrator. At present the only entry is US-01.
            Aspd051AEquipTypes = new (new[]
            {
                EquipTypeCodeEnum.Galleza_US_01
            });

            // Default for the ASPD-051A concentrator. It is the single type in the set above, so
            // the default always belongs to the set.
            DefaultAspd051AEquipType = EquipTypeMakers[EquipTypeCodeEnum.Galleza_US_01];

            // Types that work with the Pulsar IoT receiver, including the receiver itself.
            // PulsarIoTWaterMeterMini_V1 is listed here, while ApartmentEquipTypes also lists it
            // and this set leaves out no mini variant other than that one.
            PulsarIoTEquipTypes = new (new[]
            {
                EquipTypeCodeEnum.PulsarIoTReceiver,
                EquipTypeCodeEnum.PulsarIoTWaterMeter_V1,
                EquipTypeCodeEnum.PulsarIoTWaterMeterElectronic_V2,
                EquipTypeCodeEnum.PulsarIoTWaterMeterElectronic_V1,
                EquipTypeCodeEnum.PulsarIoTRegistar_3K_V1,
                EquipTypeCodeEnum.PulsarIoTHeatMeterCompact_V1,
                EquipTypeCodeEnum.PulsarIoTRegistar_2K_V1,
                EquipTypeCodeEnum.PulsarIoTWaterMeterMini_V1,
                EquipTypeCodeEnum.PulsarIoTElectricMeter_1F4T_V1,
                EquipTypeCodeEnum.PulsarIoTElectricMeter_3F4T_V1,
                EquipTypeCodeEnum.PulsarIoTHeatDistributor_URT
            });

            // Default IoT type. It is a meter rather than the receiver, so choosing the default
            // never yields a second receiver.
            DefaultPulsarIoTEquipType = EquipTypeMakers[EquipTypeCodeEnum.PulsarIoTWaterMeter_V1];

            // Wireless M-Bus identification table. The key is a tuple of (manufacturer id, device
            // type, version byte); because Tuple compares by value, the same triple cannot appear
            // twice. The same triple with another version byte, or under another manufacturer id,
            // is a separate entry. For example (23372, Heat___cooling_load_meter, 36) and (…, 37)
            // map to different types. A frame whose triple is not listed has no entry here.
            WMBusEquipTypes = new(new System.Collections.Generic.Dictionary<Tuple<ushort, DeviceTypeCode, byte>, WMBusEquipTypeInfo>
            {
                [new(52890, DeviceTypeCode.OTHER, 35)] = new(EquipTypeCodeEnum.GallezaTSRK, "GALLEZA 68.00.01.00"),
                [new(52890, DeviceTypeCode.Heat___cooling_load_meter, 35)] = new(EquipTypeCodeEnum.Galleza_MR_URSV_011, "GALLEZA 78.00.30.00"),

                [new(23372, DeviceTypeCode.Heat___cooling_load_meter, 35)] = new(EquipTypeCodeEnum.Galleza_MR_URSV_311, "GALLEZA 78.00.20.00"),
                [new(23372, DeviceTypeCode.OTHER, 35)] = new(EquipTypeCodeEnum.GallezaTSRK, "GALLEZA 68.00.01.00"),
                [new(23372, DeviceTypeCode.Heat___cooling_load_meter, 36)] = new(EquipTypeCodeEnum.Galleza_MR_URSV_011, "GALLEZA 78.00.30.00"),
                [new(23372, DeviceTypeCode.Heat___cooling_load_meter, 37)] = new(EquipTypeCodeEnum.GallezaTSRK, "GALLEZA 68.00.01.00"),
                [new(23372, DeviceTypeCode.Heat___cooling_load_meter, 38)] = new(EquipTypeCodeEnum.Galleza_US_01, "GALLEZA US-01 90.10.00.00")
            });

            // Types whose version is read in extended form. Membership alone switches the
            // behaviour; the types share neither a search group nor a vendor.
            ExtendedVersionEquipTypes = new (new[]
            {
                EquipTypeCodeEnum.Galleza_MR_URSV_5XXN,
                EquipTypeCodeEnum.Galleza_MR_URSV_5XXC,
                EquipTypeCodeEnum.TMK_N3,
                EquipTypeCodeEnum.TMK_N5,
                EquipTypeCodeEnum.MulticalIII,
                EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V44,
                EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V45,
                EquipTypeCodeEnum.Mercury230,
                EquipTypeCodeEnum.Mercury230_no_profile,
                EquipTypeCodeEnum.EscoT_MTR06,
                EquipTypeCodeEnum.Esco_TM_3E,
                EquipTypeCodeEnum.SevenKT_442,
                EquipTypeCodeEnum.SevenKT_240,
            });

            // 7КТ types whose version caption is shown in the extended form. SevenKT_444 and
            // SevenKT_442_old are listed here but not in ExtendedVersionEquipTypes, so the two
            // sets are checked independently and neither is a subset of the other.
            VersionCaptionInExtendedVersionEquipTypes = new (new[]
            {
                EquipTypeCodeEnum.SevenKT_442,
                EquipTypeCodeEnum.SevenKT_240,
                EquipTypeCodeEnum.SevenKT_444,
                EquipTypeCodeEnum.SevenKT_442_old
            });

            // VTD family types whose archive records are read in the long form. It covers every
            // VTD code in the catalogue, both the Vtd and the VtdExtended search groups.
            LongArchiveRecordReadEquipTypes = new(new[]
            {
                EquipTypeCodeEnum.VTD,
                EquipTypeCodeEnum.VTD_G,
                EquipTypeCodeEnum.VTD_L,
                EquipTypeCodeEnum.VTD_U,
                EquipTypeCodeEnum.VTD_UV,
                EquipTypeCodeEnum.VTD_V
            });

            // Types for which the bus address is disabled. These are kept apart from
            // UnavailableBusAddressEquipTypes below; the two sets are distinct and share no codes.
            DisabledBusAddressEquipTypes = new (new[]
            {
                EquipTypeCodeEnum.Multical601,
                EquipTypeCodeEnum.Multical602,
                EquipTypeCodeEnum.Multical66CDE,
                EquipTypeCodeEnum.MulticalIII,
                EquipTypeCodeEnum.GallezaASDT,
                EquipTypeCodeEnum.EK270_LIS200,
                EquipTypeCodeEnum.TS220_LIS200,
                EquipTypeCodeEnum.SKU_01,
                EquipTypeCodeEnum.TSSh_1M_02
            });

            // Types that have no bus address at all. It includes the Vega LoRa modules and
            // EL-1203, which are in search group Unknown, and ASSV2.
            UnavailableBusAddressEquipTypes = new(new[]
            {
                EquipTypeCodeEnum.ELDIS_EL_1203,
                EquipTypeCodeEnum.VegaSI11,
                EquipTypeCodeEnum.VegaSI12,
                EquipTypeCodeEnum.VegaTP11,
                EquipTypeCodeEnum.VegaSI11_rev2,
                EquipTypeCodeEnum.Galleza_ASSV2
            });

            // Types that have no serial number. All of them also appear in the no-bus-address set,
            // so such a device carries neither identifier.
            UnavailableSerialNumberEquipTypes = new(new[]
            {
                EquipTypeCodeEnum.VegaSI11,
                EquipTypeCodeEnum.VegaSI12,
                EquipTypeCodeEnum.VegaTP11,
                EquipTypeCodeEnum.VegaSI11_rev2
            });

            // Types whose bus address is taken to be equal to their serial number. It covers the
            // Pulsar types, both the Pulsar and PulsarM search groups and the IoT types, plus the
            // KM-5, MKTS, VTE, TST-1M and SVTU families. Any new type with this addressing has to
            // be added here by hand.
            BusAddressEqualsSerialNumberEquipTypes = new (new[]
            {
                EquipTypeCodeEnum.PulsarWaterMeter_V6,
                EquipTypeCodeEnum.PulsarGPRSRegistar_V2,
                EquipTypeCodeEnum.Pulsar2GSMRegistar,
                EquipTypeCodeEnum.PulsarWaterMeter_V1_9,
                EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V37,
                EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V31,
                EquipTypeCodeEnum.PulsarRadio_24M,
                EquipTypeCodeEnum.Pulsar_16M,
                EquipTypeCodeEnum.Pulsar_2M,
                EquipTypeCodeEnum.Pulsar_4M,
                EquipTypeCodeEnum.Pulsar_6M,
                EquipTypeCodeEnum.Pulsar_10M,
                EquipTypeCodeEnum.PulsarWaterMeter_V1_1,
                EquipTypeCodeEnum.Pulsar2GPRSRegistar,
                EquipTypeCodeEnum.PulsarWaterMeter_M,
                EquipTypeCodeEnum.PulsarGPRSRegistar_V3,
                EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V42,
                EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V40,
                EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V29,
                EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V45,
                EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V44,
                EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V46_OD,
                EquipTypeCodeEnum.PulsarRegistar_3K_V1,
                EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V46,
                EquipTypeCodeEnum.PulsarHeatMeterMechanical_V15,
                EquipTypeCodeEnum.PulsarWaterMeter_V1_20,
                EquipTypeCodeEnum.PulsarWaterMeterElectronic_V2,
                EquipTypeCodeEnum.PulsarWaterMeterElectronic_V1,
                EquipTypeCodeEnum.PulsarHeatMeter_V8,
                EquipTypeCodeEnum.PulsarHeatMeter_V9,
                EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V2,
                EquipTypeCodeEnum.PulsarIoTReceiver,
                EquipTypeCodeEnum.PulsarIoTWaterMeter_V1,
                EquipTypeCodeEnum.PulsarIoTWaterMeterElectronic_V2,
                EquipTypeCodeEnum.PulsarRegistar_6K_V1,
                EquipTypeCodeEnum.PulsarRegistar_3K_V2,
                EquipTypeCodeEnum.PulsarRegistar_10_16K_V1,
                EquipTypeCodeEnum.PulsarIoTWaterMeterElectronic_V1,
                EquipTypeCodeEnum.PulsarIoTRegistar_3K_V1,
                EquipTypeCodeEnum.PulsarIoTHeatMeterCompact_V1,
                EquipTypeCodeEnum.PulsarIoTRegistar_2K_V1,
                EquipTypeCodeEnum.PulsarIoTWaterMeterMini_V1,
                EquipTypeCodeEnum.PulsarIoTElectricMeter_1F4T_V1,
                EquipTypeCodeEnum.PulsarIoTElectricMeter_3F4T_V1,
                EquipTypeCodeEnum.PulsarIoTHeatDistributor_URT,
                EquipTypeCodeEnum.PulsarWaterMeterStandart,
                EquipTypeCodeEnum.PulsarWaterMeterStandartUltrasonic,
                EquipTypeCodeEnum.PulsarWaterMeterRS485,
                EquipTypeCodeEnum.PulsarWaterMeterMini_V1,
                EquipTypeCodeEnum.PulsarWaterMeterMini_V2,
                EquipTypeCodeEnum.PulsarHeatMeterStandart,
                EquipTypeCodeEnum.KM_5,
                EquipTypeCodeEnum.KM_5_6_I,
                EquipTypeCodeEnum.RM_5,
                EquipTypeCodeEnum.MKTS_SB_04,
                EquipTypeCodeEnum.MKTS_SB_05,
                EquipTypeCodeEnum.VTE_1_K12M,
                EquipTypeCodeEnum.VTE_1_K3_227,
                EquipTypeCodeEnum.VTE_1_P14X_229,
                EquipTypeCodeEnum.VTE_1_P14XM_234,
                EquipTypeCodeEnum.VTE_1_P15XM_235,
                EquipTypeCodeEnum.VTE_1_P14XM_236,
                EquipTypeCodeEnum.VTE_1_P15XM_237,
                EquipTypeCodeEnum.VTE_2_P14XM_238,
                EquipTypeCodeEnum.VTE_2_P15XM_239,
                EquipTypeCodeEnum.TST_1M,
                EquipTypeCodeEnum.SVTU_10M_Mx,
                EquipTypeCodeEnum.SVTU_10M_5Mx,
                EquipTypeCodeEnum.SVTU_10M_Mx_RP
            });

            // Types whose serial number cannot be read from the device. This is different from
            // UnavailableSerialNumberEquipTypes: these types do have a serial number, but it
            // cannot be obtained over the link.
            UnreadableSerialNumberEquipTypes = new(new[]
            {
                EquipTypeCodeEnum.APS79,
                EquipTypeCodeEnum.STU_1_2,
                EquipTypeCodeEnum.URG2KM_2,
                EquipTypeCodeEnum.URG2KM_3,
                EquipTypeCodeEnum.STU_1_3,
                EquipTypeCodeEnum.OPTIFLUX_2050,
                EquipTypeCodeEnum.OPTISONIC_3400,
                EquipTypeCodeEnum.TSSh_1M_02,
                EquipTypeCodeEnum.UVR_011
            });

            // Collects search groups keyed by EquipSearchGroupEnum while they are defined below.
            // It is wrapped into a read-only view afterwards, so nothing outside can add groups
            // later.
            var oneChannelEquipType = new System.Collections.Generic.Dictionary<EquipSearchGroupEnum, EquipSearchGroupInfo>();

            // Each call registers a group with a display name and a sample type that must exist in
            // the catalogue. If the dictionary is filled with Add, a group enum passed twice would
            // throw here. Groups without a call, such as Modbus, Unknown, Kaskad, MIRTEK_1_RU,
            // Magika, PulsarIoT, ElsterModbus, SiemensModbus, UVR011Modbus, OWEN_TRM_Modbus and
            // NEO_TERM_EKT_PRO, are not in the search group table.
            DefineSearchGroup("Взлет (Bitbus)", EquipSearchGroupEnum.GallezaBitbus, EquipTypeCodeEnum.TSRV_010, oneChannelEquipType);
            // GallezaModbus is the largest group in the catalogue. It holds the TSRV heat meters
            // from 020 on, the IVK registrars, the RS, MR, ER, EM, RO, RSL, UR, RU, SK, RG, US-01,
            // ASDT, ASVD and ASPD entries, and also GRAN_KST and Beluga_Segnetics, which
            // GallezaEquipTypes does not list. Galleza_ASSV2 (Sp3DataBus) and
            // Galleza_MR_URSV_311_Vega (Unknown) are Galleza codes outside it. The sample
            // TSRV_044_PRO is a Release heat meter, while DefaultEquipType is TSRV_043 of the same
            // group, so the group sample and the overall default are set independently.
            DefineSearchGroup("Взлет (Modbus)", EquipSearchGroupEnum.GallezaModbus, EquipTypeCodeEnum.TSRV_044_PRO, oneChannelEquipType);
            // VKT_9 is the only catalogue entry whose search group is TeplokomModbus, so its
            // sample is the whole group. TeplokomTMKModbus and TeplokomKSRModbus, registered
            // separately, are different enum values and so different keys, even though the names
            // share a prefix. VKT_9 is a Release heat meter and appears in none of the membership
            // sets, so none of the bus-address, serial-number or version switches apply to it.
            DefineSearchGroup("ВКТ-9", EquipSearchGroupEnum.TeplokomModbus, EquipTypeCodeEnum.VKT_9, oneChannelEquipType);
            // Six catalogue entries carry TeplokomTMKModbus: TMK_N20, TMK_N30, TMK_N60, TMK_N90,
            // TMK_N100 and TMK_N130, all Release heat meters. The sample TMK_N30 is one of them.
            // The TMK_N1 to TMK_N13 meters belong to a different group, TMK, registered further
            // down with TMK_N12 as its sample, so a ТМК-Н code's group has to be read from its
            // catalogue entry and not inferred from the model name.
            DefineSearchGroup("ТМК-Н(20, 30, 60, 90, 100, 120, 130)", EquipSearchGroupEnum.TeplokomTMKModbus, EquipTypeCodeEnum.TMK_N30, oneChannelEquipType);
            // Twelve catalogue entries use M4Data: the SPG740, SPG741 and SPG742 gas meters, the
            // SPT940 to SPT944 heat meter variants and the flow meter LGK410. The sample SPT941_11
            // is one of the SPT941 variants. None of these codes is in LogikaGatewayEquipTypes,
            // which draws only on Sp3DataBus, so this group and the gateway set do not overlap.
            DefineSearchGroup("СПТ94x (СПГ74x)", EquipSearchGroupEnum.M4Data, EquipTypeCodeEnum.SPT941_11, oneChannelEquipType);
            // Sp3DataBus holds fifteen entries: the SPT96x heat meters, the SPG76x gas meters, the
            // adapter APS79, SPE542 (Debug, electricity meter) and Galleza_ASSV2, a registrar
            // listed in UnavailableBusAddressEquipTypes. The sample SPT961_1_2M is in
            // LogikaGatewayEquipTypes, but DefaultLogikaGateWayEquipType is SPT961. The type shown
            // for a search and the type first offered for a gateway channel are therefore two
            // different members of this group, and changing one leaves the other as it is.
            DefineSearchGroup("СПТ96х (СПГ76х)", EquipSearchGroupEnum.Sp3DataBus, EquipTypeCodeEnum.SPT961_1_2M, oneChannelEquipType);
            // Km5 contains KM_5, KM_9, KM_5_6_I and RM_5. RM_5 is a flow meter and the rest are
            // heat meters; KM_9 is the only Debug one. The sample KM_5 is in
            // BusAddressEqualsSerialNumberEquipTypes together with KM_5_6_I and RM_5, while KM_9
            // is absent from that set, so membership in Km5 does not by itself decide whether the
            // address equals the serial number.
            DefineSearchGroup("КМ-5 (РМ-5)", EquipSearchGroupEnum.Km5, EquipTypeCodeEnum.KM_5, oneChannelEquipType);
            // VKT_2M is the only catalogue entry in the Vkt group and is marked
            // UsageStateEnum.Debug, so this group's sample is a Debug type. VKT_4, VKT_5, VKT_7
            // and VKT_7M each carry a group of their own (Vkt4, Vkt5Modbus, Vkt7, Vkt7M) and are
            // registered by separate calls below, so one model prefix is spread over five search
            // groups.
            DefineSearchGroup("ВКТ-2М (ВКТ-3, ВКГ-1)", EquipSearchGroupEnum.Vkt, EquipTypeCodeEnum.VKT_2M, oneChannelEquipType);
            // VKT_5 is the single entry with Vkt5Modbus. Keeping it apart from Vkt and Vkt4 gives
            // ВКТ-5 its own key in the group table. Each call passes exactly one sample code, so
            // putting it in Vkt instead would leave only one of VKT_2M and VKT_5 as the visible
            // sample of the merged group.
            DefineSearchGroup("ВКТ-5", EquipSearchGroupEnum.Vkt5Modbus, EquipTypeCodeEnum.VKT_5, oneChannelEquipType);
            // VKG_2 is a Release gas meter and the only entry with Vkg2. Vkg2 and Vkg3 are
            // separate enum values, so ВКГ-2 and ВКГ-3Т become two keys in the group table,
            // although both are gas meters of the same line.
            DefineSearchGroup("ВКГ-2", EquipSearchGroupEnum.Vkg2, EquipTypeCodeEnum.VKG_2, oneChannelEquipType);
            // Only VKG_3T carries Vkg3. The group enum is Vkg3 while the code adds a T, so the
            // names of a group and of its sample need not match. What ties them together is the
            // search group field in the catalogue entry and the code passed in this call.
            DefineSearchGroup("ВКГ-3", EquipSearchGroupEnum.Vkg3, EquipTypeCodeEnum.VKG_3T, oneChannelEquipType);
            // Vkt4 is shared by VKT_4 and VKT_4M, both Release heat meters, and VKT_4 is passed as
            // the sample. Membership is recorded in each catalogue entry's search group field;
            // this call passes one code and no member list, so a further Vkt4 variant would be
            // added in the catalogue, not here.
            DefineSearchGroup("ВКТ-4(М)", EquipSearchGroupEnum.Vkt4, EquipTypeCodeEnum.VKT_4, oneChannelEquipType);
            // VKT_7 (Release) is the only Vkt7 entry. VKT_7M is not in this group: it carries
            // Vkt7M, registered on the next line, so the two models are searched as separate
            // groups with separate samples.
            DefineSearchGroup("ВКТ-7", EquipSearchGroupEnum.Vkt7, EquipTypeCodeEnum.VKT_7, oneChannelEquipType);
            // VKT_7M is marked Debug in the catalogue and is the only member of Vkt7M. The call
            // here does not depend on usage state, so a Debug type's group is registered in the
            // table just like a Release one.
            DefineSearchGroup("ВКТ-7М", EquipSearchGroupEnum.Vkt7M, EquipTypeCodeEnum.VKT_7M, oneChannelEquipType);
            // TV7 is the only member of the TV7 group. The group value and the type code share the
            // name TV7, but they belong to different enum types, EquipSearchGroupEnum and
            // EquipTypeCodeEnum, so one cannot be used in place of the other.
            DefineSearchGroup("ТВ7", EquipSearchGroupEnum.TV7, EquipTypeCodeEnum.TV7, oneChannelEquipType);
            // TV7M has its own TV7M group rather than sharing TV7's, the same split as VKT_7 and
            // VKT_7M above. The sample is the group's only catalogue entry, a Release heat meter.
            DefineSearchGroup("ТВ7М", EquipSearchGroupEnum.TV7M, EquipTypeCodeEnum.TV7M, oneChannelEquipType);
            // The Mercury230 group holds four electricity meters: Mercury230,
            // Mercury230_no_profile, Mercury234 and Mercury236. The sample Mercury230 is in
            // ExtendedVersionEquipTypes together with Mercury230_no_profile, whereas Mercury234
            // and Mercury236 are not. The version form is therefore chosen per type, even inside
            // this one group.
            DefineSearchGroup("Меркурий-23x", EquipSearchGroupEnum.Mercury230, EquipTypeCodeEnum.Mercury230, oneChannelEquipType);
            // SET4TM03 is alone in a group of its own, separate from PSCH_SET_SEB, whose sample
            // PSCH4TM_05MK is registered after the ПСЧ-3АРТ lines. The electricity meters of the
            // catalogue are spread over several groups this way (Mercury230, SET4TM03,
            // PSCH_SET_SEB, EU20M, Mayak), each registered with one sample.
            DefineSearchGroup("СЭТ-4ТМ.03", EquipSearchGroupEnum.SET4TM03, EquipTypeCodeEnum.SET4TM03, oneChannelEquipType);
            // ПСЧ-3АРТ.07 is not built (see the catalogue above), and its group has no other type.
            // DefineSearchGroup("ПСЧ-3АРТ.07", EquipSearchGroupEnum.Pch3Art, EquipTypeCodeEnum.Pch3Art, oneChannelEquipType);
            DefineSearchGroup("ПСЧ, СЭТ, СЭБ", EquipSearchGroupEnum.PSCH_SET_SEB, EquipTypeCodeEnum.PSCH4TM_05MK, oneChannelEquipType);
            // Mayak302Art is the only entry in the Mayak group and is a Release electricity meter.
            // Because the group has just this member, the sample passed here is also the group's
            // complete list of types.
            DefineSearchGroup("МАЯК х02АРТ", EquipSearchGroupEnum.Mayak, EquipTypeCodeEnum.Mayak302Art, oneChannelEquipType);
            // VTD is the only member of Vtd and is Debug. It is also in
            // LongArchiveRecordReadEquipTypes together with the five VtdExtended types, so the
            // long archive read covers both groups, although searching treats them as two.
            DefineSearchGroup("ВТД", EquipSearchGroupEnum.Vtd, EquipTypeCodeEnum.VTD, oneChannelEquipType);
            // VtdExtended contains VTD_G, VTD_L, VTD_U, VTD_UV and VTD_V. The sample VTD_UV is the
            // only one of the five marked Release; the other four are Debug, so the group's sample
            // is its one Release member.
            DefineSearchGroup("ВТД (У, УВ, В, Л, Г)", EquipSearchGroupEnum.VtdExtended, EquipTypeCodeEnum.VTD_UV, oneChannelEquipType);
            // EscoT groups EscoT, EscoT_MTR06 and Esco_TM_3E, all Release heat meters. The sample
            // EscoT is the one of the three that ExtendedVersionEquipTypes leaves out, while
            // EscoT_MTR06 and Esco_TM_3E are listed there. The sample therefore does not share the
            // version handling of its two group mates.
            DefineSearchGroup("ЭСКО(-Т, МТР-06), ТМ-3Э", EquipSearchGroupEnum.EscoT, EquipTypeCodeEnum.EscoT, oneChannelEquipType);
            // Esco_Terra_M is the only member of its group. Despite the Esco prefix it does not
            // carry EscoT, so searching EscoT and searching this group are two separate entries in
            // the table.
            DefineSearchGroup("ЭСКО-Терра М", EquipSearchGroupEnum.Esco_Terra_M, EquipTypeCodeEnum.Esco_Terra_M, oneChannelEquipType);
            // Esco_R is alone in its group and, unlike the Esco heat meters, is a flow meter by
            // purpose. The three Esco groups are each registered once, each with its own single
            // sample.
            DefineSearchGroup("ЭСКО-Р", EquipSearchGroupEnum.Esco_R, EquipTypeCodeEnum.Esco_R, oneChannelEquipType);
            // TEM has ten entries: TEM104 with its M, M1, TESMART and K variants, TEM106,
            // TEM106_TESMART, TEM116, the regulator RT_05 and TEM05M, the last two Debug. The
            // sample TEM104 is a Release heat meter. TEM104K of this group is also in
            // ApartmentEquipTypes, which shows that the apartment flag does not follow from the
            // group. RT2010 has a separate group on the next line.
            DefineSearchGroup("ТЭМ, РТ", EquipSearchGroupEnum.TEM, EquipTypeCodeEnum.TEM104, oneChannelEquipType);
            // RT2010 is a Release regulator and the only RT2010 entry. RT_05, also a regulator
            // with a similar name, carries TEM, so regulators with similar names are searched
            // under different groups.
            DefineSearchGroup("РТ-2010", EquipSearchGroupEnum.RT2010, EquipTypeCodeEnum.RT2010, oneChannelEquipType);
            // ECL_Comfort holds ECL_Comfort_310 and ECL_Comfort_210, both Release regulators, and
            // 310 is the sample. Using 210 as the sample would change only the code passed here;
            // which types carry the group is fixed by their catalogue entries.
            DefineSearchGroup("ECL Comfort", EquipSearchGroupEnum.ECL_Comfort, EquipTypeCodeEnum.ECL_Comfort_310, oneChannelEquipType);
            // TMK covers TMK_N1, TMK_N2, TMK_N3, TMK_N5, TMK_N12 and TMK_N13. The sample TMK_N12
            // is not in ExtendedVersionEquipTypes, while TMK_N3 and TMK_N5 of the same group are,
            // so version handling differs among the members of this group.
            DefineSearchGroup("ТМК-Н(1, 2, 3, 12, 13)", EquipSearchGroupEnum.TMK, EquipTypeCodeEnum.TMK_N12, oneChannelEquipType);
            // ELF is the only member of Elf, a Release heat meter. The group value is spelled Elf
            // and the type code ELF; they are linked through the catalogue entry and this call,
            // not through their names.
            DefineSearchGroup("Эльф", EquipSearchGroupEnum.Elf, EquipTypeCodeEnum.ELF, oneChannelEquipType);
            // IM2300 forms a one-member group of the same name and is registered like the other
            // single-model groups, with its only type as sample.
            DefineSearchGroup("ИМ2300", EquipSearchGroupEnum.IM2300, EquipTypeCodeEnum.IM2300, oneChannelEquipType);
            // UNIMEX_KPR is marked Debug and is the only member of its group. As with the other
            // Debug-only groups, it is registered without regard to that state.
            DefineSearchGroup("Unimex KPR", EquipSearchGroupEnum.UNIMEX_KPR, EquipTypeCodeEnum.UNIMEX_KPR, oneChannelEquipType);
            // SKU_01 is alone in its group and is also in DisabledBusAddressEquipTypes, so the
            // sample of this group is a type whose bus address is disabled.
            DefineSearchGroup("SKU-01", EquipSearchGroupEnum.SKU_01, EquipTypeCodeEnum.SKU_01, oneChannelEquipType);
            // Karat holds КАРАТ-306, -307 and -308 and the two Compact 2 models, with Karat307 as
            // the sample. KaratCompact_2_213 and KaratCompact_2_223 are also in
            // ApartmentEquipTypes, unlike the sample and the other two КАРАТ models, so apartment
            // status varies inside this group.
            DefineSearchGroup("КАРАТ", EquipSearchGroupEnum.Karat, EquipTypeCodeEnum.Karat307, oneChannelEquipType);
            // SA94 lists SA_94_1, SA_94_2, SA_94_2M, SA_94_3 and SA_94_3A; the last two are Debug.
            // The sample SA_94_2 is one of the three Release members.
            DefineSearchGroup("SA-94", EquipSearchGroupEnum.SA94, EquipTypeCodeEnum.SA_94_2, oneChannelEquipType);
            // EU20M is a Release electricity meter alone in its group. No membership set lists it,
            // so within this constructor only its catalogue entry and this group describe it.
            DefineSearchGroup("ЭУ-20М", EquipSearchGroupEnum.EU20M, EquipTypeCodeEnum.EU20M, oneChannelEquipType);
            // Multical60x holds Multical601 and Multical602, with 601 as the sample. Both are in
            // DisabledBusAddressEquipTypes, as are Multical66CDE and MulticalIII from the next two
            // groups, so every Multical type in the catalogue has its bus address disabled.
            DefineSearchGroup("Multical 60x", EquipSearchGroupEnum.Multical60x, EquipTypeCodeEnum.Multical601, oneChannelEquipType);
            // Multical66CDE is a single-member group named like its code, and the type is also in
            // DisabledBusAddressEquipTypes.
            DefineSearchGroup("Multical 66-CDE", EquipSearchGroupEnum.Multical66CDE, EquipTypeCodeEnum.Multical66CDE, oneChannelEquipType);
            // MulticalIII is alone in its group. It is listed both in DisabledBusAddressEquipTypes
            // and in ExtendedVersionEquipTypes, and is the only Multical type in the extended
            // version set.
            DefineSearchGroup("Multical III", EquipSearchGroupEnum.MulticalIII, EquipTypeCodeEnum.MulticalIII, oneChannelEquipType);
            // MKTS holds MKTS_SB_04 and MKTS_SB_05, with SB_04 as the sample. Both are in
            // BusAddressEqualsSerialNumberEquipTypes, so for either type the bus address is taken
            // as equal to the serial number.
            DefineSearchGroup("МКТС", EquipSearchGroupEnum.MKTS, EquipTypeCodeEnum.MKTS_SB_04, oneChannelEquipType);
            // Irga_2 is alone in its group and is Debug. It is a flow meter by purpose, while the
            // older AS-485 Master type on the next line is a gas meter in a separate group.
            DefineSearchGroup("Ирга-2", EquipSearchGroupEnum.Irga_2, EquipTypeCodeEnum.Irga_2, oneChannelEquipType);
            // Irga_2_OLD_AS485_Master is the only member of Irga_2_AS485_Master and is Debug. The
            // word OLD appears only in the type code, not in the group value, so the pairing is
            // fixed by passing both here and by the catalogue entry.
            DefineSearchGroup("Ирга-2 c АС-485", EquipSearchGroupEnum.Irga_2_AS485_Master, EquipTypeCodeEnum.Irga_2_OLD_AS485_Master, oneChannelEquipType);
            // ElsterLIS200 holds EK270_LIS200 and TS220_LIS200, both Release gas meters in
            // DisabledBusAddressEquipTypes, with EK270_LIS200 as the sample. The plain EK270 code
            // is a different entry with the ElsterModbus group, so EK270 and EK270_LIS200 are
            // never in the same search group.
            DefineSearchGroup("ЕК270, ТС220 LIS200", EquipSearchGroupEnum.ElsterLIS200, EquipTypeCodeEnum.EK270_LIS200, oneChannelEquipType);
            // ADI is a Release flow meter and the only member of the Adi group.
            DefineSearchGroup("АДИ", EquipSearchGroupEnum.Adi, EquipTypeCodeEnum.ADI, oneChannelEquipType);
            // Signur has ten entries: the АКРОН-01, -01М and -02 variants and the ЭХО-Р-02 and
            // ЭХО-Р-03 variants as flow meters, plus Echo_As_01, a level gauge. The sample
            // Akron_01 is a flow meter, so the group mixes purposes and its sample stands for only
            // one of them.
            DefineSearchGroup("АКРОН-0Х(М), ЭХО-Р-0Х, ЭХО-АС-01", EquipSearchGroupEnum.Signur, EquipTypeCodeEnum.Akron_01, oneChannelEquipType);
            // TSV is a Release heat meter and the only member of the TSV group.
            DefineSearchGroup("ТСВ", EquipSearchGroupEnum.TSV, EquipTypeCodeEnum.TSV, oneChannelEquipType);
            // SKM_2 is alone in SKM_2. SKM_2_V2 carries its own SKM_2_V2 group, registered near
            // the end, so the two versions of СКМ-2 never share a group.
            DefineSearchGroup("СКМ-2", EquipSearchGroupEnum.SKM_2, EquipTypeCodeEnum.SKM_2, oneChannelEquipType);
            // VIST is the only member of VIST, a Release heat meter.
            DefineSearchGroup("ВИС.Т", EquipSearchGroupEnum.VIST, EquipTypeCodeEnum.VIST, oneChannelEquipType);
            // KSR_BI_03 is the only catalogue entry carrying TeplokomKSRModbus. It is a flow
            // meter, unlike the heat meters of the other two Teplokom groups.
            DefineSearchGroup("КСР БИ-(02, 03)", EquipSearchGroupEnum.TeplokomKSRModbus, EquipTypeCodeEnum.KSR_BI_03, oneChannelEquipType);
            // PRAMER_TS_100 is the only member of Pramer, a Release heat meter.
            DefineSearchGroup("ПРАМЕР", EquipSearchGroupEnum.Pramer, EquipTypeCodeEnum.PRAMER_TS_100, oneChannelEquipType);
            // Teross_TM is the only member of Teross, a Release heat meter.
            DefineSearchGroup("ТеРосс", EquipSearchGroupEnum.Teross, EquipTypeCodeEnum.Teross_TM, oneChannelEquipType);
            // Irvis_RS_4 is a Release gas meter and the only member of Irvis.
            DefineSearchGroup("ИРВИС-РС4", EquipSearchGroupEnum.Irvis, EquipTypeCodeEnum.Irvis_RS_4, oneChannelEquipType);
            // Pulsar holds twenty entries: the V6, M and RS485 water meters, the GPRS V2, GSM and
            // GPRS registrars, the Pulsar N-M pulse counters and the radio model, and the V2, V8,
            // V9, V29, V31, V37, V40 and V42 heat meters. All twenty, the sample
            // PulsarWaterMeter_V6 included, are in BusAddressEqualsSerialNumberEquipTypes.
            // PulsarWaterMeterRS485 is also an apartment type.
            DefineSearchGroup("Пульсар", EquipSearchGroupEnum.Pulsar, EquipTypeCodeEnum.PulsarWaterMeter_V6, oneChannelEquipType);
            // PulsarM holds another twenty Pulsar entries, all of them in
            // BusAddressEqualsSerialNumberEquipTypes; the sample is PulsarWaterMeter_V1_9. It also
            // contains PulsarIoTReceiver, while the IoT meters listed with the receiver in
            // PulsarIoTEquipTypes carry PulsarIoT. The receiver is therefore found through this
            // group and the meters are not. V44 and V45 of this group are also in
            // ExtendedVersionEquipTypes.
            DefineSearchGroup("ПульсарМ", EquipSearchGroupEnum.PulsarM, EquipTypeCodeEnum.PulsarWaterMeter_V1_9, oneChannelEquipType);
            // Only the VTE group is given a retry count of 2. The value returned by
            // DefineSearchGroup is the group just defined, so SetRetry changes that entry.
            DefineSearchGroup("ВТЭ", EquipSearchGroupEnum.VTE, EquipTypeCodeEnum.VTE_1_K12M, oneChannelEquipType).SetRetry(2);
            // TessModbus holds STU_1_2, STU_1_3, URG2KM_2 and URG2KM_3, with STU_1_2 as the
            // sample. All four are in UnreadableSerialNumberEquipTypes, so every type of this
            // group has a serial number that is not read over the link.
            DefineSearchGroup("СТУ-1, УРЖ2КМ", EquipSearchGroupEnum.TessModbus, EquipTypeCodeEnum.STU_1_2, oneChannelEquipType);
            // WATERFLUX_3070 is the only member of KrohneModbusIFC070. Unlike the Krohne types on
            // the next two lines, it is not in UnreadableSerialNumberEquipTypes. Each Krohne
            // converter has its own group, so the three are searched separately.
            DefineSearchGroup("Krohne IFC070", EquipSearchGroupEnum.KrohneModbusIFC070, EquipTypeCodeEnum.WATERFLUX_3070, oneChannelEquipType);
            // OPTIFLUX_2050 is the only type with KrohneModbusIFC050 and is listed in
            // UnreadableSerialNumberEquipTypes.
            DefineSearchGroup("Krohne IFC050", EquipSearchGroupEnum.KrohneModbusIFC050, EquipTypeCodeEnum.OPTIFLUX_2050, oneChannelEquipType);
            // OPTISONIC_3400 is the only type with KrohneModbusUFC400 and is also in
            // UnreadableSerialNumberEquipTypes.
            DefineSearchGroup("Krohne UFC400", EquipSearchGroupEnum.KrohneModbusUFC400, EquipTypeCodeEnum.OPTISONIC_3400, oneChannelEquipType);
            // TERM_02 is a Release flow meter and the only member of TERMModbus.
            DefineSearchGroup("ТЭРМ-02", EquipSearchGroupEnum.TERMModbus, EquipTypeCodeEnum.TERM_02, oneChannelEquipType);
            // UVP_280, a registrar, is the only member of UVP280Modbus. UVR_011, despite the
            // similar name, carries a different group.
            DefineSearchGroup("УВП-280", EquipSearchGroupEnum.UVP280Modbus, EquipTypeCodeEnum.UVP_280, oneChannelEquipType);
            // ApzTs11 is alone in its group. APZ_3420, a pressure sensor with a similar name,
            // carries Unknown, so only the heat meter ApzTs11 is found through this group.
            DefineSearchGroup("АПЗ ТС-11", EquipSearchGroupEnum.ApzTs11, EquipTypeCodeEnum.ApzTs11, oneChannelEquipType);
            // MasterFlow_MF_Ix, a flow meter, is the only member of MasterFlow.
            DefineSearchGroup("МастерФлоу", EquipSearchGroupEnum.MasterFlow, EquipTypeCodeEnum.MasterFlow_MF_Ix, oneChannelEquipType);
            // TST_1M is alone in its group and is listed in
            // BusAddressEqualsSerialNumberEquipTypes. TSSh_1M_02, with a similar name, has its own
            // TSSh_1M_02 group and is in DisabledBusAddressEquipTypes and
            // UnreadableSerialNumberEquipTypes instead.
            DefineSearchGroup("ТСТ-1М", EquipSearchGroupEnum.TST_1M, EquipTypeCodeEnum.TST_1M, oneChannelEquipType);
            // Piterflow holds the РС, К, Т1, Т3 and СВ models, all Release flow meters, with
            // Piterflow_RS as the sample.
            DefineSearchGroup("Питерфлоу", EquipSearchGroupEnum.Piterflow, EquipTypeCodeEnum.Piterflow_RS, oneChannelEquipType);
            // SKM_2_V2 is the only member of SKM_2_V2, kept apart from the SKM_2 group above.
            DefineSearchGroup("СКМ-2 v2", EquipSearchGroupEnum.SKM_2_V2, EquipTypeCodeEnum.SKM_2_V2, oneChannelEquipType);
            // TVK_01 is the only catalogue entry with TVKModbus, so it is both the sample and the
            // whole group.
            DefineSearchGroup("ТВК-0X", EquipSearchGroupEnum.TVKModbus, EquipTypeCodeEnum.TVK_01, oneChannelEquipType);
            // MICONT_186 is a Release heat meter and the only member of MICONT186Modbus.
            DefineSearchGroup("МИКОНТ-186", EquipSearchGroupEnum.MICONT186Modbus, EquipTypeCodeEnum.MICONT_186, oneChannelEquipType);
            // RusFlow, a flow meter, is alone in the group of the same name.
            DefineSearchGroup("RusFlow", EquipSearchGroupEnum.RusFlow, EquipTypeCodeEnum.RusFlow, oneChannelEquipType);
            // The group value is STREAMLUX_SLS_720 while its only type code is STREAMLUX_SLS_720F.
            // They are linked by the catalogue field and this call, not by matching names.
            DefineSearchGroup("STREAMLUX SLS-720", EquipSearchGroupEnum.STREAMLUX_SLS_720, EquipTypeCodeEnum.STREAMLUX_SLS_720F, oneChannelEquipType);
            // STREAMLUX_SLD_850 is alone in the group of the same name, so the two STREAMLUX
            // models fall into different groups.
            DefineSearchGroup("STREAMLUX SLD-850", EquipSearchGroupEnum.STREAMLUX_SLD_850, EquipTypeCodeEnum.STREAMLUX_SLD_850, oneChannelEquipType);
            // SevenKT groups the four 7КТ types. The sample SevenKT_442 is in both
            // ExtendedVersionEquipTypes and VersionCaptionInExtendedVersionEquipTypes, like
            // SevenKT_240, while SevenKT_444 and SevenKT_442_old are only in the caption set.
            DefineSearchGroup("7КТ", EquipSearchGroupEnum.SevenKT, EquipTypeCodeEnum.SevenKT_442, oneChannelEquipType);
            // SVTU_10M holds SVTU_10M_Mx, SVTU_10M_5Mx and SVTU_10M_Mx_RP. Only the sample Mx is
            // Release; the other two are Debug. All three are in
            // BusAddressEqualsSerialNumberEquipTypes.
            DefineSearchGroup("СВТУ-10М", EquipSearchGroupEnum.SVTU_10M, EquipTypeCodeEnum.SVTU_10M_Mx, oneChannelEquipType);
            // Teplo3VModbus covers Teplo3 and Teplo3V, with Teplo3V as the sample. This is the
            // last registration before EquipSearchGroups is assigned, so a new group call belongs
            // in this run of calls.
            DefineSearchGroup("Тепло-3(В)", EquipSearchGroupEnum.Teplo3VModbus, EquipTypeCodeEnum.Teplo3V, oneChannelEquipType);

            // Read-only view over the collected groups. Any group defined after this line would
            // still show through the view, because the view wraps the same dictionary.
            EquipSearchGroups = new (oneChannelEquipType);

            // Legacy names per type, so that values stored under earlier names can still be
            // matched to a current code. Dictionary.Add throws on a duplicate code, so each type
            // gets one list. Several old names may map to one type, as in the first entry with
            // three names.
            var equipTypeOldNames = new System.Collections.Generic.Dictionary<EquipTypeCodeEnum, System.Collections.ObjectModel.ReadOnlyCollection<string>>();

            // Three former names all resolve to the combined ER 3XX/0XX type.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_ER_ERSV_3XX_0XX, new(new[] { "ERSV_3XX", "ERSV_0XX", "MR400", }));

            // The stored name GallezaEM_LITE resolves to Galleza_ER_Lite. The old name uses EM
            // where the current code uses ER, so the mapping cannot be derived from the current
            // name and is listed here explicitly. Add checks only keys, so the same old string
            // under two different codes would not be rejected.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_ER_Lite, new(new[] { "GallezaEM_LITE", }));
            // GallezaEM_LITE_Plus maps to Galleza_ER_Lite_Plus. It follows the same EM-to-ER
            // pattern as the Lite entry above and also has a single-element list.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_ER_Lite_Plus, new(new[] { "GallezaEM_LITE_Plus", }));
            // GallezaEM_LITE_M maps to Galleza_ER_Lite_M. The battery variant
            // Galleza_ER_Lite_M_bat and Galleza_ER_Lite_M_D get no legacy names, so an old Lite M
            // value resolves only to the base Lite M type.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_ER_Lite_M, new(new[] { "GallezaEM_LITE_M", }));
            // GallezaEM_PROFI_M maps to Galleza_EM_Profi_M. Here the EM part is kept and only the
            // spelling and separators of the name change.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_EM_Profi_M, new(new[] { "GallezaEM_PROFI_M", }));

            // The old name URSV_010M_GallezaRS puts the model before the family, the reverse of
            // the current code Galleza_RS_URSV_010M, so no reordering rule could produce it and it
            // is listed literally.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_RS_URSV_010M, new(new[] { "URSV_010M_GallezaRS", }));
            // URSV_010M_143 maps to Galleza_RS_URSV_010M_143, a type marked Debug in the
            // catalogue; legacy names are kept regardless of usage state.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_RS_URSV_010M_143, new(new[] { "URSV_010M_143", }));

            // GallezaURSV011 maps to Galleza_MR_URSV_011. It is the only MR legacy name with the
            // Galleza prefix; the MR entries below use a bare URSV_ form.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_MR_URSV_011, new(new[] { "GallezaURSV011" }));
            // URSV_110 maps to Galleza_MR_URSV_110, whose catalogue entry has UsageStateEnum.None;
            // as above, usage state does not affect whether an old name is kept.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_MR_URSV_110, new(new[] { "URSV_110" }));
            // URSV_1XXC maps to Galleza_MR_URSV_1XXC. The legacy name is the current code with the
            // Galleza_MR_ prefix removed.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_MR_URSV_1XXC, new(new[] { "URSV_1XXC" }));
            // URSV_311 maps only to Galleza_MR_URSV_311. The LoRa variant Galleza_MR_URSV_311_Vega
            // has no entry, so an old URSV_311 value never resolves to the LoRa type.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_MR_URSV_311, new(new[] { "URSV_311" }));
            // URSV_322 maps to Galleza_MR_URSV_322, the same prefix-dropping pattern.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_MR_URSV_322, new(new[] { "URSV_322" }));
            // URSV_5XX maps to Galleza_MR_URSV_5XX. The C and N variants have their own old names
            // on the next two lines, so each of the three 5XX codes gets exactly one.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_MR_URSV_5XX, new(new[] { "URSV_5XX" }));
            // URSV_5XXC maps to Galleza_MR_URSV_5XXC, which is also in ExtendedVersionEquipTypes.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_MR_URSV_5XXC, new(new[] { "URSV_5XXC" }));
            // URSV_5XXN maps to Galleza_MR_URSV_5XXN, which is also in ExtendedVersionEquipTypes.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_MR_URSV_5XXN, new(new[] { "URSV_5XXN" }));

            // GallezaEM_EXPERT maps to Galleza_EM_Expert, the plain Expert model; the M model has
            // its own old name on the next line.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_EM_Expert, new(new[] { "GallezaEM_EXPERT", }));
            // Expert9XX maps to Galleza_EM_Expert_M. The old name shares only the word Expert with
            // the current code, so this pair cannot be rebuilt from the code name.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_EM_Expert_M, new(new[] { "Expert9XX" }));

            // IVK_101 maps to Galleza_IVK_101. The IVK legacy names are the current codes without
            // the Galleza_ prefix.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_IVK_101, new(new[] { "IVK_101" }));
            // IVK_102 maps to Galleza_IVK_102, a type that is also in FreeEquipTypesV1.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_IVK_102, new(new[] { "IVK_102" }));
            // IVK_102P maps to Galleza_IVK_102P, likewise in FreeEquipTypesV1.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_IVK_102P, new(new[] { "IVK_102P" }));
            // IVK_103 maps to Galleza_IVK_103.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_IVK_103, new(new[] { "IVK_103" }));
            // IVK_TER maps to Galleza_IVK_TER. It is a separate key from IVK_TER_PROFI, so the two
            // ТЭР types each keep their own old name.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_IVK_TER, new(new[] { "IVK_TER" }));
            // IVK_TER_PROFI maps to Galleza_IVK_TER_PROFI. Every key in this table is a code in
            // GallezaEquipTypes, so only Galleza types carry legacy names.
            equipTypeOldNames.Add(EquipTypeCodeEnum.Galleza_IVK_TER_PROFI, new(new[] { "IVK_TER_PROFI" }));

            // Published as a read-only dictionary. The lists inside are ReadOnlyCollection too, so
            // callers cannot change either level.
            EquipTypeOldNames = new(equipTypeOldNames);

            // Types whose readings are addressed per channel. These are the generic Modbus device,
            // SPE542 and the OWEN programmable relays; other types are treated as having no
            // channel.
            EquipWithChanel = new(new[]
            {
                EquipTypeCodeEnum.Modbus,
                EquipTypeCodeEnum.SPE542,
                EquipTypeCodeEnum.OWEN_PR100_230_0804_01_1,
                EquipTypeCodeEnum.OWEN_PR100_230_1208_01_1,
                EquipTypeCodeEnum.OWEN_PR100_24_0804_03_1,
                EquipTypeCodeEnum.OWEN_PR100_24_1208_03_1,
                EquipTypeCodeEnum.OWEN_PR200_1,
                EquipTypeCodeEnum.OWEN_PR200_2,
                EquipTypeCodeEnum.OWEN_PR200_3,
                EquipTypeCodeEnum.OWEN_PR200_4,
                EquipTypeCodeEnum.OWEN_PR200_5,
                EquipTypeCodeEnum.OWEN_PR200_8,
            });
        }
    }
}
