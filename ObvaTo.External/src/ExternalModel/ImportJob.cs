/*
 * Holds the shared state of one import job, which other code fills in through setters before use.
 * The job's mode, connection settings, two archive reader steps, export data, record keys, service
 * client, progress reporter and cancellation object all start unset. The constructor creates only
 * the two node lists and the error log. Those two lists can be replaced only from inside the
 * class, so callers change them in place through the list the getter returns.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace ExternalModel
{
    internal class ImportJob
    {
        private ExportMode type;
        internal ExportMode Type { get => type; set => type = value; }
        private ObvaTo.External.ExternalConnectionSettings connectionSettings;
        internal ObvaTo.External.ExternalConnectionSettings GetConnectionSettings() { return connectionSettings; }
        internal void SetConnectionSettings(ObvaTo.External.ExternalConnectionSettings c) { connectionSettings = c; }
        private ArchiveDataReader firstStep;
        internal ArchiveDataReader GetFirstStep() { return firstStep; }
        internal void SetFirstStep(ArchiveDataReader c) { firstStep = c; }
        private ArchiveDataReader secondStep;
        internal ArchiveDataReader GetSecondStep() { return secondStep; }
        internal void SetSecondStep(ArchiveDataReader c) { secondStep = c; }
        private ArchiveExportData externalData;
        internal ArchiveExportData ExternalData { get => externalData; set => externalData = value; }
        /// <summary>
        /// Duplicate queries collapse in this set according to how ArchiveQuery defines equality;
        /// the field stays null until SetRecordKeys is called.
        /// </summary>
        private System.Collections.Generic.HashSet<ArchiveQuery> recordKeys;
        internal System.Collections.Generic.HashSet<ArchiveQuery> GetRecordKeys() { return recordKeys; }
        internal void SetRecordKeys(System.Collections.Generic.HashSet<ArchiveQuery> keys) { recordKeys = keys; }
        private ErrorLog errorLog;
        internal ErrorLog GetErrorLog() { return errorLog; }
        internal void SetErrorLog(ErrorLog c) { errorLog = c; }
        private System.Collections.Generic.List<ExportNode> items;
        /// <summary>
        /// Returns the live list rather than a copy, so anything a caller adds here is seen by
        /// every other holder of the job.
        /// </summary>
        internal System.Collections.Generic.List<ExportNode> GetItems() { return items; }
        private void SetItems(System.Collections.Generic.List<ExportNode> list) { items = list; }
        private System.Collections.Generic.List<ExportNode> pendingItems;
        internal System.Collections.Generic.List<ExportNode> GetPendingItems() { return pendingItems; }
        private void SetPendingItems(System.Collections.Generic.List<ExportNode> list) { pendingItems = list; }
        /// <summary>
        /// Starts at 0 until it is assigned.
        /// </summary>
        private int systemNodeId;
        internal int SystemNodeId { get => systemNodeId; set => systemNodeId = value; }
        private ObvaTo.Services.Clients.VspClient client;
        internal ObvaTo.Services.Clients.VspClient GetClient() { return client; }
        internal void SetClient(ObvaTo.Services.Clients.VspClient c) { client = c; }
        private ObvaTo.ISetProgress progressReporter;
        internal ObvaTo.ISetProgress GetProgressReporter() { return progressReporter; }
        internal void SetProgressReporter(ObvaTo.ISetProgress c) { progressReporter = c; }
        private ObvaTo.ICancel cancellation;
        internal ObvaTo.ICancel GetCancellation() { return cancellation; }
        internal void SetCancellation(ObvaTo.ICancel c) { cancellation = c; }
        /// <summary>
        /// Right after construction, GetItems, GetPendingItems and GetErrorLog return empty,
        /// non-null objects; every other reference field is null until its setter runs.
        /// </summary>
        internal ImportJob()
        {
            SetItems(new System.Collections.Generic.List<ExportNode>());
            SetPendingItems(new System.Collections.Generic.List<ExportNode>());
            SetErrorLog(new ErrorLog());
        }
    }
}
