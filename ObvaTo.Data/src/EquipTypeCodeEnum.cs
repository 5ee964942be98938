namespace ObvaTo.Data;

/// <summary>
/// Each member's numeric code and its VspGuid are both persisted identities of a device type. Once
/// a value is in use, neither may be changed or reassigned to another member. Declaration order
/// carries no meaning: members are listed out of numeric order, so sorting or iterating by position
/// must not be assumed to follow the codes. When adding a type, give it an explicit value that no
/// other member uses. C# accepts duplicate enum values silently, and the names then alias each
/// other, so Enum.GetName and ToString could return either one.
/// </summary>
public enum EquipTypeCodeEnum
{
	/// <summary>
	/// Declared first but coded 54. Lookups go by value, so moving this line changes nothing
	/// stored, while changing the 54 would.
	/// </summary>
	[VspGuid("70372BEC-E13E-44BB-9FC7-1001A22BABC4")]
	GallezaEM_PROFI_delete = 54,

	/// <summary>
	/// Codes 25 and 31 sit far below the later members. Codes between them, such as 26 to 30,
	/// belong to other members further down.
	/// </summary>
	[VspGuid("87D5FE3F-12E5-4298-B474-EDB5E6F954C1")]
	Aspv_Mode1 = 25,

	[VspGuid("83A89061-9937-4EAF-A12D-5609ED5E542C")]
	Aspv_Mode6 = 31,

	/// <summary>
	/// Zero is the default of any EquipTypeCodeEnum field or variable that was never assigned, so
	/// an uninitialised value reads as None rather than as a real device type. Keep 0 bound to this
	/// member so that default stays distinguishable from every device code.
	/// </summary>
	[VspGuid("00000000-0000-0000-0000-000000000000")]
	None = 0,

	/// <summary>
	/// Coded 95 though declared near the top. The numeric neighbours 94 and 96 appear much later in
	/// the list.
	/// </summary>
	[VspGuid("3C0E8D70-701C-4539-B139-4B0C7FF55357")]
	Communicator = 95,

	/// <summary>SPT941</summary>
	[VspGuid("28C13C68-68E3-49CC-9A26-5EBC2B3245D5")]
	SPT941 = 5,

	/// <summary>SPT961</summary>
	[VspGuid("4C36952B-1E95-49ED-AB38-A339FCCFAAA6")]
	SPT961 = 20,

	/// <summary>Ревизия 000500</summary>
	[VspGuid("03412A13-60C5-4B39-802F-E02C09B50EF7")]
	SPG761 = 21,

	/// <summary>Ревизия 000400 (аналоговый имипульсный + унифицированные входа).</summary>
	[VspGuid("BBD060B0-A90C-4352-80BB-010A1CDA1CD4")]
	SPG763 = 22,

	/// <summary>
	/// SPE542 and SPG762 take 23 and 24, between SPG763 (22) and Aspv_Mode1 (25) declared above.
	/// The low range 20 to 25 is fully used.
	/// </summary>
	[VspGuid("969A1D4A-677E-43F5-8EC7-C57A42B622FF")]
	SPE542 = 23,

	/// <summary>
	/// Together with the entries above, codes 20 through 28 are all taken, so a new member cannot
	/// reuse any of them.
	/// </summary>
	[VspGuid("5CE75978-B155-4734-904E-B61E772398C8")]
	SPG762 = 24,

	/// <summary>(MT200-DS)</summary>
	[VspGuid("6202372A-9246-4661-86C5-F72621C27880")]
	MT200DS = 26, // нужен для EM

	/// <summary>TSRV_010 версия 4.2. (TSRV_010-110-1,0-RS-24В)</summary>
	[VspGuid("24710CC4-27B5-4EED-8CCD-52D9D8CAA9C7")]
	TSRV_010 = 27,

	/// <summary>TSRV_020 или TSRV_021</summary>
	[VspGuid("BA3A45DA-70A1-429F-A36E-CB2826CBB68B")]
	TSRV_020_021 = 28,

	/// <summary>Galleza RS URSV_010M</summary>
	[VspGuid("8898DF9A-77F9-4132-9369-0E6C1018A5F4")]
	Galleza_RS_URSV_010M = 30,

	/// <summary>Galleza_MR_URSV-02Х-2L</summary>
	[VspGuid("1B3FEB0C-FF56-4D33-8D2F-A0DF6061EBC8")]
	Galleza_MR_URSV_02X_2L = 33,

	/// <summary>
	/// Code 34 follows 33 numerically, yet Galleza_ER_ERSV_3XX_0XX (32) is declared after the 35
	/// to 38 group. Check the whole enum, not the neighbouring lines, before choosing a value.
	/// </summary>
	[VspGuid("AAD94DF4-F924-40FF-AD64-AEF5319DAD33")]
	TSRV_030_031_032 = 34,

	/// <summary>Galleza MR URSV-02Х</summary>
	[VspGuid("49551731-AC55-4F19-9EB4-A3E101DBA3D5")]
	Galleza_MR_URSV_02X = 35,

	/// <summary>Galleza_MR_URSV-04X</summary>
	[VspGuid("2229933C-9B9C-4F9B-B982-501833DA6D97")]
	Galleza_MR_URSV_04X = 36,

	/// <summary>Galleza MR URSV-04X 2L-2L</summary>
	[VspGuid("2C42EA24-90CF-4289-8078-93285E4D2DBB")]
	Galleza_MR_URSV_04X_2L_2L = 37,

	/// <summary>Galleza_MR_URSV_04Х_4К</summary>
	[VspGuid("A9CA58BB-A04F-4D74-B095-6976D2902277")]
	Galleza_MR_URSV_04X_4K = 38,

	/// <summary>ERSV-3XX-0XX</summary>
	[VspGuid("A4CCD514-499D-4306-A9F0-F192FB12AF65")]
	Galleza_ER_ERSV_3XX_0XX = 32,

	/// <summary>Galleza_ER_ERSV-0XX</summary>
	[VspGuid("EF831EC5-E8C9-40A3-8438-65A4F734C847")]
	Galleza_ER_ERSV_0XX = 39,

	/// <summary>Galleza_ER_ERSV-3XX</summary>
	[VspGuid("B7346830-DE9A-4FDA-A850-4DE0D174241F")]
	Galleza_ER_ERSV_3XX = 40,

	/// <summary>
	/// Codes 41 to 46 run in sequence here. Code 54 is taken by the first member of the enum, not
	/// by anything in this block.
	/// </summary>
	[VspGuid("A55C270C-6AF9-42A1-AD68-156B212FD156")]
	GallezaRSL = 41,

	/// <summary>
	/// Variant suffixes such as _110 or _011 form separate members with their own codes and GUIDs.
	/// Stored records keep them apart even when the names share a prefix.
	/// </summary>
	[VspGuid("AA3AD7EB-ED58-486F-8214-C97929E8D8E9")]
	Galleza_MR_URSV_110 = 42,

	/// <summary>
	/// GallezaUR (43) and GallezaUR_2XX (66) are separate types. The suffix does not derive one
	/// value from the other.
	/// </summary>
	[VspGuid("E8348A71-E099-4EE4-98C1-6DCC390B010C")]
	GallezaUR = 43,

	/// <summary>
	/// Keep codes unique when inserting into this run.
	/// </summary>
	[VspGuid("6B29B656-B6E4-4116-A4E1-B5E5C0014CC7")]
	GallezaRT = 44,

	/// <summary>
	/// Galleza_RO (45) and Galleza_RO_2 (62) are separate types with separate codes.
	/// </summary>
	[VspGuid("6358DE95-8368-4E93-9C14-819346932AED")]
	Galleza_RO = 45,

	/// <summary>
	/// TSRV_010M takes 46, while TSRV_010 is 27. Related names do not imply nearby codes.
	/// </summary>
	[VspGuid("1E2F3D8C-D5E7-43D8-8717-2593702592F6")]
	TSRV_010M = 46,

	/// <summary>SPG741</summary>
	[VspGuid("60D6CFDB-F606-4022-A01B-9314935BC073")]
	SPG741 = 47,

	/// <summary>
	/// SPT942 (48) and SPT942_Full (113) are distinct records, each with its own GUID.
	/// </summary>
	[VspGuid("6DD9D955-BE0A-423D-86AD-ADF99F03997B")]
	SPT942 = 48,

	/// <summary>Galleza MR URSV-5XX</summary>
	[VspGuid("895F2D3B-97B6-4DD5-ADD4-42B130F04865")]
	Galleza_MR_URSV_5XX = 49,

	/// <summary>
	/// After this entry the numbering continues at 51, and 55 is skipped before 56.
	/// </summary>
	[VspGuid("65BD9DBF-C06B-49D1-B02B-D1A354BE0512")]
	TSRV_022_023 = 50,

	/// <summary>Драйвер для СПТ961М.</summary>
	[VspGuid("0F4770EC-5C1A-480C-A9BD-449EDCA701F8")]
	SPT961M = 51,

	/// <summary>Galleza RS URSV_010M_143</summary>
	[VspGuid("81A2B8D8-5ABC-47D0-B21F-6A2EB6D74398")]
	Galleza_RS_URSV_010M_143 = 52,

	/// <summary>КГ</summary>
	[VspGuid("98988B58-96EA-4359-873C-1056977C6A2A")]
	Galleza_KG = 53,

	/// <summary>Драйвер для СПТ943.</summary>
	[VspGuid("E6F09801-F6FA-4ED4-932B-F109353F7CA9")]
	SPT943 = 56,

	/// <summary>Драйвер для ЭР Автономный.</summary>
	[VspGuid("F5FA1E88-AE6C-4858-9A71-36EFB1A363B5")]
	Galleza_EM_Expert = 57,

	/// <summary>Драйвер для СПТ941.11.</summary>
	[VspGuid("6318AC0D-AA41-4994-81F6-0977477BEB9F")]
	SPT941_11 = 58,

	/// <summary>ВКТ-7</summary>
	[VspGuid("48B056F6-18AB-434E-8594-D8BED1ADAF21")]
	VKT_7 = 59,

	/// <summary>KM-5</summary>
	[VspGuid("A378D629-149A-4CE6-B476-543D1F311AC8")]
	KM_5 = 60,

	/// <summary>ТСРВ-024 старая ревизия.</summary>
	[VspGuid("9C1D0298-5A6A-4DB7-A715-BCE8749B99D6")]
	TSRV_024 = 61,

	/// <summary>Galleza RO</summary>
	[VspGuid("7C23F57D-5DB6-45E2-9803-49091F6570B3")]
	Galleza_RO_2 = 62,

	/// <summary>Galleza IVK 102</summary>
	[VspGuid("A2C5DDC8-6245-45C0-A0F8-E9A1CBEB76DD")]
	Galleza_IVK_102 = 63,

	/// <summary>Galleza_RO_Vent</summary>
	[VspGuid("842E14ED-0581-4B00-A0FC-129C5D372EB3")]
	Galleza_RO_2_Vent = 64,

	/// <summary>Galleza RSL-2XX</summary>
	[VspGuid("1BE21D6A-860D-4DDF-8A19-403E1D404F44")]
	GallezaRSL_2XX = 65,

	/// <summary>Galleza_UR_2XX</summary>
	[VspGuid("9431AA86-F2C8-4140-B288-62EF0348ABEA")]
	GallezaUR_2XX = 66,

	/// <summary>
	/// Mercury230 (67) and Mercury230_no_profile (306) are two distinct types. Records of one are
	/// not matched to the other.
	/// </summary>
	[VspGuid("D1D55353-D995-45CE-A945-06E5F2DBAE10")]
	Mercury230 = 67,

	/// <summary>
	/// Code 71 is not declared anywhere in this enum. The next declared value after 70 is 72.
	/// </summary>
	[VspGuid("6E6DA2E2-885A-4AA0-BC6E-327B5924FD3C")]
	ELF = 68,

