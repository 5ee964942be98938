/*
 * Lets a user send metering-data requests for a set of measure schemes to a data service and
 * inspect the replies as a tree, with a log pane underneath. OnLoadData resolves the objects
 * passed in Params into schemes loaded in the form's own unit of work. A click on either send
 * button reads the toolbar inputs, builds a list of requests of the chosen kind and hands it to
 * the background worker. On the worker thread, worker_Work creates a WCF or HTTP client from
 * ItbSettings, sends the requests one after another and parses each reply by request type, while
 * log entries travel through SetWorkerProgress and worker_ProgressChanged to the log control.
 * worker_Complete then draws each response as a root node with per-point and per-row children, and
 * updateEnable ties the inputs' enabled state to whether the worker is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;
using ObvaTo.Services.Clients;
using ObvaTo.Services.Extension;
using ObvaTo.Services.Extension.Itb;
using System.Diagnostics;
using DevExpress.XtraPrinting;
using ObvaTo;
using ObvaTo.External;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Test form that builds metering-data requests from the selected measure schemes, sends them
    /// on a background worker and shows each response as a tree.
    /// </summary>
    public class VspFormItbTest : VspForm
    {
        /// <summary>
        /// The service URL is built once, at construction, from the current client address and the
        /// configured port, with WCF as the default protocol. The settings dialog replaces the
        /// whole object.
        /// </summary>
        private ItbSettings ItbSettings = new ItbSettings() { urlService = string.Format("http://{0}:{1}/DataAccess", VspClient.Default.ConnectionInfo.Address, ItbConfiguration.Default.Port), Protocol = SpServerProtocolEnum.Wcf };

        /// <summary>
        /// One log entry. It is passed from the worker thread through SetProgress as UserState and
        /// written to the log control on the UI side.
        /// </summary>
        private class LogMessage
        {
            /// <summary>
            /// The setters are private, so an entry cannot be changed after it is created and
            /// passed from the worker thread to the UI side.
            /// </summary>
            public DateTime Time { get; private set; }
            /// <summary>
            /// Every entry built in this form comes through the one-argument constructor, so Equip
            /// is always null here and the log control always receives a null equipment value.
            /// </summary>
            public string Equip { get; private set; }
            public string Message { get; private set; }
            /// <summary>
            /// Entries built from a message alone carry the current local time and no equipment.
            /// </summary>
            public LogMessage(string message) : this(DateTime.Now, null, message)
            { }

            public LogMessage(DateTime time, string equip, string message)
            {
                Time = time;
                Equip = equip;
                Message = message;
            }
        }

        /// <summary>
        /// Kinds of request the form can build. AddEnum fills the combo from these members, and the
        /// Description texts are what the user sees.
        /// </summary>
        private enum RequestType
        {
            /// <summary>
            /// DeltaItb and TotalItb share one branch of the click handler. The only difference is
            /// that TotalItb sets IsReturnTotalValues to true.
            /// </summary>
            [System.ComponentModel.Description("Дельты")]
            DeltaItb,

            [System.ComponentModel.Description("Тотальные")]
            TotalItb,

            /// <summary>
            /// NS requests carry the date period and a key per point, and worker_Work sends them
            /// through NSGet.
            /// </summary>
            [System.ComponentModel.Description("Нештатки")]
            NS,

            /// <summary>
            /// AllPointItb sets the request Tag to "Itb", and worker_Work reads that Tag to choose
            /// the ITB list parser.
            /// </summary>
            [System.ComponentModel.Description("Все точки учета")]
            AllPointItb,

            /// <summary>
            /// CalcData requests go through CalculatedMeasurementsGet. worker_Complete pairs their
            /// calculated points with the plain points of the same reply.
            /// </summary>
            [System.ComponentModel.Description("Досчеты по правилам")]
            CalcData,

            /// <summary>
            /// Statistic requests carry no dates, and their replies list archive intervals per
            /// point.
            /// </summary>
            [System.ComponentModel.Description("Статистика")]
            Statistic,

            /// <summary>
            /// Sends only point keys, without archive type or resource code, through
            /// EquipSettingsListGet.
            /// </summary>
            [System.ComponentModel.Description("Настройки проборов")]
            EquipSettingsList,

            /// <summary>
            /// Equips and EquipsWithoutMeasurePoints build the same EquipsRequest and differ only
            /// in OnlyWithoutMeasurePoints.
            /// </summary>
            [System.ComponentModel.Description("Приборы")]
            Equips,

            [System.ComponentModel.Description("Приборы без точек учета")]
            EquipsWithoutMeasurePoints,

            /// <summary>
            /// Sends bare point keys with MainData and CustomProperties set. The reply is drawn
            /// with each definition as JSON under its key.
            /// </summary>
            [System.ComponentModel.Description("Описание точек учета")]
            MeteringPointDefines,

            /// <summary>
            /// DeltaMsk and TotalMsk describe each point by its custom properties, not by the key
            /// built from Id, serial number and house code.
            /// </summary>
            [System.ComponentModel.Description("Дельты МСК")]
            DeltaMsk,

            [System.ComponentModel.Description("Тотальные МСК")]
            TotalMsk,

            /// <summary>
            /// AllPointMsk shares the AllPointItb branch but sets the Tag to "Msk", so the reply
            /// goes to the MSK list parser and can yield several responses.
            /// </summary>
            [System.ComponentModel.Description("Все точки учета MCK")]
            AllPointMsk,
        }

        /// <summary>
        /// Stays null until OnLoadData finds a usable object in Params. Sending is refused while it
        /// is null or empty.
        /// </summary>
        private List<DbMeasureScheme> measureSchemes = null;

        private string[] codeProperties = new string[] { ItbConfiguration.Default.HouseCodeProperty };

        public VspFormItbTest()
        {
            // Must run first. It creates the worker, the bar items and the repository items that
            // the following lines use.
            InitializeComponent();
            LookAndFeelComponents.Add(barManager1);

            // Called after InitializeComponent because it reads worker.IsWork, and the worker does
            // not exist before that call.
            updateEnable();

            // The default range runs from midnight one month back to one second before today's
            // midnight. On 15 March it is 15 February 00:00:00 to 14 March 23:59:59.
            barDateStart.EditValue = DateTime.Now.Date.AddMonths(-1);
            barDateEnd.EditValue = DateTime.Now.Date.AddSeconds(-1);
            repRequestType.Items.AddEnum(typeof(RequestType));
            // The request type always has a value. Casting EditValue to RequestType in the click
            // handler depends on this.
            barRequestType.EditValue = RequestType.DeltaItb;

            // Only systems with a non-zero resource code are offered. The combo value is that int
            // code, and the click handler unboxes it as int.
            foreach (SchemeSystemTypeEnum it in ExtensionHelper.SystemTypes)
            {
                // The code returned here becomes the combo item's value. Through
                // barResourceCode.EditValue it then becomes the ResourceCode of every point sent.
                int typeResource = ExtensionHelper.GetResourceCode(it);
                if (typeResource != 0)
                {
                    // The item text is the system type's description, and the image index -1 shows
                    // the item without an image.
                    repResourceCode.Items.Add(it.GetDescription(), typeResource, -1);
                }
            }
        }

        
        /// <summary>
        /// Resolves the objects passed in Params into measure schemes loaded in a fresh unit of
        /// work owned by this form.
        /// </summary>
        protected override void OnLoadData()
        {
            // Each load creates a new unit of work and makes it the form's Session. GetHouseCodes
            // and GetCustomProperties query this same Session, so the schemes found here and the
            // keys of their dictionaries come from one place.
            base.Session = VspClient.Default.CreateUnitOfWork(true);

            // Every matching object replaces the list, so the last usable object in Params wins.
            // Nothing is merged.
            foreach (Object obj in Params.Objects.Where(obj => obj != null))
            {
                // An exact type check. A subclass of DbMeasureScheme falls through to the later
                // branches.
                if (obj.GetType() == typeof(DbMeasureScheme))
                {
                    measureSchemes = new List<DbMeasureScheme>();
                    // Like the other branches, the scheme is fetched again by Id in this form's
                    // Session rather than kept as passed. A single scheme and a list therefore
                    // follow the same rules later.
                    measureSchemes.Add(Session.GetObjectByKey<DbMeasureScheme>(((DbMeasureScheme)obj).Id));
                }
                else if (obj.GetType() == typeof(DbMeasureSchemeList))
                {
                    // Loads the schemes that belong to the given list through its item rows. An
                    // empty list gives an empty result, and sending is then refused.
                    measureSchemes = Session.Query<DbMeasureSchemeListItem>().Where(it => it.MeasureSchemeListId.Id == ((DbMeasureSchemeList)obj).Id).Select(it => it.MeasureSchemeId).ToList();
                }
                else if (obj.IsAssignableTo(typeof(IEnumerable<DbMeasureScheme>)))
                {
                    // Reloads the passed schemes by Id into this form's session, so later queries
                    // and dictionary lookups use objects from the same session.
                    measureSchemes = Session.GetObjectsByKey(VspDataHelper.XpoClasses.DbMeasureScheme, ((IEnumerable<DbMeasureScheme>)obj).Select(it => it.Id).ToArray(), true).Cast<DbMeasureScheme>().ToList();
                }
            }
            vspLogControl1.LoadData();
            // The enabled state depends only on the worker, not on whether any scheme was found.
            // The send buttons stay usable, and the click handler reports missing points in the
            // log.
            updateEnable();
        }


        /// <summary>
        /// Returns false for any parameters, so this form never reports itself as matching another
        /// form's parameters.
        /// </summary>
        protected override bool OnIsSuch(VspFormParams otherFormParams)
        {
            return false;
        }


        #region работа с worker
        /// <summary>
        /// Runs for progress reports from worker_Work. A UserState that is not a LogMessage is
        /// ignored.
        /// </summary>
        private void worker_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
        {
            LogMessage logMassage = e.UserState as LogMessage;
            if (logMassage != null)
            {
                AddLogMessage(logMassage);
            }
        }


        private void AddLogMessage(LogMessage logMassage)
        {
            // Called directly on the UI thread by the click handler's catch, and through
            // worker_ProgressChanged for entries that come from the worker.
            vspLogControl1.AddLogMessage(logMassage.Time, logMassage.Equip, logMassage.Message);
        }

        private void SetWorkerProgress(LogMessage logMassage)
        {
            // The field is copied to a local first. This method runs on the worker thread, while
            // VspFormItbTest_FormClosed can set the field to null on the UI thread, and the local
            // keeps the null check and the call on the same object.
            VspThread thread = worker;
            if (thread != null)
            {
                // The entry is passed as the progress UserState, which worker_ProgressChanged
                // casts back to LogMessage.
                thread.SetProgress(logMassage);
            }
        }


        /// <summary>
        /// Runs on the worker thread. It sends each request in order, parses each reply by the
        /// request's runtime type, and hands the list of responses to worker_Complete through
        /// e.Result.
        /// </summary>
        private void worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            try
            {
                // The argument is the list the click handler passed to worker.Run. The as cast
                // gives null for any other object.
                List<RequestBase> requests = e.Argument as List<RequestBase>;

                // A wrong or missing argument is turned into an exception. The catch below only
                // logs it.
                if (requests == null)
                {
                    throw new NullReferenceException("requests");
                }

                Stopwatch stopwatch = new Stopwatch();
                SetWorkerProgress(new LogMessage("Запрос данных."));
                // Timing starts before the client is created, so connection setup is counted
                // together with every request and every parse.
                stopwatch.Start();
                // Responses are kept in the order their requests were sent. One MSK request can
                // add several entries, so the count need not match the request count.
                List<ResponseBase> responses = new List<ResponseBase>();

                IExtentionClient iExtentionClient = null;

                // The client type is chosen from the protocol in effect when the run starts. A
                // protocol other than WCF or HTTP stops the run before anything is sent.
                switch (ItbSettings.Protocol)
                {
                    case SpServerProtocolEnum.Wcf:
                        // Both clients receive the same urlService. Only the protocol setting
                        // decides which transport is used.
                        iExtentionClient = new ExtentionWcfClient(ItbSettings.urlService);
                        break;
                    case SpServerProtocolEnum.Http:
                        iExtentionClient = new ExtentionHttpClient(ItbSettings.urlService);
                        break;
                    default:
                        // The outer catch logs this exception's default message, and no response
                        // list is produced.
                        throw new NotImplementedException();
                }

                // The client is disposed after the last request, or as soon as any request throws.
                using (iExtentionClient)
                {
                    // Requests are sent one at a time on this thread, and each waits for its
                    // reply. A request whose type matches none of the branches below is skipped
                    // without a log entry.
                    foreach (RequestBase requestBase in requests)
                    {
                        // The request's ToString output is the payload sent to the service.
                        string json = requestBase.ToString();
                        // Holds the raw reply of the current request. The MSK branch puts it into
                        // the error text when parsing fails.
                        string xmlString = null;

                        // The generic list request is tested per element type. ITB and MSK replies
                        // are parsed by different methods, and the MSK parser can return several
                        // responses for one request.
                        if (requestBase is MeteringPointDataListRequest<MeteringPointItb>)
                        {
                            // ITB and MSK data lists use the same MeasurementsGet call as plain
                            // measurement requests; only the parser differs.
                            xmlString = iExtentionClient.MeasurementsGet(json);
                            MeteringPointDataListResponse<MeteringPointItb> mp = MeteringPointDataListResponse<MeteringPointItb>.Parse(xmlString);
                            // The ITB parser returns one response per reply, which is added as is.
                            responses.Add(mp);
                        }
                        else if (requestBase is MeteringPointDataListRequest<MeteringPointMsk>)
                        {
                            xmlString = iExtentionClient.MeasurementsGet(json);
                            List<MeteringPointDataListResponse<MeteringPointMsk>> mps = MeteringPointDataListResponse<MeteringPointMsk>.ParseMsk(xmlString);
                            // A null list, or any entry the MSK parser could not read, aborts the
                            // whole run. The raw reply text goes into the error message.
                            if (mps == null || mps.Contains(null))
                                throw new UserException("Не удалось разобрать ответ от сервера. " + xmlString);
                            // The several responses of one MSK reply are appended in parser order,
                            // and worker_Complete later draws each as its own root node.
                            responses.AddRange(mps);
                        }

                        else if (requestBase is CalculatedMeasurementsRequest)
                        {
                            // Recalculated data has its own service call, separate from
                            // MeasurementsGet.
                            xmlString = iExtentionClient.CalculatedMeasurementsGet(json);
                            CalculatedMeasurementsResponse mp = CalculatedMeasurementsResponse.Parse(xmlString);
                            responses.Add(mp);
                        }
                        else if (requestBase is MeasurementsRequest)
                        {
                            // Reached only for a MeasurementsRequest that is none of the types
                            // tested above, because the first matching branch wins.
                            xmlString = iExtentionClient.MeasurementsGet(json);
                            MeasurementsResponse mp = MeasurementsResponse.Parse(xmlString);
                            responses.Add(mp);
                        }
                        else if (requestBase is NSRequest)
                        {
                            // Abnormal-situation messages are fetched through NSGet and parsed
                            // into one NSResponse.
                            xmlString = iExtentionClient.NSGet(json);
                            NSResponse ns = NSResponse.Parse(xmlString);
                            responses.Add(ns);
                        }
                        else if (requestBase is StatisticRequest)
                        {
                            // Statistic requests call ArchiveStatisticGet, and the reply becomes
                            // one StatisticResponse.
                            xmlString = iExtentionClient.ArchiveStatisticGet(json);
                            StatisticResponse sr = StatisticResponse.Parse(xmlString);
                            responses.Add(sr);
                        }
                        else if (requestBase is AllMeasurePointRequest)
                        {
                            // The Tag set in the click handler picks the parser. With a Tag other
                            // than "Itb" or "Msk", the request is sent to no method and adds no
                            // response.
                            if (Equals(requestBase.Tag, "Itb"))
                            {
                                // Both Tag values call the same MeasurePointListGet with the same
                                // payload, so the service sees no difference between them.
                                xmlString = iExtentionClient.MeasurePointListGet(json);
                                MeteringPointListResponse<MeteringPointItb> itbResponse = MeteringPointListResponse<MeteringPointItb>.Parse(xmlString, false);
                                responses.Add(itbResponse);
                            }
                            else if (Equals(requestBase.Tag, "Msk"))
                            {
                                xmlString = iExtentionClient.MeasurePointListGet(json);
                                List<MeteringPointListResponse<MeteringPointMsk>> mskResponses = MeteringPointListResponse<MeteringPointMsk>.ParseMsk(xmlString, false);
                                // An MSK point list reply can expand to several responses, so
                                // AddRange is used.
                                responses.AddRange(mskResponses);
                            }
                        }
                        else if (requestBase is EquipSettingsListRequest)
                        {
                            // Settings lists come from EquipSettingsListGet and are parsed into
                            // one response.
                            xmlString = iExtentionClient.EquipSettingsListGet(json);
                            EquipSettingsListResponse mp = EquipSettingsListResponse.Parse(xmlString);
                            responses.Add(mp);
                        }
                        else if (requestBase is EquipsRequest)
                        {
                            // The equipment call does not depend on points. Its request carries
                            // only login, password and the OnlyWithoutMeasurePoints flag.
                            xmlString = iExtentionClient.EquipsGet(json);
                            EquipsResponse mp = EquipsResponse.Parse(xmlString);
                            responses.Add(mp);
                        }
                        else if (requestBase is MeteringPointDefinesRequest)
                        {
                            // Definitions come from MeteringPointDefinesGet. worker_Complete shows
                            // the key of each point with its definition as JSON beneath it.
                            xmlString = iExtentionClient.MeteringPointDefinesGet(json);
                            MeteringPointDefinesResponse mp = MeteringPointDefinesResponse.Parse(xmlString);
                            responses.Add(mp);
                        }
                    }
                }
                // The elapsed time covers every request in the run, including parsing, not a
                // single call.
                stopwatch.Stop();
                // TimeSpan.ToString uses the constant format, so a run of 2.5 seconds is logged as
                // 00:00:02.5000000.
                SetWorkerProgress(new LogMessage(string.Format("Запрос завершен. Длительность запроса - {0}", stopwatch.Elapsed.ToString())));

                // Assigned only after every request has succeeded. A failure in any request
                // therefore hands none of the earlier responses to worker_Complete.
                e.Result = responses;
            }
            catch (Exception exception)
            {
                // Only the message is logged, without type or stack trace. For a failed MSK parse,
                // that message includes the whole raw reply.
                SetWorkerProgress(new LogMessage(exception.Message));
            }
        }

        /// <summary>
        /// The worker is released when the form closes and the field is cleared. Code that runs
        /// afterwards must not touch the worker.
        /// </summary>
        private void VspFormItbTest_FormClosed(object sender, FormClosedEventArgs e)
        {
            worker.Dispose();
            // Clearing the field is what the local copy in SetWorkerProgress guards against when
            // the worker thread reports progress after this point.
            worker = null;
        }



        /// <summary>
        /// Builds the key the service uses to identify a point: metering point code, factory number
        /// of the attached equipment, and house code.
        /// </summary>
        private MeteringPointKey GetMeteringPointKey(DbMeasureScheme dbMeasureScheme, Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> houseCodes)
        {
            int houseCode = 0;
            DbMeasureSchemeCustomProperty dbMeasureSchemeCustomProperty = null;

            // The house code stays 0 when the scheme has no house-code property or its value is
            // not an integer. It is parsed with the invariant culture, so the result does not
            // depend on the regional settings.
            if (houseCodes.TryGetValue(dbMeasureScheme, out dbMeasureSchemeCustomProperty))
            {
                // The TryParse result is ignored, and on failure it writes 0 to houseCode.
                // NumberStyles.Integer allows surrounding white space and a leading sign, so " 42
                // " gives 42, while "42a" or "4.2" gives 0.
                int.TryParse(dbMeasureSchemeCustomProperty.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out houseCode);
            }

            // A non-zero MeasureSchemeCode from the settings replaces the Id of every point. With
            // a setting of 500, three selected schemes are all sent as code 500.
            int meteringPointCode = ItbSettings.MeasureSchemeCode == 0 ? dbMeasureScheme.Id : ItbSettings.MeasureSchemeCode;

            // A scheme with no equipment node gets an empty factory number. Only NodeEquipId is
            // null-checked, so its EquipId is dereferenced when the node exists.
            return new MeteringPointKey() { MeteringPointCode = meteringPointCode, FactoryNumber = dbMeasureScheme.NodeEquipId?.EquipId.SerialNumber ?? string.Empty, HouseCode = houseCode };
        }



        /// <summary>
        /// Maps each scheme to its house-code custom property. A second such property on the same
        /// scheme makes ToDictionary throw, and the click handler logs that.
        /// </summary>
        private Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> GetHouseCodes(List<DbMeasureScheme> measureSchemes)
        {
            // Schemes without the property get no entry. TryGetValue in GetMeteringPointKey then
            // misses, and the house code stays 0. The property code is read from
            // ItbConfiguration.Default on every call.
            return Session.Query<DbMeasureSchemeCustomProperty>().Where(it => measureSchemes.Contains(it.MeasureSchemeId) && it.CustomPropertyId.Code == ItbConfiguration.Default.HouseCodeProperty).ToDictionary(it => it.MeasureSchemeId);
        }

        /// <summary>
        /// Maps each scheme to its MSK custom properties, keyed by property code.
        /// </summary>
        private Dictionary<DbMeasureScheme, Dictionary<string, DbMeasureSchemeCustomProperty>> GetCustomProperties(List<DbMeasureScheme> dbMeasureScheme)
        {
            // These six codes are exactly the keys GetMeteringPointMsk reads. A code added here is
            // fetched but ignored unless it is also read there.
            string[] codeProperties = new string[] { "MeteringType", "MeteringPointCode", "UnitType", "NumberUnitType", "NameDevice", "NumberDevice" };
            // ToArray runs the query first, so the grouping happens in memory. Two properties with
            // the same code on one scheme make the inner ToDictionary throw.
            return Session.Query<DbMeasureSchemeCustomProperty>().Where(it => dbMeasureScheme.Contains(it.MeasureSchemeId) && codeProperties.Contains(it.CustomPropertyId.Code)).ToArray().GroupBy(it => it.MeasureSchemeId).ToDictionary(it => it.Key, it => it.ToDictionary(it2 => it2.CustomPropertyId.Code));
        }

        /// <summary>
        /// Fills an MSK point from the scheme's custom properties. A missing property leaves that
        /// field at its default value.
        /// </summary>
        private MeteringPointMsk GetMeteringPointMsk(DbMeasureScheme dbMeasureScheme, Dictionary<DbMeasureScheme, Dictionary<string, DbMeasureSchemeCustomProperty>> customProperties)
        {
            // A new point is built for each scheme, so a scheme with no matching properties still
            // yields a point with every field at its default.
            MeteringPointMsk meteringPointMsk = new MeteringPointMsk();
            Dictionary<string, DbMeasureSchemeCustomProperty> dbMeasureSchemeCustomProperties = null;

            if (customProperties.TryGetValue(dbMeasureScheme, out dbMeasureSchemeCustomProperties))
            {
                DbMeasureSchemeCustomProperty propertyValue;
                // String properties are copied as stored, without trimming or checks.
                if (dbMeasureSchemeCustomProperties.TryGetValue("MeteringType", out propertyValue))
                {
                    meteringPointMsk.MeteringType = propertyValue.Value;
                }
                int meteringPointCode;
                // Parsed with the current culture. A value that is not an integer leaves
                // MeteringPointCode unset instead of failing.
                if (dbMeasureSchemeCustomProperties.TryGetValue("MeteringPointCode", out propertyValue) && int.TryParse(propertyValue.Value, out meteringPointCode))
                {
                    meteringPointMsk.MeteringPointCode = meteringPointCode;
                }
                if (dbMeasureSchemeCustomProperties.TryGetValue("UnitType", out propertyValue))
                {
                    meteringPointMsk.UnitType = propertyValue.Value;
                }
                if (dbMeasureSchemeCustomProperties.TryGetValue("NumberUnitType", out propertyValue))
                {
                    meteringPointMsk.NumberUnitType = propertyValue.Value;
                }
                if (dbMeasureSchemeCustomProperties.TryGetValue("NameDevice", out propertyValue))
                {
                    meteringPointMsk.NameDevice = propertyValue.Value;
                }
                if (dbMeasureSchemeCustomProperties.TryGetValue("NumberDevice", out propertyValue))
                {
                    meteringPointMsk.NumberDevice = propertyValue.Value;
                }
            }
            return meteringPointMsk;
        }



        /// <summary>
        /// Runs after the worker finishes. It fills the tree from the response list and looks up
        /// each point's scheme to show readable names.
        /// </summary>
        private void worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            // The form can be closed while a request is still running. In that case there are no
            // controls left to fill.
            if (IsDisposed)
            {
                return;
            }

            // The controls are enabled again before drawing, because the worker is no longer
            // running.
            updateEnable();

            // Nodes are added between BeginUnboundLoad and EndUnboundLoad, so the tree redraws
            // once at the end instead of once per node.
            treeList1.BeginUnboundLoad();

            // Anything other than a response list draws nothing. EndUnboundLoad below still runs
            // to pair with BeginUnboundLoad.
            List<ResponseBase> responces = e.Result as List<ResponseBase>;

            if (responces != null)
            {
                // A separate read-only unit of work is used for the name lookups and disposed when
                // drawing ends. The form's own Session is not touched.
                UnitOfWork unitOfWork = VspClient.Default.CreateUnitOfWork(false);
                try
                {
                    // Each response becomes a root node, in the order worker_Work received them.
                    foreach (ResponseBase responce in responces)
                    {
                        // This branch must come before the MeasurementsResponse branch. The casts
                        // below show that a CalculatedMeasurementsResponse is also a
                        // MeasurementsResponse, so it would otherwise be drawn by that more
                        // general branch.
                        CalculatedMeasurementsResponse itbCalculatedMeasurementsResponse = responce as CalculatedMeasurementsResponse;

                        if (itbCalculatedMeasurementsResponse != null)
                        {
                            // The header shows the period and the flag as echoed in the reply,
                            // together with the number of calculated points. That number can
                            // differ from the number of plain points used for pairing below.
                            var dataNode1 = treeList1.ObjectNodes.Add(responce, null, string.Format("BeginData = {0}, EndData = {1}, IsReturnTotalValues = {2}, MeteringPoints.Count() = {3}", ((CalculatedMeasurementsResponse)responce).BeginDate, ((CalculatedMeasurementsResponse)responce).EndDate, ((CalculatedMeasurementsResponse)responce).IsReturnTotalValues, ((CalculatedMeasurementsResponse)responce).CalculatedMeteringPoints.Count()));

                            // Starts at -1 and is incremented at the top of the loop, so the first
                            // calculated point uses index 0.
                            int indexMp = -1;
                            foreach (CalculatedMeteringPointResponse mpp in ((CalculatedMeasurementsResponse)responce).CalculatedMeteringPoints)
                            {
                                indexMp++;
                                string curentStatus = null;
                                int resCode = 0;

                                // The calculated points are paired with the plain points only by
                                // position, and only when the keys match. At index 2 with matching
                                // keys, the archive type and resource code of MeteringPoints[2]
                                // are shown. Otherwise they show as empty and 0.
                                if (indexMp < itbCalculatedMeasurementsResponse.MeteringPoints.Count && itbCalculatedMeasurementsResponse.MeteringPoints[indexMp].Key.Equals(mpp.Key))
                                {
                                    curentStatus = itbCalculatedMeasurementsResponse.MeteringPoints[indexMp].ArchiveType;
                                    resCode = itbCalculatedMeasurementsResponse.MeteringPoints[indexMp].ResourceCode;
                                }

                                string measurePointString = null;

                                // The code sent to the service is the scheme Id unless the
                                // settings override it. The reply code is therefore looked up as a
                                // scheme key, and a missing scheme is labelled as deleted.
                                DbMeasureScheme dbMeasureScheme = unitOfWork.GetObjectByKey<DbMeasureScheme>(mpp.Key.MeteringPointCode);
                                if (dbMeasureScheme != null)
                                {
                                    measurePointString = string.Format("{0}, {1}", dbMeasureScheme.NodeId.FullName, dbMeasureScheme.FullName);
                                }
                                else
                                {
                                    measurePointString = "Точка учета удалена";
                                }

                                // The Id shown is the code echoed in the reply. With an override
                                // code set in the settings, it is that code rather than the scheme
                                // Id.
                                string resultMpp = string.Format("Id = {0}, ArchiveType = {1}, ResourceCode = {2}", mpp.Key.MeteringPointCode, curentStatus, resCode);

                                // The Events part is added only when the point has at least one
                                // event. Each event is turned into a string with ToString before
                                // joining.
                                if (mpp.Events.Count > 0)
                                {
                                    resultMpp += string.Format(", Events = {0}", mpp.Events.Select((c) => c.ToString()).ToList().Concat(",", false));
                                }

                                resultMpp += string.Format(", {0}", measurePointString);

                                // A point counts as failed if either the error code is non-zero or
                                // the error text is not blank. Only then are the values replaced
                                // by the error.
                                if (mpp.ErrorCode != 0 || !String.IsNullOrWhiteSpace(mpp.ErrorString)) //ошибка
                                {
                                    resultMpp += string.Format(" Ошибка {0}: {1}", mpp.ErrorCode, mpp.ErrorString);
                                }
                                else
                                {
                                    // Values are shown with three decimals, for example 12.34567
                                    // shows as 12.346.
                                    resultMpp += string.Format(" Status: {0}, Q = {1:F3}, Qcorr = {2:F3}, Qh = {3:F3}, Qhws = {4:F3}, M = {5:F3}, Mcorr = {6:F3}, V = {7:F3}, Vcorr = {8:F3}, Twork = {9:F3}, Terr = {10:F3}"
                                    , mpp.Status.GetDescription(), mpp.Q, mpp.Qcorr, mpp.Qh, mpp.Qhws, mpp.M, mpp.Mcorr, mpp.V, mpp.Vcorr, mpp.Twork, mpp.Terr);
                                }

                                // Calculated points are leaves under the header. Unlike the
                                // data-list branches, they get no per-timestamp children.
                                treeList1.ObjectNodes.Add(mpp, dataNode1, resultMpp);
                            }
                        }
                        else if (responce is MeteringPointDataListResponse<MeteringPointItb>)
                        {
                            // Same header layout as the CalculatedMeasurementsResponse branch, but
                            // the count is of data points, and each point gets its own child rows
                            // below.
                            var dataNode1 = treeList1.ObjectNodes.Add(responce, null, string.Format("BeginData = {0}, EndData = {1}, IsReturnTotalValues = {2}, MeteringPoints.Count() = {3}", ((MeteringPointDataListResponse<MeteringPointItb>)(object)responce).BeginDate, ((MeteringPointDataListResponse<MeteringPointItb>)(object)responce).EndDate, ((MeteringPointDataListResponse<MeteringPointItb>)(object)responce).IsReturnTotalValues, ((MeteringPointDataListResponse<MeteringPointItb>)(object)responce).MeteringPoints.Count()));
                            foreach (MeteringPointDataResponse<MeteringPointItb> mp in ((MeteringPointDataListResponse<MeteringPointItb>)(object)responce).MeteringPoints)
                            {
                                string measurePointString = null;
                                // When ItbSettings.MeasureSchemeCode overrides the code, every
                                // point was sent with that code, so each reply point looks up the
                                // same scheme. With 500 set, all points show scheme 500, or the
                                // deleted label if no scheme has that key.
                                DbMeasureScheme dbMeasureScheme = unitOfWork.GetObjectByKey<DbMeasureScheme>(mp.MeteringPoint.MeteringPointCode);

                                if (dbMeasureScheme != null)
                                {
                                    measurePointString = string.Format("{0}, {1}", dbMeasureScheme.NodeId.FullName, dbMeasureScheme.FullName);
                                }
                                else
                                {
                                    measurePointString = "Точка учета удалена";
                                }

                                // Count() is the number of timestamp rows the point gets as
                                // children.
                                string itbDataResult = string.Format("Id = {0}, ArchiveType = {1}, ResourceCode = {2}, Count() = {3}", mp.MeteringPoint.MeteringPointCode, mp.ArchiveType, mp.ResourceCode, mp.ParametersDatas.Count());

                                if (mp.Events.Count > 0)
                                {
                                    itbDataResult += string.Format(", Events = {0}", mp.Events.Select((c) => c.ToString()).ToList().Concat(",", false));
                                }

                                itbDataResult += string.Format(", {0}", measurePointString);

                                // Each point node holds one child per timestamp. The child text
                                // lists every parameter of that row.
                                DevExpress.XtraTreeList.Nodes.TreeListNode dataNode = treeList1.ObjectNodes.Add(mp, dataNode1, itbDataResult);

                                foreach (ParametersDataClass pd in mp.ParametersDatas)
                                {
                                    System.Text.StringBuilder resultParameters = new System.Text.StringBuilder();
                                    // The row text starts with the timestamp as formatted by its
                                    // ToString, followed by one entry per parameter.
                                    resultParameters.AppendFormat("{0}", pd.TimeStamp);
                                    foreach (Parameter param in pd)
                                    {
                                        // The pipeline number is written straight after the
                                        // parameter name. A parameter T on pipeline 1 shows as "T1
                                        // = value", and with no pipeline number just "T = value".
                                        resultParameters.AppendFormat(", {0}{1} = {2}", param.Name, param.PipeLineNumber != null ? param.PipeLineNumber.ToString() : "", param.Value);
                                    }
                                    treeList1.ObjectNodes.Add(pd, dataNode, resultParameters.ToString());
                                }
                            }
                        }
                        else if (responce is MeteringPointDataListResponse<MeteringPointMsk>)
                        {
                            // The MSK branch draws exactly like the ITB branch above, and only the
                            // generic point type differs. One MSK request may have produced
                            // several of these responses.
                            var dataNode1 = treeList1.ObjectNodes.Add(responce, null, string.Format("BeginData = {0}, EndData = {1}, IsReturnTotalValues = {2}, MeteringPoints.Count() = {3}", ((MeteringPointDataListResponse<MeteringPointMsk>)(object)responce).BeginDate, ((MeteringPointDataListResponse<MeteringPointMsk>)(object)responce).EndDate, ((MeteringPointDataListResponse<MeteringPointMsk>)(object)responce).IsReturnTotalValues, ((MeteringPointDataListResponse<MeteringPointMsk>)(object)responce).MeteringPoints.Count()));
                            foreach (MeteringPointDataResponse<MeteringPointMsk> mp in ((MeteringPointDataListResponse<MeteringPointMsk>)(object)responce).MeteringPoints)
                            {
                                string measurePointString = null;
                                DbMeasureScheme dbMeasureScheme = unitOfWork.GetObjectByKey<DbMeasureScheme>(mp.MeteringPoint.MeteringPointCode);

                                if (dbMeasureScheme != null)
                                {
                                    measurePointString = string.Format("{0}, {1}", dbMeasureScheme.NodeId.FullName, dbMeasureScheme.FullName);
                                }
                                else
                                {
                                    measurePointString = "Точка учета удалена";
                                }

                                string itbDataResult = string.Format("Id = {0}, ArchiveType = {1}, ResourceCode = {2}, Count() = {3}", mp.MeteringPoint.MeteringPointCode, mp.ArchiveType, mp.ResourceCode, mp.ParametersDatas.Count());

                                if (mp.Events.Count > 0)
                                {
                                    itbDataResult += string.Format(", Events = {0}", mp.Events.Select((c) => c.ToString()).ToList().Concat(",", false));
                                }

                                itbDataResult += string.Format(", {0}", measurePointString);

                                DevExpress.XtraTreeList.Nodes.TreeListNode dataNode = treeList1.ObjectNodes.Add(mp, dataNode1, itbDataResult);

                                foreach (ParametersDataClass pd in mp.ParametersDatas)
                                {
                                    System.Text.StringBuilder resultParameters = new System.Text.StringBuilder();
                                    resultParameters.AppendFormat("{0}", pd.TimeStamp);
                                    foreach (Parameter param in pd)
                                    {
                                        // Same name, pipeline number and value format as the ITB
                                        // rows.
                                        resultParameters.AppendFormat(", {0}{1} = {2}", param.Name, param.PipeLineNumber != null ? param.PipeLineNumber.ToString() : "", param.Value);
                                    }
                                    treeList1.ObjectNodes.Add(pd, dataNode, resultParameters.ToString());
                                }
                            }
                        }
                        else if (responce is MeasurementsResponse)
                        {
                            // Plain measurement replies keep the key in Key and the rows in
                            // Parameters, not in MeteringPoint and ParametersDatas, but the node
                            // texts have the same shape as in the data-list branches.
                            var dataNode1 = treeList1.ObjectNodes.Add(responce, null, string.Format("BeginData = {0}, EndData = {1}, IsReturnTotalValues = {2}, MeteringPoints.Count() = {3}", ((MeasurementsResponse)(object)responce).BeginDate, ((MeasurementsResponse)(object)responce).EndDate, ((MeasurementsResponse)(object)responce).IsReturnTotalValues, ((MeasurementsResponse)(object)responce).MeteringPoints.Count()));
                            foreach (MeteringPointResponse mp in ((MeasurementsResponse)(object)responce).MeteringPoints)
                            {
                                string measurePointString = null;
                                DbMeasureScheme dbMeasureScheme = unitOfWork.GetObjectByKey<DbMeasureScheme>(mp.Key.MeteringPointCode);

                                if (dbMeasureScheme != null)
                                {
                                    measurePointString = string.Format("{0}, {1}", dbMeasureScheme.NodeId.FullName, dbMeasureScheme.FullName);
                                }
                                else
                                {
                                    measurePointString = "Точка учета удалена";
                                }

                                string itbDataResult = string.Format("Id = {0}, ArchiveType = {1}, ResourceCode = {2}, Count() = {3}", mp.Key.MeteringPointCode, mp.ArchiveType, mp.ResourceCode, mp.Parameters.Count());

                                if (mp.Events.Count > 0)
                                {
                                    itbDataResult += string.Format(", Events = {0}", mp.Events.Select((c) => c.ToString()).ToList().Concat(",", false));
                                }

                                itbDataResult += string.Format(", {0}", measurePointString);

                                var dataNode = treeList1.ObjectNodes.Add(mp, dataNode1, itbDataResult);

                                foreach (ParametersDataClass pd in mp.Parameters)
                                {
                                    System.Text.StringBuilder resultParameters = new System.Text.StringBuilder();
                                    resultParameters.AppendFormat("{0}", pd.TimeStamp);
                                    foreach (Parameter param in pd)
                                    {
                                        resultParameters.AppendFormat(", {0}{1} = {2}", param.Name, param.PipeLineNumber != null ? param.PipeLineNumber.ToString() : "", param.Value);
                                    }
                                    treeList1.ObjectNodes.Add(pd, dataNode, resultParameters.ToString());
                                }
                            }
                        }
                        else if (responce is NSResponse)
                        {
                            // Abnormal-situation replies have no total-values flag. The header
                            // shows only the period and the point count.
                            var dataNode1 = treeList1.ObjectNodes.Add(responce, null, string.Format("BeginData = {0}, EndData = {1}, MeteringPoints.Count() = {2}", ((NSResponse)(object)responce).BeginDate, ((NSResponse)(object)responce).EndDate, ((NSResponse)(object)responce).MeteringPoints.Count()));
                            foreach (MeteringPointNSResponse mp in ((NSResponse)(object)responce).MeteringPoints)
                            {
                                string measurePointString = null;
                                DbMeasureScheme dbMeasureScheme = unitOfWork.GetObjectByKey<DbMeasureScheme>(mp.Key.MeteringPointCode);

                                if (dbMeasureScheme != null)
                                {
                                    measurePointString = string.Format("{0}, {1}", dbMeasureScheme.NodeId.FullName, dbMeasureScheme.FullName);
                                }
                                else
                                {
                                    measurePointString = "Точка учета удалена";
                                }

                                // Each point node shows the count of its messages and gets one
                                // child per message.
                                var dataNode = treeList1.ObjectNodes.Add(mp, dataNode1, string.Format("Id = {0}, ArchiveType = {1}, ResourceCode = {2}, Count() = {3}, {4}", mp.Key.MeteringPointCode, mp.ArchiveType, mp.ResourceCode, mp.Messages.Count(), measurePointString));
                                foreach (NsMessage nsMessage in mp.Messages)
                                {
                                    // A message shows its timestamp, then the arrow, then code and
                                    // text. Code 7 with text "low battery" becomes "<timestamp>
                                    // ==> 7 - low battery".
                                    treeList1.ObjectNodes.Add(nsMessage, dataNode, string.Format("{0} ==> {1} - {2}", nsMessage.TimeStamp, nsMessage.Code, nsMessage.Text));
                                }
                            }
                        }
                        else if (responce is StatisticResponse)
                        {
                            // Statistic replies carry no period. Each point lists its archive
                            // intervals as start ==> end.
                            var dataNode1 = treeList1.ObjectNodes.Add(responce, null, string.Format("MeteringPoints.Count() = {0}", ((StatisticResponse)(object)responce).MeteringPoints.Count()));
                            foreach (MeteringPointIntervalResponse mp in ((StatisticResponse)(object)responce).MeteringPoints)
                            {
                                string measurePointString = null;
                                DbMeasureScheme dbMeasureScheme = unitOfWork.GetObjectByKey<DbMeasureScheme>(mp.Key.MeteringPointCode);

                                if (dbMeasureScheme != null)
                                {
                                    measurePointString = string.Format("{0}, {1}", dbMeasureScheme.NodeId.FullName, dbMeasureScheme.FullName);
                                }
                                else
                                {
                                    measurePointString = "Точка учета удалена";
                                }

                                // Each point node holds one child per archive interval.
                                var dataNode = treeList1.ObjectNodes.Add(mp, dataNode1, string.Format("Id = {0}, ArchiveType = {1}, ResourceCode = {2}, Count() = {3}, {4}", mp.Key.MeteringPointCode, mp.ArchiveType, mp.ResourceCode, mp.Intervals.Count(), measurePointString));

                                foreach (ArchiveTimeStampIntervalEx archiveTimeStampInterval in mp.Intervals)
                                {
                                    treeList1.ObjectNodes.Add(archiveTimeStampInterval, dataNode, string.Format("{0} ==> {1}", archiveTimeStampInterval.TimeStart, archiveTimeStampInterval.TimeEnd));
                                }
                            }
                        }
                        else if (responce is MeteringPointListResponse<MeteringPointItb>)
                        {
                            // Points from a list reply are not looked up in the database. They are
                            // shown only as XML.
                            var dataNode1 = treeList1.ObjectNodes.Add(responce, null, string.Format("MeteringPoints.Count() = {0}", ((MeteringPointListResponse<MeteringPointItb>)(object)responce).MeteringPoints.Count()));
                            foreach (MeteringPointItb mp in ((MeteringPointListResponse<MeteringPointItb>)(object)responce).MeteringPoints)
                            {
                                // List replies are shown as the XML of each point under an element
                                // named MeteringPoint.
                                treeList1.ObjectNodes.Add(mp, dataNode1, mp.ToXml("MeteringPoint").ToString());
                            }
                        }
                        else if (responce is MeteringPointListResponse<MeteringPointMsk>)
                        {
                            var dataNode1 = treeList1.ObjectNodes.Add(responce, null, string.Format("MeteringPoints.Count() = {0}", ((MeteringPointListResponse<MeteringPointMsk>)(object)responce).MeteringPoints.Count()));
                            foreach (MeteringPointMsk mp in ((MeteringPointListResponse<MeteringPointMsk>)(object)responce).MeteringPoints)
                            {
                                treeList1.ObjectNodes.Add(mp, dataNode1, mp.ToXml("MeteringPoint").ToString());
                            }
                        }
                        else if (responce is ErrorResponse)
                        {
                            // An error reply becomes a single root node that shows only its code
                            // and has no children.
                            treeList1.ObjectNodes.Add(responce, null, string.Format("Error {0}", ((ErrorResponse)(object)responce).ErrorCode));
                        }
                        else if (responce is EquipSettingsListResponse)
                        {
                            // The header counts points, and each point node below counts its
                            // settings entries.
                            var dataNode1 = treeList1.ObjectNodes.Add(responce, null, string.Format("MeteringPoints.Count() = {0}", ((EquipSettingsListResponse)(object)responce).MeteringPoints.Count()));
                            foreach (MPEquipSettingsList mp in ((EquipSettingsListResponse)(object)responce).MeteringPoints)
                            {
                                string measurePointString = null;
                                DbMeasureScheme dbMeasureScheme = unitOfWork.GetObjectByKey<DbMeasureScheme>(mp.Key.MeteringPointCode);

                                if (dbMeasureScheme != null)
                                {
                                    measurePointString = string.Format("{0}, {1}", dbMeasureScheme.NodeId.FullName, dbMeasureScheme.FullName);
                                }
                                else
                                {
                                    measurePointString = "Точка учета удалена";
                                }

                                // This node shows only the code, the number of settings entries
                                // and the scheme label.
                                var dataNode = treeList1.ObjectNodes.Add(mp, dataNode1, string.Format("Id = {0}, Count() = {1}, {2}", mp.Key.MeteringPointCode, mp.EquipSettingsList.Count(), measurePointString));
                                foreach (MPEquipSettings mPEquipSetting in mp.EquipSettingsList)
                                {
                                    // Each settings entry shows its start time and then every
                                    // setting as "Caption: Description", separated by commas.
                                    treeList1.ObjectNodes.Add(mPEquipSetting, dataNode, string.Format("{0} ==> {1}", mPEquipSetting.TimeStart, (String.Join(", ", mPEquipSetting.Select(it => it.Caption + ": " + it.Description)))));
                                }
                            }
                        }
                        else if (responce is EquipsResponse)
                        {
                            var dataNode1 = treeList1.ObjectNodes.Add(responce, null, string.Format("Equips.Count() = {0}", ((EquipsResponse)(object)responce).Equips.Count));
                            // The equipment list is not tied to the selected schemes, so no scheme
                            // lookup is made here.
                            foreach (EquipsResponse.Equip mp in ((EquipsResponse)(object)responce).Equips)
                            {
                                // Each equipment entry is a leaf showing name, factory number,
                                // type and the ExistMeasurePoints value.
                                treeList1.ObjectNodes.Add(mp, dataNode1, string.Format("Name = {0}, FactoryNumber = {1}, EquipType = {2}, ExistMeasurePoints = {3}", mp.Name, mp.FactoryNumber, mp.EquipType, mp.ExistMeasurePoints));
                            }
                        }
                        else if (responce is MeteringPointDefinesResponse)
                        {
                            var dataNode1 = treeList1.ObjectNodes.Add(responce, null, string.Format("MeteringPoints.Count() = {0}", ((MeteringPointDefinesResponse)(object)responce).MeteringPoints.Count()));
                            foreach (MeteringPointDefinesResponse.Defines mp in ((MeteringPointDefinesResponse)(object)responce).MeteringPoints)
                            {
                                string measurePointString = null;
                                DbMeasureScheme dbMeasureScheme = unitOfWork.GetObjectByKey<DbMeasureScheme>(mp.Key.MeteringPointCode);

                                if (dbMeasureScheme != null)
                                {
                                    measurePointString = string.Format("{0}, {1}", dbMeasureScheme.NodeId.FullName, dbMeasureScheme.FullName);
                                }
                                else
                                {
                                    measurePointString = "Точка учета удалена";
                                }

                                // The key node shows the code and the scheme label. The definition
                                // itself is in the child node.
                                string measurePointText = string.Format("Id = {0}, {1}", mp.Key.MeteringPointCode, measurePointString);

                                // The key node is the parent, and the full definition is attached
                                // under it as JSON.
                                var dataNode = treeList1.ObjectNodes.Add(mp.Key, dataNode1, measurePointText);

                                // ToJson of the whole definition object becomes a single child
                                // line, however long it is.
                                treeList1.ObjectNodes.Add(mp, dataNode, mp.ToJson());
                            }
                        }
                    }
                }
                finally
                {
                    if (unitOfWork != null)
                    {
                        // Runs even when drawing throws, so the lookup unit of work does not
                        // outlive this call.
                        unitOfWork.Dispose();
                    }
                }
            }
            // Reached after normal drawing and also when no response list arrived. The tree then
            // repaints once with every added node.
            treeList1.EndUnboundLoad();
        }




        /// <summary>
        /// Locks every request input while the worker runs, so a second run cannot start and the
        /// inputs cannot change during a run. It is called again after Run and in worker_Complete.
        /// </summary>
        private void updateEnable()
        {
            // The assignment chain gives every listed item the same value. Login, password and the
            // settings button are not in the chain and stay enabled during a run. Login and
            // password are read when requests are built, before Run, so a change made during a run
            // applies to the next click.
            barRequest.Enabled = barRequestByOne.Enabled = barDateStart.Enabled = barDateEnd.Enabled = barArchiveType.Enabled = barRequestType.Enabled = barResourceCode.Enabled  = !worker.IsWork;
        }
        #endregion

        /// <summary>
        /// Handles both send buttons. The clicked button decides whether all points go in one
        /// request or each point gets its own.
        /// </summary>
        private void barButRefresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Thrown as an ordinary exception. The catch below turns it into a log line, so
                // nothing is sent.
                if (measureSchemes == null || measureSchemes.Count == 0)
                {
                    throw new Exception("Не заданы точки учета.");
                }

                List<RequestBase> requests = new List<RequestBase>();

                // In one-by-one mode a new request is created and queued for every point.
                // Otherwise one request collects all points and is queued after the loop.
                bool isSend = e.Item == barRequestByOne;
                // Every member of RequestType has a case here and there is no default. A new
                // member needs its own case, or the worker runs with an empty request list.
                switch ((RequestType)barRequestType.EditValue)
                {
                    case RequestType.DeltaItb:
                    case RequestType.TotalItb:
                        {
                            // House codes are loaded once per click for all selected schemes,
                            // before any request is built.
                            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> houseCodes = GetHouseCodes(measureSchemes);
                            MeteringPointDataListRequest<MeteringPointItb> rWithParam = null;
                            // Points are sent grouped by equipment type. OrderBy puts schemes with
                            // no equipment node, which give a null key, first.
                            foreach (DbMeasureScheme dbMeasureScheme in measureSchemes.OrderBy(it => it.NodeEquipId?.EquipId.EquipTypeId.Id))
                            {
                                // The dates are read only when a request is created, so every
                                // point in a combined request shares one period.
                                if ((rWithParam == null) || isSend)
                                {
                                    // IsReturnTotalValues is true only for TotalItb, and DeltaItb
                                    // sends false.
                                    rWithParam = new MeteringPointDataListRequest<MeteringPointItb>() { IsReturnTotalValues = (RequestType)barRequestType.EditValue == RequestType.TotalItb };

                                    // Both date editors forbid null input, and these unboxing
                                    // casts rely on that. A null would throw, and the catch below
                                    // would log it.
                                    rWithParam.BeginDate = (DateTime)barDateStart.EditValue;
                                    rWithParam.EndDate = (DateTime)barDateEnd.EditValue;
                                }

                                // An empty login or password is sent as "test". The values are
                                // written again on every point but stay the same within one click.
                                if (barLogin.EditValue.IsNullOrDefaultValue())
                                {
                                    rWithParam.Login = "test";
                                }
                                else
                                {
                                    rWithParam.Login = (string)barLogin.EditValue;
                                }
                                if (barPassword.EditValue.IsNullOrDefaultValue())
                                {
                                    rWithParam.Password = "test";
                                }
                                else
                                {
                                    rWithParam.Password = (string)barPassword.EditValue;
                                }

                                MeteringPointDataRequest<MeteringPointItb> mp = new MeteringPointDataRequest<MeteringPointItb>();
                                // The archive type is the string value of the selected combo item,
                                // "86400" by default, and is sent unchanged.
                                mp.ArchiveType = (string)barArchiveType.EditValue;
                                mp.MeteringPoint = new MeteringPointItb(GetMeteringPointKey(dbMeasureScheme, houseCodes));
                                // The resource code must stay a boxed int. It comes from the combo
                                // values added in the constructor and from the designer default 3,
                                // and the cast throws for any other type.
                                mp.ResourceCode = (int)barResourceCode.EditValue;

                                // The default parameter list for the chosen system is a
                                // comma-separated string, split into single names. NSCALC and
                                // DATAREAL are always added after it.
                                ExtensionHelper.GetDefaultParamsForRequest(ExtensionHelper.GetRequestSystemType((int)barResourceCode.EditValue)).Split(',').ForEach(it =>
                                    {
                                        // String.Split does not trim, so a name written after a
                                        // comma and a space would keep its leading space.
                                        mp.Parameters.Add(it);
                                    });
                                mp.Parameters.Add("NSCALC");
                                mp.Parameters.Add("DATAREAL");
                                // The point goes into the request currently being filled: the
                                // shared one in combined mode, or the one just created in
                                // one-by-one mode.
                                rWithParam.MeteringPoints.Add(mp);

                                if (isSend)
                                {
                                    // In one-by-one mode each request is queued as soon as its
                                    // only point has been added.
                                    requests.Add(rWithParam);
                                }
                            }

                            // Not reached with a null request, because the empty-list check above
                            // guarantees at least one point.
                            if (!isSend)
                            {
                                requests.Add(rWithParam);
                            }
                        }
                        break;

                    case RequestType.DeltaMsk:
                    case RequestType.TotalMsk:
                        {
                            // Only custom properties are loaded for MSK points. House codes and
                            // the override code in ItbSettings are not used on this path, because
                            // GetMeteringPointKey is never called here.
                            Dictionary<DbMeasureScheme, Dictionary<string, DbMeasureSchemeCustomProperty>> customProperties = GetCustomProperties(measureSchemes);
                            MeteringPointDataListRequest<MeteringPointMsk> rWithParam = null;
                            foreach (DbMeasureScheme dbMeasureScheme in measureSchemes.OrderBy(it => it.NodeEquipId?.EquipId.EquipTypeId.Id))
                            {
                                if ((rWithParam == null) || isSend)
                                {
                                    // IsReturnTotalValues is true only for TotalMsk.
                                    rWithParam = new MeteringPointDataListRequest<MeteringPointMsk>() { IsReturnTotalValues = (RequestType)barRequestType.EditValue == RequestType.TotalMsk };

                                    rWithParam.BeginDate = (DateTime)barDateStart.EditValue;
                                    rWithParam.EndDate = (DateTime)barDateEnd.EditValue;
                                }

                                if (barLogin.EditValue.IsNullOrDefaultValue())
                                {
                                    rWithParam.Login = "test";
                                }
                                else
                                {
                                    rWithParam.Login = (string)barLogin.EditValue;
                                }
                                if (barPassword.EditValue.IsNullOrDefaultValue())
                                {
                                    rWithParam.Password = "test";
                                }
                                else
                                {
                                    rWithParam.Password = (string)barPassword.EditValue;
                                }

                                MeteringPointDataRequest<MeteringPointMsk> mp = new MeteringPointDataRequest<MeteringPointMsk>();
                                mp.ArchiveType = (string)barArchiveType.EditValue;
                                // MSK points are described by custom properties rather than by the
                                // key used for ITB requests.
                                mp.MeteringPoint = GetMeteringPointMsk(dbMeasureScheme, customProperties);
                                mp.ResourceCode = (int)barResourceCode.EditValue;

                                // MSK requests always ask for this fixed parameter set, whatever
                                // system is chosen.
                                mp.Parameters.AddRange("Vfor,Vref,Top,Tes,Events".Split(','));

                                rWithParam.MeteringPoints.Add(mp);

                                if (isSend)
                                {
                                    requests.Add(rWithParam);
                                }
                            }

                            if (!isSend)
                            {
                                requests.Add(rWithParam);
                            }
                        }
                        break;

                    case RequestType.NS:
                        {
                            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> houseCodes = GetHouseCodes(measureSchemes);
                            NSRequest rWithParam = null;
                            foreach (DbMeasureScheme dbMeasureScheme in measureSchemes.OrderBy(it => it.NodeEquipId?.EquipId.EquipTypeId.Id))
                            {

                                if ((rWithParam == null) || isSend)
                                {
                                    // NSRequest gets only the dates, login and password, and no
                                    // totals flag is set.
                                    rWithParam = new NSRequest();

                                    rWithParam.BeginDate = (DateTime)barDateStart.EditValue;
                                    rWithParam.EndDate = (DateTime)barDateEnd.EditValue;
                                }

                                if (barLogin.EditValue.IsNullOrDefaultValue())
                                {
                                    rWithParam.Login = "test";
                                }
                                else
                                {
                                    rWithParam.Login = (string)barLogin.EditValue;
                                }
                                if (barPassword.EditValue.IsNullOrDefaultValue())
                                {
                                    rWithParam.Password = "test";
                                }
                                else
                                {
                                    rWithParam.Password = (string)barPassword.EditValue;
                                }

                                // Abnormal-situation requests use the plain MeteringPoint type
                                // with key, archive type and resource code.
                                MeteringPoint mp = new MeteringPoint();
                                mp.ArchiveType = (string)barArchiveType.EditValue;
                                mp.Key = GetMeteringPointKey(dbMeasureScheme, houseCodes);
                                mp.ResourceCode = (int)barResourceCode.EditValue;
                                // In combined mode all points land in one NSRequest in
                                // equipment-type order.
                                rWithParam.MeteringPoints.Add(mp);

                                if (isSend)
                                {
                                    requests.Add(rWithParam);
                                }
                            }

                            if (!isSend)
                            {
                                requests.Add(rWithParam);
                            }
                        }
                        break;

                    // Both list types send one request with no points and no dates. Only the Tag
                    // tells worker_Work which parser to use.
                    case RequestType.AllPointItb:
                    // The empty-selection check before the switch also applies to these and to the
                    // equipment types, so such a request is refused while no schemes are loaded,
                    // even though it sends no points.
                    case RequestType.AllPointMsk:

                        var request = new AllMeasurePointRequest();

                        // The strings "Itb" and "Msk" must match those compared in worker_Work.
                        // With any other value, the reply is sent but never parsed.
                        request.Tag = (RequestType)barRequestType.EditValue == RequestType.AllPointItb ? "Itb" : "Msk";

                        if (barLogin.EditValue.IsNullOrDefaultValue())
                        {
                            request.Login = "test";
                        }
                        else
                        {
                            request.Login = (string)barLogin.EditValue;
                        }
                        if (barPassword.EditValue.IsNullOrDefaultValue())
                        {
                            request.Password = "test";
                        }
                        else
                        {
                            request.Password = (string)barPassword.EditValue;
                        }

                        // Exactly one request is queued, whichever send button was clicked.
                        requests.Add(request);

                        break;

                    case RequestType.CalcData:
                        {
                            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> houseCodes = GetHouseCodes(measureSchemes);
                            CalculatedMeasurementsRequest rWithParam = null;
                            foreach (DbMeasureScheme dbMeasureScheme in measureSchemes.OrderBy(it => it.NodeEquipId?.EquipId.EquipTypeId.Id))
                            {

                                if ((rWithParam == null) || isSend)
                                {
                                    rWithParam = new CalculatedMeasurementsRequest();

                                    // Recalculated data is always requested as values over the
                                    // period, never as totals.
                                    rWithParam.IsReturnTotalValues = false;

                                    rWithParam.BeginDate = (DateTime)barDateStart.EditValue;
                                    rWithParam.EndDate = (DateTime)barDateEnd.EditValue;
                                }

                                if (barLogin.EditValue.IsNullOrDefaultValue())
                                {
                                    rWithParam.Login = "test";
                                }
                                else
                                {
                                    rWithParam.Login = (string)barLogin.EditValue;
                                }
                                if (barPassword.EditValue.IsNullOrDefaultValue())
                                {
                                    rWithParam.Password = "test";
                                }
                                else
                                {
                                    rWithParam.Password = (string)barPassword.EditValue;
                                }

                                // Recalculation requests use MeteringPointRequest rather than
                                // MeteringPoint, with the same key, archive type and resource
                                // code.
                                MeteringPointRequest mp = new MeteringPointRequest();
                                mp.ArchiveType = (string)barArchiveType.EditValue;
                                mp.Key = GetMeteringPointKey(dbMeasureScheme, houseCodes);
                                mp.ResourceCode = (int)barResourceCode.EditValue;
                                rWithParam.MeteringPoints.Add(mp);

                                if (isSend)
                                {
                                    requests.Add(rWithParam);
                                }
                            }
                            if (!isSend)
                            {
                                requests.Add(rWithParam);
                            }
                        }
                        break;

                    case RequestType.Statistic:
                        {
                            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> houseCodes = GetHouseCodes(measureSchemes);
                            StatisticRequest rWithParam = null;
                            foreach (DbMeasureScheme dbMeasureScheme in measureSchemes.OrderBy(it => it.NodeEquipId?.EquipId.EquipTypeId.Id))
                            {

                                // Statistic requests get no dates. Only the points, archive type
                                // and resource code are sent.
                                if ((rWithParam == null) || isSend)
                                {
                                    rWithParam = new StatisticRequest();

                                }

                                if (barLogin.EditValue.IsNullOrDefaultValue())
                                {
                                    rWithParam.Login = "test";
                                }
                                else
                                {
                                    rWithParam.Login = (string)barLogin.EditValue;
                                }
                                if (barPassword.EditValue.IsNullOrDefaultValue())
                                {
                                    rWithParam.Password = "test";
                                }
                                else
                                {
                                    rWithParam.Password = (string)barPassword.EditValue;
                                }

                                MeteringPoint mp = new MeteringPoint();
                                mp.ArchiveType = (string)barArchiveType.EditValue;
                                mp.Key = GetMeteringPointKey(dbMeasureScheme, houseCodes);
                                mp.ResourceCode = (int)barResourceCode.EditValue;
                                rWithParam.MeteringPoints.Add(mp);

                                if (isSend)
                                {
                                    requests.Add(rWithParam);
                                }
                            }
                            if (!isSend)
                            {
                                requests.Add(rWithParam);
                            }
                        }
                        break;

                    case RequestType.EquipSettingsList:
                        {
                            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> houseCodes = GetHouseCodes(measureSchemes);
                            EquipSettingsListRequest rWithParam = null;
                            foreach (DbMeasureScheme dbMeasureScheme in measureSchemes.OrderBy(it => it.NodeEquipId?.EquipId.EquipTypeId.Id))
                            {

                                if ((rWithParam == null) || isSend)
                                {
                                    rWithParam = new EquipSettingsListRequest();
                                }

                                if (barLogin.EditValue.IsNullOrDefaultValue())
                                {
                                    rWithParam.Login = "test";
                                }
                                else
                                {
                                    rWithParam.Login = (string)barLogin.EditValue;
                                }
                                if (barPassword.EditValue.IsNullOrDefaultValue())
                                {
                                    rWithParam.Password = "test";
                                }
                                else
                                {
                                    rWithParam.Password = (string)barPassword.EditValue;
                                }

                                // Settings requests carry only the point key, with no archive type
                                // or resource code.
                                MeteringPoint mp = new MeteringPoint();
                                mp.Key = GetMeteringPointKey(dbMeasureScheme, houseCodes);
                                rWithParam.MeteringPoints.Add(mp);

                                if (isSend)
                                {
                                    requests.Add(rWithParam);
                                }
                            }

                            if (!isSend)
                            {
                                requests.Add(rWithParam);
                            }
                        }
                        break;

                    // Equipment requests do not depend on the selected points. The only difference
                    // between the two types is the OnlyWithoutMeasurePoints flag.
                    case RequestType.Equips:
                    case RequestType.EquipsWithoutMeasurePoints:
                        // Named request2 because the request variable declared in the list case is
                        // in scope for the whole switch block. Switch sections share one
                        // declaration space unless braces are added.
                        EquipsRequest request2 = new EquipsRequest();

                        if (barLogin.EditValue.IsNullOrDefaultValue())
                        {
                            request2.Login = "test";
                        }
                        else
                        {
                            request2.Login = (string)barLogin.EditValue;
                        }
                        if (barPassword.EditValue.IsNullOrDefaultValue())
                        {
                            request2.Password = "test";
                        }
                        else
                        {
                            request2.Password = (string)barPassword.EditValue;
                        }

                        // True only for EquipsWithoutMeasurePoints, and Equips sends false.
                        request2.OnlyWithoutMeasurePoints = (RequestType)barRequestType.EditValue == RequestType.EquipsWithoutMeasurePoints;

                        // As with the list requests, one request is queued whichever button was
                        // clicked.
                        requests.Add(request2);
                        break;

                    case RequestType.MeteringPointDefines:
                        {
                            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> houseCodes = GetHouseCodes(measureSchemes);
                            MeteringPointDefinesRequest rWithParam = null;
                            foreach (DbMeasureScheme dbMeasureScheme in measureSchemes.OrderBy(it => it.NodeEquipId?.EquipId.EquipTypeId.Id))
                            {

                                if ((rWithParam == null) || isSend)
                                {
                                    // Here the login and password are set only when a request is
                                    // created. Points added later to a combined request reuse
                                    // them.
                                    rWithParam = new MeteringPointDefinesRequest() { MainData = true, CustomProperties = true };

                                    if (barLogin.EditValue.IsNullOrDefaultValue())
                                    {
                                        rWithParam.Login = "test";
                                    }
                                    else
                                    {
                                        rWithParam.Login = (string)barLogin.EditValue;
                                    }
                                    if (barPassword.EditValue.IsNullOrDefaultValue())
                                    {
                                        rWithParam.Password = "test";
                                    }
                                    else
                                    {
                                        rWithParam.Password = (string)barPassword.EditValue;
                                    }
                                }

                                // Definition requests list bare keys rather than point objects.
                                rWithParam.MeteringPoints.Add(GetMeteringPointKey(dbMeasureScheme, houseCodes));

                                if (isSend)
                                {
                                    requests.Add(rWithParam);
                                }
                            }
                            if (!isSend)
                            {
                                requests.Add(rWithParam);
                            }
                        }
                        break;
                }

                // The previous results are cleared before the run starts, so the tree shows only
                // this run's responses.
                treeList1.Nodes.Clear();
                // The list arrives in worker_Work as e.Argument. This thread does not touch the
                // requests after this call.
                worker.Run(requests);
                // Called right after Run so the inputs are locked while the worker is busy, and
                // worker_Complete unlocks them.
                updateEnable();
            }
            catch (Exception ex)
            {
                // Failures while building requests are logged directly on the UI thread. The tree
                // is not cleared and the worker is not started, because both calls come after the
                // switch.
                AddLogMessage(new LogMessage(ex.Message));
            }
        }

        /// <summary>
        /// Opens the settings as a modal dialog on a copy of the current values. A result that is
        /// not ItbSettings, such as after a cancel, keeps the current settings. New settings apply
        /// from the next send.
        /// </summary>
        private void barButtonItem1_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ItbSettings itbSettings = VspFormManager.OpenForm<VspFormItbSettings>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, this.ItbSettings) as ItbSettings;

            if (itbSettings != null)
            {
                // The new object is used from the next call to worker_Work, and by
                // GetMeteringPointKey when the next requests are built.
                this.ItbSettings = itbSettings;
            }
        }

        /// <summary>
        /// Disposes the designer components, which include the worker and the bar manager.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The worker, the bar manager, the docking controller and the image collection were
            // all created with this container in InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a top toolbar holds both send buttons, the date range, archive type,
        /// system, request type, login, password and the settings button. Below it, a vertical
        /// split shows the tree list above and the log below, and the log panel keeps its size. The
        /// method also wires the worker's Work, Complete and ProgressChanged events, and routes
        /// both send buttons to one click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormItbTest));
            this.worker = new VspThread(this.components);
            this.vspLogControl1 = new VspLogControl();
            this.vspSplitContainerControl1 = new VspSplitContainerControl();
            this.treeList1 = new VspTreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barRequest = new DevExpress.XtraBars.BarButtonItem();
            this.barRequestByOne = new DevExpress.XtraBars.BarButtonItem();
            this.barDateStart = new DevExpress.XtraBars.BarEditItem();
            this.repDateStart = new VspDateEditRepositoryItem();
            this.barDateEnd = new DevExpress.XtraBars.BarEditItem();
            this.repDateEnd = new VspDateEditRepositoryItem();
            this.barArchiveType = new DevExpress.XtraBars.BarEditItem();
            this.repArchiveType = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.barResourceCode = new DevExpress.XtraBars.BarEditItem();
            this.repResourceCode = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.barRequestType = new DevExpress.XtraBars.BarEditItem();
            this.repRequestType = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
            this.barLogin = new DevExpress.XtraBars.BarEditItem();
            this.repLogin = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.barPassword = new DevExpress.XtraBars.BarEditItem();
            this.repPassword = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1.Panel1)).BeginInit();
            this.vspSplitContainerControl1.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1.Panel2)).BeginInit();
            this.vspSplitContainerControl1.Panel2.SuspendLayout();
            this.vspSplitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repDateStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repDateStart.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repDateEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repDateEnd.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repArchiveType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repResourceCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repRequestType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repLogin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
            this.SuspendLayout();
            // 
            // worker
            // 
            this.worker.Priority = System.Threading.ThreadPriority.Normal;
            this.worker.ThreadName = null;
            this.worker.Work += new VspThread.VspThreadWorkHandler(this.worker_Work);
            this.worker.Complete += new VspThread.VspThreadCompleteHandler(this.worker_Complete);
            this.worker.ProgressChanged += new VspThread.VspThreadProgressChangedHandler(this.worker_ProgressChanged);
            // 
            // vspLogControl1
            // 
            this.vspLogControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vspLogControl1.ExportFileName = "Лог";
            this.vspLogControl1.Location = new System.Drawing.Point(0, 0);
            this.vspLogControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.vspLogControl1.LookAndFeel.UseWindowsXPTheme = true;
            this.vspLogControl1.MaxRow = 1000u;
            this.vspLogControl1.Name = "vspLogControl1";
            this.vspLogControl1.Size = new System.Drawing.Size(1375, 138);
            this.vspLogControl1.TabIndex = 1;
            // 
            // vspSplitContainerControl1
            // 
            this.vspSplitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vspSplitContainerControl1.FixedPanel = DevExpress.XtraEditors.SplitFixedPanel.Panel2;
            this.vspSplitContainerControl1.Horizontal = false;
            this.vspSplitContainerControl1.Location = new System.Drawing.Point(0, 24);
            this.vspSplitContainerControl1.Name = "vspSplitContainerControl1";
            this.vspSplitContainerControl1.Panel1.Controls.Add(this.treeList1);
            this.vspSplitContainerControl1.Panel1.Text = "Panel1";
            this.vspSplitContainerControl1.Panel2.Controls.Add(this.vspLogControl1);
            this.vspSplitContainerControl1.Panel2.Text = "Panel2";
            this.vspSplitContainerControl1.Size = new System.Drawing.Size(1383, 428);
            this.vspSplitContainerControl1.SplitterPosition = 142;
            this.vspSplitContainerControl1.TabIndex = 3;
            this.vspSplitContainerControl1.Text = "vspSplitContainerControl1";
            // 
            // treeList1
            // 
            this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn1});
            this.treeList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList1.Location = new System.Drawing.Point(0, 0);
            this.treeList1.Name = "treeList1";
            this.treeList1.OptionsBehavior.Editable = false;
            this.treeList1.OptionsCustomization.AllowQuickHideColumns = false;
            this.treeList1.OptionsView.ShowIndicator = false;
            this.treeList1.Size = new System.Drawing.Size(1375, 272);
            this.treeList1.TabIndex = 0;
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "treeListColumn1";
            this.treeListColumn1.FieldName = "treeListColumn1";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.String;
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 0;
            // 
            // bar1
            // 
            this.bar1.BarName = "Сервис";
            this.bar1.DockCol = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.Text = "Сервис";
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowItemAnimatedHighlighting = false;
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar2});
            this.barManager1.Controller = this.barAndDockingController1;
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Images = this.imageCollection1;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barDateStart,
            this.barDateEnd,
            this.barRequest,
            this.barArchiveType,
            this.barResourceCode,
            this.barRequestType,
            this.barRequestByOne,
            this.barLogin,
            this.barPassword,
            this.barButtonItem1});
            this.barManager1.LargeImages = this.imageCollection1;
            this.barManager1.MaxItemId = 11;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repDateStart,
            this.repDateEnd,
            this.repArchiveType,
            this.repResourceCode,
            this.repRequestType,
            this.repLogin,
            this.repPassword});
            // 
            // bar2
            // 
            this.bar2.BarName = "Сервис";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barRequest),
            new DevExpress.XtraBars.LinkPersistInfo(this.barRequestByOne),
            new DevExpress.XtraBars.LinkPersistInfo(this.barDateStart),
            new DevExpress.XtraBars.LinkPersistInfo(this.barDateEnd),
            new DevExpress.XtraBars.LinkPersistInfo(this.barArchiveType),
            new DevExpress.XtraBars.LinkPersistInfo(this.barResourceCode),
            new DevExpress.XtraBars.LinkPersistInfo(this.barRequestType),
            new DevExpress.XtraBars.LinkPersistInfo(this.barLogin),
            new DevExpress.XtraBars.LinkPersistInfo(this.barPassword),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem1)});
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.DisableClose = true;
            this.bar2.OptionsBar.DisableCustomization = true;
            this.bar2.OptionsBar.DrawBorder = false;
            this.bar2.Text = "Сервис";
            // 
            // barRequest
            // 
            this.barRequest.Caption = "Запросить одним запросом";
            this.barRequest.Id = 2;
            this.barRequest.ImageOptions.ImageIndex = 0;
            this.barRequest.ImageOptions.LargeImageIndex = 0;
            this.barRequest.Name = "barRequest";
            this.barRequest.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButRefresh_ItemClick);
            // 
            // barRequestByOne
            // 
            this.barRequestByOne.Caption = "Запросить по одному запросу";
            this.barRequestByOne.Id = 7;
            this.barRequestByOne.ImageOptions.ImageIndex = 0;
            this.barRequestByOne.Name = "barRequestByOne";
            this.barRequestByOne.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButRefresh_ItemClick);
            // 
            // barDateStart
            // 
            this.barDateStart.Caption = "C:";
            this.barDateStart.Edit = this.repDateStart;
            this.barDateStart.EditWidth = 140;
            this.barDateStart.Id = 0;
            this.barDateStart.Name = "barDateStart";
            this.barDateStart.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repDateStart
            // 
            this.repDateStart.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repDateStart.AutoHeight = false;
            this.repDateStart.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repDateStart.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repDateStart.DisplayFormat.FormatString = "dd/MM/yyyy HH:mm:ss";
            this.repDateStart.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.repDateStart.Mask.EditMask = "dd/MM/yyyy HH:mm:ss";
            this.repDateStart.Name = "repDateStart";
            // 
            // barDateEnd
            // 
            this.barDateEnd.Caption = "по:";
            this.barDateEnd.Edit = this.repDateEnd;
            this.barDateEnd.EditWidth = 140;
            this.barDateEnd.Id = 1;
            this.barDateEnd.Name = "barDateEnd";
            this.barDateEnd.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repDateEnd
            // 
            this.repDateEnd.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            this.repDateEnd.AutoHeight = false;
            this.repDateEnd.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repDateEnd.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repDateEnd.DisplayFormat.FormatString = "dd/MM/yyyy HH:mm:ss";
            this.repDateEnd.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.repDateEnd.Mask.EditMask = "dd/MM/yyyy HH:mm:ss";
            this.repDateEnd.Name = "repDateEnd";
            // 
            // barArchiveType
            // 
            this.barArchiveType.Caption = "Данные:";
            this.barArchiveType.Edit = this.repArchiveType;
            this.barArchiveType.EditValue = "86400";
            this.barArchiveType.EditWidth = 150;
            this.barArchiveType.Id = 3;
            this.barArchiveType.Name = "barArchiveType";
            this.barArchiveType.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repArchiveType
            // 
            this.repArchiveType.AutoHeight = false;
            this.repArchiveType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repArchiveType.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Мнгновенные значения", "0", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Часовой архив", "3600", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Суточный архив", "86400", -1)});
            this.repArchiveType.Name = "repArchiveType";
            // 
            // barResourceCode
            // 
            this.barResourceCode.Caption = "Система:";
            this.barResourceCode.Edit = this.repResourceCode;
            this.barResourceCode.EditValue = 3;
            this.barResourceCode.EditWidth = 80;
            this.barResourceCode.Id = 5;
            this.barResourceCode.Name = "barResourceCode";
            this.barResourceCode.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repResourceCode
            // 
            this.repResourceCode.AutoHeight = false;
            this.repResourceCode.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repResourceCode.Name = "repResourceCode";
            // 
            // barRequestType
            // 
            this.barRequestType.Caption = "Тип запроса";
            this.barRequestType.Edit = this.repRequestType;
            this.barRequestType.EditWidth = 150;
            this.barRequestType.Id = 6;
            this.barRequestType.Name = "barRequestType";
            this.barRequestType.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repRequestType
            // 
            this.repRequestType.AutoHeight = false;
            this.repRequestType.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repRequestType.Name = "repRequestType";
            // 
            // barLogin
            // 
            this.barLogin.Caption = "Имя пользователя";
            this.barLogin.Edit = this.repLogin;
            this.barLogin.EditWidth = 100;
            this.barLogin.Id = 8;
            this.barLogin.Name = "barLogin";
            this.barLogin.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repLogin
            // 
            this.repLogin.AutoHeight = false;
            this.repLogin.Name = "repLogin";
            // 
            // barPassword
            // 
            this.barPassword.Caption = "Пароль";
            this.barPassword.Edit = this.repPassword;
            this.barPassword.EditWidth = 100;
            this.barPassword.Id = 9;
            this.barPassword.Name = "barPassword";
            this.barPassword.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repPassword
            // 
            this.repPassword.AutoHeight = false;
            this.repPassword.Name = "repPassword";
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Caption = "Настройки опроса";
            this.barButtonItem1.Id = 10;
            this.barButtonItem1.ImageOptions.ImageIndex = 1;
            this.barButtonItem1.Name = "barButtonItem1";
            this.barButtonItem1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem1_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(1383, 24);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 452);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(1383, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 428);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1383, 24);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 428);
            // 
            // imageCollection1
            // 
            this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
            this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_Refresh_16x16, "Action_Refresh_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imageCollection1.Images.SetKeyName(0, "Action_Refresh_16x16");
            this.imageCollection1.Images.SetKeyName(1, "Settings.png");
            // 
            // VspFormItbTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1383, 452);
            this.Controls.Add(this.vspSplitContainerControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormItbTest.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspFormItbTest";
            this.Text = "VspFormItbTest";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VspFormItbTest_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1.Panel1)).EndInit();
            this.vspSplitContainerControl1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1.Panel2)).EndInit();
            this.vspSplitContainerControl1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1)).EndInit();
            this.vspSplitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repDateStart.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repDateStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repDateEnd.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repDateEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repArchiveType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repResourceCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repRequestType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repLogin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Runs worker_Work off the UI thread and raises Complete and ProgressChanged. It is null
        /// after the form has closed.
        /// </summary>
        private VspThread worker;
        private VspLogControl vspLogControl1;
        private VspSplitContainerControl vspSplitContainerControl1;
        /// <summary>
        /// Has a single unbound string column. Every node's text is supplied in the ObjectNodes.Add
        /// calls of worker_Complete.
        /// </summary>
        private VspTreeList treeList1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraBars.Bar bar1;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        /// <summary>
        /// Start of the period, read as DateTime when data requests are built.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barDateStart;
        private VspDateEditRepositoryItem repDateStart;
        private DevExpress.XtraBars.BarEditItem barDateEnd;
        private VspDateEditRepositoryItem repDateEnd;
        private DevExpress.XtraBars.BarButtonItem barRequest;
        private DevExpress.Utils.ImageCollection imageCollection1;
        /// <summary>
        /// Archive type combo with the string values "0", "3600" and "86400". The selected value is
        /// sent as text.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barArchiveType;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repArchiveType;
        /// <summary>
        /// Resource code combo whose values are the int codes filled in the constructor.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barResourceCode;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repResourceCode;
        /// <summary>
        /// Its EditValue always holds a RequestType, first set in the constructor.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barRequestType;
        private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repRequestType;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
        /// <summary>
        /// Compared by identity in the click handler to select one request per point.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem barRequestByOne;
        /// <summary>
        /// An empty value is sent as "test", and barPassword follows the same rule.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem barLogin;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repLogin;
        private DevExpress.XtraBars.BarEditItem barPassword;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repPassword;
        /// <summary>
        /// Opens the settings dialog, whose result replaces ItbSettings.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
    }
}
