/*
 * These tests pin the rules of helper types with known values: unit conversion, a request's XML
 * round trip, the password policy, merging of account settings, archive row counts, message code
 * equality, copying of web view settings and the order of rights.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using Xunit;

namespace ObvaTo.Tests.Data
{
    /// <summary>Rules of the helper types the data jobs and the services rest on (no database).</summary>
    public class DataTypesTests
    {
        [Fact]
        public void MeasureUnitsConvertThroughTheBaseUnitOfTheirGroup()
        {
            // 1 MWh is 0.859845 Gcal, checked to 6 decimal places.
            Assert.Equal(0.859845, MeasureUnitHelper.Convert(1, MeasureUnitTypeEnum.MegaWattHour, MeasureUnitTypeEnum.GigaCalorie), 6);
            Assert.Equal(1, MeasureUnitHelper.Convert(4.1868, MeasureUnitTypeEnum.GigaJoule, MeasureUnitTypeEnum.GigaCalorie), 9);
            // 1 GJ is 1/3.6 MWh, checked to 5 decimal places.
            Assert.Equal(1 / 3.6, MeasureUnitHelper.Convert(1, MeasureUnitTypeEnum.GigaJoule, MeasureUnitTypeEnum.MegaWattHour), 5);
            Assert.Equal(2500, MeasureUnitHelper.Convert(2.5, MeasureUnitTypeEnum.MeterCubic, MeasureUnitTypeEnum.Liter), 9);
            // Offset units: kelvin and degrees Celsius.
            Assert.Equal(26.85, MeasureUnitHelper.Convert(300, MeasureUnitTypeEnum.Kelvin, MeasureUnitTypeEnum.Celsius), 9);
            Assert.Equal(274.15, MeasureUnitHelper.Convert(1, MeasureUnitTypeEnum.Celsius, MeasureUnitTypeEnum.Kelvin), 9);
            // A volume cannot be turned into energy, so the call throws.
            Assert.Throws<InvalidOperationException>(() => MeasureUnitHelper.Convert(1, MeasureUnitTypeEnum.MeterCubic, MeasureUnitTypeEnum.GigaCalorie));

            // A unit is found by its text symbol or by its enum number written as a string;
            // passing false makes an unknown unit give null.
            Assert.Equal(MeasureUnitTypeEnum.Liter, MeasureUnitHelper.FindMeasureUnit("л").Type);
            Assert.Equal(MeasureUnitTypeEnum.GigaCalorie, MeasureUnitHelper.FindMeasureUnit(((int)MeasureUnitTypeEnum.GigaCalorie).ToString()).Type);
            Assert.Null(MeasureUnitHelper.FindMeasureUnit("no such unit", false));
        }

        [Fact]
        public void ARequestSurvivesItsXmlForm()
        {
            // Value and ValueWrite are strings, so their comma decimals must come back exactly as
            // given.
            var request = new RequestDef
            {
                EquipId = 12, ParamId = 305, RequestType = RequestTypeEnum.Read, ChannelNumber = 2, Value = "1,5", ValueWrite = "2,5",
                MeasureUnitType = MeasureUnitTypeEnum.GigaCalorie, ReadCode = 7, GroupConnectionId = 3,
                RequestTime = new DateTimeOffset(2024, 3, 5, 14, 0, 0, TimeSpan.FromHours(3)),
                ResponseTime = new DateTimeOffset(2024, 3, 5, 14, 0, 2, TimeSpan.FromHours(3)),
                RawData = new byte[] { 1, 2, 255 }, Range = new RangeDef(new DateTime(2024, 3, 1), new DateTime(2024, 3, 5)),
            };
            request.Rows.Add(new Row(new TableKey(4)) { Value = "x" });

            var copy = RequestDef.FromXml(request.ToXml());

            // A bare request with the same EquipId, ParamId, RequestType and ChannelNumber is not
            // equal (see the last assert), so EqualsParam compares more than these four.
            Assert.True(RequestDef.EqualsParam(request, copy));
            Assert.Equal(request.Value, copy.Value);
            Assert.Equal(request.ValueWrite, copy.ValueWrite);
            Assert.Equal(request.MeasureUnitType, copy.MeasureUnitType);
            // WriteCode is never set and comes back as -1.
            Assert.Equal(-1, copy.WriteCode);
            Assert.Equal(3, copy.GroupConnectionId);
            Assert.Equal(request.RequestTime, copy.RequestTime);
            Assert.Equal(request.ResponseTime, copy.ResponseTime);
            Assert.Equal(request.RawData, copy.RawData);
            // The range start is compared through GetTime.
            Assert.Equal(request.Range.Start.GetTime(), copy.Range.Start.GetTime());
            Assert.Equal("x", Assert.Single(copy.Rows).Value);
            Assert.False(RequestDef.EqualsParam(request, new RequestDef { EquipId = 12, ParamId = 305, RequestType = RequestTypeEnum.Read, ChannelNumber = 2 }));
        }

        [Fact]
        public void APasswordIsCheckedAgainstEveryRuleOfThePolicy()
        {
            var settings = new AccountValidationSettings
            {
                CheckPasswordLength = true, PasswordMinLength = 8, UseUpLoLetters = true, UseDigits = true, UseSpecialChars = true,
                CheckPasswordRepeat = true, Passwords = new[] { CryptHelper.GetHashFromString("Old-pass1") },
            };
            string error = null;

            // "New-pass1" has 9 characters, upper and lower letters, a digit and '-', and is not
            // in the history, so it passes and error stays null.
            Assert.True(AccountSettingsHelper.ValidatePasswordSettings(settings, "New-pass1", ref error));
            Assert.Null(error);

            // Its hash matches a stored password, so the repeat rule refuses it.
            Assert.False(AccountSettingsHelper.ValidatePasswordSettings(settings, "Old-pass1", ref error));
            Assert.Contains("ранее", error);

            // error is passed by ref, so it is cleared before the next check.
            error = null;
            Assert.False(AccountSettingsHelper.ValidatePasswordSettings(settings, "short", ref error));
            // "short" breaks four rules, each on a line of its own: 5 characters is under 8, and
            // it has no upper-case letter, no digit and no special character.
            Assert.Equal(4, error.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Length);
        }

        [Fact]
        public void AScopeThatTurnsOnLockAndExpiryBringsItsOwnLimitsWhereTheSystemHasThemOff()
        {
            // The system has lock and expiry off with zero limits; the group turns both on and
            // does not use the system settings, so the merge must take the group's values.
            var system = new AccountSettingsBase { LockAccountOnFailedLogin = false, LoginAttemptsLimit = 0, LoginLockDuration = 0, EnablePasswordExpire = false, PasswordExpireDays = 0 };
            var group = new AccountSettingsBase { UseSystemSettings = false, LockAccountOnFailedLogin = true, LoginAttemptsLimit = 5, LoginLockDuration = 1, EnablePasswordExpire = true, PasswordExpireDays = 14 };

            var merged = AccountSettingsBase.Merge(new IAccountSettings[] { group }, system);

            Assert.True(merged.LockAccountOnFailedLogin);
            Assert.Equal(5u, merged.LoginAttemptsLimit);
            Assert.Equal(1u, merged.LoginLockDuration);
            Assert.True(merged.EnablePasswordExpire);
            Assert.Equal(14u, merged.PasswordExpireDays);
        }

        [Fact]
        public void AQuarterlySpanCountsOneRowPerQuarter()
        {
            var quarter = ArchiveTimeSpan.FromDays(0, 3, 0);

            // From 1 January to 1 October the quarters are January, April, July and October, so
            // both ends are counted and the result is 4.
            Assert.Equal(4, ArchiveTimeStamp.GetIntervalRowCount(new ArchiveTimeStamp(quarter, new DateTime(2024, 1, 1)), new ArchiveTimeStamp(quarter, new DateTime(2024, 10, 1))));
        }

        [Fact]
        public void AMessageCodeComparedWithNullGivesAResult()
        {
            SystemMessageCode none = null;
            var code = new SystemMessageCode(SystemMessageTypeEnum.EquipEvent, 5);

            // The operators must give a result with null on either side; two codes with the same
            // type and number are equal.
            Assert.True(none == null);
            Assert.False(none != null);
            Assert.False(none == code);
            Assert.True(code != none);
            Assert.True(code == new SystemMessageCode(SystemMessageTypeEnum.EquipEvent, 5));
        }

        [Fact]
        public void AWebViewCopiedFromAnotherWebViewKeepsItsSettings()
        {
            var session = new Session(VspDataHelper.XpoDictionary);
            var user = new DbUser(session);
            var web = UserPropertiesViewWeb.FromDb(session, user);
            web.ViewWeb = new ViewWebProperties { Info = false, InfoEquipListIds = new List<int> { 7 } };
            // The settings are saved into the user's "View" scope before the copy is taken.
            web.Save(new UserPropertiesScope(user, "View", true));

            var copy = UserPropertiesViewWeb.FromScope(web).ViewWeb;

            Assert.False(copy.Info);
            Assert.Equal(new[] { 7 }, copy.InfoEquipListIds);
        }

        [Fact]
        public void ARightSortsBeforeItsChildRight()
        {
            var parent = UserRightHelper.UserRights[UserRightEnum.Configurate];
            // The child is put first, so Sort must move the parent ahead of it.
            var rights = new List<UserRightInfo> { parent.Childs[0], parent };

            rights.Sort();

            Assert.Same(parent, rights[0]);
        }
    }
}