	/// <summary>
	/// Like TSRV_030_031_032 (34), one member covers several model numbers under one code.
	/// </summary>
	[VspGuid("04BAA2B5-4836-4599-961F-5BC9FBFC1681")]
	TSRV_033_034 = 69,

	/// <summary>SET-4ТМ.03</summary>
	[VspGuid("BB00C8A5-2AFE-4FA5-AB4D-6C44D0C42DEB")]
	SET4TM03 = 70,

	/// <summary>
	/// TSRV_026 (72) and TSRV_026M (78) and TSRV_026M_03_50 (171) are three separate types.
	/// </summary>
	[VspGuid("F61502FA-60F1-42FB-98DE-468AB86B32D3")]
	TSRV_026 = 72,

	/// <summary>
	/// Codes 72 to 79 run contiguously through this part of the list.
	/// </summary>
	[VspGuid("9CEEC59A-72D1-455E-B2DF-71B59E752FDF")]
	TSRV_027 = 73,

	/// <summary>
	/// GallezaTER (74) and Galleza_IVK_TER (97) are separate types.
	/// </summary>
	[VspGuid("AC083337-9168-4CAD-BA9C-6096B34E0F26")]
	GallezaTER = 74,

	/// <summary>
	/// The _1_2 suffix appears on several members (SPG761_1_2, SPT961_1_2, SPG762_1_2, SPG763_1_2),
	/// each with its own code.
	/// </summary>
	[VspGuid("A9DE791D-9D46-466B-9744-56E3DB6A663E")]
	SPG761_1_2 = 75,


	/// <summary>Архиватор ИМ2300 (для СПТ961)</summary>
	[VspGuid("83A0E769-EAB9-46D7-8573-7D677442AE95")]
	IM2300 = 76,


	/// <summary>ТСРВ-024М.</summary>
	[VspGuid("6D9E029D-F55A-4648-8502-33F3F26AA6D4")]
	TSRV_024M = 77,

	/// <summary>ТСРВ-026М.</summary>
	[VspGuid("0CDB918A-34B0-4FC7-931A-E2D303E35CC7")]
	TSRV_026M = 78,

	/// <summary>
	/// SPT943 (56), SPT943_Full (79) and SPT943_1 (115) are three distinct codes.
	/// </summary>
	[VspGuid("2DE5318E-8431-49F9-9116-CF265BF8511E")]
	SPT943_Full = 79,

	/// <summary>Описание прибора Galleza_MR_URSV_5XXC для прибора 197-ДВ-01-МР/РС/FD-02-00</summary>
	[VspGuid("011555F6-BA36-4C80-91CC-5FFE8BDD447F")]
	Galleza_MR_URSV_5XXC = 80,

	/// <summary>Протокол modbus(Типы устройств для доступа по стандартному MODBUS. Не каждое устройство о существовании которого знает УСПД вообще в эту базу попадёт)</summary>
	[VspGuid("EA071B2C-710D-4E38-95F7-FBB896448CE0")]
	Modbus = 81,

	/// Galleza MR URSV-311
	[VspGuid("E5B04ED7-62CF-46C5-8961-FE181142CDA4")]
	Galleza_MR_URSV_311 = 82,

	/// <summary>СПТ961.1 или два микроконтролера 961 СПТ в одном приборе.</summary>
	[VspGuid("DD3DD0FE-4917-4948-A726-C9F63E8D94C9")]
	SPT961_1_2 = 83,

	/// <summary>Galleza_MR_URSV_322</summary>
	[VspGuid("C60CDD9C-0382-4F78-B1C3-488BDA75EC53")]
	Galleza_MR_URSV_322 = 84,

	/// <summary>Galleza IVK-101</summary>
	[VspGuid("E0CE84C3-9C86-4370-94C6-15F66D64BFB3")]
	Galleza_IVK_101 = 85,

	/// Galleza IVK-103
	[VspGuid("1DED44B2-D888-4088-A782-4A482FA60BC0")]
	Galleza_IVK_103 = 86,

	/// <summary>
	/// EscoT and EscoT_MTR06 take consecutive codes 87 and 88.
	/// </summary>
	[VspGuid("6CF2F1B2-4373-4309-B879-26B2A2125EF0")]
	EscoT = 87,

	/// <summary>
	/// EscoT_MTR06 is a separate stored type, not a mode flag on EscoT.
	/// </summary>
	[VspGuid("8FF4DCF8-A8A3-49B5-939A-CF6EE19CA10D")]
	EscoT_MTR06 = 88,

	/// <summary>
	/// TEM104 (89), TEM104_TESMART (153), TEM104M (184), TEM104M1 (185) and TEM104K (278) are all
	/// distinct codes.
	/// </summary>
	[VspGuid("BF0806BC-EE62-44B2-BD5C-E6B78E1BFF77")]
	TEM104 = 89,

	/// <summary>
	/// Code 90 is taken here. The sequence then runs 91 to 99 without gaps.
	/// </summary>
	[VspGuid("DB00CA01-115D-4D0C-8CF7-FEF3B5BD817D")]
	Galleza_MR_URSV_1XXC = 90,

	/// <summary>ТСРВ-025</summary>
	[VspGuid("376FD76D-B2BF-430D-AAC7-6A83BBC0F7F6")]
	TSRV_025 = 91,

	/// <summary>ТСРВ-024М+</summary>
	[VspGuid("DC216477-2577-4CC1-B5A2-6214B5D40B8E")]
	TSRV_024M_Plus = 92,

	/// <summary>Драйвер для TV7.</summary>
	[VspGuid("4A3A5205-CF7E-44D9-A3F4-FA694AE48D12")]
	TV7 = 93,

	/// <summary>Модуль коммуникации ПЧ3АРТ.</summary>
	[VspGuid("7696C64F-9E9D-4205-9CE2-A4FF766AA9F5")]
	Pch3Art = 94,


	/// <summary>
	/// VKT_5 takes 96, directly after Communicator (95), which is declared at the top of the enum.
	/// </summary>
	[VspGuid("918E2D4F-010E-45CD-8407-3A33C82CF824")]
	VKT_5 = 96,

	/// <summary>
	/// Codes 97 to 99 are consecutive. No member uses 100, 101 or 102, and the list resumes at 103.
	/// </summary>
	[VspGuid("85C8F0C3-83FF-41BE-AF6D-CD177A1EC3BA")]
	Galleza_IVK_TER = 97,

	/// <summary>
	/// A separate type from Galleza_IVK_TER, despite the shared prefix.
	/// </summary>
	[VspGuid("63D088F6-E3C7-4D51-9514-277B5A7D49F6")]
	Galleza_IVK_TER_PROFI = 98,

	/// <summary>
	/// Galleza_EM_Expert (57) and this member (99) are stored separately.
	/// </summary>
	[VspGuid("94F44983-CCCD-4A72-8288-DF64008C9DA5")]
	Galleza_EM_Expert_M = 99,

	/// <summary>РСЧ-2М</summary>
	[VspGuid("E0E37737-53DA-46A7-A7E0-B44145B0E56A")]
	Galleza_RO_2M = 103,

	/// <summary>ЭР Профи.</summary>
	[VspGuid("247E2F4B-B711-4701-86CA-5C6FF5AC8482")]
	Galleza_EM_Profi_M = 104,

	/// <summary>ЭР Лайт</summary>
	[VspGuid("5582140B-6D1E-4ECD-A82B-E148020B5F9D")]
	Galleza_ER_Lite_M = 105,

	/// <summary>Multical602 Kamstrup https://www.kamstrup.com/ru-ru/heat-solutions/heat-meters/multical-602/</summary>
	[VspGuid("6F38A275-5AF8-45E0-9F37-1DCE7185B1C0")]
	Multical602 = 106,

	/// <summary>АПЗ-ТС1.1 https://www.npagroup.ru/catalog/teplo/queries/apz_ts11/</summary>
	[VspGuid("C32D256C-67D8-4AFC-B405-7EAFA74AE6B7")]
	ApzTs11 = 107,

	/// <summary>ИВК-102П</summary>
	[VspGuid("7802767D-B4F9-4211-AB3C-CDDF02A3729E")]
	Galleza_IVK_102P = 108,

	/// <summary>ТСРВ-042 (Экспресс)</summary>
	[VspGuid("5F1994E9-3BC8-434D-9516-12E7BB13A9DB")]
	TSRV_042 = 109,

	/// <summary>Теплосчетчик ЕВ20-3 https://ru.itron.com/-/media/ru-content-center/datasheets/residential-1/heat-meter/eu20-m.pdf</summary>
	[VspGuid("0F8D00F8-569E-4A15-8872-6F2B078F82E3")]
	EU20M = 110,

	/// <summary>
	/// Code 111 is not declared. This member takes 112, after EU20M at 110.
	/// </summary>
	[VspGuid("247809BD-F3D5-4FCA-9744-5D72919F91A5")]
	GallezaRbp = 112,

	/// <summary>СПТ-942.Полный 2020 года.</summary>
	[VspGuid("7681766C-A3AB-4C40-A94C-66A78DC57920")]
	SPT942_Full = 113,

	/// <summary>Драйвер для СПТ941.20 SW 2.1x.</summary>
	[VspGuid("08806480-48E4-4FB8-B2A3-38E2C9E0911B")]
	SPT941_20 = 114,

	/// <summary>
	/// Chosen after SPT941_20 (114). The codes continue without gaps up to 122.
	/// </summary>
	[VspGuid("45AFE599-4E80-4F7A-B850-5C6E95715727")]
	SPT943_1 = 115,

	/// <summary>
	/// SPG742 (116), SPG741 (47) and SPG740 (270) are three unrelated codes.
	/// </summary>
	[VspGuid("D0660A62-BD6E-46B8-B0F1-9CD40456C1AE")]
	SPG742 = 116,

	/// <summary>APS 79</summary>
	[VspGuid("C381EC48-4DD7-442E-91C5-1BC1C38A7507")]
	APS79 = 117,

	/// <summary>СПТ961.1/2M.</summary>
	[VspGuid("ACD9F005-35A6-400D-A9F2-00388D7089E9")]
	SPT961_1_2M = 118,

	/// <summary>Миртек-1-RU</summary>
	[VspGuid("DB0B72CD-019B-4F78-9BC4-80DD03AC3DDF")]
	MIRTEK_1_RU = 119,

	/// <summary>КАСКАД-1-МТ-1-М-РС485-ПДМ</summary>
	[VspGuid("27FFE9BA-23AD-4A9E-8E12-12EFF5192246")]
	KASKAD_1_MT = 120,

	/// <summary>ТСРВ-043.</summary>
	[VspGuid("6CB45568-EF7C-4C63-92AF-69CDC473EF9E")]
	TSRV_043 = 121,

	/// <summary>
	/// SPT944 and SPT962 take 122 and 123 next to each other.
	/// </summary>
	[VspGuid("7EA1BCD0-4C26-435D-A70B-A4FDD92C64CC")]
	SPT944 = 122,

	/// <summary>
	/// SPT961 (20), SPT961M (51), SPT961_1_2 (83), SPT961_1_2M (118) and SPT962 (123) are five
	/// distinct types.
	/// </summary>
	[VspGuid("5A575DD1-DB79-40DA-8830-4DE53FEF5EE4")]
	SPT962 = 123,

	/// <summary>Манометр цифровой ГРАН</summary>
	[VspGuid("1C47BB0B-5BC2-49C5-A65B-7A9116575EF9")]
	GRAN_KST = 124,

	/// <summary>
	/// GallezaControl takes 125. Unlike most entries nearby, it has no summary.
	/// </summary>
	[VspGuid("CFDEF1A8-655E-4427-B810-5A0BCC51D013")]
	GallezaControl = 125,

	/// <summary>Снегомер электронный ВКТ-9</summary>
	[VspGuid("AB30611C-2357-42F3-9117-D73E6C2C0A47")]
	VKT_9 = 126,

