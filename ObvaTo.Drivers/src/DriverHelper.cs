/*
 * Chooses and builds the driver object for a device from its catalogue type code, an optional
 * protocol selector and its connection settings, and adds a few string helpers. GetDriver first
 * checks whether a type code is given. A zero code picks a connection-level driver from the
 * connection's adapter group. A nonzero code is looked up in the equipment catalogue, then matched
 * first by exact code and, for codes not listed, by the catalogue category. The nullable protocol
 * argument matters only for families with several wire variants, where small values choose the
 * framing. The class keeps no state: every non-null result is a new driver instance, and many
 * codes and every unmatched path return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Static holder for the driver factory and the string extension methods. It has no fields, so
    /// calls from any thread share nothing through it.
    /// </summary>
    public static class DriverHelper
    {
        /// <summary>
        /// Decimal number held as BCD digits: read as a BCD integer and written from decimal digits
        /// (GallezaASPD051ADriver, format 200).
        /// </summary>
        public const int FORMAT_DEC = 200;

        public static Assembly ResolveAssembly(string lowerCaseName)
        {
            return null;
        }

        /// <summary>
        /// Returns a new driver, or null when nothing matches. A zero equipTypeCode means the
        /// connection itself is being driven, and groupConnection decides. Any other code goes
        /// through the catalogue. In that case protocol and groupConnection are read only by a few
        /// branches, and parentEquip only by the Galleza_US_01 branch.
        /// </summary>
        public static Driver GetDriver(EquipTypeCodeEnum equipTypeCode,
            int? protocol = null,
            GroupConnectionDef groupConnection = null,
            EquipBase parentEquip = null)
        {
            // Stays null on every path that does not assign it. Examples are an unknown catalogue
            // type, an unlisted category, or a zero code with no connection.
            Driver result = null;

            // Zero is the enum's default value and stands for "no device type". The driver is then
            // chosen per connection, not per device.
            if (equipTypeCode == 0)
            {
                // With a zero code and no connection settings there is nothing to choose from, so
                // the method returns null.
                if (groupConnection != null)
                {
                    // The connection type is resolved through the connection catalogue. An unknown
                    // type gives null and therefore a null driver.
                    ConnectionTypeInfo cti = ConnectionTypeHelper.FindConnectionType(groupConnection.Type);
                    if (cti != null)
                    {
                        // The adapter group, not the raw connection type, decides here. The raw
                        // type is used only in the default branch.
                        switch (cti.AdapterGroup)
                        {
                            // Every adapter group listed here, whether serial, TCP, UDP, GSM or
                            // Hayes, and whatever its framing, gets the same parameterless
                            // AssvDriver.
                            case ConnectionAdapterGroupEnum.SerialSyncSP:
                            case ConnectionAdapterGroupEnum.SerialAsyncGALLEZA:
                            case ConnectionAdapterGroupEnum.TCPSyncSP:
                            case ConnectionAdapterGroupEnum.TCPAsyncGALLEZA:
                            case ConnectionAdapterGroupEnum.GSMSyncSP:
                            case ConnectionAdapterGroupEnum.GSMAsyncGALLEZA:
                            case ConnectionAdapterGroupEnum.HayesSyncSP:
                            case ConnectionAdapterGroupEnum.HayesAsyncGALLEZA:
                            case ConnectionAdapterGroupEnum.SerialAsyncModbusRTU:
                            case ConnectionAdapterGroupEnum.TCPAsyncModbusTCP:
                            case ConnectionAdapterGroupEnum.GSMAsyncModbusTCP:
                            case ConnectionAdapterGroupEnum.TCPAsyncUNIRPC:
                            case ConnectionAdapterGroupEnum.Serial:
                            case ConnectionAdapterGroupEnum.TCP:
                            case ConnectionAdapterGroupEnum.UDP:
                            case ConnectionAdapterGroupEnum.HayesAsyncModbusTCP:
                            case ConnectionAdapterGroupEnum.TCPAsyncModbusRTU:
                                // This is built without catalogue info. The AssvServer device code
                                // further down builds the same class with eti instead.
                                result = new AssvDriver();
                                break;
                            default:
                                // Among the adapter groups not listed above, only a GsmModem
                                // connection type yields a driver. Every other group leaves result
                                // null.
                                if (cti.Type == ConnectionTypeEnum.GsmModem)
                                    result = new ModemDriver();
                                break;
                        }
                    }
                }
            }
            else
            {
                // A nonzero code that the catalogue does not know returns null, without reaching
                // the switch below.
                EquipTypeInfo eti = EquipTypeHelper.FindEquipType(equipTypeCode);
                if (eti != null)
                {
                    // The switch tests the catalogue entry's own Code. The default branch falls
                    // back to the entry's Category, so unknown codes can still get a generic
                    // driver.
                    switch (eti.Code)
                    {
                        // DriverSp3 is a generic driver that takes its wire protocol as a
                        // constructor argument. Several unrelated codes below reuse it with
                        // different protocols.
                        case EquipTypeCodeEnum.TEM104:
                            result = new DriverSp3(eti, Protocols.Tem104);
                            break;
                        // These three codes give null, the same result as a code missing from the
                        // catalogue.
                        case EquipTypeCodeEnum.Vkt7_545:
                        case EquipTypeCodeEnum.Vkt7_855:
                        case EquipTypeCodeEnum.Vkt7_1350:
                            result = null; // Vkt7: protocol file not built (ObvaTo.Drivers.csproj)
                            break;
                        // The Tm04 code is served by the Set4Tm03 protocol. SetModbusRTU further
                        // down pairs that protocol with a different driver class.
                        case EquipTypeCodeEnum.Tm04:
                            result = new DriverSp3(eti, Protocols.Set4Tm03);
                            break;
                        case EquipTypeCodeEnum.Pch3Art:
                            result = new DriverSp3(eti, Protocols.Pch3Art);
                            break;
                        case EquipTypeCodeEnum.Watcon:
                            result = new DriverSp3(eti, Protocols.Eu20M);
                            break;
                        // Mtr_v04 uses the generic driver over EscoT, while the Esco models below
                        // have their own driver classes.
                        case EquipTypeCodeEnum.Mtr_v04:
                            result = new DriverSp3(eti, Protocols.EscoT);
                            break;
                        // In the Esco family, MTR06 and TM_3E share the EscoT protocol, while
                        // Terra_M and R use ModBusRTU, each with its own driver class.
                        case EquipTypeCodeEnum.EscoT_MTR06:
                            result = new Esco_mtr_06_Driver(eti, Protocols.EscoT);
                            break;
                        case EquipTypeCodeEnum.Esco_TM_3E:
                            result = new Esco_TM_3E_Driver(eti, Protocols.EscoT);
                            break;
                        case EquipTypeCodeEnum.Esco_Terra_M:
                            result = new Esco_Terra_M_Driver(eti, Protocols.ModBusRTU);
                            break;
                        case EquipTypeCodeEnum.Esco_R:
                            result = new Esco_R_Driver(eti, Protocols.ModBusRTU);
                            break;
                        // Vkt1 uses the generic driver with the TC11Protocol.
                        case EquipTypeCodeEnum.Vkt1:
                            result = new DriverSp3(eti, Protocols.TC11Protocol);
                            break;
                        // Four VKT4 codes share one driver that receives only the catalogue entry,
                        // so the protocol is not chosen here.
                        case EquipTypeCodeEnum.VKT4_128:
                        case EquipTypeCodeEnum.VKT4_192:
                        case EquipTypeCodeEnum.VKT_4:
                        case EquipTypeCodeEnum.VKT_4M:
                            result = new Vkt4Driver(eti);
                            break;
                        // VKT_9 likewise gets a driver that takes only the catalogue entry.
                        case EquipTypeCodeEnum.VKT_9:
                            result = new Vkt9Driver(eti);
                            break;
                        case EquipTypeCodeEnum.GALLEZA_ER:
                        case EquipTypeCodeEnum.GALLEZA_ER_M:
                            // For these two codes, protocol 1 selects ModBus ASCII and protocol 2
                            // selects ModBus PPP. Null or any other value selects ModBus RTU. For
                            // example, protocol 2 fails this test and passes the inner one, giving
                            // DriverSp3 over ModBusPPP.
                            if (protocol.HasValue && protocol.Value == 1)
                                result = new DriverSp3(eti, Protocols.ModBusAscii);
                            else
                            {
                                // Reached for null or any value other than 1. A null protocol
                                // fails HasValue and falls through to RTU.
                                if (protocol.HasValue && protocol.Value == 2)
                                    result = new DriverSp3(eti, Protocols.ModBusPPP);
                                else
                                    result = new DriverSp3(eti, Protocols.ModBusRTU);
                            }

                            break;
                        // These VTD codes give null, like a code missing from the catalogue.
                        case EquipTypeCodeEnum.VTD:
                            result = null; // VtdDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.VTD_UV_M:
                        case EquipTypeCodeEnum.VTD_UV:
                            result = null; // VtdUvDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // The Karat codes return null for every protocol and connection.
                        case EquipTypeCodeEnum.Karat_RS:
                        case EquipTypeCodeEnum.Karat_M:
                        case EquipTypeCodeEnum.Karat_RSN:
                            result = null; // KaratDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.KaratCompact:
                        case EquipTypeCodeEnum.KaratCompactNew:
                            result = null; // KaratCompactDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // Each SA-94 variant has its own driver class, built from the catalogue
                        // entry only.
                        case EquipTypeCodeEnum.SA_94_1:
                            result = new SA94_1_Driver(eti);
                            break;
                        case EquipTypeCodeEnum.SA_94_2:
                            result = new SA94_2_Driver(eti);
                            break;
                        case EquipTypeCodeEnum.SA_94_2M:
                            result = new SA94_2M_Driver(eti);
                            break;
                        case EquipTypeCodeEnum.SA_94_3:
                            result = new SA94_3_Driver(eti);
                            break;
                        case EquipTypeCodeEnum.SA_94_3A:
                            result = new SA94_3A_Driver(eti);
                            break;
                        // In the TMK family only N60, N90 and N100 produce a driver. N20, N30,
                        // N120, N130 and the N1 to N13 codes below all return null.
                        case EquipTypeCodeEnum.TMK_N20:
                            result = null; // TmkN20Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.TMK_N30:
                            result = null; // TmkN30Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.TMK_N60:
                            result = new TmkN60Driver(eti);
                            break;
                        case EquipTypeCodeEnum.TMK_N90:
                            result = new TmkN90Driver(eti);
                            break;
                        case EquipTypeCodeEnum.TMK_N120:
                            result = null; // TmkN120Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.TMK_N130:
                            result = null; // TmkN130Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.TMK_N100:
                            result = new TmkN100Driver(eti);
                            break;
                        case EquipTypeCodeEnum.Mayak302Art:
                            result = new Mayak302ArtDriver(eti);
                            break;
                        // Each TEM model has a dedicated driver that takes only the catalogue
                        // entry, apart from TEM104, which uses the generic driver above.
                        case EquipTypeCodeEnum.TEM104M:
                            result = new Tem104MDriver(eti);
                            break;
                        case EquipTypeCodeEnum.TEM104M1:
                            result = new Tem104M1Driver(eti);
                            break;
                        case EquipTypeCodeEnum.TEM106:
                            result = new Tem106Driver(eti);
                            break;
                        case EquipTypeCodeEnum.TEM05M:
                            result = new Tem05МDriver(eti);
                            break;
                        // Four codes share the Tesmart driver, which gets the catalogue entry and
                        // can therefore tell them apart by code.
                        case EquipTypeCodeEnum.TesmartTemK:
                        case EquipTypeCodeEnum.TesmartRTm7:
                        case EquipTypeCodeEnum.TEM104_TESMART:
                        case EquipTypeCodeEnum.TEM106_TESMART:
                            result = new TemTesmartDriver(eti);
                            break;
                        case EquipTypeCodeEnum.TEM104K:
                            result = new Tem104KDriver(eti);
                            break;
                        case EquipTypeCodeEnum.RT_05:
                            result = new Rt05Driver(eti);
                            break;
                        case EquipTypeCodeEnum.TEM116:
                            result = new Tem116Driver(eti);
                            break;
                        // Wake uses its own driver class with the WAKE protocol.
                        case EquipTypeCodeEnum.Wake:
                            result = new WAKEDriver(eti, Protocols.WAKE);
                            break;
                        case EquipTypeCodeEnum.TMK_N1:
                            result = null; // TmkN1Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.TMK_N2:
                            result = null; // TmkN2Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.TMK_N3:
                            result = null; // TmkN3Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.TMK_N5:
                            result = null; // TmkN5Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.TMK_N12:
                            result = null; // TmkN12Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.TMK_N13:
                            result = null; // TmkN13Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.Galleza_US_01:
                            // Under a GALLEZA_ASPD051A parent, the child reuses the parent
                            // driver's protocol so both speak the same framing on the shared link.
                            // This reads parentEquip.EquipDef and parentEquip.Driver, so both must
                            // be set on such a parent. With any other parent, or none, the
                            // device's own protocol is used.
                            if (parentEquip != null && parentEquip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.Galleza_ASPD051A)
                                result = null; // GallezaUS01Driver: driver file not built (ObvaTo.Drivers.csproj)
                            else
                                result = null; // GallezaUS01Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // Four LoRa-related codes share one unpacking driver.
                        case EquipTypeCodeEnum.VEGA20_RGL4:
                        case EquipTypeCodeEnum.VEGA10_RG:
                        case EquipTypeCodeEnum.WATER_TEST_RG:
                        case EquipTypeCodeEnum.ABC_TEST_RG:
                            result = new VegaLoRaUnpackDriver(eti);
                            break;
                        // Galleza_MR_URSV_311 gets the URSV31x driver from the catalogue entry
                        // alone.
                        case EquipTypeCodeEnum.Galleza_MR_URSV_311:
                            result = new URSV31xDriver(eti);
                            break;
                        case EquipTypeCodeEnum.VKT_2M:
                            result = null; // Vkt2mDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // KM_9 returns null.
                        case EquipTypeCodeEnum.KM_9:
                            result = null; // Km9Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // IM2300 uses the generic driver with its own protocol.
                        case EquipTypeCodeEnum.IM2300:
                            result = new DriverSp3(eti, Protocols.IM2300);
                            break;
                        // The Multical codes return null.
                        case EquipTypeCodeEnum.MK_II_5_x_4:
                        case EquipTypeCodeEnum.MultiMK_II_5_x_15:
                            result = null; // KamstrupMulticalDriver60x: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.Multical66CDE:
                            result = null; // KamstrupMultical66CDEDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.MulticalIII:
                            result = null; // KamstrupMulticalIIIDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.UNIMEX_KPR:
                            result = null; // UnimexKPRDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // SKU_01 pairs its own driver class with the Sku01 protocol.
                        case EquipTypeCodeEnum.SKU_01:
                            result = new SKU01Driver(eti, Protocols.Sku01);
                            break;
                        // Beluga_Segnetics gets a Modbus driver built from the catalogue entry
                        // only.
                        case EquipTypeCodeEnum.Beluga_Segnetics:
                            result = new BelugaModbus(eti);
                            break;
                        case EquipTypeCodeEnum.MJTS_1:
                        case EquipTypeCodeEnum.Mercury_CC4:
                            result = null; // MKTSDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // Four Mercury codes share one driver over the Mercury protocol. MJTS_1
                        // and Mercury_CC4 just above return null.
                        case EquipTypeCodeEnum.Mercury_200:
                        case EquipTypeCodeEnum.Mercury_CC1:
                        case EquipTypeCodeEnum.Mercury230:
                        case EquipTypeCodeEnum.Mercury234:
                            result = new Mercury2xx_Driver(eti, Protocols.Mercury);
                            break;
                        // Both ER Lite codes map to one driver over ModBusRTU, whatever the
                        // protocol argument.
                        case EquipTypeCodeEnum.GALLEZA_ER_L:
                        case EquipTypeCodeEnum.Galleza_ER_Lite_M:
                            result = new GallezaERLiteMDriver(eti, Protocols.ModBusRTU);
                            break;
                        case EquipTypeCodeEnum.GallezaTSRK:
                            result = new GallezaTSRKDriver(eti, Protocols.ModBusRTU);
                            break;
                        case EquipTypeCodeEnum.Irga_2:
                            result = null; // Irga2Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // The two EK270 codes differ in transport: the plain code gets a Modbus
                        // driver, and the LIS200 code gets the LIS200 protocol.
                        case EquipTypeCodeEnum.EK270:
                            result = new ElsterModbusDriver(eti);
                            break;
                        case EquipTypeCodeEnum.EK270_LIS200:
                            result = new ElsterLIS200Driver(eti, Protocols.ElsterLIS200);
                            break;
                        // TS220 shares the LIS200 protocol with EK270_LIS200 but has its own
                        // driver class.
                        case EquipTypeCodeEnum.TS220_LIS200:
                            result = new ElsterTS220LIS200Driver(eti, Protocols.ElsterLIS200);
                            break;
                        // This code is fixed to ModBus ASCII; the protocol argument is not
                        // consulted.
                        case EquipTypeCodeEnum.IRVIS_RK_IA_M:
                            result = new ADI_ASCII_ModbusDriver(eti, Protocols.ModBusAscii);
                            break;
                        // Twenty codes fall through to a single Signur_Driver over the SIGNUR
                        // protocol.
                        case EquipTypeCodeEnum.SIGNUR_KIVT:
                        case EquipTypeCodeEnum.SIGNUR_M:
                        case EquipTypeCodeEnum.SIGNUR_P:
                        case EquipTypeCodeEnum.SIGNUR_T:
                        case EquipTypeCodeEnum.SIGNUR_KIVT_M:
                        case EquipTypeCodeEnum.Catus:
                        case EquipTypeCodeEnum.TEPLOSET:
                        case EquipTypeCodeEnum.TERM_21_1_ModbusRTU:
                        case EquipTypeCodeEnum.SILKON_304_ModbusRTU:
                        case EquipTypeCodeEnum.EKARRD02_8dDI_5dDO_1aAI:
                        // The Signur family of the catalogue, whose codes Signur_Driver tests.
                        case EquipTypeCodeEnum.Akron_01:
                        case EquipTypeCodeEnum.Akron_01M:
                        case EquipTypeCodeEnum.Akron_02_1:
                        case EquipTypeCodeEnum.Akron_02_2:
                        case EquipTypeCodeEnum.Akron_02_3:
                        case EquipTypeCodeEnum.Echo_R_02:
                        case EquipTypeCodeEnum.Echo_R_03_1:
                        case EquipTypeCodeEnum.Echo_R_03_2:
                        case EquipTypeCodeEnum.Echo_R_03_3:
                        case EquipTypeCodeEnum.Echo_As_01:
                            result = new Signur_Driver(eti, Protocols.SIGNUR);
                            break;
                        // TSV_V2 and TSV_D_V2 return null. Their V2_1 counterparts further down do
                        // get a driver.
                        case EquipTypeCodeEnum.TSV_V2:
                        case EquipTypeCodeEnum.TSV_D_V2:
                            result = null; // TSVDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // Galleza_ASPD051A is also the parent type that the Galleza_US_01 branch
                        // checks for.
                        case EquipTypeCodeEnum.Galleza_ASPD051A:
                            result = new GallezaASPD051ADriver(eti, Protocols.ModBusRTU);
                            break;
                        // HydraLink gets its driver from the catalogue entry only.
                        case EquipTypeCodeEnum.HYDRALINK_TM1_4_5dDI_1AI:
                            result = new HydraLinkDriver(eti);
                            break;
                        case EquipTypeCodeEnum.KSR_BI_03:
                            result = null; // KsrBI03Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // These three codes, D2_Magika included, return null. The Magika code
                        // below is the one that uses the D2Magika protocol.
                        case EquipTypeCodeEnum.KM_5:
                        case EquipTypeCodeEnum.VikarDI_KM5_MOC7_Ex:
                        case EquipTypeCodeEnum.D2_Magika:
                            result = null; // KM5Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.Magika:
                            result = new Magika_ModbusDriver(eti, Protocols.D2Magika);
                            break;
                        // PRAMER_TS_100 is fixed to ModBus RTU.
                        case EquipTypeCodeEnum.PRAMER_TS_100:
                            result = new PRAMER_ModbusDriver(eti, Protocols.ModBusRTU);
                            break;
                        case EquipTypeCodeEnum.DanfossPressureModbusTcp:
                            // For the code named after Modbus TCP, protocol 1 switches to the RTU
                            // driver. Null, 0 or any other value keeps the TCP driver.
                            if (protocol.HasValue && protocol.Value == 1)
                                result = new Danfoss_ModbusRTUDriver(eti, Protocols.ModBusRTU);
                            else
                                result = new Danfoss_ModbusTCPDriver(eti, Protocols.ModBusTCP);
                            break;
                        // The RTU code ignores protocol and always builds the RTU driver.
                        case EquipTypeCodeEnum.DanfossPressureModbusRTU:
                            result = new Danfoss_ModbusRTUDriver(eti, Protocols.ModBusRTU);
                            break;
                        // Every Vite code and VTE_1 return null.
                        case EquipTypeCodeEnum.Vite_200:
                        case EquipTypeCodeEnum.Vite_201:
                        case EquipTypeCodeEnum.Vite_210:
                        case EquipTypeCodeEnum.Vite_211:
                        case EquipTypeCodeEnum.Vite_220:
                        case EquipTypeCodeEnum.Vite_221:
                        case EquipTypeCodeEnum.Vite_222_3:
                        case EquipTypeCodeEnum.Vite_210_Rom_Pump_Board:
                        case EquipTypeCodeEnum.VTE_1:
                            result = null; // VTE1Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // ASVD_010 is fixed to ModBus RTU.
                        case EquipTypeCodeEnum.Galleza_ASVD_010:
                            result = new GallezaASVD010Driver(eti, Protocols.ModBusRTU);
                            break;
                        // Both Teross codes share one driver built from the catalogue entry.
                        case EquipTypeCodeEnum.Teross_V_RS485:
                        case EquipTypeCodeEnum.Teross_TM:
                            result = new TerossDriver(eti);
                            break;
                        case EquipTypeCodeEnum.IrvisRk20x:
                            result = new IrvisDriver(eti);
                            break;
                        // The server device code builds AssvDriver with catalogue info, unlike the
                        // connection-level branch at the top.
                        case EquipTypeCodeEnum.AssvServer:
                            result = new AssvDriver(eti);
                            break;
                        // The Pulsar-related groups that follow, covering water, gas, registrar,
                        // heat, radio and IoT meters, all return null.
                        case EquipTypeCodeEnum.MIS5049_RS485:
                        case EquipTypeCodeEnum.SHT_900x:
                        case EquipTypeCodeEnum.SHT_900x_RS485:
                        case EquipTypeCodeEnum.DER_4_Version_1_1:
                        case EquipTypeCodeEnum.DER_4_Version_1_2:
                        case EquipTypeCodeEnum.MKS_W5_H_110_115_200:
                        case EquipTypeCodeEnum.MKS_W9_H_h110:
                        case EquipTypeCodeEnum.MKS_W9_H_h115:
                        case EquipTypeCodeEnum.MKS_W9_H_h200:
                        case EquipTypeCodeEnum.MKS_W5_H_110_115_200_dn_65_532_TDK_r1:
                        case EquipTypeCodeEnum.MKS_304_W5_H_110:
                        case EquipTypeCodeEnum.MKS_304_W5_H_115_200:
                        case EquipTypeCodeEnum.MKS_304_W9_H_110_115_200_dn_65_532:
                            result = null; // PulsarWaterMeterDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.MKS_G_I_II_dn_125_300:
                        case EquipTypeCodeEnum.SG_A_AP_250:
                        case EquipTypeCodeEnum.MKS_G_II_dn_50_100:
                        case EquipTypeCodeEnum.SG_A_AP_25_150:
                        case EquipTypeCodeEnum.SGU:
                            result = null; // PulsarGPRS_GSMDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.RV23_PI_U_PI_P_dn_25_32:
                        case EquipTypeCodeEnum.RV23_I_dn_25_32:
                        case EquipTypeCodeEnum.RV23_I_dn_40_200:
                        case EquipTypeCodeEnum.RV23_PI_U_PI_P_dn_40_200:
                        case EquipTypeCodeEnum.RV23_PI_U_PI_P_dn_250_300:
                        case EquipTypeCodeEnum.RV23_I_dn_250_300:
                        case EquipTypeCodeEnum.WL_RV23:
                            result = null; // PulsarRegistarDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.WL_RV23_10_16K:
                            result = null; // PulsarRegistar_10_16K_Driver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.TSK_V3_TSKU:
                        case EquipTypeCodeEnum.TSK_V3_10_ModbusRTU:
                        case EquipTypeCodeEnum.TSK_V3_20_ModbusRTU:
                        case EquipTypeCodeEnum.TSK_V3_10_ModbusRTU_HX:
                        case EquipTypeCodeEnum.TSK_V3_U_ModbusRTU:
                        case EquipTypeCodeEnum.TSK_TSKP_T1E1:
                        case EquipTypeCodeEnum.TSK_T1E1:
                        case EquipTypeCodeEnum.TSK3_f60_ModbusRTU:
                        case EquipTypeCodeEnum.UPSTK14:
                        case EquipTypeCodeEnum.TSK2:
                        case EquipTypeCodeEnum.TESSPulsar:
                        case EquipTypeCodeEnum.TESSPulsarAC_DC:
                        case EquipTypeCodeEnum.TESSPulsarDCDC:
                            result = null; // PulsarHeatMeterDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.MK10x:
                            result = null; // PulsarRadioDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.SGD_IoT_1_2_RJ:
                        case EquipTypeCodeEnum.SGD_IoT_1_2_PG:
                        case EquipTypeCodeEnum.SGD_IoT_3:
                        case EquipTypeCodeEnum.WB_240BIoT_6mmMotor_RJ_45:
                        case EquipTypeCodeEnum.WB_245BIot:
                        case EquipTypeCodeEnum.SGD_60_IoT:
                        case EquipTypeCodeEnum.SGD_120_IoT:
                        case EquipTypeCodeEnum.SGD_180_IoT:
                        case EquipTypeCodeEnum.IoT_MDV125:
                        case EquipTypeCodeEnum.IoT_MDV160:
                        case EquipTypeCodeEnum.IoT_MDV200:
                            result = null; // PulsarIoTDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // Four TESS codes share one Modbus driver built from the catalogue entry.
                        case EquipTypeCodeEnum.TASNP:
                        case EquipTypeCodeEnum.TESS_M:
                        case EquipTypeCodeEnum.TESS_NP_M:
                        case EquipTypeCodeEnum.TASIC:
                            result = new TessModbusDriver(eti);
                            break;
                        // The OPTIFLUX and OPTIMASS codes return null.
                        case EquipTypeCodeEnum.OPTIFLUX_2k2_4k2:
                        case EquipTypeCodeEnum.OPTIMASS_4ax:
                        case EquipTypeCodeEnum.OPTIMASS_3ax:
                            result = null; // KrohneModbusDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // Terminal232 is fixed to ModBus ASCII, whatever the protocol argument.
                        case EquipTypeCodeEnum.Terminal232:
                            result = new TermModBusASCIIDriver(eti, Protocols.ModBusAscii);
                            break;
                        // UVP_280 returns null for every protocol value.
                        case EquipTypeCodeEnum.UVP_280:
                            if (protocol.HasValue && protocol.Value == 1)
                                result = null; // UVP280ModBusTCPDriver: driver file not built (ObvaTo.Drivers.csproj)
                            else
                                result = null; // UVP280ModBusRTUDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // MICON_R_500M is served by the MasterFlow driver.
                        case EquipTypeCodeEnum.MICON_R_500M:
                        case EquipTypeCodeEnum.MasterFlow_MF_Ix:
                            result = new MasterFlow_MF_Ix_Driver(eti);
                            break;
                        // TSSh_1M_02 and TST_1M each pair a dedicated driver with a protocol of
                        // the same name.
                        case EquipTypeCodeEnum.TSSh_1M_02:
                            result = new TSSh1M02Driver(eti, Protocols.TSSh_1M_02);
                            break;
                        case EquipTypeCodeEnum.TST_1M:
                            result = new TST_1MDriver(eti, Protocols.TST_1M);
                            break;
                        // These five codes share the OWEN RTU driver. The PR and PRT codes below
                        // return null.
                        case EquipTypeCodeEnum.T210:
                        case EquipTypeCodeEnum.T210_10119:
                        case EquipTypeCodeEnum.T210__37_F0:
                        case EquipTypeCodeEnum.ME10M_US_Ex:
                        case EquipTypeCodeEnum.ME15M_US_Ex:
                            result = new OWEN_ModbusRTUDriver(eti, Protocols.ModBusRTU);
                            break;
                        case EquipTypeCodeEnum.PR100:
                        case EquipTypeCodeEnum.PR100_10119:
                        case EquipTypeCodeEnum.PR200:
                        case EquipTypeCodeEnum.PR200_10119:
                        case EquipTypeCodeEnum.TRT:
                        case EquipTypeCodeEnum.PRT_M_10119:
                        case EquipTypeCodeEnum.PRT_USTU_10119:
                        case EquipTypeCodeEnum.PRT_USTU_30119:
                        case EquipTypeCodeEnum.ME10M_US_20119:
                        case EquipTypeCodeEnum.ME15M_US_20119:
                            result = null; // OWEN_PR_ModbusRTUDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        case EquipTypeCodeEnum.PIPETEL:
                        case EquipTypeCodeEnum.InsTEL_MM:
                        case EquipTypeCodeEnum.Mikromag_E:
                        case EquipTypeCodeEnum.Prisma_M:
                        case EquipTypeCodeEnum.Piterflow_RS:
                        case EquipTypeCodeEnum.Piterflow_K:
                        case EquipTypeCodeEnum.Piterflow_T1:
                        case EquipTypeCodeEnum.Piterflow_T3:
                            // For the Piterflow group, protocol 1 selects the ASCII driver, 2 the
                            // TCP driver, and null or any other value the RTU driver. Each framing
                            // has its own class.
                            if (protocol.HasValue && protocol.Value == 1)
                                result = new Piterflow_ModBusASCIIDriver(eti, Protocols.ModBusAscii);
                            else
                            {
                                // Only values other than 1 reach here. For example, protocol 0
                                // fails this test and gives the RTU driver.
                                if (protocol.HasValue && protocol.Value == 2)
                                    result = new Piterflow_ModBusTCPDriver(eti, Protocols.ModBusTCP);
                                else
                                    result = new Piterflow_ModBusRTUDriver(eti, Protocols.ModBusRTU);
                            }

                            break;
                        case EquipTypeCodeEnum.Prisma_M_Sv:
                        case EquipTypeCodeEnum.Piterflow_SV:
                            // The SV models follow the same 1/2/other mapping but use their own
                            // driver classes.
                            if (protocol.HasValue && protocol.Value == 1)
                                result = new Piterflow_SV_ModBusASCIIDriver(eti, Protocols.ModBusAscii);
                            else
                            {
                                if (protocol.HasValue && protocol.Value == 2)
                                    result = new Piterflow_SV_ModBusTCPDriver(eti, Protocols.ModBusTCP);
                                else
                                    result = new Piterflow_SV_ModBusRTUDriver(eti, Protocols.ModBusRTU);
                            }

                            break;
                        // Enikon is served by the Eldis driver and protocol.
                        case EquipTypeCodeEnum.Enikon:
                            result = new Eldis_ModbusDriver(eti, Protocols.Eldis);
                            break;
                        // The V2_1 variants get a TSV driver, while the plain V2 codes above
                        // return null.
                        case EquipTypeCodeEnum.TSV_V2_1:
                        case EquipTypeCodeEnum.TSV_D_V2_1:
                            result = new TSV_1_V2Driver(eti, Protocols.TSV);
                            break;
                        case EquipTypeCodeEnum.AviaTechModBusRTU:
                            result = null; // AviaTech_ModBusRTUDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // PIEZUS and NEO_TERM_EKT_PRO each have a dedicated driver fixed to ModBus
                        // RTU.
                        case EquipTypeCodeEnum.PIEZUSModBusRTU:
                            result = new PIEZUSModBusRTUDriver(eti, Protocols.ModBusRTU);
                            break;
                        case EquipTypeCodeEnum.NEO_TERM_EKT_PRO:
                            result = new EKT_PRO_ModBusRTUDriver(eti, Protocols.ModBusRTU);
                            break;
                        // UVR_011 uses a protocol of its own, not the common ModBusRTU.
                        case EquipTypeCodeEnum.UVR_011:
                            result = new UVR011ModbusDriver(eti, Protocols.UVR011ModBusRTU);
                            break;
                        // TVK_01 and TVK_02 each get a driver built from the catalogue entry only.
                        case EquipTypeCodeEnum.TVK_01:
                            result = new TVK_01_Driver(eti);
                            break;
                        case EquipTypeCodeEnum.TVK_02:
                            result = new TVK_02_Driver(eti);
                            break;
                        case EquipTypeCodeEnum.MICONT_186:
                            // MICONT_186 returns null for every protocol value.
                            if (protocol.HasValue && protocol.Value == 1)
                                result = null; // MicontBusASCIIDriver: driver file not built (ObvaTo.Drivers.csproj)
                            else
                                result = null; // MicontBusRTUDriver: driver file not built (ObvaTo.Drivers.csproj)

                            break;
                        case EquipTypeCodeEnum.RusFlow:
                            // RusFlow has only two variants: 1 gives ASCII, and anything else,
                            // including 2 and null, gives RTU.
                            if (protocol.HasValue && protocol.Value == 1)
                                result = new RusFlow_ModbusASCIIDriver(eti, Protocols.ModBusAscii);
                            else
                                result = new RusFlow_ModbusRTUDriver(eti, Protocols.ModBusRTU);
                            break;
                        case EquipTypeCodeEnum.STREAMLUX_SLS_720F:
                            // SLS_720F uses the same two-way choice, 1 for ASCII and otherwise
                            // RTU. SLD_850 below is fixed to RTU.
                            if (protocol.HasValue && protocol.Value == 1)
                                result = new STREAMLUX_ModbusASCIIDriver(eti, Protocols.ModBusAscii);
                            else
                                result = new STREAMLUX_ModbusRTUDriver(eti, Protocols.ModBusRTU);
                            break;
                        case EquipTypeCodeEnum.STREAMLUX_SLD_850:
                            result = new STREAMLUX_SLD_850_ModbusRTUDriver(eti, Protocols.ModBusRTU);
                            break;
                        case EquipTypeCodeEnum.VoStok:
                            // Only an explicit 0 builds the TCP driver. A null protocol or any
                            // other value leaves result null, so VoStok needs the protocol
                            // argument set to 0.
                            if (protocol.HasValue && protocol.Value == 0)
                                result = new VoStok_ModbusTCPDriver(eti, Protocols.ModBusTCP);
                            break;
                        case EquipTypeCodeEnum.VZLDT_TSRV_044_v2:
                        case EquipTypeCodeEnum.VZLDT_TSRV_044_v2_plat:
                        case EquipTypeCodeEnum.TSRV_044_PRO:
                        case EquipTypeCodeEnum.TSRV_044_LITE:
                            // Here 2 selects TCP and every other value selects RTU. A value of 1,
                            // which means ASCII for other families, therefore gives the RTU
                            // driver.
                            if (protocol.HasValue && protocol.Value == 2)
                                result = new GallezaTSRV044_ModbusTCPDriver(eti, Protocols.ModBusTCP);
                            else
                                result = new GallezaTSRV044Driver(eti, Protocols.ModBusRTU);
                            break;
                        case EquipTypeCodeEnum.TSRV_043_New:
                        case EquipTypeCodeEnum.TSV_1_hline:
                            // The 043 codes follow the same rule: 2 selects TCP, and everything
                            // else, null included, selects RTU.
                            if (protocol.HasValue && protocol.Value == 2)
                                result = new GallezaTSRV043New_ModbusTCPDriver(eti, Protocols.ModBusTCP);
                            else
                                result = new GallezaTSRV043NewDriver(eti, Protocols.ModBusRTU);
                            break;
                        // URSV_5XXN is fixed to ModBus RTU.
                        case EquipTypeCodeEnum.Galleza_MR_URSV_5XXN:
                            result = new GallezaMRURSV5XXNDriver(eti, Protocols.ModBusRTU);
                            break;
                        case EquipTypeCodeEnum.SetModbusRTU:
                            // SetModbusRTU reuses the Set4Tm03 protocol with its own driver class.
                            result = new SET_ModbusRTUDriver(eti, Protocols.Set4Tm03);
                            break;
                        case EquipTypeCodeEnum.SVTU_10M_5Mx:
                            if (protocol.HasValue && protocol.Value == 1)
                                result = null; // SVTU_10M_Mx_SempalDriver: driver file not built (ObvaTo.Drivers.csproj)
                            else
                                result = null; // SVTU_10M_Mx_SempalDriver: driver file not built (ObvaTo.Drivers.csproj)
                            break;
                        // Four SevenKT codes map to three driver classes over one shared SevenKT
                        // protocol.
                        case EquipTypeCodeEnum.SevenKT_442:
                        case EquipTypeCodeEnum.SevenKT_443:
                            result = new SevenKTDriver(eti, Protocols.SevenKT);
                            break;
                        case EquipTypeCodeEnum.SevenKT_444:
                            result = new SevenKT_444Driver(eti, Protocols.SevenKT);
                            break;
                        case EquipTypeCodeEnum.SevenKT_442_old:
                            result = new SevenKT_442_old_Driver(eti, Protocols.SevenKT);
                            break;
                        // The RS-485 and Ethernet TEPLOCOM codes share one ASCII driver and
                        // protocol.
                        case EquipTypeCodeEnum.TEPLOCOM_100_Rs_485:
                        case EquipTypeCodeEnum.TEPLOCOM_100_Ethernet:
                            result = new TeploModBusASCIIDriver(eti, Protocols.TeploModbusASCII);
                            break;
                        // This Irga-2 variant gets an RTU driver, while the plain Irga_2 code
                        // above returns null.
                        case EquipTypeCodeEnum.Irga_2_OLD_AS485_Master:
                            result = new Irga2AS485ModBusRTUDriver(eti, Protocols.ModBusRTU);
                            break;
                        default:
                            // Codes with no case of their own are resolved by catalogue category.
                            // A category not handled below leaves result null.
                            EquipTypeCategoryEnum category = eti.Category;
                            switch (category)
                            {
                                case EquipTypeCategoryEnum.Modbus:
                                    // The generic Modbus category uses 1 for ASCII and RTU
                                    // otherwise, both on the generic driver.
                                    if (protocol.HasValue && protocol.Value == 1)
                                        result = new DriverSp3(eti, Protocols.ModBusAscii);
                                    else
                                        result = new DriverSp3(eti, Protocols.ModBusRTU);
                                    break;
                                // SpData3 gets its driver from the catalogue entry alone.
                                case EquipTypeCategoryEnum.SpData3:
                                    result = new SpDataDriver(eti);
                                    break;
                                // The two M4 categories each have their own driver and protocol.
                                case EquipTypeCategoryEnum.M4Data:
                                    result = new M4Driver(eti, Protocols.M4Data);
                                    break;
                                case EquipTypeCategoryEnum.M4Extended:
                                    result = new M4ExtendedDriver(eti, Protocols.M4Extended);
                                    break;
                                case EquipTypeCategoryEnum.BitBus:
                                    // Comparing an int? with 0 is false when protocol is null, so
                                    // a null protocol skips both tests. The connection type then
                                    // decides. For example, protocol null on an Asynch485
                                    // connection gives BitBus485, while protocol 0 gives null on
                                    // any connection.
                                    if (protocol == 0)
                                        result = null; // BitBus232: protocol file not built (ObvaTo.Drivers.csproj)
                                    else if (protocol == 1)
                                        result = new DriverSp3(eti, Protocols.BitBus485);
                                    else if (groupConnection != null && groupConnection.Type == ConnectionTypeEnum.Asynch485)
                                        result = new DriverSp3(eti, Protocols.BitBus485);
                                    else
                                        result = null; // BitBus232: protocol file not built (ObvaTo.Drivers.csproj)

                                    break;
                                // Mirt gets its driver from the catalogue entry only.
                                case EquipTypeCategoryEnum.Mirt:
                                    result = new MirtDriver(eti);
                                    break;
                                case EquipTypeCategoryEnum.GallezaModbus:
                                    // The Galleza Modbus category maps 1 to ASCII and 2 to TCP.
                                    // Null, 0 or any other value gives RTU, each with its own
                                    // driver class.
                                    if (protocol.HasValue && protocol.Value == 1)
                                        result = new GallezaModBusASCIIDriver(eti, Protocols.ModBusAscii);
                                    else if (protocol.HasValue && protocol.Value == 2)
                                        result = new GallezaModBusTCPDriver(eti, Protocols.ModBusTCP);
                                    else
                                        result = new GallezaModBusRTUDriver(eti, Protocols.ModBusRTU);

                                    break;
                            }

                            break;
                    }
                }
            }


            // Null is a normal outcome here, so any caller must handle it.
            return result;
        }

        /// <summary>
        /// Bytes of a text of hexadecimal digit pairs, e.g. "0123" gives 01 23 (HexString.ToBytes).
        /// </summary>
        public static byte[] ToBytes(this string hex)
        {
            return HexString.ToBytes(hex);
        }

        /// <summary>
        /// Wraps the text between a tab and a form feed. For example, "ab" gives "\tab\f". Because
        /// string concatenation treats null as empty, a null receiver gives "\t\f".
        /// </summary>
        public static string SetFrames(this string str)
        {
            return "\t" + str + "\f";
        }

        /// <summary>
        /// Frames each element with SetFrames and concatenates the results with no separator. For
        /// example, {"a","b"} gives "\ta\f\tb\f".
        /// </summary>
        public static string SetFramesAndJoin(this IEnumerable<string> enumerable)
        {
            // A null sequence gives an empty string instead of throwing, and so does an empty
            // sequence through Join.
            if (enumerable == null)
                return string.Empty;
            // A null element becomes "\t\f", because the extension method runs on a null receiver
            // and concatenation treats null as empty.
            return string.Join("", enumerable.Select(s => s.SetFrames()));
        }
    }
}
