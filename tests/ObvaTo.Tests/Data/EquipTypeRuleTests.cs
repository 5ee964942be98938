using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using Xunit;

namespace ObvaTo.Tests.Data
{
    public class EquipTypeRuleTests
    {
        /// <summary>
        /// Under a group connection a type is offered only for the connection kinds its catalogue entry lists
        /// (EquipTypeInfo.ConnectionTypes), as the equipment form and the web service's type list ask.
        /// </summary>
        [Fact]
        public void TypeIsRefusedForAConnectionKindItDoesNotList()
        {
            InitHelperOfData.Init();
            using var uow = new UnitOfWork(VspDataHelper.XpoDictionary);
            var maker = EquipTypeHelper.EquipTypeMakers[EquipTypeCodeEnum.SPT961];
            var listed = maker.EquipTypeInfo.ConnectionTypes.First(it => it.Key != ConnectionTypeEnum.None && it.Value != ConnectionTypeCaseEnum.None).Key;
            var notListed = ConnectionTypeHelper.ConnectionTypes.Keys.First(it => it != ConnectionTypeEnum.None && maker.EquipTypeInfo.GetConnectionTypeCase(it) == ConnectionTypeCaseEnum.None);

            Assert.True(EquipTypeHelper.AllowEquipType(maker, new DbGroupConnection(uow) { Type = (int)listed }));
            Assert.False(EquipTypeHelper.AllowEquipType(maker, new DbGroupConnection(uow) { Type = (int)notListed }));
        }

        /// <summary>
        /// The desktop's connection editor offers a type the groups of the kinds its catalogue entry lists for the
        /// case it asks (ConnectionTypeCaseEnum.GroupConnection, IsAlone): TSRV-024 lists the ASDV adapter for both
        /// cases and TFTP only on its own.
        /// </summary>
        [Fact]
        public void ConnectionEditorOffersTheGroupsOfTheKindsATypeListsForTheCase()
        {
            InitHelperOfData.Init();
            var info = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.TSRV_024);

            var inGroup = ConnectionTypeHelper.GetConnectionTypes(info, ConnectionTypeCaseEnum.GroupConnection);
            var alone = ConnectionTypeHelper.GetConnectionTypes(info, ConnectionTypeCaseEnum.IsAlone);

            Assert.Contains(ConnectionGroupTypeEnum.ASDV, inGroup);
            Assert.DoesNotContain(ConnectionGroupTypeEnum.Internet_TFTP, inGroup);
            Assert.Contains(ConnectionGroupTypeEnum.Internet_TFTP, alone);
        }

        /// <summary>
        /// SPE542's averaging time of 60 (UnitCode14) makes its main half-hour archive 14718 an hourly one, as
        /// OnGetTableSpan does for the other averaged tables.
        /// </summary>
        [Fact]
        public void Spe542MainArchiveIsHourlyWhenTheAveragingTimeIs60()
        {
            InitHelperOfData.Init();
            var info = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.SPE542);
            var settings = new EquipSettingsInfo();
            settings["UnitCode14"] = "60";