	/// <summary>Измеритель твердомера ЭМИТ-4</summary>
	[VspGuid("C8E3AC21-9674-4105-8A41-5CC355904FFD")]
	VKT_4 = 127,

	/// <summary>Измеритель твердомера ЭМИТ-4М</summary>
	[VspGuid("84CC465B-90B1-49FC-87DE-C4D96FF43001")]
	VKT_4M = 128,

	/// <summary>ТСРК</summary>
	[VspGuid("61BE1A20-7E41-47AE-BB8E-A2BB89EA636C")]
	GallezaTSRK = 129,

	/// <summary>
	/// Galleza_MR_URSV_011 (130) is separate from TSRV_010 and similar names. Only the value and
	/// GUID identify it.
	/// </summary>
	[VspGuid("B8E7BD3D-1F82-4CD4-B8EA-1EDCB0D29586")]
	Galleza_MR_URSV_011 = 130,

	/// <summary>Регистратор СТД(Самописец температуры)</summary>
	[VspGuid("064ECF35-6426-40B6-B6AC-0199556FE72E")]
	VTD = 131,

	/// <summary>Регистратор СТДВ(Самописец температуры/влажности)</summary>
	[VspGuid("5A086976-3050-426D-AE82-429E1AFBD43C")]
	VTD_V = 132,

	/// <summary>Регистратор СТДС</summary>
	[VspGuid("51A48EB3-FD99-4803-9229-41388C9DD252")]
	VTD_G = 133,

	/// <summary>Регистратор СТДЛ(Регистратор световой /Регистратор лабораторных испытаний)</summary>
	[VspGuid("25274530-12F6-4468-81CC-833EE0A03F2F")]
	VTD_L = 134,

	/// <summary>СТДУ(Регистратор температуры с универсальным входом)</summary>
	[VspGuid("95BDE52A-2C91-403C-8A46-CFD81D4C1772")]
	VTD_U = 135,

	/// <summary>СТДУВ(Регистратор температуры/влажности с универсальным входом)</summary>
	[VspGuid("354BE6E9-895E-48B6-A792-9D202C90072C")]
	VTD_UV = 136,

	/// <summary>КМ-9</summary>
	[VspGuid("DB1F7F16-6CF4-4B74-858F-24EE6CF931EE")]
	KM_9 = 137,

	/// <summary>Каратъ-306.</summary>
	[VspGuid("12217474-C7DD-4C5F-88ED-2A105473530B")]
	Karat306 = 138,

	/// <summary>СПГ762-1-2.</summary>
	[VspGuid("BF2BAD76-1578-42A7-9891-6D9AFE3019B0")]
	SPG762_1_2 = 139,

	/// <summary>ТМК-N30.</summary>
	[VspGuid("D7E7FE05-EEFB-47C2-911A-F8F6A146E429")]
	TMK_N30 = 140,

	/// <summary>ТМК-N130.</summary>
	[VspGuid("E7319958-D496-4BB4-BAD9-D54B7496EAF0")]
	TMK_N130 = 141,

	/// <summary>ТМК-N100.</summary>
	[VspGuid("856FEE61-8F3B-4423-9E1B-4B0174D0A71C")]
	TMK_N100 = 142,

	/// <summary>ТМК-N20.</summary>
	[VspGuid("CBCE03F8-E22C-40DF-8741-B9E400BD08DC")]
	TMK_N20 = 144,

	/// <summary>ТМК-N120.</summary>
	[VspGuid("9BE2CC9B-7C2E-4E1B-9944-3196F1BE9362")]
	TMK_N120 = 145,

	/// <summary>Майка-302Арт.</summary>
	[VspGuid("DD9D9275-6C80-4E24-B0E5-253E8999C656")]
	Mayak302Art = 146,

	/// <summary>
	/// Declared after Mayak302Art (146) but coded 143, filling the hole between TMK_N100 (142) and
	/// TMK_N20 (144). The list order is not the code order here.
	/// </summary>
	[VspGuid("D8077BE8-C422-4BA9-911E-574B33F01256")]
	Galleza_US_01 = 143,

	/// <summary>ВКТ-2М.</summary>
	[VspGuid("34766EAE-193E-492D-85AA-D74155560E88")]
	VKT_2M = 147,

	/// <summary>ЭР Lite вариант.</summary>
	[VspGuid("0A6DADCC-97DC-42AF-9941-7591E58C4D4F")]
	Galleza_ER_Lite = 148,

	/// <summary>ЭР LitePlus вариант.</summary>
	[VspGuid("AF65CCBB-4C1E-4B85-9BF2-5A7D11CB99AF")]
	Galleza_ER_Lite_Plus = 149,

	/// <summary>Galleza_MR_URSV_5XXN</summary>
	[VspGuid("783A61CA-5DB0-44C8-A4CC-73CB0321300A")]
	Galleza_MR_URSV_5XXN = 150,

	/// <summary>Сигнализатор Beluga Turtle.</summary>
	[VspGuid("5E8C55D6-47A2-4793-BAD8-6CA972B6C047")]
	Beluga_Segnetics = 151,

	/// <summary>Сигнализатор RT2010.</summary>
	[VspGuid("03A40664-B379-4B73-95A5-398CE10C7580")]
	RT2010 = 152,

	/// <summary>ТЕСМАРТ ТЕМ-104</summary>
	[VspGuid("D714FBD9-6652-4B46-AA05-0C87CA76BB78")]
	TEM104_TESMART = 153,

	/// <summary>ЭКСИС ТЕМ-106</summary>
	[VspGuid("7FBFCF43-A014-4488-8E18-1D60A9E803B4")]
	TEM106 = 154,

	/// <summary>ТЕСМАРТ ТЕМ-106, https://tesmart.ru/temp_resource/TEM-106.html</summary>
	[VspGuid("CFA9D475-287D-4999-88BA-64603B1279DF")]
	TEM106_TESMART = 155,

	/// <summary>Манометр ТМК-N12.</summary>
	[VspGuid("2020E3D2-D37C-4962-BC24-B110039D9246")]
	TMK_N12 = 156,

	/// <summary>Манометр ТМК-N13.</summary>
	[VspGuid("09452F47-D951-4024-9CE3-1F727ADC527E")]
	TMK_N13 = 157,

	/// <summary>Манометр ТМК-N1.</summary>
	[VspGuid("20E8E37D-31C1-44EC-974D-3B4961F3273C")]
	TMK_N1 = 158,

	/// <summary>Манометр ТМК-N2.</summary>
	[VspGuid("61C28635-C015-49FF-82A9-CECADA55AA4D")]
	TMK_N2 = 159,

	/// <summary>Манометр ТМК-N3.</summary>
	[VspGuid("9748B418-B0E6-4F5F-8B36-0CAE4A1937B7")]
	TMK_N3 = 160,

	/// <summary>Контроллер УНИМЕКС-КПР-М2</summary>
	[VspGuid("96305957-84B4-4FC3-97ED-597D9545DE15")]
	UNIMEX_KPR = 161,

	/// <summary>СК</summary>
	[VspGuid("32B02D4E-A3EC-40D8-A057-DE0834AD83FD")]
	Galleza_SK = 162,

	/// <summary>Тепловычислитель ТСРВ-Smart</summary>
	[VspGuid("4381EB36-01DF-43EC-86D5-D7BB13CF9603")]
	TSRV_SMART = 163,

	/// <summary>Температурный контроллер ТЕМ 116</summary>
	[VspGuid("B6C2F94C-B86E-4644-ABF0-474B49BDC975")]
	TEM116 = 164,

	/// <summary>УУ СКУ-01</summary>
	[VspGuid("66BE64BF-9AB3-437F-A11B-BF147BE686D9")]
	SKU_01 = 165,

	/// <summary>Сигнализатор SA-94/1</summary>
	[VspGuid("779E2C31-0971-4C1D-8E0C-ACF026C05909")]
	SA_94_1 = 166,

	/// <summary>Сигнализатор SA-94/2</summary>
	[VspGuid("C90BC56B-FA39-4B12-B9EC-B433FEC2C5BB")]
	SA_94_2 = 167,

	/// <summary>Сигнализатор SA-94/2М</summary>
	[VspGuid("11BEC37A-D176-474D-BB6E-1E9BA118D32F")]
	SA_94_2M = 168,

	/// <summary>Сигнализатор SA-94/3</summary>
	[VspGuid("3DE4218D-351C-4456-9B64-F036256FA1E2")]
	SA_94_3 = 169,

	/// <summary>Каратъ-940Арт</summary>
	[VspGuid("11E16F40-3C4A-4AD0-93AC-F272F5491A9A")]
	SPT940 = 170,

	/// <summary>
	/// Codes 171 and 172 continue the sequence from SPT940 (170).
	/// </summary>
	[VspGuid("96C98DB0-DBF9-45D2-B182-B267E6B97CDA")]
	TSRV_026M_03_50 = 171,

	/// <summary>
	/// SPG763 (22) and SPG763_1_2 (172) are distinct stored types.
	/// </summary>
	[VspGuid("94E19701-F81E-4BF3-B654-E786A823ECBA")]
	SPG763_1_2 = 172,

	/// <summary>Теплосчетчик Multical601 Kamstrup https://www.kamstrup.com/ru-ru/heat-solutions/heat-meters/multical-601 </summary>
	[VspGuid("72337220-245E-4F48-A7C9-882644261F1C")]
	Multical601 = 173,

	/// <summary>Калькулятор жидкости KAРАТ-963</summary>
	[VspGuid("66E1578B-26B1-4BA6-AEED-0911A797348D")]
	SPT963 = 174,

	/// <summary>Электронный тахометр ВЕГА ТП-11</summary>
	[VspGuid("F7B81AE4-1BE9-412E-BF96-5FDD3D608898")]
	VegaTP11 = 175,

	/// <summary>АСДТ</summary>
	[VspGuid("5B2777FB-3499-4DED-95FA-C70325840487")]
	GallezaASDT = 176,

	/// <summary>Температурный контроллер ФЛЮКС ТМК-N5
	/// Управляет внешней температурной нагрузкой по принципу ПИД-регулятора, настраиваемого по трём коэффициентам: NG (пропорциональный коэффициент), Tu (коэффициент интегрирования) Td (коэффициент дифференцирования).
	/// Работает в режимах СТАБИЛИЗАЦИИ и СЛЕЖЕНИЯ в режимах ОХЛАЖДЕНИЯ или НАГРЕВА, контроль скорости изменения текущего значения температуры
	/// </summary>
	[VspGuid("F65D7139-C496-48AF-9DA8-30327CB9D121")]
	TMK_N5 = 177,

	/// <summary>Теплосчетчик Multical66CDE Kamstrup https://blog.delta-x.ru/products/kamstrup/heat-meters/66cde </summary>
	[VspGuid("FCF0327C-C81C-4168-BE0E-A636E3A4B281")]
	Multical66CDE = 178,

	/// <summary>Каратъ-307.</summary>
	[VspGuid("DDA1E078-3DE5-4980-9136-5F3E034CC722")]
	Karat307 = 179,

	/// <summary>Теплосчетчик КАРАТ-СТВ-10 https://www.kara-t.ru/catalog/teplovychislitelnye-sistemy/teplovychislitel-karat-stv-10-tv-7-m </summary>
	[VspGuid("62EBD010-3637-438B-8D40-C5DB2BFDFD03")]
	TV7M = 212,

	/// <summary>Теплосчетчик Multical III Kamstrup https://www.kamstrup.com/ru-ru/heat-solutions/heat-meters/multical-it</summary>
	[VspGuid("74A287B6-D6EF-4AD4-B31A-975415C6FCD4")]
	MulticalIII = 180,

	/// <summary>Каратъ-308 https://www.kar-at.ru/catalog/teplosschetchiki-karat-306-i-karat-308/ </summary>
	[VspGuid("A3F89BCE-D9D9-4A8E-8315-C4F194C92317")]
	Karat308 = 181,

