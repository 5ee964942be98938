/*
 * Opens, closes and reads the definitions of an exchange in one of two modes chosen by the
 * settings' source type. OnOpen creates either a database session, subscribing to the client's
 * data service, or the zip exchange file, and OnClose releases whatever was opened. LoadDefines
 * must run between them, since it reads through that session or zip. Database loading fills an
 * ExternalData in a fixed order of object kinds, and GetDepthRange turns a work's time depth into
 * archive stamps for a table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using DevExpress.Xpo;
using Ionic.Zip;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.External.ObvaTo4
{
    // The connection part of ExternalConnectionObvaTo4 (fields, open/close, loading of the
    // definitions) is not in the repository; it is written from what the other parts use:
    // Database mode works on the server's database through the settings' client (session),
    // File mode on a zip exchange file (zip) holding the definitions XML and one entry per table.
    public partial class ExternalConnectionObvaTo4
    {
        /// <summary>Saved points between two commits of the definitions session.</summary>
        private const int MaxObjectCountToSave = 100;

        private VspDataSession<UnitOfWork, UnitOfWork> session;
        private ZipFile zip;
        private VspClient dataClient;
        private readonly ManualResetEventSlim responseEvent = new ManualResetEventSlim(false);
        private int? lastRequestId;
        private VspContentResponse lastResponse;

        public ExternalConnectionObvaTo4(ExternalConnectionSettingsObvaTo4 connectionSettings)
            : base(connectionSettings)
        {
        }

        /// <summary>
        /// OnOpen subscribes and OnClose unsubscribes through this property, so both reach the same
        /// client only if the settings' client is unchanged between them.
        /// </summary>
        private VspClient Client => ConnectionSettings.Client ?? VspClient.Default;

        protected override bool OnOpen(bool throwOnError)
        {
            try
            {
                switch (ConnectionSettings.SourceType)
                {
                    case ObvaTo4SourceTypeEnum.Database:
                        session = Client.CreateSessionBag(false);
                        Client.ReceiveDataService += Client_ReceiveDataService;
                        return true;
                    case ObvaTo4SourceTypeEnum.File:
                        if (string.IsNullOrWhiteSpace(ConnectionSettings.FilePath))
                            throw new InvalidOperationException("Не указан файл обмена.");
                        // An existing file is read as it is; a missing path gets a new archive
                        // through OpenZipForWrite.
                        zip = File.Exists(ConnectionSettings.FilePath) ? ZipFile.Read(ConnectionSettings.FilePath) : OpenZipForWrite();
                        return true;
                    default:
                        throw new InvalidOperationException("Неизвестный источник данных.");
                }
            }
            catch (Exception exc)
            {
                // Cancellation is always rethrown, even with throwOnError false, so a cancelled
                // open is not reported as a plain failure.
                if (throwOnError || VspCommonHelper.IsCancelException(exc))
                    throw;
                return false;
            }
        }

        protected override void OnClose()
        {
            // Only Database mode sets session, so the handler is detached only when it was
            // attached, and before the session is disposed. Every field is nulled, so a second
            // call does nothing.
            if (session != null)
            {
                Client.ReceiveDataService -= Client_ReceiveDataService;
                session.Dispose();
                session = null;
            }
            dataClient?.Dispose();
            dataClient = null;
            zip?.Dispose();
            zip = null;
        }

        /// <summary>Opens (or creates) the exchange file for writing.</summary>
        private ZipFile OpenZipForWrite()
        {
            var result = File.Exists(ConnectionSettings.FilePath) ? ZipFile.Read(ConnectionSettings.FilePath) : new ZipFile(ConnectionSettings.FilePath);
            // Zip64 is used only when an entry or the archive needs it, so small files keep the
            // plain zip format.
            result.UseZip64WhenSaving = Zip64Option.AsNecessary;
            return result;
        }

        public override ExternalData LoadDefines(ExternalWork work)
        {
            switch (ConnectionSettings.SourceType)
            {
                case ObvaTo4SourceTypeEnum.File:
                {
                    // A missing definitions entry is reported as a user error instead of yielding
                    // empty data.
                    var entry = zip[ExternalData.GetFileNameOfDefines()];
                    if (entry == null)
                        throw new UserException("Файл обмена не содержит описания данных.");
                    // Encrypted entries are opened with the password, others without; the text is
                    // decoded as UTF-8 and parsed whole before the data is built.
                    using (var stream = entry.UsesEncryption ? entry.OpenReader("ZIP_PASSWORD_PLACEHOLDER") : entry.OpenReader())
                    using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8))
                        return ExternalData.FromXml(this, XElement.Parse(reader.ReadToEnd()), Client);
                }
                case ObvaTo4SourceTypeEnum.Database:
                    return LoadDefinesFromDb();
                default:
                    return null;
            }
        }

        /// <summary>Every object of the server's database that the exchange knows.</summary>
        private ExternalData LoadDefinesFromDb()
        {
            var db = session.SessionSpDef;
            var result = new ExternalData(this);
            // Each query is materialized with ToList, and the kinds are added in a fixed order,
            // with equipment types added before any equipment.
            foreach (var it in db.Query<DbSystemNode>().ToList()) result.UpdateObject(it);
            foreach (var it in db.Query<DbModemPool>().ToList()) result.UpdateObject(it);
            foreach (var it in db.Query<DbModem>().ToList()) result.UpdateObject(it);
            foreach (var it in db.Query<DbLoRaServer>().ToList()) result.UpdateObject(it);
            foreach (var it in db.Query<DbSipAccount>().ToList()) result.UpdateObject(it);
            foreach (var it in db.Query<DbGroupConnection>().ToList()) result.UpdateObject(it);
            foreach (var it in db.Query<DbEquipType>().ToList()) result.UpdateObject(it);

            // The equipment's child rows are read once and grouped by parent id, so each equipment
            // finds its rows by dictionary lookup; two assigns with EquipId 7 end up in one array
            // under key 7, and equipment with no rows has no key.
            var equipAssigns = db.Query<DbEquipAssign>().ToList().GroupBy(it => it.EquipId).ToDictionary(it => it.Key, it => it.ToArray());
            var equipAssignFields = db.Query<DbEquipAssignField>().ToList().GroupBy(it => it.EquipAssignId).ToDictionary(it => it.Key, it => it.ToArray());
            var equipSettings = db.Query<DbEquipSetting>().ToList().GroupBy(it => it.EquipId).ToDictionary(it => it.Key, it => it.ToArray());
            var equipSettingValues = db.Query<DbEquipSettingValue>().ToList().GroupBy(it => it.EquipSettingId).ToDictionary(it => it.Key, it => it.ToArray());
            var equipProperties = db.Query<DbEquipProperty>().ToList();
            // Properties stay in a list because they are used twice: grouped per equipment here
            // and filtered for statistic names below.
            var equipProps = equipProperties.GroupBy(it => it.EquipId).ToDictionary(it => it.Key, it => it.Cast<IBaseProperty>().ToArray());
            foreach (var it in db.Query<DbEquip>().ToList())
                result.UpdateObject(it, equipAssigns, equipAssignFields, equipSettings, equipSettingValues, equipProps);
            // Only properties whose name starts with the statistic prefix are added on their own,
            // after all equipment.
            foreach (var it in equipProperties.Where(it => it.Name.StartsWith(PollDataTableStatistic.Prefix)))
                result.UpdateObject(it);
            foreach (var it in db.Query<DbEquipList>().ToList()) result.UpdateObject(it);
            foreach (var it in db.Query<DbEquipListItem>().ToList()) result.UpdateObject(it);
            foreach (var it in db.Query<DbAddress>().ToList()) result.UpdateObject(it);
            foreach (var it in db.Query<DbNode>().ToList()) result.UpdateObject(it);
            foreach (var it in db.Query<DbNodeEquip>().ToList()) result.UpdateObject(it);

            var analysisSettings = db.Query<DbMeasureSchemeAnalysisSetting>().ToList().GroupBy(it => it.MeasureSchemeId).ToDictionary(it => it.Key, it => it.ToArray());
            var measureSchemes = db.Query<DbMeasureScheme>().ToList();
            // The connection schemes the measure points refer to, before the points that look them up.
            foreach (var it in measureSchemes.Where(it => it.SchemeId != null).Select(it => it.SchemeId).Distinct()) result.UpdateObject(it);
            foreach (var it in measureSchemes) result.UpdateObject(it, analysisSettings);
            // Groups, lists and balance groups follow, each container added before its items.
            foreach (var it in db.Query<DbMeasureSchemeGroup>().ToList()) result.UpdateObject(it);
            foreach (var it in db.Query<DbMeasureSchemeGroupItem>().ToList()) result.UpdateObject(it);
            foreach (var it in db.Query<DbMeasureSchemeList>().ToList()) result.UpdateObject(it);
            foreach (var it in db.Query<DbMeasureSchemeListItem>().ToList()) result.UpdateObject(it);
            foreach (var it in db.Query<DbBalanceGroup>().ToList()) result.UpdateObject(it);
            foreach (var it in db.Query<DbBalanceGroupItem>().ToList()) result.UpdateObject(it);
            return result;
        }

        /// <summary>
        /// Archive stamps of the work's time depth for a table (null: no depth, all rows).
        /// </summary>
        private ExternalWorkDepthRange GetDepthRange(ExternalWorkOptions options, ExternalEquipTable table)
        {
            DateTime? timeStart = null, timeEnd = null;
            // A TimeDepth counts back from the current local time and has no end; an interval
            // supplies both ends. A depth of two days at noon gives a start two days earlier at
            // noon and a null end.
            if (options?.TimeDepth is PollDataTimeDepth timeDepth)
                timeStart = DateTime.Now - timeDepth.Depth;
            else if (options?.TimeDepth is PollDataTimeInterval timeInterval)
            {
                timeStart = timeInterval.TimeStart;
                timeEnd = timeInterval.TimeEnd;
            }
            // No start, or a start outside the archive's range, means no depth, so all rows are
            // taken.
            if (timeStart == null || timeStart.Value < ArchiveTimeStamp.MinTimeValue || timeStart.Value > ArchiveTimeStamp.MaxTimeValue)
                return null;
            var span = table.TableInfoBag.TableInfo.Span;
            ArchiveTimeStamp? stampEnd = null;
            // An end outside the range is dropped without failing, leaving the range open at the
            // end.
            if (timeEnd != null && timeEnd.Value >= ArchiveTimeStamp.MinTimeValue && timeEnd.Value <= ArchiveTimeStamp.MaxTimeValue)
                stampEnd = new ArchiveTimeStamp(span, timeEnd.Value);
            return new ExternalWorkDepthRange(new ArchiveTimeStamp(span, timeStart.Value), stampEnd);
        }
    }
}