            Assert.True(info.GetTableSpan(settings, info.Tables[14718]) == ArchiveTimeSpan.FromTimes(1, 0, 0));
        }

        /// <summary>
        /// SPT961M reads its heat and pressure units from the two-character code of UnitCode1 that its settings
        /// list offers: "11" is Gcal and kgf/cm2.
        /// </summary>
        [Fact]
        public void Spt961MFieldUnitsFollowTheTwoCharacterUnitCode()
        {
            InitHelperOfData.Init();
            var info = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.SPT961M);
            var fields = info.Tables.Values.SelectMany(it => it.Fields).Where(it => it.Settings?.MeasureUnitGroup != null).ToList();
            var energy = fields.First(it => it.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy);
            var pressure = fields.First(it => it.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure && !it.Name.StartsWith("dPт"));
            var settings = new EquipSettingsInfo();
            settings["UnitCode1"] = "11";

            Assert.Equal(MeasureUnitTypeEnum.GigaCalorie, info.GetTableFieldSettings(energy, settings)?.MeasureUnit.Type);
            Assert.Equal(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, info.GetTableFieldSettings(pressure, settings)?.MeasureUnit.Type);
        }

        /// <summary>
        /// TSRV-020/021's and TSRV-022/023's archive heat takes the heat unit of UnitCode1, whose list offers
        /// GJ (TJ) ("0") and Gcal (Tcal) ("1"), with the scale of UnitCode2, as TSRV-027 does.
        /// </summary>
        [Theory]
        [InlineData(EquipTypeCodeEnum.TSRV_020_021)]
        [InlineData(EquipTypeCodeEnum.TSRV_022_023)]
        public void TsrvHeatFollowsTheHeatUnitCode(EquipTypeCodeEnum type)
        {
            InitHelperOfData.Init();
            var info = EquipTypeHelper.FindEquipType(type);
            var heat = info.Tables.Values.SelectMany(it => it.Fields).First(it => it.Name.StartsWith("W"));
            var settings = new EquipSettingsInfo();
            settings.Units1 = 1;
            settings.Units2 = 0;

            Assert.Equal(MeasureUnitTypeEnum.GigaCalorie, info.GetTableFieldSettings(heat, settings)?.MeasureUnit.Type);
            settings.Units2 = 1;
            Assert.Equal(MeasureUnitTypeEnum.TeraCalorie, info.GetTableFieldSettings(heat, settings)?.MeasureUnit.Type);
        }

        /// <summary>
        /// The settings check of TSRV-024 reads a fourth version part only for 76.30.9; a three-part version
        /// 76.30.9 is reported as an unknown version instead of throwing.
        /// </summary>
        [Fact]
        public void Tsrv024SettingsCheckReportsAThreePartVersionAsUnknown()
        {
            InitHelperOfData.Init();
            var info = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.TSRV_024);

            var result = info.CheckEquipSettings(new EquipSettingsInfo { Version = "76.30.9" }, EquipSettingsCheckReasonEnum.Present);

            Assert.True(result.HasFlag(EquipSettingsCheckResultEnum.NoVersion));
        }

        /// <summary>
        /// The URSV-31x LoRa type defines and reads only its version and serial number, so settings with a known
        /// version pass its check.
        /// </summary>
        [Fact]
        public void Ursv311LoRaSettingsWithAKnownVersionPassTheCheck()
        {
            InitHelperOfData.Init();
            var info = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.Galleza_MR_URSV_311_Vega);

            var result = info.CheckEquipSettings(new EquipSettingsInfo { Version = "78.0.10" }, EquipSettingsCheckReasonEnum.Present);

            Assert.Equal(EquipSettingsCheckResultEnum.Ok, result);
        }

        /// <summary>
        /// IM2300's unit-code replies 49402 and 49444 skip a blank entry (a trailing comma, or two commas in a row)
        /// and still store the other unit codes.
        /// </summary>
        [Fact]
        public void Im2300UnitCodeRepliesSkipABlankEntry()
        {
            InitHelperOfData.Init();
            var info = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.IM2300);
            var process = new EquipSettingProcessInfo(EquipSettingProcessReasonEnum.RefreshAll, 0, new EquipSettingsInfo());

            info.ProcessEquipSettingResponses(process, new List<RequestDef>
            {
                new RequestDef { ParamId = 49402, Value = "\t17,145,49,129,65,\f" },
                new RequestDef { ParamId = 49444, Value = "\t151,,17,17,33,39\f" },
            });

            var settings = process.EquipSettingsInfo;
            Assert.Equal(new[] { 1, 1, 1, 1, 1 }, Enumerable.Range(1, 5).Select(i => settings[i]));
            Assert.Equal(new[] { 1, 1, 1, -1, 1, 1 }, new[] { 8, 9, 10, 11, 12, 13 }.Select(i => settings[i]));
        }

        /// <summary>
        /// IM2300's Qo is a volume flow (archived in a volume flow unit, compared with Qmax and Qmin): the point editor
        /// offers it for a channel's volume flow, not for its volume.
        /// </summary>
        [Fact]
        public void Im2300QoIsOfferedAsTheVolumeFlowOfAChannel()
        {
            InitHelperOfData.Init();
            var info = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.IM2300);
            var channel = new SchemeChannelInfo(new SchemeInfo(), new SchemeChannelKey(SchemeChannelTypeEnum.HVS));

            Assert.Contains(info.GetPossibleMeasureParams(channel.SchemeParams[CommonParamEnum.ExpenseVolume], MeasureTypeEnum.Archive, (MeasureSystem)null), it => it.Name == "Qo1");
            Assert.DoesNotContain(info.GetPossibleMeasureParams(channel.SchemeParams[CommonParamEnum.Volume], MeasureTypeEnum.Archive, (MeasureSystem)null), it => it.Name == "Qo1");
        }

        /// <summary>
        /// Tank volume min, max and average are values of their interval, like the level's: RSL-2xx's parameter journal
        /// and UR-2xx's interval archive give a scheme no running total of them.
        /// </summary>
        [Theory]
        [InlineData(EquipTypeCodeEnum.GallezaRSL_2XX, 42948)]
        [InlineData(EquipTypeCodeEnum.GallezaUR_2XX, 45147)]
        public void TankVolumesOfAnIntervalHaveNoTotal(EquipTypeCodeEnum type, int tableId)
        {
            InitHelperOfData.Init();
            var info = EquipTypeHelper.FindEquipType(type);

            Assert.All(new[] { "Vмин1", "Vмакс1", "Vср1" }, name => Assert.Null(info.FindField(info.FindMeasureParam(name), info.Tables[tableId], true)));
        }

        /// <summary>
        /// Irga-2's temperature fields take the unit chosen in UnitCode5: its list offers °C ("0") and K ("1").
        /// </summary>
        [Fact]
        public void Irga2TemperatureFieldsFollowTheKelvinUnitCode()
        {
            InitHelperOfData.Init();
            var info = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.Irga_2);
            var temperature = info.Tables.Values.SelectMany(it => it.Fields)
                .First(it => it.Settings?.MeasureUnitGroup?.Type == MeasureUnitGroupTypeEnum.Temperature);
            var settings = new EquipSettingsInfo();
            settings["UnitCode5"] = "1";

            Assert.Equal(MeasureUnitTypeEnum.Kelvin, info.GetTableFieldSettings(temperature, settings)?.MeasureUnit.Type);
        }

        /// <summary>
        /// TVK-01's archive masses M1 and M2 are masses: the archive view shows them in the mass unit asked
        /// for (2.5 t as 2500 kg), as the web service's and the desktop's archive views ask MakeView.
        /// </summary>
        [Fact]
        public void Tvk01ArchiveMassIsShownInTheMassUnitAskedFor()
        {
            using var database = new PgTestDatabase();
            var tableInfo = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.TVK_01).FindArchiveTable(ArchiveTypeEnum.Hour);
            using var db = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);
            using var bag = db.CreateSessionBag<UnitOfWork, UnitOfWork>();
            var classInfo = tableInfo.GetXPClassInfo(bag, ArchiveTableTypeEnum.Present);
            var time = new ArchiveTimeStamp(tableInfo.Span, new DateTime(2024, 3, 5, 14, 0, 0));
            var row = (DbBaseArchivePresent)classInfo.CreateNewObject(bag.SessionSpData);
            row.Key.EquipId = 7;
            row.Key.TimeStamp = time.ToInt();
            row.SetMemberValue("M1", 2.5);
            var kilograms = new Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> { [MeasureUnitGroupTypeEnum.Weight] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.KiloGram] };

            var view = PresentHelper.MakeView(bag, new DbEquip(bag.SessionSpDef) { Id = 7 }, new TableInfoBag(tableInfo), new ArchiveTimeStampInterval(time, time),
                new List<DbBaseArchivePresent> { row }, new List<EquipSettingsInfo>(), kilograms, false);

            Assert.Equal(2500.0, Convert.ToDouble(view.Rows.Single().GetMemberValue("M1")), 9);
        }
    }
}