	/// <summary>МКТС-СБ-04.</summary>
	[VspGuid("443F93C3-36E5-4448-BA90-A39617FBC56E")]
	MKTS_SB_04 = 182,

	/// <summary>Меркурий-236 с Wi-Fi. https://www.incotex.com/products/smartgrid/Электросчетчики_однофазные_электронные_МЕРКУРИЙ/МЕРКУРИЙ_236_ART_L4</summary>
	[VspGuid("6647F514-7B4C-4745-82FC-93240D020998")]
	Mercury236 = 183,

	/// <summary>ЭКСИС ТЕМ-104М. http://www.exis.spb.ru/hotwater.htm </summary>
	[VspGuid("C3124E08-17A6-4A7C-853F-C7CDFF4759ED")]
	TEM104M = 184,

	/// <summary>ЭКСИС ТЕМ-104M1. http://www.exis.spb.ru/hotwater.htm </summary>
	[VspGuid("792463B8-B4D6-442B-9350-F3B00D6E9C95")]
	TEM104M1 = 185,

	/// <summary>Меркурий-234 с Wi-Fi. https://www.mercuryae.com/catalog/meter/smart/merkury_234/ </summary>
	[VspGuid("60CA9415-8DA6-4301-81FC-D0786F8CD0ED")]
	Mercury234 = 186,

	/// <summary>МКТС-СБ-05. Термометр сопротивления </summary>
	[VspGuid("F8D312C7-A6B9-491E-A678-551F8CDD55C8")]
	MKTS_SB_05 = 187,

	/// <summary>ИРГА Сигнализатор СО₂.</summary>
	[VspGuid("C384E7E4-62A9-412C-AE15-D2F2202A0E94")]
	Irga_2 = 188,

	/// <summary>РУ-01 </summary>
	[VspGuid("720C76FC-6E93-45AA-A6AC-086BC7BE7AEC")]
	Galleza_RU = 189,

	/// <summary>Батискаф ЕК270</summary>
	[VspGuid("A72097A1-8DA1-4D4F-8234-45604EF250E5")]
	EK270 = 190,

	/// <summary>
	/// Coded 191. Code 192 belongs to ADI, declared after EK270_LIS200 (193), so these three are
	/// not in numeric order in the list.
	/// </summary>
	[VspGuid("B181EB56-BFF9-487F-9FBF-4CD49B0B082B")]
	Galleza_MR_URSV_7XX = 191,

	/// <summary>
	/// EK270 (190) and EK270_LIS200 (193) are separate types. The 193 here precedes 192 in
	/// declaration order only.
	/// </summary>
	[VspGuid("5DFB99C5-D193-4B9C-9F4B-F7F8597B07C2")]
	EK270_LIS200 = 193,

	/// <summary>Стационарный акустический доплеровский измеритель течения, -008 версии. </summary>
	[VspGuid("5D7BB9DF-9D45-49B3-A0AB-D00BF0BED0B5")]
	ADI = 192,

	/// <summary>Тепловычислитель ТСВ 1-16.</summary>
	[VspGuid("1EA155E2-5B9A-406B-8BD1-59600AC865EA")]
	TSV = 194,

	/// <summary>АСПД-05. Многофункциональный источник питания. </summary>
	[VspGuid("72cd2625-6635-44cf-b61c-80c1a7e9a647")]
	Galleza_ASPD051A = 195,

	/// <summary>Измеритель сопротивления заземления ВИСТ </summary>
	[VspGuid("4DC7ADA2-06E5-4369-9705-494782E33A1D")]
	VIST = 196,

	/// <summary>Счетчик-Распределитель квартирный СКМ-2 https://www.kaleva.ru/products/skm-2 </summary>
	[VspGuid("BC53535E-6DB0-4DC6-9571-204CB6B740EE")]
	SKM_2 = 197,


	/// <summary>Индикатор проводимости грунта Akron-01.</summary>
	[VspGuid("21574D3F-F448-4957-9D51-963ABF60E6F4")]
	Akron_01 = 198,

	/// <summary>Искрозащитное реле цифровое КСР-БИ-03 https://четвэн.рф/prod/krm-bi-03 </summary>
	[VspGuid("B1CBBBB9-2244-46E4-A915-D211B4368790")]
	KSR_BI_03 = 199,

	/// <summary>Прибор контроля затяжки резьбовых соединений (динамометрический ключ). 0-5.6N.m http://www.tath56.ru/Devices/Item/65010</summary>
	[VspGuid("0938A238-1CCB-4BB6-BC87-86ACC99E4B91")]
	KM_5_6_I = 200,

	/// <summary>Компаратор напряжения «Мегомметр» </summary>
	[VspGuid("7605E3A7-CADD-4AE1-93B3-0F8BF824C7F6")]
	Magika = 201,

	/// <summary>Устройство пусковое универсальное АСВД-010</summary>
	[VspGuid("F54DB704-25A7-4844-8914-70015DFEA82C")]
	Galleza_ASVD_010 = 202,

	/// <summary>Устройство контроля изоляции РМ-5М</summary>
	[VspGuid("00C36C32-B7A7-4D8B-B2C5-C852946D61A5")]
	RM_5 = 203,

	/// <summary>Измеритель сопротивления заземления ТЕРОСС-ТМ</summary>
	[VspGuid("046EC6F5-8975-4F53-9E94-F65139461721")]
	Teross_TM = 204,

	/// <summary>Устройство тахометрирование передвижное ИРВИС-РС-4</summary>
	[VspGuid("DB442297-F0A1-4827-8D29-E4CD0AA73453")]
	Irvis_RS_4 = 205,

	/// <summary>
	/// Echo_R_02 (206), Echo_R_03_1 (207), Echo_R_03_2 (249) and Echo_R_03_3 (264) are each
	/// separate codes.
	/// </summary>
	[VspGuid("96F2764D-814B-4823-AC1F-2E9DBEFF0FDA")]
	Echo_R_02 = 206,

	/// <summary>
	/// The _1 suffix on Echo_R_03 does not match the numeric code's position among its siblings.
	/// </summary>
	[VspGuid("9A4A0E18-8AB1-414B-B991-BB80ABA015B6")]
	Echo_R_03_1 = 207,

	/// <summary>Устройство тахометрирование испытательное АСВ-П-02 ПРОФИ </summary>
	[VspGuid("67F61A40-F942-4EFF-8612-B409B21A8C89")]
	Galleza_ASSV2 = 208,

	/// <summary>
	/// Akron_02_2 takes 209. Akron_02_1 (265) and Akron_02_3 (266) were assigned much higher codes.
	/// </summary>
	[VspGuid("BC751737-B858-48F6-BCE4-433C36BDAAC0")]
	Akron_02_2 = 209,

	/// <summary>
	/// Galleza_MR_URSV_311 (82), this member (210) and Galleza_MR_URSV_311_Lora (258) are three
	/// distinct types.
	/// </summary>
	[VspGuid("572BBFE7-4B21-43C1-9491-31B88DA7ABF6")]
	Galleza_MR_URSV_311_Vega = 210,

	/// <summary>Снегомер электронный ВКТ-7М </summary>
	[VspGuid("AC563DE9-5095-40E5-B979-16662D0D1126")]
	VKT_7M = 211,


	/// <summary>PulsarWaterMeter (V6) DN 1/2-100 night leak DN 15-50 http://pulsarsystems.ru/product/jet1_clean/jet1_clean_voda/ https://pulsarsystems.ru/sites/default/files/ipr15ob_6.8_0.pdf </summary>
	[VspGuid("A32D0D6F-5A01-4426-BF61-02F9ED08507F")]
	PulsarWaterMeter_V6 = 213,

	/// <summary>PulsarGPRSRegistar (V2) DN 10-50 http://pulsarsystems.ru/product/jet1_clean/lonar_mt515/ https://pulsarsystems.ru/sites/default/files/ipr18ob_6.8_0.pdf </summary>
	[VspGuid("376398A4-9369-4029-8A9C-9DEA146949A3")]
	PulsarGPRSRegistar_V2 = 214,

	/// <summary>Pulsar2GSMRegistar без прошивки (V1.28), tcp-клиент DN 15-50 http://pulsarsystems.ru/product/jet1_clean/strij_radio/ https://pulsarsystems.ru/sites/default/files/ipr26ob_6.8_0.pdf </summary>
	[VspGuid("C44ED1C3-44F0-44B7-9D13-83FAF55F1912")]
	Pulsar2GSMRegistar = 215,

	/// <summary>PulsarWaterMeter (V1.9) DN 1/2-100 night leak DN 15-50 http://pulsarsystems.ru/product/comfort_jet/pulsar_2019/ https://pulsarsystems.ru/sites/default/files/ipr07ob_7.6_0.pdf </summary>
	[VspGuid("1E8F8A02-36D9-4DD4-8B62-448F99D8E9E3")]
	PulsarWaterMeter_V1_9 = 216,

	/// <summary>Электронный регулятор ВЭРТ-1-К12М-(ЗИМА) https://kip70.ru/ertel/vert_1_k12m/ </summary>
	[VspGuid("08D9411B-56C7-4030-B696-DDE33578D2A2")]
	VTE_1_K12M = 217,

	/// <summary>Pulsar HeatMeter UltraSonic (V3.7) PulsarHeatCounter T60 D65 http://pulsarsystems.ru/product/comfort_heat/ https://pulsarsystems.ru/sites/default/files/ipr06ob_7.6_1.pdf </summary>
	[VspGuid("63A11DFB-ADD4-4D64-9B3C-65611A721741")]
	PulsarHeatMeterUltrasonic_V37 = 218,

	/// <summary>Pulsar HeatMeter UltraSonic (V3.1) PulsarHeatCounter Т60 Т94 L(70,110,50) W(87,107) D(50,65,110,20,74,100)http://pulsarsystems.ru/product/hz_pulsar/ https://pulsarsystems.ru/sites/default/files/ipr19ob_6.8_0.pdf </summary>
	[VspGuid("6288C445-BE86-47B8-B35B-A7FD44B91D49")]
	PulsarHeatMeterUltrasonic_V31 = 219,

	/// <summary>Trap ASPD-05X-P DN1/2-1М3/h http://www.forwin.ru/trap-aspd-05x-5.html </summary>
	[VspGuid("4694C69F-43ED-498B-90AA-6B78FCBCFC6B")]
	ASPD05XP = 220,

	/// <summary>Pulsar HeatMeter UltraSonic (V3.1) PulsarHeatMeter 24M 2L http://pulsarsystems.ru/product/radio/teplo_24/ </summary>
	[VspGuid("4D635F51-3B79-4380-89BE-4610BD74E984")]
	PulsarRadio_24M = 221,

	/// <summary>Pulsar-16M http://pulsarsystems.ru/product/radio/tsifra_16/</summary>
	[VspGuid("1D5DBE93-1ED3-474E-B781-608AF46D1D03")]
	Pulsar_16M = 222,

	/// <summary>Pulsar-2M http://pulsarsystems.ru/product/radio/pulsar-2/ </summary>
	[VspGuid("74FD6C12-6C7D-4995-9DEF-0E864DF25528")]
	Pulsar_2M = 223,

	/// <summary>Pulsar-4M http://pulsarsystems.ru/product/radio/pulsar-4/</summary>
	[VspGuid("44F4D3B1-72B2-403E-A7E2-C3FDE16B0EA4")]
	Pulsar_4M = 224,

	/// <summary>Pulsar-6M http://pulsarsystems.ru/product/radio/pulsar-6/ </summary>
	[VspGuid("73C0EDE7-6EE0-4037-82DD-B53E458B5BDE")]
	Pulsar_6M = 225,

	/// <summary>Pulsar-10M http://pulsarsystems.ru/product/radio/pulsar-10/ </summary>
	[VspGuid("7149E8E9-D5AA-4A17-B6F2-FED6957AAA71")]
	Pulsar_10M = 226,

