/*
 * Runs a step-by-step dialogue with an unknown device on a group connection to work out its
 * equipment type and serial number, trying each candidate serial speed in turn. OnLoadData takes
 * the FindEquipTask from Params, builds the ordered speed list and starts the first read through
 * Process(null). For each read, tsHelper's Response event stores a good single reply under the
 * current stage name, and its Stopped event calls Process again, which passes that reply to
 * ProcessResponse to get the next read from ProcessRequest or to finish with a FindEquipResult.
 * currentStage is the shared state that links replies to stages and tells Process which Stopped
 * events to ignore. A failed read deletes the device session and restarts at the next speed;
 * errors after loading are shown in a message box and close the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Forms.Properties;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
    public partial class VspFormFindEquip : VspForm
    {

        #region Fields

        /// <summary>
        /// User-facing error texts; each becomes the message of an exception thrown inside Process,
        /// which after loading shows it to the user before the form closes.
        /// </summary>
        private const string Error_EquipNotFound = "Прибор не найден";
        private const string Error_UnknownEquip = "Подключен неизвестный прибор";
        private const string Error_NoRequest = "Не удалось составить запрос";
        private const string Error_ParamNotFound = "Не удалось найти требуемый параметр";

        /// <summary>
        /// Stage names double as keys into objects, so a reply stored for a stage is found later by
        /// the same string; Stage_None means no read is running and makes Process ignore Stopped
        /// events.
        /// </summary>
        private const string Stage_None = "None";
        private const string Stage_EquipVersion = "EquipVersion";
        private const string Stage_EquipExtendedVersion = "EquipExtendedVersion";
        private const string Stage_EquipExtendedVersion_TMK = "EquipExtendedVersion_TMK";
        private const string Stage_EquipExtendedVersion_URSV_02X = "EquipExtendedVersion_URSV_02X";
        private const string Stage_EquipExtendedVersion_MulticalIII = "EquipExtendedVersion_MulticalIII";
        private const string Stage_EquipExtendedVersion_PulsarM = "EquipExtendedVersion_PulsarM";
        private const string Stage_EquipExtendedVersion_SevenKT = "EquipExtendedVersion_SevenKT";
        private const string Stage_EquipExtendedVersion_Mercury230 = "EquipExtendedVersion_Mercury230";
        private const string Stage_EquipExtendedVersion_EscoT_MTR06 = "EquipExtendedVersion_EscoT_MTR06";
        private const string Stage_EquipSerialNumber = "EquipSerialNumber";
        /// <summary>
        /// Marks that the pending tsHelper task only deletes the device session, so its Stopped
        /// event carries no reply to analyse.
        /// </summary>
        private const string Stage_DeleteSession = "DeleteSession";
        private const string Stage_Spec_Galleza_RSL_or_UR_2xx_SubType = "Spec_Galleza_RSL_or_UR_2xx_SubType";
        private const string Stage_Spec_Km5_ReadAddress = "Spec_Km5_ReadAddress";

        /// <summary>
        /// Status texts; CompleteMessage appends the speed under test when the connection does not
        /// fix the speed.
        /// </summary>
        private const string Status_EquipVersion = "Запрашивается версия прибора...";
        private const string Status_EquipSerialNumber = "Запрашивается заводской номер прибора...";

        /// <summary>
        /// Stage whose reply is awaited; it is set before tsHelper.Start so the Response handler
        /// files the reply under the right key.
        /// </summary>
        private string currentStage = Stage_None;
        /// <summary>
        /// Result of Clone on the FindEquipTask found in Params; its GroupConnection is needed by
        /// every read and delete task.
        /// </summary>
        private FindEquipTask findEquipTask;
        /// <summary>
        /// Type assumed for the device; it starts as the search group's default, is replaced as
        /// version replies narrow it down, and ProcessRequest puts its code on each read task.
        /// </summary>
        private EquipTypeInfoMaker currentEquipTypeInfoMaker;
        /// <summary>
        /// Bus address used by reads; it starts from the task and, for the Luch, RV7 and modem
        /// concentrator types, is overwritten with the number read as the serial before the version
        /// is read again.
        /// </summary>
        private int currentEquipBusAddress;
        private int currentProtocol;
        /// <summary>
        /// Kept between stages because in the Luch1, Luch2 and Esco groups the serial is read first
        /// and reported only after the version stage has found the type.
        /// </summary>
        private string currentSerialNumber;
        /// <summary>
        /// Good replies keyed by stage name, filled by the Response handler and cleared by
        /// DoNextComSpeed when a new speed starts.
        /// </summary>
        private Dictionary<string, RequestDef> objects = new Dictionary<string, RequestDef>();
        /// <summary>
        /// Candidate serial speeds; the head is the speed in use. It stays empty for a connection
        /// that is not serial and has no fixed speed.
        /// </summary>
        private List<int> currentComSpeeds = new List<int>();

        #endregion

        public VspFormFindEquip()
        {
            InitializeComponent();
            // Clears the designer placeholder until the first stage sets a status.
            StatusText.Text = "";
        }

        /// <summary>
        /// Stop ends the running read and deletes the device session before the form closes;
        /// FormClosed then calls Stop again, which does nothing because the stage is already None.
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e)
        {
            Stop();
            Close();
        }

        private void VspFormFindEquip_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Covers every other way the form closes, including Close after a result or an error;
            // Stop does nothing when no stage is running.
            Stop();
        }

        /// <summary>
        /// Acts only while a stage is active, so repeated calls are harmless.
        /// </summary>
        private void Stop()
        {
            if (currentStage != Stage_None)
            {
                // Clearing the stage before tsHelper.Stop makes Process ignore any Stopped event
                // that follows, instead of treating it as a failed read and moving on to the next
                // speed.
                currentStage = Stage_None;
                tsHelper.Stop(false);
                DeleteEquipSession();
                // DeleteEquipSession set the stage to DeleteSession; putting it back to None keeps
                // the form idle, so the delete's Stopped event is ignored and a second Stop call
                // does nothing.
                currentStage = Stage_None;
                currentComSpeeds.Clear();
            }
        }

        /// <summary>
        /// Starts a DeleteIdent task on the task's own group connection rather than the per-speed
        /// clone used by reads; setting the stage first lets Process skip this task's Stopped
        /// event.
        /// </summary>
        private void DeleteEquipSession()
        {
            currentStage = Stage_DeleteSession;
            var task = new TsHelperTask();
            task.ParamEvents = ResponseEventTypeEnum.AnalisysOnly;
            task.SystemNodeId = findEquipTask.GroupConnection.SystemNodeId;
            task.GroupConnections.Add(findEquipTask.GroupConnection);
            task.Type = TsHelperTaskTypeEnum.DeleteIdent;
            tsHelper.Start(task);
        }

        /// <summary>
        /// Runs with IsDataLoaded still false, so an exception from the first Process call is
        /// rethrown to the loader instead of being shown in a message box.
        /// </summary>
        protected override void OnLoadData()
        {
            // Unit of work that GetParam uses to look up parameter definitions.
            Session = VspClient.Default.CreateUnitOfWork(true);

            // Задачи
            foreach (var item in Params.Objects.Where(obj => obj != null))
            {
                // Exact type match, so subclasses of FindEquipTask are skipped; if several match,
                // the last one wins.
                if (item.GetType() == typeof(FindEquipTask))
                {
                    findEquipTask = ((FindEquipTask)item).Clone();                    
                }
            }

            // Without a task or a group connection no request can be built, so loading fails at
            // once.
            if (findEquipTask == null)
                throw new NullReferenceException("FindEquipTask");

            if (findEquipTask.GroupConnection == null)
                throw new NullReferenceException(nameof(findEquipTask.GroupConnection));

            // Поиск прибора
            currentEquipTypeInfoMaker = findEquipTask.EquipSearchGroup.DefaultEquipType;
            currentEquipBusAddress = findEquipTask.EquipBusAddress;
            currentProtocol = findEquipTask.Protocol;

            // A fixed connection speed is the only candidate; an unfixed serial connection gets
            // the speeds of the drivers for the group's types; any other connection gets an empty
            // list, and reads then go out with speed 0 from FirstOrDefault.
            currentComSpeeds.Clear();
            if (findEquipTask.GroupConnection.ComSpeed.HasValue)
            {
                currentComSpeeds.Add(findEquipTask.GroupConnection.ComSpeed.Value);
            }
            else
            {
                if (ConnectionTypeHelper.IsSerialPortType(findEquipTask.GroupConnection.Type))
                {
                    // Формируем список возможных скоростей
                    var currentComSpeedsHashSet = new HashSet<int>();
                    foreach (var etm in findEquipTask.EquipSearchGroup.EquipTypes.Values)
                    {
                        // Drivers are matched to each equipment type of the search group; only
                        // their speeds also found in SerialPortHelper.ComPortSpeeds are kept, and
                        // the HashSet drops speeds that several drivers share.
                        var drivers = AssvHelper.Drivers.Values.Where(c => c.EquipTypeInfoMaker != null && c.EquipTypeInfoMaker == etm).ToArray();
                        if (drivers.Length != 0)
                        {
                            foreach (var driver in drivers)
                            {
                                foreach (var assvSpeed in driver.Speeds)
                                {
                                    if (SerialPortHelper.ComPortSpeeds.Any(c => (int)c == assvSpeed.Speed))
                                    {
                                        currentComSpeedsHashSet.Add(assvSpeed.Speed);
                                    }
                                }
                            }
                        }
                    }

                    // When no driver supplies a usable speed, every COM port speed becomes a
                    // candidate so the search still runs.
                    if (currentComSpeedsHashSet.Count == 0)
                    {
                        currentComSpeedsHashSet.AddRange(SerialPortHelper.ComPortSpeeds.Select(c => (int)c));
                    }

                    // Trial order puts 19200, 9600, 4800, 2400 and 1200 first when present, then
                    // the remaining speeds from highest to lowest. Example: {1200, 9600, 38400,
                    // 115200} gives 9600, 1200, 115200, 38400.
                    var currentComSpeedsSort = new List<int>();
                    if (currentComSpeedsHashSet.Contains(19200))
                    {
                        currentComSpeedsSort.Add(19200);
                    }
                    if (currentComSpeedsHashSet.Contains(9600))
                    {
                        currentComSpeedsSort.Add(9600);
                    }
                    if (currentComSpeedsHashSet.Contains(4800))
                    {
                        currentComSpeedsSort.Add(4800);
                    }
                    if (currentComSpeedsHashSet.Contains(2400))
                    {
                        currentComSpeedsSort.Add(2400);
                    }
                    if (currentComSpeedsHashSet.Contains(1200))
                    {
                        currentComSpeedsSort.Add(1200);
                    }

                    foreach (var speed in currentComSpeedsHashSet.OrderByDescending(c => c))
                    {
                        if (!currentComSpeedsSort.Contains(speed))
                        {
                            currentComSpeedsSort.Add(speed);
                        }
                    }                    

                    currentComSpeeds.AddRange(currentComSpeedsSort);
                }
            }

            // InitFirstStage picks the opening stage and Process(null) builds and starts its read;
            // IsDataLoaded is set only afterwards, so failures in this first pass reach the
            // caller.
            InitFirstStage();
            Process(null);
            IsDataLoaded = true;
        }

        /// <summary>
        /// Adds the speed only while speeds are being tried, that is when the connection has no
        /// fixed speed and the list is not empty; with the list [9600, 1200] it appends 9600 in
        /// parentheses.
        /// </summary>
        private string CompleteMessage(string message)
        {
            if (findEquipTask?.GroupConnection != null && !findEquipTask.GroupConnection.ComSpeed.HasValue&& currentComSpeeds.Count > 0)
                return message + " (скорость: " + currentComSpeeds[0].ToString() + ")";
            return message;
        }

        private void InitFirstStage()
        {
            // Luch1, Luch2 and Esco groups start by reading the serial number, which for some of
            // their types is parsed as the bus address for the later version read; every other
            // group starts with the version.
            if (findEquipTask.EquipSearchGroup.Type == EquipSearchGroupEnum.Luch1 || findEquipTask.EquipSearchGroup.Type == EquipSearchGroupEnum.Luch2 || findEquipTask.EquipSearchGroup.Type == EquipSearchGroupEnum.Esco)
            {
                currentStage = Stage_EquipSerialNumber;
                StatusText.Text = CompleteMessage(Status_EquipSerialNumber);
            }
            else
            {
                currentStage = Stage_EquipVersion;
                StatusText.Text = CompleteMessage(Status_EquipVersion);
            }
        }

        /// <summary>
        /// The list head is always the speed in use. Removing it selects the next speed and drops
        /// the replies stored at the previous one, so each stage at the new speed is judged by its
        /// own reply. The method returns false once no speed is left.
        /// </summary>
        private bool DoNextComSpeed()
        {
            objects.Clear();
            if (currentComSpeeds.Count > 0)
            {
                currentComSpeeds.RemoveAt(0);
            }

            if (currentComSpeeds.Count > 0)
            {
                // Resets stage and status text for the new head speed.
                InitFirstStage();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when no good reply was stored for the stage, which Process treats as an
        /// unrecognised device.
        /// </summary>
        private RequestDef GetResponse(string stage)
        {
            return objects.TryGetValue(stage, out var result) ? result : null;
        }

        /// <summary>
        /// Looks the parameter up by database id in the form's session and converts it; returns
        /// null when no row matches.
        /// </summary>
        private ParamDef GetParam(int paramId)
        {
            var param = Session.Query<DbEquipTypeParam>().FirstOrDefault(c => c.Id == paramId);
            return param == null ? null : ParamDef.FromDb(param);
        }

        /// <summary>
        /// Maps a setting name of the current equipment type to a parameter id and then to the
        /// parameter; null when either step finds nothing. The answer depends on the type found so
        /// far.
        /// </summary>
        private ParamDef GetParam(string equipSettingParamName)
        {
            var equipParam = currentEquipTypeInfoMaker.EquipTypeInfo.EquipSettings.FindByName(equipSettingParamName);
            return equipParam == null ? null : GetParam(equipParam.ParamId);
        }

        #region Event Handlers

        /// <summary>
        /// Анализ запросов
        /// </summary>
        private void TransportControl_OnAnalysisResponse(object sender, TsHelperResponseEventArgs e)
        {
            // BeginInvoke reposts the call to the form's thread, so objects and currentStage are
            // only touched there.
            if (InvokeRequired)
            {
                BeginInvoke(new TsHelperResponseEventHandler(TransportControl_OnAnalysisResponse), sender, e);
            }
            else
            {
                // Only content with exactly one reply whose Result is Ok is stored; anything else
                // leaves no entry, so the stage is later judged failed. A second reply for the
                // same stage replaces the first.
                if (e.ResponseContent is TsResponseContent responseContent && responseContent.Responses.Count == 1 && responseContent.Responses.First().Result == ErrorEnum.Ok)
                {
                    objects[currentStage] = responseContent.Responses.First();
                }
            }
        }

        /// <summary>
        /// Конец запросов
        /// </summary>
        private void TransportControl_OnStopRequest(object sender, TsHelperStoppedEventArgs e)
        {
            if (InvokeRequired)
            {
                // Same marshalling as the Response handler, so Process always runs on the form's
                // thread.
                BeginInvoke(new TsHelperStoppedEventHandler(TransportControl_OnStopRequest), sender, e);
            }
            else
            {
                Process(e);
            }
        }

        #endregion

        /// <summary>
        /// Called with null to start the current stage's read, or with the Stopped arguments of a
        /// finished task. A failed read deletes the session and restarts at the next speed; a good
        /// one goes to ProcessResponse, which either yields the next read or signals completion
        /// with no request.
        /// </summary>
        private void Process(TsHelperStoppedEventArgs stopArgs)
        {
            try
            {
                VspFormFindEquipProcess process = null;
                RequestDef response = null;

                // Получаем ответ
                if (stopArgs != null)
                {
                    // Stop and DeleteEquipSession also end in a Stopped event. It is ignored here
                    // instead of being treated as the end of a read: Stop leaves no stage, and the
                    // delete task is known by its type, since after a failed speed the next read
                    // is already pending when the delete ends.
                    if (currentStage == Stage_None || currentStage == Stage_DeleteSession || stopArgs.Task?.Type == TsHelperTaskTypeEnum.DeleteIdent)
                    {
                        return;
                    }

                    // Reply stored by the Response handler for this stage; null means no good
                    // single reply arrived, even if the request itself succeeded.
                    response = GetResponse(currentStage);
                    if (!stopArgs.GoodRequest || response == null)
                    {
                        // The session is deleted both before retrying at the next speed and before
                        // reporting that no speed worked.
                        DeleteEquipSession();

                        if (DoNextComSpeed())
                        {
                            Process(null);
                        }
                        else
                        {
                            // Error_EquipNotFound when the request itself failed,
                            // Error_UnknownEquip when it succeeded but left no usable reply; any
                            // transport message is added on a new line.
                            var message = !stopArgs.GoodRequest ? Error_EquipNotFound : Error_UnknownEquip;
                            if (!stopArgs.Message.IsNullOrWhiteSpace())
                                message += "\r\n" + stopArgs.Message;
                            throw new Exception(message);
                        }
                        return;
                    }

                    // Проверяем ответ
                    process = ProcessResponse(response);
                    // No further request means ProcessResponse has finished; when Params.Result
                    // holds a FindEquipResult, the working speed is added only if speeds were
                    // being tried.
                    if (process == null || process.Request == null)
                    {
                        if (Params.Result is FindEquipResult findEquipResult)
                        {
                            if (findEquipTask?.GroupConnection != null && !findEquipTask.GroupConnection.ComSpeed.HasValue && currentComSpeeds.Count > 0)
                            {
                                findEquipResult.ComSpeed = currentComSpeeds[0];
                            }
                            Close();
                            return;
                        }
                        else
                        {
                            throw new Exception(Error_NoRequest);
                        }
                    }
                    else
                    {
                        // A stage that asks for itself again would repeat the same read endlessly,
                        // so the search ends as not found.
                        if (process.NextStage == currentStage)
                        {
                            throw new Exception(Error_EquipNotFound);
                        }
                        // The stage is advanced before the request starts so the Response handler
                        // stores the reply under the new stage.
                        currentStage = process.NextStage;
                    }
                }
                else
                {
                    // First read of a stage, from OnLoadData or after a speed change;
                    // InitFirstStage has already set currentStage.
                    process = ProcessRequest(currentStage);
                }

                // Формируем следующий запрос
                if (process == null || process.Request == null)
                {
                    throw new Exception(Error_NoRequest);
                }

                // Stages without their own status text, such as the extended-version and subtype
                // reads, keep the previous text.
                if (!process.StatusMessage.IsNullOrWhiteSpace())
                {
                    StatusText.Text = process.StatusMessage;
                }

                // Every read goes to the system node of the task's group connection.
                process.Request.SystemNodeId = findEquipTask.GroupConnection.SystemNodeId;
                tsHelper.Start(process.Request);
            }
            catch (Exception exception)
            {
                // During OnLoadData the error goes to the loader; afterwards the stage is cleared
                // so the Stop from FormClosed does no cleanup, and the message is shown before the
                // form closes.
                if (!IsDataLoaded)
                {
                    throw;
                }

                currentStage = Stage_None;
                XtraMessageBox.Show(this, exception.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                Close();
            }
        }

        /// <summary>
        /// Parses the current stage's reply and reads its first value. It returns the next stage's
        /// request from ProcessRequest, or null once Params.Result holds a FindEquipResult. Unknown
        /// versions and subtypes throw Error_UnknownEquip.
        /// </summary>
        private VspFormFindEquipProcess ProcessResponse(RequestDef response)
        {
            var result = (VspFormFindEquipProcess)null;
            var responseData = ResponseData.Parse(response);
            EquipTypeCodeEnum equipTypeCode;

            switch (currentStage)
            {
                case Stage_EquipVersion:
                    // Обработка
                    equipTypeCode = EquipTypeHelper.GetEquipTypeByVersion(responseData.Values[0], findEquipTask.EquipSearchGroup.Type, null);

                    // The default enum value means no type in this search group matched the
                    // version.
                    if (equipTypeCode == default(EquipTypeCodeEnum))
                    {
                        throw new Exception(Error_UnknownEquip);
                    }

                    currentEquipTypeInfoMaker = EquipTypeHelper.FindEquipTypeMaker(equipTypeCode);

                    // Types that need an extended version get one more read; the stage chosen
                    // decides how ProcessResponse reads that reply. Listed types with no branch
                    // here fall through to the checks below.
                    if (EquipTypeHelper.ExtendedVersionEquipTypes.Contains(equipTypeCode))
                    {
                        if (equipTypeCode == EquipTypeCodeEnum.CE102) return ProcessRequest(Stage_EquipExtendedVersion);
                        if (equipTypeCode == EquipTypeCodeEnum.GallezaS3MT) return ProcessRequest(Stage_EquipExtendedVersion_TMK);
                        if (equipTypeCode == EquipTypeCodeEnum.URSV023) return ProcessRequest(Stage_EquipExtendedVersion_URSV_02X);
                        if (equipTypeCode == EquipTypeCodeEnum.MulticalIII) return ProcessRequest(Stage_EquipExtendedVersion_MulticalIII);
                        if (equipTypeCode == EquipTypeCodeEnum.PulsarM) return ProcessRequest(Stage_EquipExtendedVersion_PulsarM);
                        if (equipTypeCode == EquipTypeCodeEnum.SevenKT) return ProcessRequest(Stage_EquipExtendedVersion_SevenKT);
                        if (equipTypeCode == EquipTypeCodeEnum.Mercury230) return ProcessRequest(Stage_EquipExtendedVersion_Mercury230);
                        if (equipTypeCode == EquipTypeCodeEnum.EscoT_MTR06) return ProcessRequest(Stage_EquipExtendedVersion_EscoT_MTR06);
                    }

                    if (equipTypeCode == EquipTypeCodeEnum.GallezaRSL || equipTypeCode == EquipTypeCodeEnum.GallezaUR216)
                    {
                        return ProcessRequest(Stage_Spec_Galleza_RSL_or_UR_2xx_SubType);
                    }

                    // Types whose serial cannot be read are reported with serial "0" and the
                    // search ends here.
                    if (EquipTypeHelper.UnreadableSerialNumberEquipTypes.Contains(equipTypeCode))
                    {
                        Params.Result = new FindEquipResult(currentEquipTypeInfoMaker, "0");
                        return null;
                    }


                    // In these groups the serial was read before the version, so the result is
                    // complete once the type is known.
                    if (findEquipTask.EquipSearchGroup.Type == EquipSearchGroupEnum.Luch1 || findEquipTask.EquipSearchGroup.Type == EquipSearchGroupEnum.Luch2 || findEquipTask.EquipSearchGroup.Type == EquipSearchGroupEnum.Esco)
                    {
                        Params.Result = new FindEquipResult(currentEquipTypeInfoMaker, currentSerialNumber);
                        return null;
                    }

                    // Следующая стадия
                    return ProcessRequest(Stage_EquipSerialNumber);

                case Stage_EquipSerialNumber:
                    // For the types below, the value read as the serial is the bus address; the
                    // version is then read again at that address. A value that is not a number
                    // makes int.Parse throw, and Process shows that error.
                    currentSerialNumber = responseData.Values[0];

                    if (
                        currentEquipTypeInfoMaker.Code == EquipTypeCodeEnum.Luch1 ||
                        currentEquipTypeInfoMaker.Code == EquipTypeCodeEnum.Luch2 ||
                        currentEquipTypeInfoMaker.Code == EquipTypeCodeEnum.LogikaRV7 ||
                        currentEquipTypeInfoMaker.Code == EquipTypeCodeEnum.RadiodeviceRV7 ||
                        currentEquipTypeInfoMaker.Code == EquipTypeCodeEnum.RadiodeviceRV7M ||
                        currentEquipTypeInfoMaker.Code == EquipTypeCodeEnum.EscoModemConcentrator)
                    {
                        currentEquipBusAddress = int.Parse(responseData.Values[0]);
                        return ProcessRequest(Stage_EquipVersion);
                    }

                    if (currentEquipTypeInfoMaker.Code == EquipTypeCodeEnum.BKV)
                    {
                        // BKV serials lose their commas and dots, so "12.345,6" becomes "123456".
                        currentSerialNumber = responseData.Values[0].Replace(",", "").Replace(".", "");
                    }

                    Params.Result = new FindEquipResult(currentEquipTypeInfoMaker, currentSerialNumber);
                    break;

                case Stage_Spec_Galleza_RSL_or_UR_2xx_SubType:
                    // A subtype of 0 selects GallezaUR216 and 1 selects GallezaRSL; any other
                    // value, or one that is not a number, ends the search with an error.
                    switch (int.Parse(responseData.Values[0]))
                    {
                        case 0:
                            currentEquipTypeInfoMaker = EquipTypeHelper.FindEquipTypeMaker(EquipTypeCodeEnum.GallezaUR216);
                            break;
                        case 1:
                            currentEquipTypeInfoMaker = EquipTypeHelper.FindEquipTypeMaker(EquipTypeCodeEnum.GallezaRSL);
                            break;
                        default:
                            throw new Exception(Error_UnknownEquip);
                    }
                    return ProcessRequest(Stage_EquipSerialNumber);

                case Stage_EquipExtendedVersion:
                    equipTypeCode = EquipTypeHelper.GetEquipTypeByExtendedVersion(EquipTypeHelper.GetExtendedVersion(responseData.Values[0]), findEquipTask.EquipSearchGroup, null);
                    // When the extended version matches no type, the type found from the plain
                    // version stays.
                    if (equipTypeCode != default(EquipTypeCodeEnum))
                    {
                        currentEquipTypeInfoMaker = EquipTypeHelper.FindEquipTypeMaker(equipTypeCode);
                    }
                    return ProcessRequest(Stage_EquipSerialNumber);

                case Stage_EquipExtendedVersion_MulticalIII:
                    // Both replies are still in objects because it is cleared only on a speed
                    // change; MulticalIII is confirmed only when the two Values are equal.
                    var requestDef = objects[Stage_EquipVersion];
                    var requestDef1 = objects[Stage_EquipExtendedVersion_MulticalIII];
                    if (requestDef.Value == requestDef1.Value)
                    {
                        currentEquipTypeInfoMaker = EquipTypeHelper.FindEquipTypeMaker(EquipTypeCodeEnum.MulticalIII);
                        return ProcessRequest(Stage_EquipSerialNumber);
                    }

                    throw new Exception(Error_UnknownEquip);

                case Stage_EquipExtendedVersion_URSV_02X:
                    // Unlike the CE102 stage, the raw value is used without GetExtendedVersion,
                    // and the URSV023 type is passed as the third argument.
                    equipTypeCode = EquipTypeHelper.GetEquipTypeByExtendedVersion(responseData.Values[0], findEquipTask.EquipSearchGroup, EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.URSV023));
                    if (equipTypeCode != default(EquipTypeCodeEnum))
                    {
                        currentEquipTypeInfoMaker = EquipTypeHelper.FindEquipTypeMaker(equipTypeCode);
                    }
                    return ProcessRequest(Stage_EquipSerialNumber);

                case Stage_EquipExtendedVersion_TMK:
                case Stage_EquipExtendedVersion_PulsarM:
                case Stage_EquipExtendedVersion_SevenKT:
                case Stage_EquipExtendedVersion_Mercury230:
                case Stage_EquipExtendedVersion_EscoT_MTR06:
                    equipTypeCode = EquipTypeHelper.GetEquipTypeByExtendedVersion(responseData.Values[0], findEquipTask.EquipSearchGroup, null);
                    if (equipTypeCode != default(EquipTypeCodeEnum))
                    {
                        currentEquipTypeInfoMaker = EquipTypeHelper.FindEquipTypeMaker(equipTypeCode);
                    }
                    return ProcessRequest(Stage_EquipSerialNumber);
            }

            // Reached after the serial stage has stored the result, or for a stage with no case;
            // both return null, which Process takes as finished.
            return result;
        }

        /// <summary>
        /// Builds a ReadWithoutDb task for one parameter of a device with no database record (ids
        /// 0), using the current bus address, protocol, type and head speed. Returns null for
        /// DeleteSession and unknown stages, which Process reports as Error_NoRequest.
        /// </summary>
        private VspFormFindEquipProcess ProcessRequest(string needStage)
        {
            VspFormFindEquipProcess result = null;

            var task = new TsHelperTask();
            task.Type = TsHelperTaskTypeEnum.ReadWithoutDb;
            task.ParamEvents = ResponseEventTypeEnum.AnalisysOnly;

            // The speed is set on the object that Clone returns; the task's own ComSpeed is what
            // CompleteMessage and Process test to tell whether speeds are being tried.
            var groupConnection = (GroupConnectionDef)findEquipTask.GroupConnection.Clone();
            groupConnection.ComSpeed = currentComSpeeds.FirstOrDefault();
            task.GroupConnections.Add(groupConnection);

            task.Equip = new EquipDef();
            task.Equip.Id = 0;
            task.Equip.GroupConnectionId = 0;
            task.Equip.BusAddress = currentEquipBusAddress;
            task.Equip.Protocol = currentProtocol;
            task.Equip.EquipTypeCode = currentEquipTypeInfoMaker.Code;
            task.Equip.StopBits = findEquipTask.StopBits;
            task.Equip.Parity = findEquipTask.Parity;
            task.Equip.Retry = findEquipTask.EquipSearchGroup.Retry;

            // A password is sent only when the type defines a default password and the task
            // supplies one.
            if (!currentEquipTypeInfoMaker.EquipTypeInfo.DefaultPassword.IsNullOrWhiteSpace() && !findEquipTask.Password.IsNullOrWhiteSpace())
            {
                task.Equip.Password = findEquipTask.Password;
            }

            switch (needStage)
            {
                case Stage_EquipVersion:
                    // The search group's own parameter takes precedence; otherwise the type's
                    // "Version" setting is used, and with neither the search fails.
                    task.Param = findEquipTask.EquipSearchGroup.VersionParam;
                    if (task.Param == null)
                    {
                        task.Param = GetParam("Version");
                    }

                    if (task.Param == null)
                    {
                        throw new Exception(Error_ParamNotFound);
                    }
                    result = new VspFormFindEquipProcess(task, needStage, CompleteMessage(Status_EquipVersion));
                    break;

                case Stage_EquipExtendedVersion:
                case Stage_EquipExtendedVersion_TMK:
                case Stage_EquipExtendedVersion_URSV_02X:
                case Stage_EquipExtendedVersion_MulticalIII:
                case Stage_EquipExtendedVersion_EscoT_MTR06:
                case Stage_EquipExtendedVersion_PulsarM:
                case Stage_EquipExtendedVersion_SevenKT:
                case Stage_EquipExtendedVersion_Mercury230:
                    // Every extended-version stage reads the same setting of the current type;
                    // they differ only in how ProcessResponse reads the reply, and none sets a
                    // status text.
                    task.Param = GetParam("ExtendedVersion");
                    result = new VspFormFindEquipProcess(task, needStage, null);
                    break;

                case Stage_EquipSerialNumber:
                    task.Param = findEquipTask.EquipSearchGroup.SerialNumberParam;
                    if (task.Param == null)
                    {
                        task.Param = GetParam("SerialNumber");
                    }

                    if (task.Param == null)
                    {
                        throw new Exception(Error_ParamNotFound);
                    }

                    // Luch1 and Luch2 groups read the serial at the fixed bus addresses given
                    // here, and Esco at address 0, in place of the current address.
                    if (findEquipTask.EquipSearchGroup.Type == EquipSearchGroupEnum.Luch1)
                    {
						task.Equip.BusAddress = 54535251;
                    }
                    else if (findEquipTask.EquipSearchGroup.Type == EquipSearchGroupEnum.Luch2)
                    {
						task.Equip.BusAddress = 64636261;
                    }
                    else if (findEquipTask.EquipSearchGroup.Type == EquipSearchGroupEnum.Esco)
                    {
                        task.Equip.BusAddress = 0;
                    }
                    result = new VspFormFindEquipProcess(task, needStage, CompleteMessage(Status_EquipSerialNumber));
                    break;

                case Stage_Spec_Galleza_RSL_or_UR_2xx_SubType:
                    // The subtype read uses a parameter chosen by database id rather than by
                    // setting name.
                    task.Param = GetParam(42854);
                    result = new VspFormFindEquipProcess(task, needStage, null);
                    break;

                // Delete tasks are built in DeleteEquipSession, so this stage yields no process.
                case Stage_DeleteSession:
                    break;
            }

            return result;
        }
    }
}
