/*
 * Turns a device's search group and the version text it reported into one model code, keeping no
 * state between calls. Control runs through three stages: stored-model checks that return before
 * the text is read, a switch over the search group, and a final None for anything unmatched.
 * Inside most cases markers are tested top to bottom and the first hit returns, so the order of
 * the tests is part of the mapping. The Mercury230, TessModbus and Galleza cases instead split the
 * text into numbers with EquipTypeInfo.GetVersionParts and compare those. Further down, a stored
 * model is read again only where the text cannot separate two models.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public static partial class EquipTypeHelper
    {
        /// <summary>
        /// Picks one model code from the protocol group that found the device and the version text
        /// it answered with. A model already stored in knownTypeInfo can override this. Returns
        /// EquipTypeCodeEnum.None when no rule matches, including every case that ends in break. A
        /// null version throws on the first Contains or Substring call that reaches it. A null
        /// knownTypeInfo is allowed everywhere.
        /// </summary>
        public static EquipTypeCodeEnum GetEquipTypeByVersion(string version, EquipSearchGroupEnum equipSearchGroup, EquipTypeInfo knownTypeInfo)
        {
            // These early returns keep a stored model even when the search group or version would
            // point elsewhere. They exist because these models cannot be told apart from the
            // version text alone. They run before the switch, so for these codes the version is
            // never read and may be null or malformed.
            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.Galleza_MR_URSV_311_Vega))
            {
                // Example: a device stored as Galleza_MR_URSV_311_Vega and found through a Galleza
                // group with version 78.0.0 still gets this code. It does not get the
                // Galleza_MR_URSV_311 that the 78.0 rule further down would give.
                return EquipTypeCodeEnum.Galleza_MR_URSV_311_Vega;
            }

            // The stored code is compared by value and these codes are all different, so at most
            // one check in this run can fire and their order does not change the result.
            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.Magika))
            {
                return EquipTypeCodeEnum.Magika;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.Galleza_ASSV2))
            {
                return EquipTypeCodeEnum.Galleza_ASSV2;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.TSSh_1M_02))
            {
                return EquipTypeCodeEnum.TSSh_1M_02;
            }

            // Example: a device stored as OWEN_TRM_1032 gets that code back even when its search
            // group is Vkt7, which would otherwise give VKT_7. A stored code not in this run does
            // not stop the search, and it matters again only in the cases that test it explicitly.
            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.OWEN_TRM_1032))
            {
                return EquipTypeCodeEnum.OWEN_TRM_1032;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.OWEN_TRM_232M))
            {
                return EquipTypeCodeEnum.OWEN_TRM_232M;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.OWEN_TRM_1033))
            {
                return EquipTypeCodeEnum.OWEN_TRM_1033;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.OWEN_TRM_1032M_X1))
            {
                return EquipTypeCodeEnum.OWEN_TRM_1032M_X1;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.OWEN_TRM_1032M_X2))
            {
                return EquipTypeCodeEnum.OWEN_TRM_1032M_X2;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.OWEN_PR200_1))
            {
                return EquipTypeCodeEnum.OWEN_PR200_1;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.OWEN_PR200_2))
            {
                return EquipTypeCodeEnum.OWEN_PR200_2;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.OWEN_PR200_3))
            {
                return EquipTypeCodeEnum.OWEN_PR200_3;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.OWEN_PR200_4))
            {
                return EquipTypeCodeEnum.OWEN_PR200_4;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.OWEN_PR200_5))
            {
                return EquipTypeCodeEnum.OWEN_PR200_5;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.OWEN_PR200_8))
            {
                return EquipTypeCodeEnum.OWEN_PR200_8;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.OWEN_PR100_24_0804_03_1))
            {
                return EquipTypeCodeEnum.OWEN_PR100_24_0804_03_1;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.OWEN_PR100_230_0804_01_1))
            {
                return EquipTypeCodeEnum.OWEN_PR100_230_0804_01_1;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.OWEN_PR100_24_1208_03_1))
            {
                return EquipTypeCodeEnum.OWEN_PR100_24_1208_03_1;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.OWEN_PR100_230_1208_01_1))
            {
                return EquipTypeCodeEnum.OWEN_PR100_230_1208_01_1;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.ELDIS_EL_1203))
            {
                return EquipTypeCodeEnum.ELDIS_EL_1203;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.UVR_011))
            {
                return EquipTypeCodeEnum.UVR_011;
            }

            if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.VoStok))
            {
                // Last of the stored-model checks. With a null knownTypeInfo every check here is
                // false, so control always reaches the switch and the version text decides.
                return EquipTypeCodeEnum.VoStok;
            }

            // The cases below only return models when a rule matches; other cases break to None.
            // String tests are ordinal and case-sensitive: Contains and == do not ignore case,
            // culture or surrounding whitespace.
            switch (equipSearchGroup)
            {
                case EquipSearchGroupEnum.Vkt5Modbus:
                    // Groups that map to a single model return it at once without reading the
                    // version, so for these groups a null or empty version still gives a model.
                    // The same holds for every unconditional return further down.
                    return EquipTypeCodeEnum.VKT_5;

                case EquipSearchGroupEnum.Vkg2:
                    return EquipTypeCodeEnum.VKG_2;

                case EquipSearchGroupEnum.Vkg3:
                    // A group that only checks a marker returns None for unrecognised text, so a
                    // wrong group cannot label a device.
                    if (version.Contains("WKG3T"))
                    {
                        return EquipTypeCodeEnum.VKG_3T;
                    }
                    // Reached when the marker is absent. The break ends in None at the bottom of
                    // the method.
                    break;

                case EquipSearchGroupEnum.EU20M:
                    return EquipTypeCodeEnum.EU20M;

                case EquipSearchGroupEnum.Vkt7:
                    return EquipTypeCodeEnum.VKT_7;

                case EquipSearchGroupEnum.Vkt7M:
                    // Vkt7 and Vkt7M are separate search groups, so the group alone decides
                    // between these two models and the text is not read.
                    return EquipTypeCodeEnum.VKT_7M;

                case EquipSearchGroupEnum.Km5:
                    // "KM-5" and "KM2-5" both map to KM_5. Text containing neither is then tested
                    // for KM5I and RM-5 in that order.
                    if (version.Contains("KM-5"))
                    {
                        return EquipTypeCodeEnum.KM_5;
                    }
                    else if (version.Contains("KM2-5"))
                    {
                        return EquipTypeCodeEnum.KM_5;
                    }
                    else if (version.Contains("KM5I"))
                    {
                        // KM5I is tested after both KM forms, so text holding KM-5 as well as KM5I
                        // reports KM_5.
                        return EquipTypeCodeEnum.KM_5_6_I;
                    }
                    else if (version.Contains("RM-5"))
                    {
                        // RM-5 is the last test, so text holding it together with any earlier
                        // marker reports that earlier model.
                        return EquipTypeCodeEnum.RM_5;
                    }
                    break;

                case EquipSearchGroupEnum.TV7:
                    return EquipTypeCodeEnum.TV7;

                case EquipSearchGroupEnum.TV7M:
                    // The version must be at least 8 characters, with characters 4–7 as two hex
                    // byte pairs. A shorter string makes Substring throw
                    // ArgumentOutOfRangeException, and a non-hex pair makes Convert throw
                    // FormatException. Example: "xxxx0214" gives year 0x02 = 2 and week 0x14 = 20.
                    int versionYear = Convert.ToInt32(version.Substring(4, 2), 16);
                    // Hex letters of either case are accepted, so a week pair of 1a reads as 0x1A
                    // = 26, which passes the week test below.
                    int versionYearWeek = Convert.ToInt32(version.Substring(6, 2), 16);

                    // TV7M is accepted from year 2, week 20 onwards. Example: year 2 week 0x13
                    // (19) gives None, year 2 week 0x14 (20) gives TV7M, and year 3 with any week
                    // gives TV7M. Earlier firmware is reported as None, not as another model.
                    if ((versionYear > 2) || ((versionYear == 2) && (versionYearWeek >= 20)))
                    {
                        return EquipTypeCodeEnum.TV7M;
                    }
                    else
                    {
                        // Returns None directly instead of breaking. The outcome is the same as
                        // reaching the end of the method.
                        return EquipTypeCodeEnum.None;
                    }

                case EquipSearchGroupEnum.Adi:
                    return EquipTypeCodeEnum.ADI;

                case EquipSearchGroupEnum.Signur:
                    // Exact equality, so "05" or " 5" does not match "5" and falls to None. The
                    // order of the tests does not matter here because the values are distinct.
                    if (version == "0")
                    {
                        return EquipTypeCodeEnum.Akron_01;
                    }
                    else if (version == "1")
                    {
                        return EquipTypeCodeEnum.Echo_R_02;
                    }
                    else if (version == "7")
                    {
                        return EquipTypeCodeEnum.Echo_R_03_1;
                    }
                    else if (version == "8")
                    {
                        return EquipTypeCodeEnum.Echo_R_03_2;
                    }
                    else if (version == "9")
                    {
                        return EquipTypeCodeEnum.Echo_R_03_3;
                    }
                    else if (version == "6")
                    {
                        return EquipTypeCodeEnum.Akron_02_1;
                    }
                    else if (version == "5")
                    {
                        return EquipTypeCodeEnum.Akron_02_2;
                    }
                    else if (version == "11")
                    {
                        // The test is equality, not a prefix match. So 11 is not confused with 1
                        // above, and 16 further down is not confused with 1 or 6.
                        return EquipTypeCodeEnum.Akron_02_3;
                    }
                    else if (version == "2")
                    {
                        return EquipTypeCodeEnum.Echo_As_01;
                    }
                    else if (version == "16")
                    {
                        return EquipTypeCodeEnum.Akron_01M;
                    }
                    else
                    {
                        // Any other answer, including an empty string, gives None.
                        return EquipTypeCodeEnum.None;
                    }

                case EquipSearchGroupEnum.VTE:
                    // The firmware code must match exactly. Any other number, including neighbours
                    // such as 226 or 228, gives None.
                    if (version == "225")
                    {
                        return EquipTypeCodeEnum.VTE_1_K12M;
                    }
                    else if (version == "227")
                    {
                        return EquipTypeCodeEnum.VTE_1_K3_227;
                    }
                    else if (version == "229")
                    {
                        return EquipTypeCodeEnum.VTE_1_P14X_229;
                    }
                    else if (version == "234")
                    {
                        return EquipTypeCodeEnum.VTE_1_P14XM_234;
                    }
                    else if (version == "235")
                    {
                        return EquipTypeCodeEnum.VTE_1_P15XM_235;
                    }
                    else if (version == "236")
                    {
                        return EquipTypeCodeEnum.VTE_1_P14XM_236;
                    }
                    else if (version == "237")
                    {
                        return EquipTypeCodeEnum.VTE_1_P15XM_237;
                    }
                    else if (version == "238")
                    {
                        return EquipTypeCodeEnum.VTE_2_P14XM_238;
                    }
                    else if (version == "239")
                    {
                        return EquipTypeCodeEnum.VTE_2_P15XM_239;
                    }
                    else
                    {
                        return EquipTypeCodeEnum.None;
                    }

                case EquipSearchGroupEnum.VIST:
                    if (version.Contains("ТС"))
                    {
                        // Contains is ordinal and case-sensitive, so only this exact character
                        // sequence matches. The same letters in another case or another alphabet
                        // do not.
                        return EquipTypeCodeEnum.VIST;
                    }
                    break;

                case EquipSearchGroupEnum.Mercury230:
                    // Three parts are read below, so GetVersionParts must return at least three
                    // entries here. Unlike the TessModbus and Galleza cases, this result is not
                    // checked for null.
                    List<int> versionParts = EquipTypeInfo.GetVersionParts(version, 1, 2);
                    // A Version built from three numbers has no revision part, and the constants
                    // below are parsed from three parts too, so the comparisons line up part by
                    // part. Example: parts 2, 9 and 9 give 2.9.9, which is below 3.0.0. A negative
                    // part makes the Version constructor throw ArgumentOutOfRangeException.
                    Version mercuryVersion = new Version(versionParts[0], versionParts[1], versionParts[2]);

                    // Ranges by major version: 0.x–2.x is the Mercury230 family, 8.x is
                    // Mercury236, 9.x is Mercury234, and everything else (3.x–7.x, 10.x and above)
                    // is None. Example: 8.5.1 gives Mercury236 and 10.0.0 gives None.
                    if (mercuryVersion < Version.Parse("3.0.0"))
                    {
                        //Функциональность версии скорректирована при подключении
                        if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.Mercury230_no_profile))
                        {
                            // Only a stored Mercury230_no_profile is kept. Any other stored code,
                            // including one of the other models in this case, still gives
                            // Mercury230 for versions below 3.0.0.
                            return EquipTypeCodeEnum.Mercury230_no_profile;
                        }
                        else
                        {
                            return EquipTypeCodeEnum.Mercury230;
                        }
                    }
                    else if ((mercuryVersion >= Version.Parse("8.0.0")) &&
                            (mercuryVersion < Version.Parse("9.0.0")))
                    {
                        return EquipTypeCodeEnum.Mercury236;
                    }
                    else if ((mercuryVersion >= Version.Parse("9.0.0")) &&
                            (mercuryVersion < Version.Parse("10.0.0")))
                    {
                        return EquipTypeCodeEnum.Mercury234;
                    }
                    else
                    {
                        return EquipTypeCodeEnum.None;
                    }

                case EquipSearchGroupEnum.SET4TM03:
                    return EquipTypeCodeEnum.SET4TM03;

                case EquipSearchGroupEnum.Pch3Art:
                    return EquipTypeCodeEnum.Pch3Art;

                case EquipSearchGroupEnum.PSCH_SET_SEB:
                    if (version == "11")
                    {
                        // Only the exact text 11 maps here. Padded or zero-led forms such as 011
                        // break to None.
                        return EquipTypeCodeEnum.PSCH4TM_05MK;
                    }
                    break;

                case EquipSearchGroupEnum.IM2300:
                    return EquipTypeCodeEnum.IM2300;

                case EquipSearchGroupEnum.UNIMEX_KPR:
                    return EquipTypeCodeEnum.UNIMEX_KPR;

                case EquipSearchGroupEnum.Vkt:
                    // The search group alone chooses the model, so VKT_2M is returned for every
                    // answer in the Vkt group.
                    return EquipTypeCodeEnum.VKT_2M;

                case EquipSearchGroupEnum.SKU_01:
                    return EquipTypeCodeEnum.SKU_01;

                case EquipSearchGroupEnum.TSV:
                    return EquipTypeCodeEnum.TSV;

                case EquipSearchGroupEnum.SKM_2:
                    return EquipTypeCodeEnum.SKM_2;

                case EquipSearchGroupEnum.Irvis:
                    return EquipTypeCodeEnum.Irvis_RS_4;

                case EquipSearchGroupEnum.UVP280Modbus:
                    return EquipTypeCodeEnum.UVP_280;

                case EquipSearchGroupEnum.ApzTs11:
                    return EquipTypeCodeEnum.ApzTs11;

                case EquipSearchGroupEnum.SKM_2_V2:
                    return EquipTypeCodeEnum.SKM_2_V2;

                case EquipSearchGroupEnum.NEO_TERM_EKT_PRO:
                    return EquipTypeCodeEnum.NEO_TERM_EKT_PRO;

                case EquipSearchGroupEnum.RusFlow:
                    return EquipTypeCodeEnum.RusFlow;

                case EquipSearchGroupEnum.STREAMLUX_SLS_720:
                    return EquipTypeCodeEnum.STREAMLUX_SLS_720F;

                case EquipSearchGroupEnum.STREAMLUX_SLD_850:
                    return EquipTypeCodeEnum.STREAMLUX_SLD_850;

                case EquipSearchGroupEnum.Teplo3VModbus:
                    // Only the exact text "0" means Teplo3. Any other value, including an empty
                    // string, is treated as Teplo3V.
                    if (version == "0")
                    {
                        return EquipTypeCodeEnum.Teplo3;
                    }
                    else
                    {
                        // Like EscoT below, this group never gives None, because an unmatched
                        // answer still gets a model.
                        return EquipTypeCodeEnum.Teplo3V;
                    }

                case EquipSearchGroupEnum.TST_1M:
                    if (version == "2")
                    {
                        // Again an exact equality test: only 2 maps, and any other answer breaks
                        // to None.
                        return EquipTypeCodeEnum.TST_1M;
                    }
                    break;

                case EquipSearchGroupEnum.Irga_2:
                    if (version.Contains("OOO GLOBUS IRGA 2"))
                    {
                        // The whole marker must appear with the same spacing and in upper case, so
                        // an extra space inside it stops the match and the case breaks to None.
                        return EquipTypeCodeEnum.Irga_2;
                    }
                    break;

                case EquipSearchGroupEnum.Irga_2_AS485_Master:
                    if (version.Contains("Ирга-2"))
                    {
                        // This group tests its own marker and maps to the older master model, so
                        // it is told apart from Irga_2 by the search group before any text is
                        // read.
                        return EquipTypeCodeEnum.Irga_2_OLD_AS485_Master;
                    }
                    break;

                case EquipSearchGroupEnum.ElsterLIS200:
                    // "EK270" is tested before "TC220". Text containing both is reported as
                    // EK270_LIS200.
                    if(version.Contains("EK270"))
                    {
                        return EquipTypeCodeEnum.EK270_LIS200;
                    }
                    else if (version.Contains("TC220"))
                    {
                        return EquipTypeCodeEnum.TS220_LIS200;
                    }
                    break;

                case EquipSearchGroupEnum.MKTS:
                    // Either of two markers per model is accepted. The SB_04 markers are tested
                    // first, so text containing both sets is reported as MKTS_SB_04.
                    if(version.Contains("MKTC") || version.Contains("MK4A"))
                    {
                        return EquipTypeCodeEnum.MKTS_SB_04;
                    }
                    else if (version.Contains("MKT2") || version.Contains("MKTA"))
                    {
                        // Reached only when neither SB_04 marker appears. Text with neither set of
                        // markers breaks to None.
                        return EquipTypeCodeEnum.MKTS_SB_05;
                    }
                    break;

                case EquipSearchGroupEnum.Karat:
                    // These are substring tests in a fixed order. Text holding more than one of
                    // these numbers takes the first match, 306 before 307 before 308 before 223
                    // before 213.
                    if (version.Contains("306"))
                    {
                        return EquipTypeCodeEnum.Karat306;
                    }
                    else if (version.Contains("307"))
                    {
                        return EquipTypeCodeEnum.Karat307;
                    }
                    else if (version.Contains("308"))
                    {
                        return EquipTypeCodeEnum.Karat308;
                    }
                    else if (version.Contains("223"))
                    {
                        return EquipTypeCodeEnum.KaratCompact_2_223;
                    }
                    else if (version.Contains("213"))
                    {
                        return EquipTypeCodeEnum.KaratCompact_2_213;
                    }
                    break;

                case EquipSearchGroupEnum.Elf:
                    if (version.Contains("ELF"))
                    {
                        // Only upper-case ELF matches, because Contains is ordinal, so elf or Elf
                        // breaks to None.
                        return EquipTypeCodeEnum.ELF;
                    }
                    break;

                case EquipSearchGroupEnum.Kaskad:
                    if (version.Contains("КАСКАД-1-РУ"))
                    {
                        // The whole hyphenated marker must appear exactly as written. Shortened
                        // forms or forms in another case break to None.
                        return EquipTypeCodeEnum.KASKAD_1_MT;
                    }
                    break;

                case EquipSearchGroupEnum.EscoT:
                    // A "96" anywhere in the text means the MTR06 variant unless the device is
                    // already stored as Esco_TM_3E, which the text cannot tell apart. Any text
                    // without "96" falls back to plain EscoT, never None.
                    if (version.Contains("96"))
                    {
                        if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.Esco_TM_3E))
                        {
                            return EquipTypeCodeEnum.Esco_TM_3E;
                        }
                        // Any stored code other than Esco_TM_3E, including a stored plain EscoT,
                        // gives EscoT_MTR06 once 96 appears, for example in a version such as
                        // 1.96.
                        return EquipTypeCodeEnum.EscoT_MTR06;
                    }
                    else
                    {
                        return EquipTypeCodeEnum.EscoT;
                    }

                case EquipSearchGroupEnum.Esco_Terra_M:
                    if(version.Contains("ESCO-Terra M"))
                    {
                        return EquipTypeCodeEnum.Esco_Terra_M;
                    }
                    break;

                case EquipSearchGroupEnum.Esco_R:
                    if (version.Contains("ESCO-Terra M"))
                    {
                        return EquipTypeCodeEnum.Esco_R;
                    }
                    break;

                case EquipSearchGroupEnum.Mayak:
                    if (version.Contains("МАЯК 302АРТ"))
                    {
                        // The marker includes the space and the model number, so text holding only
                        // the name breaks to None.
                        return EquipTypeCodeEnum.Mayak302Art;
                    }
                    break;
                // Sp3DataBus has no body and falls through, so both groups share the same marker
                // table.
                case EquipSearchGroupEnum.Sp3DataBus:                 
                case EquipSearchGroupEnum.M4Data:
                    // Order matters because several markers are prefixes of others. "СПТ943.1"
                    // must come before "СПТ943", and "СПТ941.20" and "СПТ941.11" before "СПТ941".
                    // Otherwise the specific models would be swallowed by the general ones.
                    if (version.Contains("СПТ943.1"))
                    {
                        return EquipTypeCodeEnum.SPT943_1;
                    }
                    else if (version.Contains("СПТ944"))
                    {
                        return EquipTypeCodeEnum.SPT944;
                    }
                    else if (version.Contains("СПТ941.20"))
                    {
                        return EquipTypeCodeEnum.SPT941_20;
                    }
                    else if (version.Contains("СПТ941.11"))
                    {
                        return EquipTypeCodeEnum.SPT941_11;
                    }
                    else if (version.Contains("СПТ941"))
                    {
                        // Reached only when neither specific 941 form matched. For example,
                        // СПТ941.10 gives SPT941.
                        return EquipTypeCodeEnum.SPT941;
                    }
                    else if (version.Contains("СПТ942"))
                    {
                        return EquipTypeCodeEnum.SPT942_Full;
                    }
                    else if (version.Contains("СПТ943"))
                    {
                        // Tested after СПТ942 and well after the СПТ943.1 test, so СПТ943.0 gives
                        // SPT943_Full, while СПТ943.1 was already taken above.
                        return EquipTypeCodeEnum.SPT943_Full;
                    }
                    else if (version.Contains("СПГ741"))
                    {
                        return EquipTypeCodeEnum.SPG741;
                    }
                    else if (version.Contains("СПГ742"))
                    {
                        return EquipTypeCodeEnum.SPG742;
                    }
                    else if (version.Contains("961.0"))
                    {
                        // From here on most markers are bare digit groups with no letter prefix.
                        // Once every prefixed marker above has failed, they match those digits
                        // anywhere in the text.
                        return EquipTypeCodeEnum.SPT961;
                    }
                    else if (version.Contains("961.1v") || version.Contains("961.2v"))
                    {
                        // Lower-case v and upper-case V pick different codes because Contains is
                        // case-sensitive. So 961.1v gives SPT961_1_2 here, while 961.1V skips this
                        // test and gives SPT961_1_2M on the next one.
                        return EquipTypeCodeEnum.SPT961_1_2;
                    }
                    else if (version.Contains("961.1V") || version.Contains("961.2V"))
                    {
                        return EquipTypeCodeEnum.SPT961_1_2M;
                    }
                    else if (version.Contains("962"))
                    {
                        // 962 and 963 are plain three-digit tests placed after every 961 form. Any
                        // text that reaches this point and holds 962 anywhere gives SPT962.
                        return EquipTypeCodeEnum.SPT962;
                    }
                    else if (version.Contains("963"))
                    {
                        return EquipTypeCodeEnum.SPT963;
                    }
                    else if (version.Contains("961.M") || version.Contains("961.М"))
                    {
                        // The two literals differ only in the character after the dot and are
                        // distinct strings, so both spellings are accepted.
                        return EquipTypeCodeEnum.SPT961M;
                    }
                    else if (version.Contains("761.1") || version.Contains("761.2"))
                    {
                        return EquipTypeCodeEnum.SPG761_1_2;
                    }
                    else if (version.Contains("761"))
                    {
                        // 761.1 and 761.2 are tested before bare 761, so 761.0 or any other text
                        // containing 761 gives SPG761.
                        return EquipTypeCodeEnum.SPG761;
                    }
                    else if (version.Contains("762.1v") || version.Contains("762.2v"))
                    {
                        return EquipTypeCodeEnum.SPG762_1_2;
                    }
                    else if (version.Contains("762"))
                    {
                        // Only the lower-case v forms of 762.1 and 762.2 are specific. 762.1V, or
                        // 762 with any other tail, gives SPG762.
                        return EquipTypeCodeEnum.SPG762;
                    }
                    else if (version.Contains("763.0"))
                    {
                        return EquipTypeCodeEnum.SPG763;
                    }
                    else if (version.Contains("763.1") || version.Contains("763.2"))
                    {
                        // 763 has no bare fallback, so 763.3 matches neither test and carries on
                        // down the chain.
                        return EquipTypeCodeEnum.SPG763_1_2;
                    }
                    else if (version.Contains("A79"))
                    {
                        return EquipTypeCodeEnum.APS79;
                    }
                    else if (version.Contains("СПТ940"))
                    {
                        return EquipTypeCodeEnum.SPT940;
                    }
                    else if (version.Contains("542.0"))
                    {
                        return EquipTypeCodeEnum.SPE542;
                    }
                    else if (version.Contains("ЛГК410"))
                    {
                        return EquipTypeCodeEnum.LGK410;
                    }
                    else if(version.Contains("СПГ740"))
                    {
                        return EquipTypeCodeEnum.SPG740;
                    }
                    // None of the markers matched, so the break leads to None.
                    break;

                case EquipSearchGroupEnum.TeplokomModbus:
                    if(version.Contains("VKT9"))
                    {
                        // VKT9 must appear in upper case with no separator. VKT-9 or vkt9 breaks
                        // to None.
                        return EquipTypeCodeEnum.VKT_9;
                    }
                    break;
                case EquipSearchGroupEnum.TeplokomTMKModbus:
                    // Each marker is a full three-digit code. "TMK130" is tested before "TMK100",
                    // and neither contains the other.
                    if (version.Contains("TMK020"))
                    {
                        return EquipTypeCodeEnum.TMK_N20;
                    }
                    else if(version.Contains("TMK030"))
                    {
                        return EquipTypeCodeEnum.TMK_N30;
                    }
                    else if (version.Contains("TMK130"))
                    {
                        return EquipTypeCodeEnum.TMK_N130;
                    }
                    else if (version.Contains("TMK100"))
                    {
                        return EquipTypeCodeEnum.TMK_N100;
                    }
                    else if (version.Contains("TMK120"))
                    {
                        return EquipTypeCodeEnum.TMK_N120;
                    }
                    else if (version.Contains("TMK090"))
                    {
                        return EquipTypeCodeEnum.TMK_N90;
                    }
                    else if (version.Contains("TMK060"))
                    {
                        return EquipTypeCodeEnum.TMK_N60;
                    }
                    // A TMK code not in the list, such as TMK010, breaks to None.
                    break;
                case EquipSearchGroupEnum.TeplokomKSRModbus:
                    if(version.Contains("BI03"))
                    {
                        // BI03 is an upper-case substring test, and any text without it breaks to
                        // None.
                        return EquipTypeCodeEnum.KSR_BI_03;
                    }
                    break;
                case EquipSearchGroupEnum.MasterFlow:
                    if(version.Contains("MFBI"))
                    {
                        // MFBI must appear in upper case, and any other text breaks to None.
                        return EquipTypeCodeEnum.MasterFlow_MF_Ix;
                    }
                    break;
                case EquipSearchGroupEnum.TVKModbus:
                    if (version.Contains("TVK-01"))
                    {
                        return EquipTypeCodeEnum.TVK_01;
                    }
                    else if (version.Contains("TVK-02"))
                    {
                        // TVK-01 is tested first, so text holding both markers reports TVK_01.
                        return EquipTypeCodeEnum.TVK_02;
                    }
                    break;
                case EquipSearchGroupEnum.TEM:
                    // Most TEM models need the whole version string to be exactly the model text,
                    // so "TEM-104M" does not match "TEM-104". ART-05 is the one substring test.
                    if (version == "TEM-104")
                    {
                        return EquipTypeCodeEnum.TEM104;
                    }
                    else if (version == "TEM-104M")
                    {
                        return EquipTypeCodeEnum.TEM104M;
                    }
                    else if (version == "TEM-104M-1")
                    {
                        return EquipTypeCodeEnum.TEM104M1;
                    }
                    else if (version == "TSM-104")
                    {
                        return EquipTypeCodeEnum.TEM104_TESMART;
                    }
                    else if (version == "TEM-106")
                    {
                        return EquipTypeCodeEnum.TEM106;
                    }
                    else if (version == "TSM-106")
                    {
                        return EquipTypeCodeEnum.TEM106_TESMART;
                    }
                    else if (version == "TEM-116")
                    {
                        return EquipTypeCodeEnum.TEM116;
                    }
                    else if (version == "ТЕМ-101")
                    {
                        return EquipTypeCodeEnum.TEM104K;
                    }
                    else if (version.Contains("ART-05"))
                    {
                        // This single substring test sits before the exact TEM-05M test. The
                        // literal TEM-05M does not contain ART-05, so the order does not change
                        // either result.
                        return EquipTypeCodeEnum.RT_05;
                    }
                    else if(version == "TEM-05M")
                    {
                        return EquipTypeCodeEnum.TEM05M;
                    }
                    // Text that equals no listed model and does not contain ART-05 breaks to None.
                    // This includes TEM-104 with trailing spaces.
                    break;
                case EquipSearchGroupEnum.Vtd:
                    if(version.Contains("ВТД"))
                    {
                        // In this group every text containing ВТД, including the ВТД-У forms,
                        // gives plain VTD. Only VtdExtended splits them.
                        return EquipTypeCodeEnum.VTD;
                    }
                    break;
                case EquipSearchGroupEnum.VtdExtended:
                    // "ВТД-УВ" must be tested before "ВТД-У", because every "ВТД-УВ" string also
                    // contains "ВТД-У".
                    if(version.Contains("ВТД-УВ"))
                    {
                        return EquipTypeCodeEnum.VTD_UV;
                    }
                    else if(version.Contains("ВТД-У"))
                    {
                        return EquipTypeCodeEnum.VTD_U;
                    }
                    else if(version.Contains("ВТД-В"))
                    {
                        return EquipTypeCodeEnum.VTD_V;
                    }
                    else if (version.Contains("ВТД-Л"))
                    {
                        return EquipTypeCodeEnum.VTD_L;
                    }
                    else if (version.Contains("ВТД-Г"))
                    {
                        // The letter after the hyphen picks the model, so a marker with no
                        // hyphenated letter breaks to None.
                        return EquipTypeCodeEnum.VTD_G;
                    }
                    break;
                case EquipSearchGroupEnum.RT2010:
                    return EquipTypeCodeEnum.RT2010;
                case EquipSearchGroupEnum.ECL_Comfort:
                    // Only the listed firmware codes are mapped. Any other value in this group
                    // gives None.
                    if(version == "3020" || version == "3030")
                    {
                        return EquipTypeCodeEnum.ECL_Comfort_210;
                    }
                    else if(version == "3040" || version == "3044" || version == "3050")
                    {
                        return EquipTypeCodeEnum.ECL_Comfort_310;
                    }
                    // Firmware codes outside the two lists, such as 3060, break to None.
                    break;
                case EquipSearchGroupEnum.TMK:
                    // Codes 0–7 all mean TMK_N1. Codes 9 and 10 can both be TMK_N5: 10 always is,
                    // while 9 is TMK_N5 only when already stored as such and is otherwise TMK_N3.
                    // Code 11 maps to TMK_N13 and 12 to TMK_N12, which is not in numeric order.
                    if (version == "0" || version == "1" || version == "2" || version == "3" || version == "4" || version == "5" || version == "6" || version == "7")
                    {
                        return EquipTypeCodeEnum.TMK_N1;
                    }
                    else if (version == "8")
                    {
                        return EquipTypeCodeEnum.TMK_N2;
                    }
                    else if (version == "9")
                    {
                        if ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.TMK_N5))
                        {
                            return EquipTypeCodeEnum.TMK_N5;
                        }
                        else
                        {
                            return EquipTypeCodeEnum.TMK_N3;
                        }
                    }
                    else if (version == "10")
                    {
                        return EquipTypeCodeEnum.TMK_N5;
                    }
                    else if (version == "12")
                    {
                        return EquipTypeCodeEnum.TMK_N12;
                    }
                    else if (version == "11")
                    {
                        return EquipTypeCodeEnum.TMK_N13;
                    }
                    // Codes 13 and above, or any padded form such as 08, break to None.
                    break;
                case EquipSearchGroupEnum.Vkt4:
                    // The "М" forms must be tested first, because "ВКТ4М" also contains "ВКТ4" and
                    // would otherwise be reported as VKT_4.
                    if(version.Contains("ВКТ4М") || version.Contains("ВКТ-4М"))
                    {
                        return EquipTypeCodeEnum.VKT_4M;
                    }
                    else if(version.Contains("ВКТ4") || version.Contains("ВКТ-4"))
                    {
                        return EquipTypeCodeEnum.VKT_4;
                    }
                    // Text without the marker in either spelling, with or without the hyphen,
                    // breaks to None.
                    break;
                case EquipSearchGroupEnum.Multical60x:
                    // Exact codes only. Short codes like "1" and long ones like "5377" share the
                    // Multical601 result.
                    if(version == "1" || version == "4" || version == "5" || version == "5377" || version == "5380" || version == "5381")
                    {
                        return EquipTypeCodeEnum.Multical601;
                    }
                    else if (version == "4881" || version == "4882" || version == "4883" || version == "4884" ||
                        version == "4885" || version == "4886")
                    {
                        // The six codes are listed one by one rather than checked as a range, so
                        // 4880 or 4887 gives None.
                        return EquipTypeCodeEnum.Multical602;
                    }

                    break;
                case EquipSearchGroupEnum.Multical66CDE:
                    // The version must have at least 2 characters, or Substring throws. TryParse
                    // accepts a sign, so "-5..." parses to -5. The 0–99 range check turns that
                    // into a miss. Example: "12AB" gives 12 and Multical66CDE, while "-5AB" gives
                    // None.
                    if (int.TryParse(version.Substring(0, 2), out int firstTwoVersionDigits) == true)
                    {
                        // NumberStyles.Integer also allows surrounding white space and a plus
                        // sign, so a version starting with a space and 5, or with +5, parses to 5
                        // and is accepted. Two characters cannot go above 99, so this check only
                        // rules out negatives.
                        if (firstTwoVersionDigits >= 0 && firstTwoVersionDigits <= 99)
                        {
                            return EquipTypeCodeEnum.Multical66CDE;
                        }
                    }

                    // Leading characters that are not a number, such as AB, make TryParse fail and
                    // break to None.
                    break;
                case EquipSearchGroupEnum.MulticalIII:
                    return EquipTypeCodeEnum.MulticalIII;
                case EquipSearchGroupEnum.SA94:
                    // The character at index 1 picks the variant, so the version must be at least
                    // 2 characters. A stored SA_94_1 wins over every later test, even when index 1
                    // is '2' or '3'. Each stored code only applies once the tests above it have
                    // failed.
                    if(version[1] == '1' || ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.SA_94_1)))
                    {
                        return EquipTypeCodeEnum.SA_94_1;
                    }
                    else if (version[1] == '2' || version.Contains("MTE") || ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.SA_94_2)))
                    {
                        // MTE anywhere in the text gives SA_94_2 even when index 1 is 3 or 4. Only
                        // the index 1 value 1 and a stored SA_94_1 are tested before it.
                        return EquipTypeCodeEnum.SA_94_2;
                    }
                    else if (version[1] == '3' || ((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.SA_94_2M)))
                    {
                        // A stored SA_94_2M wins only after index 1 was neither 1 nor 2, no MTE
                        // was found, and no stored SA_94_1 or SA_94_2 matched.
                        return EquipTypeCodeEnum.SA_94_2M;
                    }
                    else if(version[1] == '4')
                    {
                        // For type '4', index 7 must exist, and index 8 too when index 7 is 'm'.
                        // Chars compare by code value, so '0'–'2' after 'm' means SA_94_3.
                        // Example: "x4xxxxxm2" gives SA_94_3 and "x4xxxxxm3" gives SA_94_3A.
                        if(version[7] == 't' || (version[7] == 'm' && version[8] < '3'))
                        {
                            return EquipTypeCodeEnum.SA_94_3;
                        }
                    }
                    // This is reached when the '4' branch above did not return. It catches 'm'
                    // followed by '3' or any higher char. Any other index 7 value ends in None.
                    if (version[1] == '4' && version[7] == 'm' && version[8] >= '3')
                    {
                        return EquipTypeCodeEnum.SA_94_3A;
                    }
                    // For index 1 other than 4, the && above stops before index 7 is read, so
                    // short texts do not throw there. An index 1 outside 1 to 4, with no matching
                    // stored code and no MTE, ends here in None.
                    break;
                case EquipSearchGroupEnum.Pulsar:

                    // Pulsar codes are exact numbers. The same number can mean a different model
                    // in the PulsarM and PulsarIoT groups, for example 351, 352, 385 and 415, so
                    // the group must be right.
                    if (version == "297")
                    {
                        return EquipTypeCodeEnum.PulsarWaterMeter_V6;
                    }
                    else if (version == "311")
                    {
                        return EquipTypeCodeEnum.PulsarGPRSRegistar_V2;
                    }
                    else if (version == "145")
                    {
                        return EquipTypeCodeEnum.Pulsar2GSMRegistar;
                    }
                    else if (version == "378")
                    {
                        return EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V37;
                    }
                    else if (version == "350")
                    {
                        return EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V31;
                    }
                    else if (version == "120")
                    {
                        return EquipTypeCodeEnum.PulsarRadio_24M;
                    }
                    else if (version == "101")
                    {
                        return EquipTypeCodeEnum.Pulsar_16M;
                    }
                    else if (version == "154")
                    {
                        return EquipTypeCodeEnum.Pulsar_2M;
                    }
                    else if (version == "153")
                    {
                        return EquipTypeCodeEnum.Pulsar_4M;
                    }
                    else if (version == "172")
                    {
                        return EquipTypeCodeEnum.Pulsar_6M;
                    }
                    else if (version == "12")
                    {
                        // 12 is compared exactly, so it does not clash with 120, which is tested
                        // earlier.
                        return EquipTypeCodeEnum.Pulsar_10M;
                    }
                    else if (version == "252")
                    {
                        return EquipTypeCodeEnum.Pulsar2GPRSRegistar;
                    }
                    else if (version == "260")
                    {
                        return EquipTypeCodeEnum.PulsarWaterMeter_M;
                    }
                    else if (version == "351")
                    {
                        return EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V42;
                    }
                    else if (version == "342")
                    {
                        return EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V40;
                    }
                    else if (version == "341")
                    {
                        return EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V29;
                    }
                    else if (version == "318")
                    {
                        return EquipTypeCodeEnum.PulsarHeatMeter_V8;
                    }
                    else if (version == "320")
                    {
                        return EquipTypeCodeEnum.PulsarHeatMeter_V9;
                    }
                    else if (version == "280" || version == "308")
                    {
                        // Two codes, 280 and 308, give the same model.
                        return EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V2;
                    }
                    else if (version == "98")
                    {
                        return EquipTypeCodeEnum.PulsarWaterMeterRS485;
                    }
                    // Any code not listed here breaks to None. This includes codes that PulsarM or
                    // PulsarIoT use but this group does not.
                    break;
                case EquipSearchGroupEnum.PulsarM:

                    if (version == "338")
                    {
                        // Codes here are read separately from the Pulsar group. For example, 351
                        // here gives V44 or V45 instead of V42, and 352 gives a mechanical heat
                        // meter.
                        return EquipTypeCodeEnum.PulsarWaterMeter_V1_9;
                    }
                    else if (version == "319")
                    {
                        return EquipTypeCodeEnum.PulsarWaterMeter_V1_1;
                    }
                    else if (version == "313")
                    {
                        return EquipTypeCodeEnum.PulsarGPRSRegistar_V3;
                    }
                    else if (version == "351")
                    {
                        if((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V45))
                        {
                            return EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V45;
                        }
                        else
                        {
                            // 351 is shared by two models: a stored V45 is kept, and V44 is the
                            // default.
                            return EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V44;
                        }
                    }
                    else if (version == "405")
                    {
                        return EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V46_OD;
                    }
                    else if (version == "354")
                    {
                        return EquipTypeCodeEnum.PulsarRegistar_3K_V1;
                    }
                    else if (version == "409")
                    {
                        return EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V46;
                    }
                    else if (version == "408")
                    {
                        return EquipTypeCodeEnum.PulsarWaterMeter_V1_20;
                    }
                    else if (version == "407")
                    {
                        return EquipTypeCodeEnum.PulsarWaterMeterElectronic_V2;
                    }
                    else if (version == "427")
                    {
                        return EquipTypeCodeEnum.PulsarRegistar_6K_V1;
                    }
                    else if (version == "424")
                    {
                        return EquipTypeCodeEnum.PulsarRegistar_10_16K_V1;
                    }
                    else if (version == "371")
                    {
                        return EquipTypeCodeEnum.PulsarWaterMeterElectronic_V1;
                    }
                    else if (version == "415")
                    {
                        return EquipTypeCodeEnum.PulsarRegistar_3K_V2;
                    }
                    else if (version == "352")
                    {
                        return EquipTypeCodeEnum.PulsarHeatMeterMechanical_V15;
                    }
                    else if (version == "309")
                    {
                        return EquipTypeCodeEnum.PulsarIoTReceiver;
                    }
                    else if (version == "439" || version == "419")
                    {
                        if((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.PulsarWaterMeterStandartUltrasonic))
                        {
                            return EquipTypeCodeEnum.PulsarWaterMeterStandartUltrasonic;
                        }
                        else
                        {
                            // 419 and 439 share one pair of models: a stored ultrasonic variant is
                            // kept, and the standard one is the default.
                            return EquipTypeCodeEnum.PulsarWaterMeterStandart;
                        }
                    }
                    else if (version == "385")
                    {
                        return EquipTypeCodeEnum.PulsarWaterMeterMini_V1;
                    }
                    else if (version == "454")
                    {
                        return EquipTypeCodeEnum.PulsarWaterMeterMini_V2;
                    }
                    else if (version == "420")
                    {
                        return EquipTypeCodeEnum.PulsarHeatMeterStandart;
                    }
                    // Any other code breaks to None.
                    break;

                case EquipSearchGroupEnum.PulsarIoT:
                    if (version == "352")
                    {
                        // There are no stored-model checks in this group. Each listed code maps to
                        // exactly one model, which differs from what the same code means in
                        // PulsarM.
                        return EquipTypeCodeEnum.PulsarIoTHeatMeterCompact_V1;
                    }
                    else if (version == "326")
                    {
                        return EquipTypeCodeEnum.PulsarIoTRegistar_2K_V1;
                    }
                    else if (version == "415")
                    {
                        return EquipTypeCodeEnum.PulsarIoTRegistar_3K_V1;
                    }
                    else if (version == "385")
                    {
                        return EquipTypeCodeEnum.PulsarIoTWaterMeterMini_V1;
                    }
                    else if (version == "366")
                    {
                        return EquipTypeCodeEnum.PulsarIoTElectricMeter_1F4T_V1;
                    }
                    else if (version == "379")
                    {
                        return EquipTypeCodeEnum.PulsarIoTElectricMeter_3F4T_V1;
                    }
                    else if (version == "371")
                    {
                        return EquipTypeCodeEnum.PulsarIoTWaterMeterElectronic_V1;
                    }
                    else if (version == "407")
                    {
                        return EquipTypeCodeEnum.PulsarIoTWaterMeterElectronic_V2;
                    }
                    else if (version == "408")
                    {
                        return EquipTypeCodeEnum.PulsarIoTWaterMeter_V1;
                    }
                    else if (version == "353")
                    {
                        return EquipTypeCodeEnum.PulsarIoTHeatDistributor_URT;
                    }

                    break;

                case EquipSearchGroupEnum.Teross:
                    return EquipTypeCodeEnum.Teross_TM;

                case EquipSearchGroupEnum.TessModbus:
                    // Only the first version part is used below. A null result, meaning no parts
                    // were read, skips all tests and ends in None.
                    List<int> verParts = EquipTypeInfo.GetVersionParts(version, 2, 2);

                    if (verParts != null)
                    {
                        // The model marker alone is not enough. The first version part must be 2
                        // or 4, and any other value gives None. Example: "STU-1" with first part 4
                        // gives STU_1_3.
                        if (version.Contains("STU-1"))
                        {
                            if (verParts[0] == 2)
                            {
                                // With both markers in the text, STU-1 is judged first. If the
                                // first part is neither 2 nor 4, control falls to the URG2KM test,
                                // which reads the same first part, also fails and ends in None.
                                return EquipTypeCodeEnum.STU_1_2;
                            }
                            else if (verParts[0] == 4)
                            {
                                return EquipTypeCodeEnum.STU_1_3;
                            }
                        }
                        if (version.Contains("URG2KM"))
                        {
                            if (verParts[0] == 2)
                            {
                                return EquipTypeCodeEnum.URG2KM_2;
                            }
                            else if (verParts[0] == 4)
                            {
                                return EquipTypeCodeEnum.URG2KM_3;
                            }
                        }
                    }

                    break;

                case EquipSearchGroupEnum.KrohneModbusIFC070:
                    if (version == "IFC070")
                    {
                        // Each of the next three groups compares the whole answer to one literal,
                        // so any extra text breaks to None.
                        return EquipTypeCodeEnum.WATERFLUX_3070;
                    }

                    break;
                case EquipSearchGroupEnum.KrohneModbusIFC050:
                    if (version == "IFC050")
                    {
                        return EquipTypeCodeEnum.OPTIFLUX_2050;
                    }

                    break;
                case EquipSearchGroupEnum.KrohneModbusUFC400:                   
                    if(version == "UFC400")
                    {
                        return EquipTypeCodeEnum.OPTISONIC_3400;
                    }

                    break;
                case EquipSearchGroupEnum.TERMModbus:
                    if(version == "TERM-02")
                    {
                        // The whole answer must match exactly, so TERM-02 with any extra
                        // characters breaks to None.
                        return EquipTypeCodeEnum.TERM_02;
                    }

                    break;
                case EquipSearchGroupEnum.Pramer:
                    // Both "100" and "PRAMER" must appear, in any order and anywhere in the text.
                    if ((version.Contains("100")) && (version.Contains("PRAMER")))
                    {
                        return EquipTypeCodeEnum.PRAMER_TS_100;
                    }
                    break;
                case EquipSearchGroupEnum.Piterflow:
                    if(version.Contains("5889"))
                    {
                        // Four-digit markers are tested as substrings in ascending order, and the
                        // first one present decides.
                        return EquipTypeCodeEnum.Piterflow_RS;
                    }
                    else if(version.Contains("5895"))
                    {
                        return EquipTypeCodeEnum.Piterflow_K;
                    }
                    else if (version.Contains("5896"))
                    {
                        return EquipTypeCodeEnum.Piterflow_SV;
                    }
                    else if (version.Contains("5901"))
                    {
                        return EquipTypeCodeEnum.Piterflow_T3;
                    }
                    else if (version.Contains("5902"))
                    {
                        return EquipTypeCodeEnum.Piterflow_T1;
                    }
                    break;
                case EquipSearchGroupEnum.SevenKT:
                    // Code "3" is shared by 240 and 442. A stored SevenKT_442 is kept, and 240 is
                    // the default. Code "1" is the older 442.
                    if(version == "1")
                    {
                        return EquipTypeCodeEnum.SevenKT_442_old;
                    }
                    else if(version == "3")
                    {
                        if((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.SevenKT_442))
                        {
                            return EquipTypeCodeEnum.SevenKT_442;
                        }
                        else
                        {
                            return EquipTypeCodeEnum.SevenKT_240;
                        }
                    }
                    else if(version == "4")
                    {
                        // Code 2, and any value not listed, breaks to None.
                        return EquipTypeCodeEnum.SevenKT_444;
                    }
                    break;
                case EquipSearchGroupEnum.MICONT186Modbus:
                    if(version.Contains("MICOS"))
                    {
                        // The marker tested is MICOS in upper case, and any other text breaks to
                        // None.
                        return EquipTypeCodeEnum.MICONT_186;
                    }
                    break;
                case EquipSearchGroupEnum.SVTU_10M:
                    // These are exact decimal strings. Another spelling of the same number, such
                    // as hex, is not matched.
                    if(version == "65536")
                    {
                        return EquipTypeCodeEnum.SVTU_10M_Mx;
                    }
                    else if (version == "66048")
                    {
                        return EquipTypeCodeEnum.SVTU_10M_5Mx;
                    }
                    else if (version == "65792")
                    {
                        return EquipTypeCodeEnum.SVTU_10M_Mx_RP;
                    }
                    // Any other value breaks to None.
                    break;
                // GallezaBitbus has no body and shares the handling below with GallezaModbus.
                case EquipSearchGroupEnum.GallezaBitbus:
                case EquipSearchGroupEnum.GallezaModbus:

                    // Vendor prefixes, tabs and form feeds are removed before any test, so the
                    // markers below and the part parsing see the bare text. The reassigned version
                    // is local and does not change what the caller passed in.
                    version = version.Replace("GALLEZA ", "");
                    // Order matters: GALLEZA followed by a tab is not removed by the first Replace
                    // because the tab is still there, and once the tab is stripped the word stays
                    // joined to the following text. Each Replace removes every occurrence, not
                    // only a leading one.
                    version = version.Replace("\t", "");
                    version = version.Replace("\f", "");
                    version = version.Replace("ВЗЛЁТ ТСР ", "");

                    // Text markers are tested before the numeric parts, so a version holding "MT"
                    // or "V_1" is MT200DS whatever its numbers are.
                    if (version.Contains("MT"))
                    {
                        return EquipTypeCodeEnum.MT200DS;
                    }
                    else if (version.Contains("V_1"))
                    {
                        return EquipTypeCodeEnum.MT200DS;
                    }
                    else if (version.Contains("TSRV-043"))
                    {
                        // TSRV-043 and GRAN-KST are reached only when neither MT nor V_1 appears,
                        // so text holding TSRV-043 together with MT still gives MT200DS.
                        return EquipTypeCodeEnum.TSRV_043;
                    }
                    else if (version.Contains("GRAN-KST"))
                    {
                        return EquipTypeCodeEnum.GRAN_KST;
                    }


                    // The tests below read verParts[0] to verParts[3], so a non-null result is
                    // expected to hold four numbers. A null result skips to None.
                    verParts = EquipTypeInfo.GetVersionParts(version, 2, 4);

                    if (verParts != null)
                    {
                        // 76.10, 76.40, 76.30, 65.0 and 76.90 form one else-if chain. A
                        // first-two-parts match whose inner test fails does not return. It drops
                        // out of the chain and continues through the independent checks below.
                        if ((verParts[0] == 76) && (verParts[1] == 10))
                        {
                            return EquipTypeCodeEnum.TSRV_022_023;
                        }
                        else if ((verParts[0] == 76) && (verParts[1] == 40))
                        {
                            return EquipTypeCodeEnum.TSRV_027;
                        }
                        else if ((verParts[0] == 76) && (verParts[1] == 30))
                        {
                            if((verParts[2] == 3) && (verParts[3] == 90))
                            {
                                return EquipTypeCodeEnum.TSRV_024M_New;
                            }
                            else if ((verParts[2] == 3) || (verParts[2] == 8))
                            {
                                return EquipTypeCodeEnum.TSRV_024M;
                            }
                            else if (verParts[2] < 3)
                            {
                                // Example: 76.30.1 with any build gives TSRV_024.
                                return EquipTypeCodeEnum.TSRV_024;
                            }
                            else if (verParts[2] == 4)
                            {
                                return EquipTypeCodeEnum.TSRV_024M_Plus;
                            }
                            else if((verParts[2] == 9) && (verParts[3] == 68))
                            {
                                return EquipTypeCodeEnum.TSRV_024;
                            }
                            else if(verParts[2] == 50)
                            {
                                // Part 2 = 50 gives 043_New. Other part 2 values, such as 5, drop
                                // out of the chain and match no later rule, so 76.30.5 ends in
                                // None.
                                return EquipTypeCodeEnum.TSRV_043_New;
                            }
                        }
                        else if ((verParts[0] == 65) && (verParts[1] == 0))
                        {
                            if ((verParts[2] == 3) && (verParts[3] >= 50))
                            {
                                return EquipTypeCodeEnum.TSRV_026M_03_50;
                            }
                            else if ((verParts[2] == 1) || (verParts[2] == 2))
                            {
                                return EquipTypeCodeEnum.TSRV_026M;
                            }
                            else if (verParts[2] == 0)
                            {
                                return EquipTypeCodeEnum.TSRV_026;
                            }

                        }
                        else if ((verParts[0] == 76) && (verParts[1] == 90))
                        {
                            if (verParts[2] == 1)
                            {
                                // 76.90 with any part 2 other than 1 drops out of the chain and
                                // ends in None.
                                return EquipTypeCodeEnum.TSRV_025;
                            }
                        }

                        if (((verParts[0] == 63) && (verParts[1] == 1)))
                        {
                            if ((verParts[2] == 1) || (verParts[2] == 2))
                            {
                                // Within 63.1, parts 1 and 2 always give this model, and part 3
                                // gives it only with build 23 or below or exactly 91. 63.1.4
                                // matches nothing here or below and ends in None.
                                return EquipTypeCodeEnum.TSRV_030_031_032;
                            }
                            else if ((verParts[2] == 3) && ((verParts[3] <= 23) || (verParts[3] == 91)))
                            {
                                return EquipTypeCodeEnum.TSRV_030_031_032;
                            }
                        }
                        if (((verParts[0] == 63) || (verParts[0] == 61)) && ((verParts[1] == 1) && (verParts[2] == 3)))
                        {
                            return EquipTypeCodeEnum.TSRV_033_034;
                        }
                        if (((verParts[0] == 66) && (verParts[1] == 0)))
                        {
                            // Any 66.0 version gives TSRV_042, whatever parts 2 and 3 are.
                            return EquipTypeCodeEnum.TSRV_042;
                        }
                        if ((verParts[0] == 62) && ((verParts[1] == 10) || (verParts[1] == 20)))
                        {
                            return EquipTypeCodeEnum.TSRV_020_021;
                        }
                        if ((verParts[0] == 20) && (verParts[1] <= 18))
                        {
                            // 20 with part 1 of 18 or below gives TSRV_010, and exactly 20.19
                            // gives 010M. 20.20 and up match no later rule and end in None.
                            return EquipTypeCodeEnum.TSRV_010;
                        }
                        if ((verParts[0] == 20) && (verParts[1] == 19))
                        {
                            return EquipTypeCodeEnum.TSRV_010M;
                        }
                        if ((verParts[0] == 69) && (verParts[1] == 0))
                        {
                            if ((verParts[2] == 3) || (verParts[2] == 4))
                            {
                                // 69.0 with part 2 other than 3 or 4 ends in None.
                                return EquipTypeCodeEnum.TSRV_SMART;
                            }
                        }
                        // Any version starting with part 24 is MT200DS, whatever the other parts
                        // are.
                        if (verParts[0] == 24)
                        {
                            return EquipTypeCodeEnum.MT200DS;
                        }
                        // For 82.1.91, builds below 10 are IVK_102 and builds 11 and up are 102P.
                        // Build 10 matches neither and reaches the 82.1.(≥4) check below, giving
                        // Galleza_KG.
                        if ((verParts[0] == 82) && (verParts[1] == 1) && (verParts[2] == 91) && (verParts[3] < 10))
                        {
                            return EquipTypeCodeEnum.Galleza_IVK_102;
                        }
                        if ((verParts[0] == 82) && (verParts[1] == 1) && (verParts[2] == 91) && (verParts[3] >= 11))
                        {
                            return EquipTypeCodeEnum.Galleza_IVK_102P;
                        }
                        if ((verParts[0] == 76) && (verParts[1] == 2))
                        {
                            // Part 2 must be 1, 2, 9 or 51. For 76.2.2, builds 36 and 37 are 5XX.
                            // Other 76.2.2 builds keep a stored 5XXN and otherwise become 5XXC.
                            // Parts 1, 9 and 51 always give 5XXC. The 76.2.0 builds are not in
                            // this list and are handled further down.
                            if ((verParts[2] == 1) || (verParts[2] == 2) || (verParts[2] == 9) || (verParts[2] == 51))
                            {
                                if ((verParts[0] == 76) && (verParts[1] == 2) && (verParts[2] == 2))
                                {
                                    if ((verParts[3] == 36) || (verParts[3] == 37))
                                    {
                                        return EquipTypeCodeEnum.Galleza_MR_URSV_5XX;
                                    }
                                }
                                if ((verParts[0] == 76) && (verParts[1] == 2) && (verParts[2] == 2) && (knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.Galleza_MR_URSV_5XXN))
                                {
                                    return EquipTypeCodeEnum.Galleza_MR_URSV_5XXN;
                                }
                                else
                                {
                                    return EquipTypeCodeEnum.Galleza_MR_URSV_5XXC;
                                }
                            }
                        }
                        if ((verParts[0] == 77) && (verParts[1] == 0) && (verParts[2] == 1))
                        {
                            // Only 77.0.1 is listed, so 77.0.2 ends in None.
                            return EquipTypeCodeEnum.Galleza_MR_URSV_7XX;
                        }
                        if ((verParts[0] == 76) && (verParts[1] == 2) && (verParts[2] == 0) && (verParts[3] <= 42))
                        {
                            // 76.2.0 with build 43 or above matches no later rule and ends in
                            // None.
                            return EquipTypeCodeEnum.Galleza_MR_URSV_5XX;
                        }
                        // Models 02X and 04X share 12.11. A stored 04X is kept, and 02X is the
                        // default.
                        if ((verParts[0] == 12) && (verParts[1] == 11))
                        {
                            if((knownTypeInfo != null) && (knownTypeInfo.Code == EquipTypeCodeEnum.Galleza_MR_URSV_04X))
                            {
                                // Returns the stored code itself, which the test above has already
                                // fixed as Galleza_MR_URSV_04X.
                                return knownTypeInfo.Code;
                            }
                            else
                            {
                                return EquipTypeCodeEnum.Galleza_MR_URSV_02X;
                            }
                        }
                        if ((verParts[0] == 12) && (verParts[1] == 12))
                        {
                            return EquipTypeCodeEnum.Galleza_MR_URSV_110;
                        }
                        if ((verParts[0] == 35) && (verParts[1] == 12))
                        {
                            return EquipTypeCodeEnum.Galleza_RS_URSV_010M;
                        }
                        if ((verParts[0] == 37) && (verParts[1] == 0))
                        {
                            return EquipTypeCodeEnum.Galleza_MR_URSV_1XXC;
                        }
                        // 78.0 with part 2 equal to 30 is not in this list, so it continues to the
                        // 78.0.30 check further down and gives URSV_011.
                        if ((verParts[0] == 78) && (verParts[1] == 0))
                        {
                            if ((verParts[2] == 0) || (verParts[2] == 1) || (verParts[2] == 10) || (verParts[2] == 20))
                            {
                                // 78.0 with a part 2 outside 0, 1, 10, 20 and 30, such as 5, ends
                                // in None.
                                return EquipTypeCodeEnum.Galleza_MR_URSV_311;
                            }
                        }
                        if ((verParts[0] == 76) && (verParts[1] == 60))
                        {
                            if ((verParts[2] == 1) || (verParts[2] == 2))
                            {
                                // 76.60 with part 2 other than 1 or 2 ends in None.
                                return EquipTypeCodeEnum.Galleza_IVK_101;
                            }
                        }
                        if ((verParts[0] == 76) && (verParts[1] == 62) && (verParts[2] == 1))
                        {
                            return EquipTypeCodeEnum.Galleza_IVK_103;
                        }
                        // 76.63 splits on part 3 only: 0–2 give IVK_TER and 3 and up give
                        // TER_PROFI. Part 2 is not checked.
                        if ((verParts[0] == 76) && (verParts[1] == 63) && (verParts[3] <= 2))
                        {
                            return EquipTypeCodeEnum.Galleza_IVK_TER;
                        }
                        if ((verParts[0] == 76) && (verParts[1] == 63) && (verParts[3] > 2))
                        {
                            return EquipTypeCodeEnum.Galleza_IVK_TER_PROFI;
                        }
                        if ((verParts[0] == 18) && (verParts[1] == 10))
                        {
                            // 18.10 and 17.10 ignore parts 2 and 3.
                            return EquipTypeCodeEnum.GallezaRSL;
                        }
                        if ((verParts[0] == 17) && (verParts[1] == 10))
                        {
                            return EquipTypeCodeEnum.GallezaUR;
                        }
                        // 76.17 with part 2 other than 2 or 6 matches no later rule and ends in
                        // None.
                        if ((verParts[0] == 76) && (verParts[1] == 17))
                        {
                            if ((verParts[2] == 2) || (verParts[2] == 6))
                            {
                                // RSL_2XX and UR_2XX share 76.17.2 and 76.17.6. Either stored code
                                // is kept, and RSL_2XX is the default.
                                if(knownTypeInfo != null)
                                {
                                    if((knownTypeInfo.Code == EquipTypeCodeEnum.GallezaRSL_2XX) || (knownTypeInfo.Code == EquipTypeCodeEnum.GallezaUR_2XX))
                                    {
                                        return knownTypeInfo.Code;
                                    }
                                }
                                // Any other stored code, or a null knownTypeInfo, gives RSL_2XX.
                                return EquipTypeCodeEnum.GallezaRSL_2XX;
                            }
                        }
                        if ((verParts[0] == 82) && (verParts[1] == 1) && (verParts[2] >= 4))
                        {
                            return EquipTypeCodeEnum.Galleza_KG;
                        }
                        if ((verParts[0] == 76) && (verParts[1] == 71))
                        {
                            return EquipTypeCodeEnum.GallezaTER;
                        }
                        if ((verParts[0] == 14) && (verParts[1] == 11))
                        {
                            return EquipTypeCodeEnum.Galleza_RO;
                        }
                        if ((verParts[0] == 76) && (verParts[1] == 11))
                        {
                            if (((verParts[2] == 1) && (verParts[3] <= 53)) || ((verParts[2] == 10) && (verParts[3] <= 7)))
                            {
                                return EquipTypeCodeEnum.Galleza_RO_2;
                            }
                        }
                        if ((verParts[0] == 76) && (verParts[1] == 11))
                        {
                            if ((verParts[2] == 2) || (verParts[2] == 3) || (verParts[2] == 11))
                            {
                                return EquipTypeCodeEnum.Galleza_RO_2M;
                            }
                        }
                        if ((verParts[0] == 76) && (verParts[1] == 80))
                        {
                            return EquipTypeCodeEnum.Galleza_RO_2_Vent;
                        }
                        if ((verParts[0] == 76) && (verParts[1] == 18) && (verParts[2] == 1) && (verParts[3] == 1))
                        {
                            return EquipTypeCodeEnum.GallezaRbp;
                        }
                        // Covers 25.11 to 25.14 inclusive. The non-short-circuit & still gives the
                        // same result for these integer comparisons.
                        if (((verParts[0] == 25) && (verParts[1] >= 11) & (verParts[1] <= 14)))
                        {
                            return EquipTypeCodeEnum.Galleza_ER_ERSV_3XX_0XX;
                        }
                        // 41.85 is always some Lite_M, and 41.77 is Lite_M only from part 2 = 20.
                        // Within 41.85, part 2 = 23 is the D variant, 30 and up is bat, and
                        // anything else is plain Lite_M. Example: 41.85.25 gives
                        // Galleza_ER_Lite_M.
                        if (((verParts[0] == 41) && (verParts[1] == 77) && (verParts[2] >= 20)) ||
                            ((verParts[0] == 41) && (verParts[1] == 85)))
                        {
                            //Версия для разраюотчиков
                            if ((verParts[0] == 41) && (verParts[1] == 85) && (verParts[2] == 23))
                            {
                                return EquipTypeCodeEnum.Galleza_ER_Lite_M_D;
                            }
                            else if((verParts[0] == 41) && (verParts[1] == 85) && (verParts[2] >= 30))
                            {
                                return EquipTypeCodeEnum.Galleza_ER_Lite_M_bat;
                            }
                            else
                            {
                                return EquipTypeCodeEnum.Galleza_ER_Lite_M;
                            }
                        }
                        // Covers the part of 41.77 below 20 that the block above left out, plus
                        // all of 42.2.
                        if (((verParts[0] == 41) && (verParts[1] == 77) && (verParts[2] < 20)) ||
                            ((verParts[0] == 42) && (verParts[1] == 2)))
                        {
                            return EquipTypeCodeEnum.Galleza_ER_Lite;
                        }
                        if ((verParts[0] == 41) && (verParts[1] == 78))
                        {
                            // 41.78 ignores parts 2 and 3.
                            return EquipTypeCodeEnum.Galleza_ER_Lite_Plus;
                        }
                        if ((verParts[0] == 41) && (verParts[1] == 86))
                        {
                            // 41.86 splits at part 2 = 10: 10 and up is the bat variant, and below
                            // that is plain SK.
                            if(verParts[2] >= 10)
                            {
                                return EquipTypeCodeEnum.Galleza_SK_bat;
                            }
                            return EquipTypeCodeEnum.Galleza_SK;
                        }
                        if ((verParts[0] == 41) && (verParts[1] == 81))
                        {
                            return EquipTypeCodeEnum.Galleza_EM_Profi_M;
                        }
                        if ((verParts[0] == 76) && (verParts[1] == 77))
                        {
                            return EquipTypeCodeEnum.Galleza_EM_Expert;
                        }
                        if ((verParts[0] == 76) && (verParts[1] == 64))
                        {
                            return EquipTypeCodeEnum.Galleza_EM_Expert_M;
                        }
                        if ((verParts[0] == 78) && (verParts[1] == 1))
                        {
                            return EquipTypeCodeEnum.Galleza_MR_URSV_322;
                        }
                        if ((verParts[0] == 68) && (verParts[1] == 0))
                        {
                            if ((verParts[2] == 1) || (verParts[2] == 2))
                            {
                                // 68.0 with part 2 other than 1 or 2 ends in None.
                                return EquipTypeCodeEnum.GallezaTSRK;
                            }
                        }
                        if ((verParts[0] == 78) && (verParts[1] == 0) && (verParts[2] == 30))
                        {
                            return EquipTypeCodeEnum.Galleza_MR_URSV_011;
                        }
                        if ((verParts[0] == 2) && (verParts[1] == 2))
                        {
                            return EquipTypeCodeEnum.GallezaASDT;
                        }
                        if ((verParts[0] == 53) && (verParts[1] == 21))
                        {
                            return EquipTypeCodeEnum.GallezaRT;
                        }
                        // 76.25.0 needs build 1 or higher. Build 0 gives None.
                        if((verParts[0] == 76) && (verParts[1] == 25) && (verParts[2] == 0) && (verParts[3] >=1))
                        {
                            return EquipTypeCodeEnum.Galleza_RU;
                        }
                        if ((verParts[0] == 97) && (verParts[1] == 1) && (verParts[2] == 0))
                        {
                            // 97.1.0 gives this model with any build, while 97.1.1 ends in None.
                            return EquipTypeCodeEnum.Galleza_ASPD051A;
                        }
                        if((verParts[0] == 90) && (verParts[1] == 10))
                        {
                            return EquipTypeCodeEnum.Galleza_US_01;
                        }
                        if((verParts[0] == 90) && (verParts[1] == 0) && (verParts[2] == 2))
                        {
                            // 90.10 accepts any later parts, while 90.0 needs part 2 = 2, so
                            // 90.0.3 ends in None.
                            return EquipTypeCodeEnum.Galleza_ASVD_010;
                        }
                        if ((verParts[0] == 84) && (verParts[1] == 0) && (verParts[2] == 0))
                        {
                            return EquipTypeCodeEnum.Galleza_RG;
                        }
                        if ((verParts[0] == 67) && (verParts[1] == 0) && (verParts[2] == 20))
                        {
                            return EquipTypeCodeEnum.TSRV_044_PRO;
                        }
                        if ((verParts[0] == 67) && (verParts[1] == 0) && (verParts[2] == 10))
                        {
                            // 67.0 with part 2 other than 10 or 20 ends in None.
                            return EquipTypeCodeEnum.TSRV_044_LITE;
                        }

                    }
                    // Every Galleza version that matched no marker and no numeric rule, or that
                    // gave no parts, breaks here to None.
                    break;
            }

            // Reached by every case that breaks without a match and by search groups not listed in
            // the switch.
            return EquipTypeCodeEnum.None;
        }
    }
}