	/// <summary>Электронный регулятор ВЭРТ-1-Р14ХМ- 236(600С) https://kip70.ru/ertel/vert_1_r14x/</summary>
	[VspGuid("E4175A61-E51C-42D4-97B0-8A774F96D958")]
	VTE_1_P14XM_236 = 227,

	/// <summary>STU-1-2 https://www.control.ru/calculator/stu-1-2 </summary>
	[VspGuid("7D6D2734-7AEB-42CF-9685-A3159405AB4F")]
	STU_1_2 = 228,

	/// <summary>Электронный регулятор ВЭРТ-2-Р14ХМ-238(600С) https://kip70.ru/ertel/vert_2_r14x/ </summary>
	[VspGuid("2081FCAB-1632-4304-9264-07FADFB02944")]
	VTE_2_P14XM_238 = 229,

	/// <summary>Электронный регулятор ВЭРТ-1-К3-227 https://kip70.ru/ertel/vert_1_k3/</summary>
	[VspGuid("B0D1C492-32E2-40AB-9348-F640A70615EF")]
	VTE_1_K3_227 = 230,

	/// <summary>Электронный регулятор ВЭРТ-2-Р15ХМ-239(450С) https://kip70.ru/ertel/vert_2_r15x/ </summary>
	[VspGuid("204B1D31-1829-48F8-8205-E64FDC74A030")]
	VTE_2_P15XM_239 = 231,

	/// <summary>Электронный регулятор ВЭРТ-1-Р15ХМ-237(450С) https://kip70.ru/ertel/vert_1_r15x/</summary>
	[VspGuid("DFD6B327-3875-4700-AA52-3AE7552852DA")]
	VTE_1_P15XM_237 = 232,

	/// <summary>Электронный регулятор ВЭРТ-1-Р14Х-234(600С) https://kip70.ru/ertel/vert_1_r14x-2/</summary>
	[VspGuid("08F02BCF-223A-4958-A157-732AF911C295")]
	VTE_1_P14XM_234 = 233,

	/// <summary>Электронный регулятор ВЭРТ-1-Р15Х-235 https://kip70.ru/ertel/vert_1_r15x-2/ </summary>
	[VspGuid("A2C18492-9FB8-4662-9593-FA26CB7C811E")]
	VTE_1_P15XM_235 = 234,

	/// <summary>Электронный регулятор ВЭРТ-1-Р14Х-229(600С) https://kip70.ru/ertel/vert_1_r14x-3/ </summary>
	[VspGuid("EDF45784-A0A0-4EF5-B2C4-C07419A79A8E")]
	VTE_1_P14X_229 = 235,

	/// <summary>Vega-2KM v.1.8  (Vega_Pressure_Gauge) http://www.dvd.spb.ru/datchik-dl-8.html </summary>
	[VspGuid("DA635269-DF80-447A-9B13-DA4E39F5119B")]
	URG2KM_2 = 236,

	/// <summary>Vega-2KM v.3.1 (Vega_Pressure_Gauge) https://dvd.spb.ru/prod/urov_electron/datchik_pressure_Vega-2KM/ </summary>
	[VspGuid("4D7F7095-06D6-42C3-B4F4-2D99B6491222")]
	URG2KM_3 = 237,


	/// <summary>STU-1-3 https://www.control.ru/calculator/stu-1-3 </summary>
	[VspGuid("8B424535-7ED9-42A5-AA1C-7D45803386B1")]
	STU_1_3 = 238,

	/// <summary>PulsarWaterMeter (V1.1) DN 1/2-100 night leak DN 15-50 http://pulsarsystems.ru/product/comfort_jet/ https://pulsarsystems.ru/sites/default/files/ipr02ob_7.5_3.pdf </summary>
	[VspGuid("7DBC7436-5E84-4DC6-A056-7F07A6FCC8D2")]
	PulsarWaterMeter_V1_1 = 239,

	/// <summary>Pulsar2GPRSRegistar (V2) http://pulsarsystems.ru/product/jet1_clean/strij_mt/ https://pulsarsystems.ru/sites/default/files/ipr18ob_6.8_0.pdf </summary>
	[VspGuid("49F7D5CF-A95F-47DB-A36D-2D9591ABBE49")]
	Pulsar2GPRSRegistar = 240,

	/// <summary>Электромагнитный расходомер Waterflux 3070 DN 15-2600 https://www.sentech.ru/catalog/ykflowmetr/19036/ </summary>
	[VspGuid("6A5F8D98-1BD0-4031-A0A1-8C50BCDEA418")]
	WATERFLUX_3070 = 241,

	/// <summary>PulsarWaterMeter (M) http://pulsarsystems.ru/product/comfort_jet_electronic/comfort+_2019/</summary>
	[VspGuid("38B9A51C-3EE2-40D1-A230-24CC773D4EEF")]
	PulsarWaterMeter_M = 242,

	/// <summary>PulsarGPRSRegistar (V3) http://pulsarsystems.ru/product/jet1_clean/strij_hr/ https://pulsarsystems.ru/sites/default/files/manual-ipr21ob_8.3_0.pdf </summary>
	[VspGuid("3BA384E9-A013-4C78-9CD2-7F22BEE08353")]
	PulsarGPRSRegistar_V3 = 243,

	/// <summary>Электромагнитный расходомер OPTIFLUX 2050 (20-2000) C https://www.optiflux.ru/catalog/OPTIFLUX_2050/ </summary>
	[VspGuid("E86A3CBC-C9B5-41A1-AE58-02AD53A41423")]
	OPTIFLUX_2050 = 244,

	/// <summary>Ультразвуковой расходомер OPTISONIC 3400 (для жидких сред 15–600мм) https://www.optiflux.ru/catalog/OPTISONIC_3400/</summary>
	[VspGuid("2C57E31F-D815-4104-AA18-1452341F1DA1")]
	OPTISONIC_3400 = 245,

	/// <summary>Pulsar HeatMeter UltraSonic (V4.2) PulsarHeatCounter Т60 Т94 (65-50-18) L(70,110,50) W(87,107) http://pulsarsystems.ru/product/hz_pulsar/ https://pulsarsystems.ru/sites/default/files/specifications-pdf-ipr27ob_8.3_1.pdf </summary>
	[VspGuid("3047A0A9-F7DC-4422-8551-3BA3B62C8523")]
	PulsarHeatMeterUltrasonic_V42 = 246,

	/// <summary>Pulsar HeatMeter UltraSonic (V4.0) PulsarHeatCounter Т60 Т94 (65-50-18) L(70,110,50) W(86,106) http://pulsarsystems.ru/product/hz_pulsar/ https://pulsarsystems.ru/sites/default/files/ipr20ob_7.1_3.pdf </summary>
	[VspGuid("65C8D519-F1F1-4115-8BF8-B3815EA36875")]
	PulsarHeatMeterUltrasonic_V40 = 247,

	/// <summary>Pulsar HeatMeter UltraSonic V2.9 PulsarHeatCounter Т65 Т94 (D65) http://pulsarsystems.ru/product/hz_pulsar/ https://pulsarsystems.ru/sites/default/files/manual-ipr20ob_8.10.pdf </summary>
	[VspGuid("346574B6-4078-4F05-89EB-62DFFE8849E2")]
	PulsarHeatMeterUltrasonic_V29 = 248,

	/// <summary>
	/// Codes 250 to 255 are not used by any member. The next declared value is TERM_02 at 256.
	/// </summary>
	[VspGuid("4A66BB51-4822-47A3-9E2E-4628A14B9C1E")]
	Echo_R_03_2 = 249,


	/// <summary>
	/// Numbering resumes at 256 after the gap following 249.
	/// </summary>
	[VspGuid("899BA042-1FDD-44A3-8DAE-5C6DCC052FC8")]
	TERM_02 = 256,

	/// <summary>
	/// Galleza_ASPD051A (195) and Galleza_ASPD056R (257) are separate types.
	/// </summary>
	[VspGuid("699A56A3-A8CC-410A-A0BF-D5908BCD107A")]
	Galleza_ASPD056R = 257,

	/// <summary>
	/// A separate stored type from the other MR_URSV_311 variants.
	/// </summary>
	[VspGuid("9D551F26-5165-412F-99BF-37FD0E2C42E9")]
	Galleza_MR_URSV_311_Lora = 258,


	/// <summary>Электромагнитный расходомер SITRANS F M MAG 6000 (DSL&AML)</summary>
	[VspGuid("EBD04F64-7F5A-47BC-A7FC-B0BF2933B3D6")]
	SITRANS_F_M_MAG_6000 = 259,

	/// <summary>
	/// A separate type from SITRANS_F_M_MAG_6000 (259).
	/// </summary>
	[VspGuid("F07F0FF5-6B27-4701-9317-10D6AB661F17")]
	SITRANS_F_C_MASS_6000 = 260,

	/// <summary>
	/// TMK_N90 and TMK_N60 join the TMK_N family, whose other members sit in the 140s, 150s and
	/// 177.
	/// </summary>
	[VspGuid("49629D0D-15B7-4DB9-A08A-B4E3D6D6A68B")]
	TMK_N90 = 261,

	/// <summary>
	/// Code 262, adjacent to TMK_N90 in the list only by insertion order.
	/// </summary>
	[VspGuid("0AD66708-1DE0-4026-8747-42E0A7F77D02")]
	TMK_N60 = 262,

	/// <summary>
	/// Code 263, inserted between Echo variants that use other codes.
	/// </summary>
	[VspGuid("839B77E1-E1FB-4987-922A-BC005AA816B7")]
	Echo_As_01 = 263,

	/// <summary>
	/// Code 264, third of the Echo_R_03 codes (207, 249, 264).
	/// </summary>
	[VspGuid("1CF862C1-ACA0-495C-8A49-EC2E28E4DDD3")]
	Echo_R_03_3 = 264,

	/// <summary>
	/// Akron_02_1 (265) has a higher code than Akron_02_2 (209).
	/// </summary>
	[VspGuid("90F33D39-126E-43E4-97D0-69F97C460FAE")]
	Akron_02_1 = 265,

	/// <summary>
	/// Code 266.
	/// </summary>
	[VspGuid("C3A0B308-AEB7-49DA-B450-AA89DBF20145")]
	Akron_02_3 = 266,

	/// <summary>LGK410</summary>
	[VspGuid("C9F358EA-53D3-46AA-8EF8-29C0778ECD9F")]
	LGK410 = 267,

	/// <summary>
	/// VKG_2 (268) and VKG_3T (274) are separate types.
	/// </summary>
	[VspGuid("49B6B982-E461-43A5-9AE8-7E449A3BF622")]
	VKG_2 = 268,

	/// <summary>
	/// The PulsarHeatMeterUltrasonic variants are not numbered in version order: V45 is 269, V44 is
	/// 271 and V46 is 275.
	/// </summary>
	[VspGuid("0BACF9B7-4924-4745-812A-DCC8D020214C")]
	PulsarHeatMeterUltrasonic_V45 = 269,

	/// <summary>
	/// Code 270. It is not adjacent to SPG741 (47) or SPG742 (116).
	/// </summary>
	[VspGuid("C7DA6BD0-359B-40A9-A5AA-945A9A882C74")]
	SPG740 = 270,

	/// <summary>
	/// Code 271.
	/// </summary>
	[VspGuid("980E7AFD-A6E8-4AE5-8D24-D2DB788F6635")]
	PulsarHeatMeterUltrasonic_V44 = 271,

	/// <summary>
	/// V46_OD (272) and V46 (275) are separate types.
	/// </summary>
	[VspGuid("9076165E-DA07-4017-B87F-67C3CEED7305")]
	PulsarHeatMeterUltrasonic_V46_OD = 272,

	/// <summary>
	/// PulsarRegistar_3K_V1 (273) and PulsarRegistar_3K_V2 (331) are distinct.
	/// PulsarIoTRegistar_3K_V1 (334) is another separate type.
	/// </summary>
	[VspGuid("C0011B93-68A0-4396-902F-92BAE3E48591")]
	PulsarRegistar_3K_V1 = 273,

	/// <summary>
	/// Code 274.
	/// </summary>
	[VspGuid("306F2F8C-2AB8-4D7A-8500-263207DD6913")]
	VKG_3T = 274,

	/// <summary>
	/// Code 275.
	/// </summary>
	[VspGuid("56625D7F-1ECD-4D2E-B7A9-87FB9D78AA3A")]
	PulsarHeatMeterUltrasonic_V46 = 275,

	/// <summary>
	/// Code 276.
	/// </summary>
	[VspGuid("4CEBCBCC-7DF6-4B7D-B212-552626B63391")]
	MasterFlow_MF_Ix = 276,

	/// <summary>
	/// Code 277.
	/// </summary>
	[VspGuid("E00481F1-A67A-43BF-9130-9E251795502B")]
	UVP_280 = 277,

	/// <summary>
	/// Code 278, one of several TEM104 variants.
	/// </summary>
	[VspGuid("2DDA94D8-32EE-403B-B429-145BF065CEDB")]
	TEM104K = 278,

	/// <summary>
	/// Code 279.
	/// </summary>
	[VspGuid("400E6856-1F5F-4D15-9017-C3A1C566DE06")]
	PRAMER_TS_100 = 279,

	/// <summary>
	/// Code 280. The Mechanical series is distinct from the Ultrasonic series.
	/// </summary>
	[VspGuid("E8255917-DBB9-4A41-82F9-ED722BC4D392")]
	PulsarHeatMeterMechanical_V15 = 280,

	/// <summary>
	/// Code 281.
	/// </summary>
	[VspGuid("7B3BFD2C-1B6A-4926-83BF-66BC895FCA4C")]
	TSSh_1M_02 = 281,

	/// <summary>
	/// PulsarWaterMeter V6 (213), V1_9 (216), V1_1 (239) and V1_20 (282) are all separate codes.
	/// </summary>
	[VspGuid("5E23CA28-D9E2-4105-B01F-2E54255593CE")]
	PulsarWaterMeter_V1_20 = 282,

	/// <summary>
	/// Code 283.
	/// </summary>
	[VspGuid("473B7339-FFAD-4A0F-8DA6-5C84F6F45E22")]
	TST_1M = 283,

	/// <summary>
	/// The _bat variants are stored as types of their own: Galleza_ER_Lite_M (105) and this member
	/// (284).
	/// </summary>
	[VspGuid("F4A0541A-FA32-45A4-BB6D-BFB1B17E4648")]
	Galleza_ER_Lite_M_bat = 284,

	/// <summary>
	/// Galleza_SK (162) and Galleza_SK_bat (285) are separate codes.
	/// </summary>
	[VspGuid("232CD7E0-C12D-4EEA-8A71-E3B720EA0132")]
	Galleza_SK_bat = 285,
	/// <summary>
	/// ECL_Comfort_310 (286) and ECL_Comfort_210 (312) are separate types.
	/// </summary>
	[VspGuid("20B667D9-23CE-42A5-9247-AE73B9D294E6")]
	ECL_Comfort_310 = 286,

	/// <summary>
	/// OWEN_TRM_1032 (287) is separate from the 1032M_X1 and 1032M_X2 members (321, 322).
	/// </summary>
	[VspGuid("5E1D4C5F-93FE-421C-8DF0-1FEA7CA673D2")]
	OWEN_TRM_1032 = 287,

	/// <summary>
	/// Code 288.
	/// </summary>
	[VspGuid("17836A48-8AEA-4ABC-8681-F3E3EE20BAB9")]
	OWEN_TRM_232M = 288,

	/// <summary>
	/// Code 289.
	/// </summary>
	[VspGuid("0B6CE707-A692-4A6B-B16E-32230AE0F83F")]
	OWEN_TRM_1033 = 289,

	/// <summary>
	/// Code 290.
	/// </summary>
	[VspGuid("74069AF6-7512-43A2-AEB7-20F9139D428B")]
	Galleza_RG = 290,

	/// <summary>
	/// The Piterflow members take consecutive codes 291 to 295.
	/// </summary>
	[VspGuid("AD9A463F-8DEF-4449-9267-EFCAA35D5138")]
	Piterflow_RS = 291,

	[VspGuid("817EBFC6-3237-46AA-B71E-09B222BFBCB7")]
	Piterflow_K = 292,

	/// <summary>
	/// Code 293.
	/// </summary>
	[VspGuid("35F4017A-6AF1-49B9-AA87-ADD0BC160EE8")]
	Piterflow_T1 = 293,

	/// <summary>
	/// Code 294.
	/// </summary>
	[VspGuid("382F23CF-BE2D-47F4-9671-23D05427C38B")]
	Piterflow_T3 = 294,

	/// <summary>
	/// Code 295.
	/// </summary>
	[VspGuid("1693A2A9-5D6D-453A-9180-FAE2561BD5B7")]
	Piterflow_SV = 295,

	/// <summary>
	/// Code 296.
	/// </summary>
	[VspGuid("CB2A9142-928A-4F3F-83EC-D37296FD6C07")]
	ELDIS_EL_1203 = 296,

	/// <summary>
	/// TSV (194) and TSV_1_V2 (297) are separate types.
	/// </summary>
	[VspGuid("BF9F2477-1CC7-4FE7-9E4B-FD7266D11B34")]
	TSV_1_V2 = 297,

	/// <summary>
	/// SKM_2 (197) and SKM_2_V2 (298) are separate types.
	/// </summary>
	[VspGuid("F552C305-23C8-42F8-8765-D64456064D62")]
	SKM_2_V2 = 298,

	/// <summary>
	/// Code 299.
	/// </summary>
	[VspGuid("670E3D6E-7869-4EE8-B8DF-77ACEB8566D4")]
	PLOT_3M = 299,

	/// <summary>
	/// Code 300.
	/// </summary>
	[VspGuid("2FCECE3D-7B1A-4F20-A403-F8A52F8E505A")]
	APZ_3420 = 300,

	/// <summary>
	/// Code 301.
	/// </summary>
	[VspGuid("6E056D38-A4D7-4CCD-B390-B6124A920538")]
	NEO_TERM_EKT_PRO = 301,

	/// <summary>
	/// Galleza_ER_Lite_M (105), Galleza_ER_Lite_M_bat (284) and this member (302) are three
	/// codes.
	/// </summary>
	[VspGuid("3A11124A-9EE8-40D5-9852-F4B3DCF1CA18")]
	Galleza_ER_Lite_M_D = 302,

	/// <summary>
	/// Code 303.
	/// </summary>
	[VspGuid("89CF2D12-0E54-49E0-99D0-3D0A22197C2B")]
	UVR_011 = 303,

	/// <summary>
	/// Electronic_V2 (304) takes a lower code than Electronic_V1 (305).
	/// </summary>
	[VspGuid("DDD7BE14-001D-4F48-B50E-9784ABC46AE4")]
	PulsarWaterMeterElectronic_V2 = 304,

	/// <summary>
	/// Code 305.
	/// </summary>
	[VspGuid("D44954FC-4651-49A9-A7F0-98BA18A4B21D")]
	PulsarWaterMeterElectronic_V1 = 305,

	/// <summary>
	/// Stored separately from Mercury230 (67). Records of either type are matched only by their own
	/// code or GUID.
	/// </summary>
	[VspGuid("DE2A74A5-146E-49B3-A25C-4A67B61A9A61")]
	Mercury230_no_profile = 306,

	/// <summary>
	/// Code 307.
	/// </summary>
	[VspGuid("47AA7B01-4128-47BE-AAA1-E28E45102DD4")]
	RT_05 = 307,

	/// <summary>
	/// TVK_01 and TVK_02 take consecutive codes 308 and 309.
	/// </summary>
	[VspGuid("6AEEC700-D012-4AB7-830E-320791F9A335")]
	TVK_01 = 308,

	[VspGuid("3AF28315-C6E9-4E8A-A1A9-FC84D2D7F94F")]
	TVK_02 = 309,

	/// <summary>
	/// Code 310.
	/// </summary>
	[VspGuid("9BE86B1A-C678-437E-8058-BC33BD5960B5")]
	MICONT_186 = 310,

	/// <summary>
	/// Code 311.
	/// </summary>
	[VspGuid("136A3C28-DCF3-430D-AECA-D5024EE9EC10")]
	RusFlow = 311,

	/// <summary>
	/// Code 312.
	/// </summary>
	[VspGuid("5CD6E950-0D88-4A16-91E0-8ABB387D2BEF")]
	ECL_Comfort_210 = 312,

	/// <summary>
	/// TSRV_044_PRO (313) and TSRV_044_LITE (362) are separate types.
	/// </summary>
	[VspGuid("34DE4565-8ECF-4E40-9182-2776B5279BE8")]
	TSRV_044_PRO = 313,

	/// <summary>
	/// PulsarHeatMeter_V9 (314) and PulsarHeatMeter_V8 (316) are out of version order, with
	/// Ultrasonic_V2 (315) between them.
	/// </summary>
	[VspGuid("DAC918DB-866F-421D-A8DB-C8CDCC90A841")]
	PulsarHeatMeter_V9 = 314,

	[VspGuid("91AF2BED-FBCA-4B6A-B09F-4D66B4AB7E6E")]
	PulsarHeatMeterUltrasonic_V2 = 315,

	/// <summary>
	/// Code 316.
	/// </summary>
	[VspGuid("3437077F-A298-4A36-BBF8-B22C1F04900A")]
	PulsarHeatMeter_V8 = 316,

	/// <summary>
	/// Code 317.
	/// </summary>
	[VspGuid("0568CC62-B3E5-4B99-A035-94DF7E3C2F95")]
	TEM05M = 317,

	/// <summary>
	/// KaratCompact_2_223 (318) takes a lower code than KaratCompact_2_213 (319).
	/// </summary>
	[VspGuid("4C20658C-04AA-40EC-9A2E-E64D253D5B76")]
	KaratCompact_2_223 = 318,

	[VspGuid("254BCBB9-4DC5-4183-AFE3-48DDF9A7C9F7")]
	KaratCompact_2_213 = 319,

	/// <summary>
	/// STREAMLUX_SLS_720F (320) and STREAMLUX_SLD_850 (355) are separate types.
	/// </summary>
	[VspGuid("B80C6FCC-7059-4BEC-9E8D-1C1F57976392")]
	STREAMLUX_SLS_720F = 320,

	/// <summary>ОВЕН ТРМ1032М с входом Pt100</summary>
	[VspGuid("1032010F-E1F5-45F4-8F04-B95F31243164")]
	OWEN_TRM_1032M_X1 = 321,

	/// <summary>ОВЕН ТРМ1032М с входом ТУ20</summary>
	[VspGuid("77C18039-5037-43D1-9F40-BAF343E563D7")]
	OWEN_TRM_1032M_X2 = 322,

	/// <summary>https://pulsarsystems.site/product/iot-pulsar/strij-iot/strij-iot/ </summary>
	[VspGuid("393EEC01-758D-4F68-88DD-95FD15B7FF72")]
	PulsarIoTReceiver = 323,

	/// <summary>https://pulsarsystems.site/product/iot-pulsar/voda-iot/voda/ </summary>
	[VspGuid("DFD91726-A342-443D-A51F-A9A30BB533C0")]
	PulsarIoTWaterMeter_V1 = 324,

	/// <summary>https://pulsarsystems.site/product/voda-iot/voda-elektronniy-iot/ </summary>
	[VspGuid("9AD92D72-236C-4125-ACF3-8CDE4A29D62C")]
	PulsarIoTWaterMeterElectronic_V2 = 325,

	/// <summary>Регулятор ОВЕН ПР200-5</summary>
	[VspGuid("191A8FFC-080D-4C3E-858B-4E5932F24133")]
	OWEN_PR200_5 = 326,

	/// <summary>Регулятор ОВЕН ПР100 24В</summary>
	[VspGuid("10778639-6586-41DE-8B88-DAED9C8C31E1")]
	OWEN_PR100_24_0804_03_1 = 327,

	/// <summary>Тепловычислитель ТСРВ-024М.isp</summary>
	[VspGuid("6A9B3551-4810-4B75-A4B8-EE8721742A02")]
	TSRV_024M_New = 328,

	/// <summary>Pulsar-registar-6K_Mx(v2.30)</summary>
	[VspGuid("32171027-968A-4D69-8985-DF666234294A")]
	PulsarRegistar_6K_V1 = 329,

	/// <summary>Сигнализатор SA-94/3А</summary>
	[VspGuid("77726EE1-1C7D-4631-8AA2-5DE1F432DEF3")]
	SA_94_3A = 330,

	/// <summary>Pulsar registar 3K_Mx V2.20</summary>
	[VspGuid("8757BC22-3590-4DE3-B232-8A23CE4BD27B")]
	PulsarRegistar_3K_V2 = 331,

	/// <summary>PulsarRegister-10-16K-M</summary>
	[VspGuid("4157471F-F630-4189-B8D7-783A3E7CD8B5")]
	PulsarRegistar_10_16K_V1 = 332,

	/// <summary>Водосчетчик Пульсар М IoT 2022</summary>
	[VspGuid("39797068-D309-477E-AE97-0F9C392F027F")]
	PulsarIoTWaterMeterElectronic_V1 = 333,

	/// <summary>Pulsar-registar-3K-Mx V1.5</summary>
	[VspGuid("32C93088-688B-4469-90A8-BDDBEB0ED4BE")]
	PulsarIoTRegistar_3K_V1 = 334,

	/// <summary>
	/// Code 335, the only IoT heat meter member.
	/// </summary>
	[VspGuid("71E764DB-5C7E-4A3B-8850-C777E0730574")]
	PulsarIoTHeatMeterCompact_V1 = 335,

	/// <summary>Pulsar_iot_Registar-2K-1</summary>
	[VspGuid("5A6F8AFE-9A8A-442F-89DE-5C7D5F463497")]
	PulsarIoTRegistar_2K_V1 = 336,

	/// <summary>Pulsar-iot-registar-3K-Mx-Mini V1.25</summary>
	[VspGuid("663E88AE-F7A8-427A-A3E1-701EA0618AAF")]
	PulsarIoTWaterMeterMini_V1 = 337,

	/// <summary>Регулятор ОВЕН ПР200-1</summary>
	[VspGuid("1739CFD6-60F2-4C8A-BDC0-1A4527A555E3")]
	OWEN_PR200_1 = 338,

	/// <summary>Регулятор ОВЕН ПР200-2</summary>
	[VspGuid("292D9949-CA59-4C20-8903-DC12CFEDA390")]
	OWEN_PR200_2 = 339,

	/// <summary>Регулятор ОВЕН ПР200-3</summary>
	[VspGuid("3A7B5A8B-AE32-4F11-9653-40D9DC4DCB5A")]
	OWEN_PR200_3 = 340,

	/// <summary>Регулятор ОВЕН ПР200-4</summary>
	[VspGuid("4EBF82ED-1645-4359-BA6A-D4D09022C809")]
	OWEN_PR200_4 = 341,

	/// <summary>Регулятор ОВЕН ПР200-8</summary>
	[VspGuid("858AA990-647B-4333-A3E2-11FE42838AD1")]
	OWEN_PR200_8 = 342,

	/// <summary>
	/// The 1F4T and 3F4T electric meters take codes 343 and 344.
	/// </summary>
	[VspGuid("3D5DB9A0-0143-43C9-9CC1-AB85CC5225DE")]
	PulsarIoTElectricMeter_1F4T_V1 = 343,

	/// <summary>
	/// Code 344.
	/// </summary>
	[VspGuid("F8409456-4B84-45D4-A24B-192E0C372052")]
	PulsarIoTElectricMeter_3F4T_V1 = 344,

	/// <summary>
	/// Code 345.
	/// </summary>
	[VspGuid("48923F27-4CE9-42F5-A546-B280BC23ADE6")]
	PulsarIoTHeatDistributor_URT = 345,

	/// <summary>
	/// The OWEN_PR100 variants are spread over 327, 346, 347 and 348. Each suffix combination is a
	/// distinct type.
	/// </summary>
	[VspGuid("7A7C0340-8DE4-4E7A-8C57-235346109A40")]
	OWEN_PR100_230_0804_01_1 = 346,

	/// <summary>
	/// Code 347.
	/// </summary>
	[VspGuid("AF23338D-A4B8-4549-9619-AD1388A9C3AF")]
	OWEN_PR100_24_1208_03_1 = 347,

	/// <summary>
	/// Code 348.
	/// </summary>
	[VspGuid("CFA50DB1-0BEB-4F98-9FBB-EDB0233300C5")]
	OWEN_PR100_230_1208_01_1 = 348,

	/// <summary>
	/// Code 349, separate from EscoT (87).
	/// </summary>
	[VspGuid("B9FD4341-4836-4264-BA9F-356C05F9BF1E")]
	Esco_TM_3E = 349,

	/// <summary>
	/// Code 350.
	/// </summary>
	[VspGuid("480C768F-1060-421F-9C07-5003C4DE938E")]
	Esco_Terra_M = 350,

	/// <summary>
	/// TSRV_043 (121) and TSRV_043_New (351) are distinct stored types.
	/// </summary>
	[VspGuid("FCE04AD3-061B-470F-96D5-84D1493C4541")]
	TSRV_043_New = 351,

	/// <summary>
	/// Code 352.
	/// </summary>
	[VspGuid("AFAF0B0B-E17A-4CF1-BDB8-23574519577D")]
	Esco_R = 352,

	/// <summary>
	/// Code 353.
	/// </summary>
	[VspGuid("9CA2D2FE-E543-48CE-8DB2-79F7CD1524D9")]
	Pulse_STK = 353,

	/// <summary>
	/// Code 354.
	/// </summary>
	[VspGuid("C257BBD6-90BA-4CB4-8B51-62ACC3EFBB54")]
	VoStok = 354,

	/// <summary>
	/// Code 355.
	/// </summary>
	[VspGuid("E0BDC45D-4BEE-4ABA-8270-60F01B1172E6")]
	STREAMLUX_SLD_850 = 355,

	/// <summary>
	/// VegaSI11 (356) and VegaSI11_rev2 (358) are separate types, with VegaSI12 (357) between them.
	/// </summary>
	[VspGuid("609E1969-96CC-424B-B747-DF1784A5F288")]
	VegaSI11 = 356,

	[VspGuid("B05971C8-FBA3-42F8-94D8-FA6B07F45A2B")]
	VegaSI12 = 357,

	/// <summary>
	/// Code 358.
	/// </summary>
	[VspGuid("9AE8094D-027B-43FD-85E5-B5C78CFCCAD4")]
	VegaSI11_rev2 = 358,

	/// <summary>
	/// Codes 359 to 361 cover three PulsarWaterMeter types.
	/// </summary>
	[VspGuid("37DA505D-7470-4F75-96BC-DAD1F1888302")]
	PulsarWaterMeterStandart = 359,

	[VspGuid("760DB616-72FE-4326-981A-85500E8E1AE4")]
	PulsarWaterMeterStandartUltrasonic = 360,

	[VspGuid("C6299275-6DB2-4E25-8EB2-BBA1FEA4212E")]
	PulsarWaterMeterRS485 = 361,

	/// <summary>
	/// Code 362.
	/// </summary>
	[VspGuid("29383FC2-7229-48EB-A325-25E88410FFF2")]
	TSRV_044_LITE = 362,

	/// <summary>
	/// Code 363.
	/// </summary>
	[VspGuid("3688C2A3-CD8D-4DE8-9AEA-80D778C07D61")]
	PSCH4TM_05MK = 363,

	/// <summary>
	/// The Mini V1 and V2 types (364, 365) are distinct from PulsarIoTWaterMeterMini_V1 (337).
	/// </summary>
	[VspGuid("3EF6FBD6-543D-4DA3-93A8-35315081CEE5")] // pulsar-sir-mini/пульсар-сир-мини-v1/
	PulsarWaterMeterMini_V1 = 364,

	[VspGuid("9925B5EB-22D3-48B2-A1CA-43E1E07542DB")] // pulsar-sir-mini/пульсар-сир-мини-v2/
	PulsarWaterMeterMini_V2 = 365,

	/// <summary>
	/// SVTU_10M_Mx (366), SVTU_10M_5Mx (376) and SVTU_10M_Mx_RP (377) are separate types.
	/// </summary>
	[VspGuid("1C9DFACE-904F-420E-AB12-203463776F72")]
	SVTU_10M_Mx = 366,

	/// <summary>
	/// The SevenKT members take 367 to 370. The _old variant has the highest of these codes.
	/// </summary>
	[VspGuid("2978F90B-E5EF-43F1-A103-051B7B922D98")]
	SevenKT_442 = 367,

	[VspGuid("37DDAE3C-0968-4827-AD73-EADBC8311E57")]
	SevenKT_240 = 368,

	[VspGuid("B3201DBB-3B67-4C2B-A493-29ADFE0F6965")]
	SevenKT_444 = 369,

	/// <summary>
	/// Code 370. It is a separate type from SevenKT_442 (367).
	/// </summary>
	[VspGuid("FAAF7213-BBE6-44EC-BC77-186A1AD9EC12")]
	SevenKT_442_old = 370,

	/// <summary>
	/// Akron_01 (198) and Akron_01M (371) are separate types.
	/// </summary>
	[VspGuid("D70A6A23-BB1F-4ADF-8845-702F083327D1")]
	Akron_01M = 371,

	/// <summary>
	/// Code 372.
	/// </summary>
	[VspGuid("8EEF8AE7-82B1-4E8D-B25B-A4F541C6E993")]
	PulsarHeatMeterStandart = 372,

	/// <summary>
	/// Code 373.
	/// </summary>
	[VspGuid("89AEE7D0-4935-4207-BAD8-1F9145717BF5")]
	TS220_LIS200 = 373,

	/// <summary>
	/// Teplo3 (374) and Teplo3V (375) are separate types.
	/// </summary>
	[VspGuid("6DE2344E-AA95-4076-9D8D-DB07115FA7C3")]
	Teplo3 = 374,

	[VspGuid("0052FCAD-A952-4E4B-A828-C83A95100097")]
	Teplo3V = 375,

	/// <summary>
	/// Code 376.
	/// </summary>
	[VspGuid("56C4E724-F115-4C30-9FB3-88B3B8D9980E")]
	SVTU_10M_5Mx = 376,

	/// <summary>
	/// Code 377.
	/// </summary>
	[VspGuid("0EAEE920-794B-4514-AFFF-2C1708F93402")]
	SVTU_10M_Mx_RP = 377,

	/// <summary>
	/// Code 378. Irga_2 (188) is a separate type.
	/// </summary>
	[VspGuid("C3020493-C6CD-4ECE-94E5-AB7A702BE8CF")]
	Irga_2_OLD_AS485_Master = 378,

	/// <summary>МАП50А (КЕДР); not in the catalogue, listed by EquipTypeHelper.InitDefines.</summary>
	MAP50A_KEDR = 379,

	/// <summary>МАП110/МАП110М (КЕДР).</summary>
	MAP110_MAP110M_KEDR = 380,

	/// <summary>МАП110/МАП110М-2 (КЕДР).</summary>
	MAP110_MAP110M_2_KEDR = 381,

	/// <summary>МАП110М БОЦШ ТИПСЕ (КЕДР).</summary>
	MAP110M_BOCSH_TIPSE_KEDR = 382,

	#region codes used by other parts that the catalogue does not register
	// Names other parts (drivers, services, forms, update) compare with; auto-numbered after 382, no VspGuid,
	// not in EquipTypeHelper.EquipTypeMakers, so catalogue loading never looks them up.
	ABC_TEST_RG, Acccg2030_1_5, AlphaGalleza, AlphaGalleza_I, AlphaGalleza_R, Aspd051A, Aspd0D51A, Assv030V2,
	AssvDtg, AssvLoopback, AssvServer, AutoRANG, AviaTechModBusRTU, BARKAN_PG, BKSDirectWay_sku_1, BKV, BMRZ,
	BR300, BekspribolPRTMBeluga, Bkgm, BminControlPanelTrk, Bmz, BmzTsm, CAS108_T43_IP67_LoRaWAN_class_C_FP,
	CDA, CE102, CEP, CPSE_VAE, CalculationExpense943, CalculationExpense943Our, CalculationSPT943, Carat_315,
	Carat_315_ECO_1, Catus, Celsia_TWM_PL_1, Celsia_TWM_PL_1_818, Celsia_TWM_PR_1, D2_Magika,
	D2_Magika_ModbusRTU, DER_4_Version_1_1, DER_4_Version_1_2, DKS_RV_A, DSR, DanfossPressureModbusRTU,
	DanfossPressureModbusTcp, Day, DiamaRs485_1, DiamaRs485_2, DiamaRs485_3, DriverVA, EKARRD02_8dDI_5dDO_1aAI,
	EKIP, EL104_U2_DCAB_2TPV1_3TPR_1VIH_10IN1_1, EL_1203_ELDIS, EM3, ER_Topaz, ESCO_MTR_06, ESIKI, ESVG,
	ESVG_Migr, EXP, Elf112, Elf118, Elf26_12, ElfProkat10, ElfProkat9, Elster2, ElsterGasLIS200,
	ElsterGasModbus, ElsterGasTS220LIS200, Eltm, Emis_Mt8821, Energomera1_2, Enikon, EscoModemConcentrator,
	Estafeta, EvromexTcu01_1, FlowArchive, FlowMeter, GALLEZA_ER, GALLEZA_ER_L, GALLEZA_ER_M, GALLEZA_KPR,
	GALLEZA_TSBGM_VKT_2M, GALLEZA_TSRV, GALLEZA_TSRV_5, GALLEZA_TSRV_5_1, GALLEZA_X14, GALLEZA_X15, GE82_1,
	GE82_6, GPSDSP, Galleza21, GallezaMRUDriver_RSV_5xxN, GallezaS3MT, GallezaUR216, Gkm,
	HYDRALINK_TM1_4_5dDI_1AI, IC2, IDIG, IDelFa, IEP02, IEP03, IEP03Cl, IEP03K, IEP03m, IEP04, IEP04m, IES,
	IES5, IES6, IES7, IGK, IGSM, IKA, IKA149, IKA49, IKSPR, IMO, IOP, IOPSh, IPAS, IPE, IPP, IPTV, IRD,
	IRGAU_AS_485, IRGAU_II, IRMS, IRVIS_RK_IA_M, ISOT, ISOT2, ISOT3, ISTer_DG_VE, ISTer_DG_VR, ISTer_DG_VS, IVK,
	IVKE, IVP4, IVP6, IVTM_7_M1_07, IVTM_7_M2_07, IVTM_7_M5_01, IVV4, IVV40, IZA100, IZA118, IZA119, IZA122,
	IZA134, IZA137, IZA138, IZA138d, IZA138m, IZA203, IZA205, IZA220, IZC, InsTEL_MM, IoT_MDV125, IoT_MDV160,
	IoT_MDV200, IrisGallezaWifi, IrisSmodem2, IrisSmodem2Binary, IrvisRk20x, Ittm, Ivk101, Ivk102, Ivk102p,
	Ivk103, IvkTer, IvkTerMtr02, IvkTerSet4tm03, KEDR, KEDR_DKRF, KPD4, KSR_BI03_1_2_3_1d4, Kabel19_1, Kabel22,
	KamstrupMulticalCDE, KamstrupMulticalIII, KaratCompact, KaratCompactNew, Karat_84, Karat_M, Karat_RS,
	Karat_RSN, LTC, LTCv2, LenzEKT_PRO_ModBusRTU, LineSensor, LoRaGallezaModem, LoRaGallezaWmod, LoRaVegaGas,
	LoRaVegaMagFlow, LoRaVegaPulse, LoRaVegaUltraFlow, LogikaRV7, Luch1, Luch2, M300, M4ModbusP, M4ModbusS,
	MACH_1, MARS, ME10M_US_20119, ME10M_US_Ex, ME15M_US_20119, ME15M_US_Ex, MICON_R_500M, MIRES, MIS5049_RS485,
	MJTS_1, MK10x, MKS_304_W5_H_110, MKS_304_W5_H_115_200, MKS_304_W9_H_110_115_200_dn_65_532,
	MKS_G_II_dn_50_100, MKS_G_I_II_dn_125_300, MKS_W5_H_110_115_200, MKS_W5_H_110_115_200_dn_65_532_TDK_r1,
	MKS_W9_H_h110, MKS_W9_H_h115, MKS_W9_H_h200, MKTS_177, MK_II_5_x_4, MMR5R, MMR8, MMR8BSh, MP400, MP410,
	MP420, MT5212, MTZ2000, Magika_RS, Matris, Mercury, Mercury203, Mercury233, MercuryTc, Mercury_200,
	Mercury_CC1, Mercury_CC4, Merkuriy, Merkuriy3, Merkuriy_v2, Metran300, MicontModbusRTU_ASCII, Mikromag_E,
	Mk302_Art, Mkp2, Mkts, Mkts0, Mkts1, Mkts1Ts, Mkts2, ModbusRtuDriver, ModbusTcpDriver, ModemGsm_Sim340,
	MonthArchive, MonthArchiveOur, Mtr_v04, Mtr_v06, MultiMK_II_5_x_15, Multical6xx_ZRD, Mx1ModeT, NARTIS,
	OPTIFLUX_2k2_4k2, OPTIMASS_3ax, OPTIMASS_4ax, OVNET_M_1A, OgorozX3, OpcClient, Owen, PG, PIEZUSModBusRTU,
	PIPETEL, PO3, PR100, PR100_10119, PR200, PR200_10119, PRT_M_10119, PRT_USTU_10119, PRT_USTU_30119,
	PULSAR_EL1F, PULSAR_EL3F, PULSAR_HEAT, PULSAR_LIQUID, PULSAR_WA_COLD, PULSAR_WA_FIRE, PULSAR_WA_FM,
	PULSAR_WA_HOT, PUZ, Pch3ArtPhase, PersonalNotice, Pkg3, Pramer503, Pramer513, Pramer513_4m, Pramer513_4m_v2,
	Pramer603, Pramer606, Pramer606_2m, Pramer606_3m, PramerDm0F, PramerModbusRTU, Prisma_M, Prisma_M_Sv,
	PulsarIoT, PulsarM, RS485, RSV_Boiler, RSV_Boiler_3, RV23_I_dn_250_300, RV23_I_dn_25_32, RV23_I_dn_40_200,
	RV23_PI_U_PI_P_dn_250_300, RV23_PI_U_PI_P_dn_25_32, RV23_PI_U_PI_P_dn_40_200, RadiodeviceRV7,
	RadiodeviceRV7M, Rbp, Ro, Ro2, Ro2m, Ro2vent, Rsl, Rsl3, Rsl3C, Rslc, Rt, RusFlowModbusRTU_ASCII, Rus_Mt1,
	RvaM, RvaVram, SA94VAE, SA94VAE_AL12, SA94VI, SBI, SGD_120_IoT, SGD_180_IoT, SGD_60_IoT, SGD_IoT_1_2_PG,
	SGD_IoT_1_2_RJ, SGD_IoT_3, SGU, SG_A_AP_250, SG_A_AP_25_150, SHT_900x, SHT_900x_RS485, SI11_RX3xx,
	SI12_D200, SI13_TRM200, SIGNUR_KIVT, SIGNUR_KIVT_M, SIGNUR_M, SIGNUR_P, SIGNUR_T, SILKON_304_ModbusRTU,
	SKAT_RV_A_837, SKAT_RV_A_851, SKAT_RV_A_853, SMART_Modem_030, SMART_Modem_031, SPIRT2_1, STREAM_RV_M, SVTC,
	SVTU_10M_M5, Ser36M04R08, Set4tm3, SetModbusRTU, SevenKT, SevenKT_443, Smolensk_ECO_2, SpBus, SpdBlock,
	SpectrM10, SpectrM5, SpectrumModule3, StreamluxModbusRTU_ASCII, StreamluxModbusRTU_SLD_850, T210,
	T210_10119, T210__37_F0, TASIC, TASNP, TEM_005M2, TEM_05, TEPLOCOM_100_Ethernet, TEPLOCOM_100_Rs_485,
	TEPLOSET, TERM_21_1_ModbusRTU, TESSPulsar, TESSPulsarAC_DC, TESSPulsarDCDC, TESS_M, TESS_NP_M, TMK_Mass,
	TP11_TRM200, TRT, TRV_043, TSK2, TSK3_f60_ModbusRTU, TSK_T1E1, TSK_TSKP_T1E1, TSK_V3_10_ModbusRTU,
	TSK_V3_10_ModbusRTU_HX, TSK_V3_20_ModbusRTU, TSK_V3_TSKU, TSK_V3_U_ModbusRTU, TSM, TSM32, TSMD, TSPICF,
	TSPICFIST, TSPICT, TSRV_010_MT200DS, TSRV_024M_PlusPlus, TSRV_025_025M, TSV_1_hline, TSV_D_V2, TSV_D_V2_1,
	TSV_V2, TSV_V2_1, TV7_01, TV_7_4, TV_7_ECO_3, TWprm, Teplocom_Cloud, Ter, TermalHydro3000, TermalHydro4000,
	Terminal232, Teross_V_RS485, TesmartRTm7, TesmartTemK, Tm04, Tm_v03, TmrA, TmrI, TrmK, Tsrv011, Tsrv020,
	Tsrv022, Tsrv030, Tsrv034, Tv8, TvpdmPs01, Tvpv5m, Tvpv7m1, TvpvDb0F, TvpvDb0FPs, UO, UPSTK14, UPZ, URSV023,
	URSV31x, USPD52, US_01, UVR011ModBusRTU, Undefined, Unknown, Upsv, Ursv010m, Ursv020, Ursv021, Ursv022,
	Ursv024, Ursv110, Ursv1xx, Ursv311, Ursv322, Ursv5xx, Ursv5xxC, Ursv_neznam4, Ursv_neznam5, Usio, Uspd,
	UspdJ, UspdV, VEGA10_RG, VEGA20_RGL4, VIRTUAL, VIST_INVAR, VKT4_128, VKT4_192, VKT_11, VKT_7_2,
	VKT_7_Special, VKT_7_VKT11, VPT_9_8, VTD_1_ECO, VTD_UV_M, VTE_1, VTP_1_3_ECO,
	VZLDT_TSRV_044_v2, VZLDT_TSRV_044_v2_plat, VemEx, VikarDI_KM5_MOC7_Ex, Vite_200, Vite_201, Vite_210,
	Vite_210_Rom_Pump_Board, Vite_211, Vite_220, Vite_221, Vite_222_3, Vkg, Vkg3, Vkt1, Vkt7_1350, Vkt7_545,
	Vkt7_855, VktA2208, VktA2401, VktVram, Vng, VngA, VoStokModbus, VtKRT, Vtk, VtmVektor,
	Vzpq2, WATER_TEST_RG, WB_240BIoT_6mmMotor_RJ_45, WB_245BIot, WEIListIteration3, WL_RV23, WL_RV23_10_16K,
	WSN, Wake, Watcon, WaterMeterPlunger, ZM3, kSpA, kSpV, km_5_200, km_5_203, km_5_60, ВКГ, Лайт_1_ЭФ3ЭЭ7,
	СПГ761, СПГ762, СПГ763, Соло, Старт, ТМТ110, Терем
	#endregion
}
