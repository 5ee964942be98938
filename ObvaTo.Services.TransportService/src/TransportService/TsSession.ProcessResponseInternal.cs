using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using ObvaTo.Drivers;

namespace ObvaTo.Services.TransportService
{
    internal partial class TsSession : IDisposable
    {
        public Boolean ProcessResponseInternal(MemoryStream stream)
        {
            Data.Transport.TsSessionStateEnum _state = this.State;
            Byte[] rawPackage = null;
            SpDataPackageInfo SPDataPackage = null;
            Byte[] responseData = null;
            Data.ErrorEnum currentError;

            //Если сессия завершена или не существует, то мы игнорируем входные данные
            if (_state == Data.Transport.TsSessionStateEnum.Complete ||
                _state == Data.Transport.TsSessionStateEnum.Free ||
                _state == Data.Transport.TsSessionStateEnum.Disconnecting)
            {
                stream.SetLength(0); //Очищаем входные данные
                return true;
            }

            //Если это входящее модемное соединение, мы проверяем режим
            if (_state == Data.Transport.TsSessionStateEnum.ModemBusy || _state == Data.Transport.TsSessionStateEnum.ModemAT ||
                _state == Data.Transport.TsSessionStateEnum.ModemIdle)
            {
                Byte[] buffer = new Byte[stream.Length];
                Array.Copy(stream.GetBuffer(), 0, buffer, 0, stream.Length);
                Boolean res = this.ProcessResponseInternalModem(buffer);
                if (res)
                {
                    stream.SetLength(0); //Очищаем входные данные
                }

                return res;
            }

            if (GroupConnection.Type == Data.ConnectionTypeEnum.Tcp ||
                GroupConnection.Type == Data.ConnectionTypeEnum.ClientCMI ||
                GroupConnection.Type == Data.ConnectionTypeEnum.Ssl ||
                GroupConnection.Type == Data.ConnectionTypeEnum.ModemIpSwitch ||
                GroupConnection.Type == Data.ConnectionTypeEnum.Udp)
            {
                if ((rawPackage = Protocols.SpData.GetResponse(ref stream, ref this.CurrentEquipRequest)) == null)
                    return false;

                if (!Protocols.SpData.CheckSum(ref rawPackage))
                {
                    this.Error = Data.ErrorEnum.SI_IDD_CONTROL;
                    return true;
                }

                Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Получен пакет: {1}", this.Id, HexString.FromBytes(rawPackage));
                SPDataPackage = SpDataProtocol.Unpack(rawPackage);
                if (SPDataPackage.Function == 0x3F)
                {
                    //Процесс идентификации, устанавливает или получает признак готовности сервера к приему данных.
                    Data.AssvSysInfo assvSysInfo = SpDataProtocol.GetSysInfo(SPDataPackage);
                    if (assvSysInfo == null)
                    {
                        this.Error = Data.ErrorEnum.SI_IDD_CONTROL;
                        return true;
                    }

                    if (this.IncomingReguest != null)
                    {
                        IncomingReguest["Identification"] = rawPackage;
                    }

                    bool firstTime;
                    if (this.AssvSysInfo == null)
                    {
                        firstTime = true;
                        this.AssvSysInfo = assvSysInfo;
                    }
                    else
                    {
                        firstTime = false;
                        this.AssvSysInfo.Time = assvSysInfo.Time;
                        this.AssvSysInfo.SwLogRowCount = assvSysInfo.SwLogRowCount;
                    }

                    Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Идентификатор адаптера: {1}, время адаптера: {2}", this.Id, assvSysInfo.Id, Data.AssvDateTime.ToDateTime(assvSysInfo.Time).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));

                    //если задан (в настройках) идентификатор принимаемых данных, то проверяем 
                    bool hasAssign;
                    if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.AdapterId))
                    {
                        //проверка идентификаторов,
                        hasAssign = false;
                        if (assvSysInfo.Id != this.GroupConnection.AdapterId)
                        {
                            //если идентификатор не совпадает, то отключаемся
                            this.Error = Data.ErrorEnum.SI_AI_ID;
                            return true;
                        }
                    }
                    else {
                        hasAssign = true;
                        this.GroupConnection.AdapterId = assvSysInfo.Id;
                    }

                    if (firstTime && this.AssvSysInfo.ActiveSim != Data.SimNumberEnum.None && this.ActiveSim != this.AssvSysInfo.ActiveSim)
                    {
                        // При идентификации записываем в сессию номер активной СИМ карты
                        this.ActiveSim = this.AssvSysInfo.ActiveSim;
                        this.UpdateActivePhoneNumber(true);

                        // если это привязанная группа, то записываем активную СИМ карту в группу
                        if (this.GroupConnection.Id != 0 && this.ActiveSim != Program.ServiceCore.GetSimNumberByGroupConnection(this.GroupConnection.Id))
                        {
                            using (Data.VspDatabase database = new Data.VspDatabase(
                                Data.VspDataHelper.GetConnectionProvider(Data.VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, true), 
                                Data.DataLayerTypeEnum.Simple, Data.CachedTableCollection.Default, false))
                                Program.ServiceCore.UpdateGroupConnectionTsProperty(database, this.GroupConnection.Id, this.ActiveSim);
                        }
                    }

                    if (hasAssign && this.IsIncomingConnection)
                    {
                        this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;
                        return false;
                    }

                    DoPresentConnection();

                    return firstTime;
                }
                else if (SPDataPackage.Function == 0x41)
                {
                    //Получить сообщения из журнала системных событий
                    if (this.IncomingReguest != null)
                    {
                        IncomingReguest["Journal"] = rawPackage;
                    }

                    if (this.stateProxy == StateProxyRequestEnum.FreeRequest)
                    {
                        Program.Log.Write(VspLogMessageType.Debug, "АССВ id={0}. Proxy. Пришло событие от журнала.", AssvSysInfo.Id);
                    }

                    // сохраняем данные журнала
                    if (AssvSwLogFile.SaveToFile(this.AssvSysInfo, SPDataPackage.Data, VspPathInfo.Create(VspPathStoreEnum.Log, VspPathEnum.EquipHourlySetting)))
                        Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Журнал событий адаптера \"{1}\" успешно сохранен", this.Id, this.AssvSysInfo.Id);
                    else
                        Program.Log.Write(VspLogMessageType.Error, "Session {0}. Не удалось сохранить журнал событий адаптера \"{1}\"", this.Id, this.AssvSysInfo.Id, HexString.FromBytes(rawPackage));

                    this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                    return true;
                }
            }
            else if (GroupConnection.Type == Data.ConnectionTypeEnum.ClientTcpSpd)
            {
                if (stream.Length < 4)
                {
                    return false;
                }

                Byte[] _stream = stream.GetBuffer();
                if (_stream[1] == 0x05)
                {
                    this.CurrentEquipRequest.Complete(Data.ErrorEnum.ET_SERVER_COMPLITED);
                }
                else if (_stream[1] != 0x03)
                {
                    this.CurrentEquipRequest.Complete(Data.ErrorEnum.SI_ET_CODE);
                }
                else
                {
                    responseData = new Byte[stream.Length - 4];
                    Array.Copy(_stream, 4, responseData, 0, responseData.Length);
                }
            }
            else if (GroupConnection.Type == Data.ConnectionTypeEnum.TcpSpd)
            {
                Byte[] buffer = null;
                if ((buffer = Protocols.SPD.GetResponse(ref stream, ref this.CurrentEquipRequest)) == null)
                    return false;
                Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Получен пакет: {1}", this.Id, HexString.FromBytes(buffer));
                if (((Byte)(buffer[2] & 0x40)) > 0 && buffer.Length > 7)
                {
                    // первый пакет инициализации передатчика, содержащий данные системной информации
                    Data.SpdSysInfo sysInfo = Data.SpdSysInfo.Parse(buffer);
                    int offset = 11, bufLen = buffer.Length;
                    Boolean firstTypeSpdTag = true;
                    Boolean hasSwLogRecord = false;
                    List<Byte> swLog = new List<Byte>();
                    while(bufLen > offset)
                    {
                        Byte recLen = buffer[offset];
                        offset++;
                        int recOffset = offset;
                        offset += recLen;
                        if(bufLen > offset)
                        {
                            Byte valLen = buffer[offset];
                            offset++;
                            int valOffset = offset;
                            offset += valLen;
                            if(bufLen >= offset && recLen > 3)
                            {
                                if(buffer[recOffset+1] == 0x04 && buffer[recOffset+2] == 0x40) //System info
                                {
                                    if(valLen > 4)
                                    {
                                        if(firstTypeSpdTag)
                                        {
                                            sysInfo.DriverType = 0x00;
                                            firstTypeSpdTag = false;
                                        }
                                        else
                                            sysInfo.DriverType = 0xB0;
                                        hasSwLogRecord = true;

                                        if(buffer[valOffset+1] == 0x04 && buffer[valOffset+2] == 0x02)
                                        {
                                            Byte[] newDateTime = new Byte[8];
                                            newDateTime[0] = (Byte)sysInfo.Time.Second;
                                            newDateTime[1] = (Byte)sysInfo.Time.Minute;
                                            newDateTime[2] = (Byte)sysInfo.Time.Hour;
                                            newDateTime[3] = (Byte)sysInfo.Time.Day;
                                            newDateTime[4] = (Byte)sysInfo.Time.Month;
                                            newDateTime[5] = (Byte)(sysInfo.Time.Year - 2000);
                                            Array.Copy(buffer, valOffset + 3, newDateTime, 6, 2);
                                            swLog.AddRange(newDateTime);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.AdapterId))
                    {
                        //Если в настройках задан идентификатор входящего соединения
                        if (sysInfo.Id != this.GroupConnection.AdapterId)
                        {
                            //Если идентификаторы не совпадают, то отключаемся
                            this.Error = Data.ErrorEnum.SI_AI_ID;
                            return true;
                        }
                    }
                    else 
                        this.GroupConnection.AdapterId = sysInfo.Id;

                    this.SpdSysInfo = sysInfo;
                    Program.Log.Write(VspLogMessageType.Debug, "Идентификатор адаптера Взлет СПД: {0}, время адаптера: {1}", this.SpdSysInfo.Id, this.SpdSysInfo.Time);

                    if(hasSwLogRecord)
                    {
                        //Save data
                        if (SpdSwLogFile.SaveToFile(this.SpdSysInfo, swLog.ToArray(), VspPathInfo.Create(VspPathStoreEnum.Log, VspPathEnum.EquipHourlySetting)))
                            Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Журнал событий адаптера СПД \"{1}\" успешно сохранен", this.Id, this.SpdSysInfo.Id);
                        else
                            Program.Log.Write(VspLogMessageType.Error, "Session {0}. Не удалось сохранить журнал событий адаптера СПД \"{1}\"", this.Id, this.SpdSysInfo.Id, HexString.FromBytes(buffer));
                    }

                    this.UniqueNumber = 0x00; // так как используется модем передатчика, то уникальный номер всегда равен 0 (ноль)
                    this.AuthState = AuthStateEnum.AUTH; // при подключении используется модем передатчика, аутентификация не используется, сразу устанавливаем в значение "завершено"

                    if (this.IsIncomingConnection)
                    {
                         this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;
                        return false;
                    }

                    DoPresentConnection();

                    return true;
                }
                else
                {
                    if (buffer[3] != UniqueNumber)
                    {
                        Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Получено чужое сообщение. RequestNumber: {1}, UniqueNumber: {2}", this.Id, buffer[3], this.UniqueNumber);
                        Boolean complete = this.CurrentEquipRequest.Equip.Driver.StopRequestOnError(this.CurrentEquipRequest, Data.ErrorEnum.AT_UNIQ_NUM, true);
                        if (!complete && this.State == Data.Transport.TsSessionStateEnum.OutgoingConnect)
                        {
                            this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                        }
                        return complete;
                    }
                    else if (buffer.Length == 5)
                    {
                        // был ошибочный запрос, передан неизвестный код команды
                        this.Error = Data.ErrorEnum.ET_INTERNAL;
                        return true;
                    }

                    responseData = new byte[buffer.Length - 5];
                    Array.Copy(buffer, 5, responseData, 0, responseData.Length);
                }
            }
            else if (GroupConnection.Type == Data.ConnectionTypeEnum.WebSocketTts || GroupConnection.Type == Data.ConnectionTypeEnum.TcpTts ||
                GroupConnection.Type == Data.ConnectionTypeEnum.WebSocketTtsWioter)
            {
                if (this.AuthState == AuthStateEnum.WAIT)
                {
#if !TELEOFIS_CRC
                    // The TELEOFIS identification is not in the build (ObvaTo.Drivers.csproj): exchange not supported.
                    this.Error = Data.ErrorEnum.Err42;
                    return true;
#else
                    Data.TeleofisSysInfo TeleofisSysInfo = TeleofisAuthProtocol.decode(stream);
                    this.AuthState = AuthStateEnum.AUTH;

                    bool firstTime = this.TeleofisSysInfo == null;
                    if (firstTime) this.TeleofisSysInfo = TeleofisSysInfo;

                    this.TcpSend_Socket(TeleofisAuthProtocol.authOkResponse());

                    Program.Log.Write(VspLogMessageType.Debug, "Session {0}. IMEI адаптера Teleofis WRX: {1}", this.Id, TeleofisSysInfo.getImei());

                    //если задан (в настройках) идентификатор принимаемых данных, то проверяем 
                    if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.AdapterId))
                    {
                        //проверка идентификаторов,
                        if (TeleofisSysInfo.imei != this.GroupConnection.AdapterId)
                        {
                            //если идентификатор не совпадает, то отключаемся
                            this.Error = Data.ErrorEnum.SI_AI_ID;
                            return true;
                        }
                    }
                    else
                    {
                        this.GroupConnection.AdapterId = TeleofisSysInfo.imei;
                        if (this.IsIncomingConnection)
                        {
                            this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;
                            return false;
                        }
                    }
					
                    this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                    DoPresentConnection();
                    return firstTime;
#endif
                }
                else if (this.AuthState == AuthStateEnum.AUTH)
                {
                    responseData = CurrentEquipRequest?.Equip?.Driver?.GetResponse(stream, CurrentEquipRequest);
                    if (responseData == null) return false;
                }
            }
            else if (GroupConnection.Type == Data.ConnectionTypeEnum.ModemIridiumAt ||
                                GroupConnection.Type == Data.ConnectionTypeEnum.ModemIridiumDirect ||
                                GroupConnection.Type == Data.ConnectionTypeEnum.ModemIridiumMaintenance)
            {
                Byte[] buffer = stream.GetBuffer().Take((Int32)stream.Length).ToArray();

                //проверяем входные данные на Keep-Alives
                foreach (Byte[] keepAlive in iRZ_ATMProtocol.KeepAlives)
                {
                    if (keepAlive.SequenceEqual(buffer))
                    {
                        stream.SetLength(0);
                        return false;
                    }
                }

                if (this.AuthState == AuthStateEnum.WAIT)
                {
                    Data.iRZSysInfo iRZSysInfo = iRZ_ATMProtocol.decodeStartLog(stream);
                    this.AuthState = AuthStateEnum.AUTH;

                    Boolean firstTime = this.iRZSysInfo == null;
                    if (firstTime) this.iRZSysInfo = iRZSysInfo;
                    this.InputStream.SetLength(0);

                    this.TcpSend_Socket(iRZ_ATMProtocol.authDATResponse());
                    Program.Log.Write(VspLogMessageType.Debug, "Session {0}. IMEI адаптера iRZ ATM: {1}", this.Id, iRZSysInfo.imei);

                    //если задан (в настройках) идентификатор принимаемых данных, то проверяем 
                    if (!StringHelper.IsNullOrWhiteSpace(this.GroupConnection.AdapterId))
                    {
                        //проверка идентификаторов,
                        if (iRZSysInfo.imei != this.GroupConnection.AdapterId)
                        {
                            //если идентификатор не совпадает, то отключаемся
                            this.Error = Data.ErrorEnum.SI_AI_ID;
                            return true;
                        }
                    }
                    else
                    {
                        this.GroupConnection.AdapterId = iRZSysInfo.imei;
                        if (this.IsIncomingConnection)
                        {
                            this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;
                            return false;
                        }
                    }
					
                    this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                    DoPresentConnection();
                    return firstTime;
                }
                else if (this.AuthState == AuthStateEnum.AUTH || this.AuthState == AuthStateEnum.UNAUTH)
                {
                    if (this.iRZSysInfo.encapsulation)
                    {
                        Byte[] resp;
                        Byte[] request;
                        do
                        {
                            request = new byte[stream.Length - this.iRZSysInfo.position];
                            Array.Copy(stream.GetBuffer(), this.iRZSysInfo.position, request, 0, stream.Length - this.iRZSysInfo.position);
                            resp = iRZ_ATMProtocol.decode(request);

                            if (resp == null) return false;

                            if (this.iRZSysInfo.data == null) this.iRZSysInfo.data = new byte[resp.Length];
                            else Array.Resize(ref this.iRZSysInfo.data, this.iRZSysInfo.data.Length + resp.Length);
                            Array.Copy(resp, 0, this.iRZSysInfo.data, this.iRZSysInfo.data.Length - resp.Length, resp.Length);
                            iRZSysInfo.position += resp.Length + 10;
                        }
                        while (request.Length > resp.Length + 10);

                        resp = new byte[this.iRZSysInfo.data.Length];
                        Array.Copy(this.iRZSysInfo.data, resp, this.iRZSysInfo.data.Length);

                        this.InputStream.SetLength(0);
                        this.iRZSysInfo.position = 0;
                        responseData = new byte[resp.Length];
                        Array.Copy(resp, responseData, responseData.Length);
                    }
                    else
                    {
                        responseData = CurrentEquipRequest?.Equip?.Driver?.GetResponse(stream, CurrentEquipRequest);
                        if (responseData == null) return false;
                    }
                }
            }
            else if (GroupConnection.Type == Data.ConnectionTypeEnum.ModemEsco)
            {
                if (this.AuthState == AuthStateEnum.WAIT)
                {
                    Data.EscoGPRSSysInfo escoGPRSSysInfo = EscoGPRSAuthProtocol.decode(stream);
                    if (escoGPRSSysInfo == null)
                    {
                        this.Error = Data.ErrorEnum.SI_MSG_FRAME_LEN;
                        return false;
                    }
                    this.AuthState = AuthStateEnum.AUTH;

                    bool firstTime = this.EscoGPRSSysInfo == null;
                    if (firstTime) this.EscoGPRSSysInfo = escoGPRSSysInfo;

                    Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Идентификатор адаптера Esco-GPRS: {1}", this.Id, escoGPRSSysInfo.AdapterId);

                    //если задан (в настройках) идентификатор принимаемых данных, то проверяем 
                    if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.AdapterId))
                    {
                        //проверка идентификаторов,
                        if (escoGPRSSysInfo.AdapterId != this.GroupConnection.AdapterId)
                        {
                            //если идентификатор не совпадает, то отключаемся
                            this.Error = Data.ErrorEnum.SI_AI_ID;
                            return true;
                        }
                    }
                    else
                    {
                        this.GroupConnection.AdapterId = escoGPRSSysInfo.AdapterId;
                        if (this.IsIncomingConnection)
                        {
                            this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;
                            return false;
                        }
                    }
					
                    this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                    DoPresentConnection();
                    return firstTime;
                }
                else if (this.AuthState == AuthStateEnum.AUTH)
                {
                    responseData = CurrentEquipRequest?.Equip?.Driver?.GetResponse(stream, CurrentEquipRequest);
                    if (responseData == null) return false;
                }
            }
            else if (GroupConnection.Type == Data.ConnectionTypeEnum.ModemEldis || GroupConnection.Type == Data.ConnectionTypeEnum.ModemEldisIpSwitch)
            {
                if (this.AuthState == AuthStateEnum.WAIT)
                {
                    Data.EldisGPRSSysInfo eldisGPRSSysInfo = EldisGPRSAuthProtocol.decode(stream);
                    if (eldisGPRSSysInfo == null)
                    {
                        this.Error = Data.ErrorEnum.SI_MSG_FRAME_LEN;
                        return false;
                    }
                    this.AuthState = AuthStateEnum.AUTH;

                    bool firstTime = this.EldisGPRSSysInfo == null;
                    if (firstTime) this.EldisGPRSSysInfo = eldisGPRSSysInfo;

                    Program.Log.Write(VspLogMessageType.Debug, "Session {0}. IMEI GPRS-модема Элдис EL-210X (EL-310X): {1}", this.Id, eldisGPRSSysInfo.IMEI);

                    //если задан (в настройках) идентификатор принимаемых данных, то проверяем 
                    if (!StringHelper.IsNullOrWhiteSpace(this.GroupConnection.AdapterId))
                    {
                        //проверка идентификаторов,
                        if (eldisGPRSSysInfo.IMEI != this.GroupConnection.AdapterId)
                        {
                            //если идентификатор не совпадает, то отключаемся
                            this.Error = Data.ErrorEnum.SI_AI_ID;
                            return true;
                        }
                    }
                    else
                    {
                        this.GroupConnection.AdapterId = eldisGPRSSysInfo.IMEI;
                        if (this.IsIncomingConnection)
                        {
                            this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;
                            return false;
                        }
                    }
					
                    this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                    DoPresentConnection();
                    return firstTime;
                }
                else if (this.AuthState == AuthStateEnum.AUTH)
                {
                    responseData = CurrentEquipRequest?.Equip?.Driver?.GetResponse(stream, CurrentEquipRequest);
                    if (responseData == null) return false;
                }
            }
            else if (this.GroupConnection.Type == Data.ConnectionTypeEnum.LoRaServer)
            {
                if (this.AuthState == AuthStateEnum.WAIT)
                {
                    Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Сервер Вега: {1}:{2}", this.Id, this.LoRaServer.NetworkAddress, this.LoRaServer.NetworkPort);
                    UserAuthResp response = UserAuthResp.fromJSON(System.Text.Encoding.UTF8.GetString(stream.GetBuffer(), 0, (Int32)stream.Length));

                    if (response == null)
                    {
                        this.Error = Data.ErrorEnum.SI_ET_AUTH_ERROR;
                        return true;
                    }

                    //Ошибка авторизации
                    if (!String.IsNullOrWhiteSpace(response.err_string) && response.err_string.Contains("invalid_login_or_password"))
                    {
                        this.Error = Data.ErrorEnum.SI_ET_LOGIN_ERROR;
                        return true;
                    }

                    //Отправка первого запроса
                    this.AuthState = AuthStateEnum.AUTH;
                    this.webSocket.Send(new ReturnSavedDataReq(CurrentEquipRequest).toJson());
                    this.UpdateLastTransaction();
                    return false;
                }
                else if (this.AuthState == AuthStateEnum.AUTH)
                {
                    ReturnSavedDataResp response = ReturnSavedDataResp.fromJSON(System.Text.Encoding.UTF8.GetString(stream.GetBuffer(), 0, (Int32)stream.Length));

                    if (response == null)
                    {
                        this.Error = Data.ErrorEnum.SI_ET_NO_DATA;
                        return true;
                    }

                    if (response.data_list == null || response.data_list.Count == 0)
                    {
                        this.Error = Data.ErrorEnum.SI_ET_NO_DATA;
                        return true;
                    }

                    responseData = response.decode(this.CurrentEquipRequest);

                    if (responseData == null)
                    {
                        UpdateLastTransaction();
                        return true;
                    }
                }
            }
            else if (GroupConnection.Type == Data.ConnectionTypeEnum.ModemEldis1701 ||
                GroupConnection.Type == Data.ConnectionTypeEnum.ModemIridiumIcr2110 ||
                GroupConnection.Type == Data.ConnectionTypeEnum.ModemAverCom)
            {
                responseData = CurrentEquipRequest?.Equip?.Driver?.GetResponse(stream, CurrentEquipRequest);
                if (responseData == null) return false;
            }
            else if (GroupConnection.Type == Data.ConnectionTypeEnum.ModemIridiumAtPort || GroupConnection.Type == Data.ConnectionTypeEnum.ModemIridiumDirectPort ||
            GroupConnection.Type == Data.ConnectionTypeEnum.ModemIridiumMaintenancePort)
            {
                if (this.AuthState == AuthStateEnum.WAIT)
                {
                    this.AuthState = AuthStateEnum.ACTIVATION;
                    Data.Bars02MultiportGPRSSysInfo Bars02MultiportGPRSSysInfoTemp = Bars02Protocol.decode(stream);
                    if (Bars02MultiportGPRSSysInfoTemp == null)
                    {
                        this.Error = Data.ErrorEnum.SI_ET_AUTH_ERROR;
                        return true;
                    }

                    Boolean firstTime = this.Bars02MultiportGPRSSysInfo == null;
                    if (firstTime) this.Bars02MultiportGPRSSysInfo = Bars02MultiportGPRSSysInfoTemp;

                    Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Идентификатор GPRS-модема БАРС-02(Многопортовый): {1}", this.Id, Bars02MultiportGPRSSysInfoTemp.AdapterId);

                    //Очень специфичная фигня. Для одного клиента. Берем конфигурацию порта с базы и послылаем в порт.
                    using (Data.VspDatabase database = new Data.VspDatabase(
                        Data.VspDataHelper.GetConnectionProvider(Data.VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, true),
                        Data.DataLayerTypeEnum.Simple, Data.CachedTableCollection.Default, true)) //мы в отдельном потоке, так что работает simple.
                    {
                        using (DevExpress.Xpo.UnitOfWork uow = database.CreateUnitOfWork())
                        {
                            Data.SpDef.DbGroupConnection dbgg = new DevExpress.Xpo.XPQuery<Data.SpDef.DbGroupConnection>(uow).Where(c => c.AdapterId == Bars02MultiportGPRSSysInfoTemp.AdapterId).FirstOrDefault();
                            if (dbgg != null)
                            {
                                this.TcpSend_Socket(Bars02MultiportProtocol.PortSelect(dbgg));
                                Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Идентификатор GPRS-модема GPRS-модема БАРС-02(Многопортовый): {1}, отсылаем настройки порта.", this.Id, Bars02MultiportGPRSSysInfoTemp.AdapterId);
                            }
                            else
                                //Если не нашли связки порта в настройках, то дропаем соединения нафег
                            {
                                this.Error = Data.ErrorEnum.SI_ET_AUTH_ERROR;
                                return true;
                            }
                        }
                    }
					
                    //если задан (в настройках) идентификатор принимаемых данных, то проверяем 
                    if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.AdapterId))
                    {
                        //проверка идентификаторов,
                        if (Bars02MultiportGPRSSysInfoTemp.AdapterId != this.GroupConnection.AdapterId)
                        {
                            //если идентификатор не совпадает, то отключаемся
                            this.Error = Data.ErrorEnum.SI_AI_ID;
                            return true;
                        }
                    }
                    else
                    {
                        this.GroupConnection.AdapterId = Bars02MultiportGPRSSysInfoTemp.AdapterId;
                        if (this.IsIncomingConnection)
                        {
                            this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;						
                            return false;
                        }
                    }

                    this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                    DoPresentConnection();
                    return firstTime;
                }
                else if (this.AuthState == AuthStateEnum.ACTIVATION)
                {
                    this.AuthState = AuthStateEnum.AUTH;

                    if (!Bars02MultiportProtocol.IsActivationAdapterError(stream))
                    {
                        //"048596 [-01] Активация порта OK [00]"
                        Program.Log.Write(VspLogMessageType.Debug, "Session {0}. БАРС-02(Многопортовый) {1}: Порт успешно активирован. ", this.Id, this.Bars02MultiportGPRSSysInfo.AdapterId);
                        TcpSend_Socket(Bars02MultiportProtocol.Connect());
                    }
                    else
                    {
                        //"048596 [-01] Активация порта ERR [04]"
                        Program.Log.Write(VspLogMessageType.Debug, "Session {0}. БАРС-02(Многопортовый) {1}: Ошибка активации GPRS-модема. ", this.Id, this.Bars02MultiportGPRSSysInfo.AdapterId);
                        this.Error = Data.ErrorEnum.SI_ET_AUTH_ERROR;
                        return true;
                    }
                    return true;
                }
                else if (this.AuthState == AuthStateEnum.AUTH)
                {
                    responseData = CurrentEquipRequest?.Equip?.Driver?.GetResponse(stream, CurrentEquipRequest);
                    if (this.State != Data.Transport.TsSessionStateEnum.OutgoingConnect || this.CurrentEquipRequest == null || this.CurrentEquipRequest.Status != EquipRequestStatusEnum.InProcess)
                    {
                        if (Bars02MultiportProtocol.IsNeedReconnect(stream))
                        {
                            Program.Log.Write(VspLogMessageType.Debug, "Session {0}. БАРС-02(Многопортовый) {1}: HeartBeat. ", this.Id, this.Bars02MultiportGPRSSysInfo.AdapterId);
                            TcpSend_Socket(Bars02MultiportProtocol.Connect());
                        }
                    }

                    if (responseData == null) return false;
                }
            }

            else if (GroupConnection.Type == Data.ConnectionTypeEnum.TcpTtsAT)
            {
                if (this.AuthState == AuthStateEnum.WAIT)
                {
                    this.AuthState = AuthStateEnum.AUTH;
                    Data.UsrGprs730SysInfo UsrGprs730SysInfoTemp = UsrGprs730Protocol.decode(stream);
                    if (UsrGprs730SysInfoTemp == null)
                    {
                        this.Error = Data.ErrorEnum.SI_ET_AUTH_ERROR;
                        return true;
                    }

                    Boolean firstTime = this.UsrGprs730SysInfo == null;
                    if (firstTime) this.UsrGprs730SysInfo = UsrGprs730SysInfoTemp;

                    Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Идентификатор GPRS-модема Usr Gprs232-730: {1}", this.Id, UsrGprs730SysInfoTemp.AdapterId);

                    //Очень специфичная фигня. Для одного клиента. Берем конфигурацию порта с базы и послылаем в порт.
                    using (Data.VspDatabase database = new Data.VspDatabase(
                        Data.VspDataHelper.GetConnectionProvider(Data.VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, true),
                        Data.DataLayerTypeEnum.Simple, Data.CachedTableCollection.Default, true)) //мы в отдельном потоке, так что работает simple.
                        {	
                        using (DevExpress.Xpo.UnitOfWork uow = database.CreateUnitOfWork())
                        {	
                            Data.SpDef.DbGroupConnection dbgg = new DevExpress.Xpo.XPQuery<Data.SpDef.DbGroupConnection>(uow).Where(c => c.AdapterId == UsrGprs730SysInfoTemp.AdapterId).FirstOrDefault();
                            if (dbgg != null)
                            {
                                byte[] data = UsrGprs730Protocol.PortSelect(dbgg);
                                Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Идентификатор GPRS-модема Usr Gprs232-730: {1}, отсылаем настройки порта: {2}", this.Id, UsrGprs730SysInfoTemp.AdapterId, HexString.FromBytes(data));
                                TcpSend_Socket(data);
                            }
                        }
                    }

                    //если задан (в настройках) идентификатор принимаемых данных, то проверяем 
                    if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.AdapterId))
                    {
                        //проверка идентификаторов,
                        if (UsrGprs730SysInfoTemp.AdapterId != this.GroupConnection.AdapterId)
                        {
                            //если идентификатор не совпадает, то отключаемся
                            this.Error = Data.ErrorEnum.SI_AI_ID;
                            return true;
                        }
                    }
                    else
                    {
                        this.GroupConnection.AdapterId = UsrGprs730SysInfoTemp.AdapterId;
                        if (this.IsIncomingConnection)
                        {
                            this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;
                            return false;
                        }
                    }

                    this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                    DoPresentConnection();
                    return firstTime;
                }
                else if (this.AuthState == AuthStateEnum.AUTH)
                {
                    responseData = CurrentEquipRequest?.Equip?.Driver?.GetResponse(stream, CurrentEquipRequest);
                    if (responseData == null) return false;
                }
            }

            else if (GroupConnection.Type == Data.ConnectionTypeEnum.BitCord)
            {
                if (this.AuthState == AuthStateEnum.WAIT)
                {
                    Data.BitCordSprutNetGPRSSysInfo bitCordSysInfo = BitCordAuthProtocol.decode(stream);
                    if (bitCordSysInfo == null)
                    {
                        this.Error = Data.ErrorEnum.SI_MSG_FRAME_LEN;
                        return false;
                    }
                    this.AuthState = AuthStateEnum.AUTH;

                    bool firstTime = this.BitCordSprutNetGPRSSysInfo == null;
                    if (firstTime) this.BitCordSprutNetGPRSSysInfo = bitCordSysInfo;

                    Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Идентификатор адаптера BitCord: {1}", this.Id, bitCordSysInfo.imei);

                    //если задан (в настройках) идентификатор принимаемых данных, то проверяем 
                    if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.AdapterId))
                    {
                        //проверка идентификаторов,
                        if (bitCordSysInfo.imei != this.GroupConnection.AdapterId)
                        {
                            //если идентификатор не совпадает, то отключаемся
                            this.Error = Data.ErrorEnum.SI_AI_ID;
                            return true;
                        }
                    }
                    else
                    {
                        this.GroupConnection.AdapterId = bitCordSysInfo.imei;
                        if (this.IsIncomingConnection)
                        {
                            this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;
                            return false;
                        }
                    }
										
                    this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                    DoPresentConnection();
                    return firstTime;
                }
                else if (this.AuthState == AuthStateEnum.AUTH)
                {
                    responseData = CurrentEquipRequest?.Equip?.Driver?.GetResponse(stream, CurrentEquipRequest);
                    if (this.State != Data.Transport.TsSessionStateEnum.OutgoingConnect || this.CurrentEquipRequest == null || this.CurrentEquipRequest.Status != EquipRequestStatusEnum.InProcess)
                        Program.Log.Write(VspLogMessageType.Debug, "Session {0}. BitCord {1}: HeartBeat. Уровень сигнала {2}", this.Id, this.BitCordSprutNetGPRSSysInfo.imei, this.BitCordSprutNetGPRSSysInfo.rssi);

                    if (responseData == null) return false;
                }
            }
            else if (GroupConnection.Type == Data.ConnectionTypeEnum.Pulsar)
            {
                if (this.AuthState == AuthStateEnum.WAIT)
                {
                    Data.PulsarGPRSSysInfo pulsarGPRSSysInfo = PulsarGPRSProtocol.decode(stream);
                    if (pulsarGPRSSysInfo == null)
                    {
                        this.Error = Data.ErrorEnum.SI_MSG_FRAME_LEN;
                        return false;
                    }
                    this.AuthState = AuthStateEnum.AUTH;

                    bool firstTime = this.PulsarGPRSSysInfo == null;
                    if (firstTime) this.PulsarGPRSSysInfo = pulsarGPRSSysInfo;

                    Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Идентификатор адаптера Pulsar: {1}", this.Id, pulsarGPRSSysInfo.AdapterId);

                    //если задан (в настройках) идентификатор принимаемых данных, то проверяем 
                    if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.AdapterId))
                    {
                        //проверка идентификаторов,
                        if (pulsarGPRSSysInfo.AdapterId != this.GroupConnection.AdapterId)
                        {
                            //если идентификатор не совпадает, то отключаемся
                            this.Error = Data.ErrorEnum.SI_AI_ID;
                            return true;
                        }
                    }
                    else
                    {
                        this.GroupConnection.AdapterId = pulsarGPRSSysInfo.AdapterId;
                        if (this.IsIncomingConnection)
                        {
                            this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;
                            return false;
                        }
                    }
										
                    this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                    DoPresentConnection();
                    return firstTime;
                }
                else if (this.AuthState == AuthStateEnum.AUTH)
                {
                    responseData = CurrentEquipRequest?.Equip?.Driver?.GetResponse(stream, CurrentEquipRequest);
                    if (responseData == null) return false;
                }
            }
            else if (GroupConnection.Type == Data.ConnectionTypeEnum.ModemEbyte)
            {
                if (this.AuthState == AuthStateEnum.WAIT)
                {
                    Data.EbyteGPRSSysInfo ebyteGPRSSysInfo = EbyteGPRSProtocol.decode(stream);
                    this.AuthState = AuthStateEnum.AUTH;

                    bool firstTime = this.EbyteGPRSSysInfo == null;
                    if (firstTime) this.EbyteGPRSSysInfo = ebyteGPRSSysInfo;

                    Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Идентификатор адаптера Ebyte: {1}", this.Id, ebyteGPRSSysInfo.AdapterId);

                    //если задан (в настройках) идентификатор принимаемых данных, то проверяем 
                    if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.AdapterId))
                    {
                        //проверка идентификаторов,
                        if (ebyteGPRSSysInfo.AdapterId != this.GroupConnection.AdapterId)
                        {
                            //если идентификатор не совпадает, то отключаемся
                            this.Error = Data.ErrorEnum.SI_AI_ID;
                            return true;
                        }
                    }
                    else
                    {
                        this.GroupConnection.AdapterId = ebyteGPRSSysInfo.AdapterId;
                        if (this.IsIncomingConnection)
                        {
                            this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;
                            return false;
                        }
                    }
										
                    this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                    DoPresentConnection();
                    return firstTime;
                }
                else if (this.AuthState == AuthStateEnum.AUTH)
                {
                    responseData = CurrentEquipRequest?.Equip?.Driver?.GetResponse(stream, CurrentEquipRequest);
                    if (responseData == null) return false;
                }
            }
            else if (GroupConnection.Type == Data.ConnectionTypeEnum.ModemLersLite ||
                GroupConnection.Type == Data.ConnectionTypeEnum.ModemLersLiteMaintenance ||
                GroupConnection.Type == Data.ConnectionTypeEnum.ModemLersLiteOld ||
                GroupConnection.Type == Data.ConnectionTypeEnum.ModemLersLiteOldMaintenance)
            {
                if (this.AuthState == AuthStateEnum.WAIT)
                {
                    Data.LersLiteSysInfo lersLiteSysInfo = LersLiteProtocol.decode(stream);
                    if (lersLiteSysInfo == null)
                    {
                        this.Error = Data.ErrorEnum.SI_MSG_FRAME_LEN;
                        return false;
                    }
                    this.AuthState = AuthStateEnum.AUTH;

                    bool firstTime = this.LersLiteSysInfo == null;
                    if (firstTime) this.LersLiteSysInfo = lersLiteSysInfo;

                    Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Идентификатор адаптера Lers Lite: {1}", this.Id, lersLiteSysInfo.serial);

                    //если задан (в настройках) идентификатор принимаемых данных, то проверяем 
                    if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.AdapterId))
                    {
                        //проверка идентификаторов,
                        if (lersLiteSysInfo.serial != this.GroupConnection.AdapterId)
                        {
                            //если идентификатор не совпадает, то отключаемся
                            this.Error = Data.ErrorEnum.SI_AI_ID;
                            return true;
                        }
                    }
                    else
                    {
                        this.GroupConnection.AdapterId = lersLiteSysInfo.serial;
                        if (this.IsIncomingConnection)
                        {
                            this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;
                            return false;
                        }
                    }
									
                    this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                    DoPresentConnection();
                    return firstTime;
                }
                else if (this.AuthState == AuthStateEnum.AUTH)
                {
                    responseData = CurrentEquipRequest?.Equip?.Driver?.GetResponse(stream, CurrentEquipRequest);
                    if (responseData == null) return false;
                }
            }
            else if (GroupConnection.Type == Data.ConnectionTypeEnum.ModemLersPlusOld ||
                GroupConnection.Type == Data.ConnectionTypeEnum.ModemLersPlus ||
                GroupConnection.Type == Data.ConnectionTypeEnum.ModemLersPlusOldMaintenance ||
                GroupConnection.Type == Data.ConnectionTypeEnum.ModemLersPlusMaintenance)
            {
                if (this.AuthState == AuthStateEnum.WAIT)
                {
                    Data.LersPlusSysInfo lersPlusSysInfo = LersPlusProtocol.decode(stream);
                    if (lersPlusSysInfo == null)
                    {
                        this.Error = Data.ErrorEnum.SI_MSG_FRAME_LEN;
                        return false;
                    }
                    this.AuthState = AuthStateEnum.AUTH;

                    bool firstTime = this.LersPlusSysInfo == null;
                    if (firstTime) this.LersPlusSysInfo = lersPlusSysInfo;

                    Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Идентификатор адаптера Lers Plus: {1}", this.Id, lersPlusSysInfo.serial);

                    //если задан (в настройках) идентификатор принимаемых данных, то проверяем 
                    if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.AdapterId))
                    {
                        //проверка идентификаторов,
                        if (lersPlusSysInfo.serial != this.GroupConnection.AdapterId)
                        {
                            //если идентификатор не совпадает, то отключаемся
                            this.Error = Data.ErrorEnum.SI_AI_ID;
                            return true;
                        }
                    }
                    else
                    {
                        this.GroupConnection.AdapterId = lersPlusSysInfo.serial;
                        if (this.IsIncomingConnection)
                        {
                            this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;
                            return false;
                        }
                    }
					
                    this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                    DoPresentConnection();
                    return firstTime;
                }
                else if (this.AuthState == AuthStateEnum.AUTH)
                {
                    responseData = CurrentEquipRequest?.Equip?.Driver?.GetResponse(stream, CurrentEquipRequest);
                    if (responseData == null) return false;
                }
            }
            else if (GroupConnection.Type == Data.ConnectionTypeEnum.P2pKarat902 ||
                GroupConnection.Type == Data.ConnectionTypeEnum.P2pKarat902Gsm ||
                GroupConnection.Type == Data.ConnectionTypeEnum.P2pKarat902AT)
            {
                if (this.AuthState == AuthStateEnum.WAIT)
                {
                    Data.Karat902SysInfo karat902SysInfo = Karat902Protocol.decode(stream);
                    this.AuthState = AuthStateEnum.AUTH;

                    bool firstTime = this.Karat902SysInfo == null;
                    if (firstTime) this.Karat902SysInfo = karat902SysInfo;

                    Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Идентификатор коммуникатора GSM/GPRS КАРАТ-902: {1}", this.Id, karat902SysInfo.AdapterId);

                    //если задан (в настройках) идентификатор принимаемых данных, то проверяем 
                    if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.AdapterId))
                    {
                        //проверка идентификаторов,
                        if (karat902SysInfo.AdapterId != this.GroupConnection.AdapterId)
                        {
                            //если идентификатор не совпадает, то отключаемся
                            this.Error = Data.ErrorEnum.SI_AI_ID;
                            return true;
                        }
                    }
                    else
                    {
                        GroupConnection.AdapterId = karat902SysInfo.AdapterId;
                        if (this.IsIncomingConnection)
                        {
                            this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;
                            return false;
                        }
                    }

                    this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                    DoPresentConnection();
                    return firstTime;
                }
                else if (this.AuthState == AuthStateEnum.AUTH)
                {
                    responseData = CurrentEquipRequest?.Equip?.Driver?.GetResponse(stream, CurrentEquipRequest);
                    if (responseData == null) return false;
                }
            }
            else if (GroupConnection.Type == Data.ConnectionTypeEnum.ModemEldis1203)
            {
				if (this.AuthState == AuthStateEnum.WAIT)
				{
					Data.Eldis1203GPRSSysInfo eldisGPRSSysInfo = Eldis1203GPRSAuthProtocol.decode(stream);
                    if (eldisGPRSSysInfo == null)
                    {
                        this.Error = Data.ErrorEnum.SI_MSG_FRAME_LEN;
                        return false;
                    }
					this.AuthState = AuthStateEnum.AUTH;
					
					bool firstTime = this.Eldis1203GPRSSysInfo == null;
					if (firstTime) this.Eldis1203GPRSSysInfo = eldisGPRSSysInfo;

					Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Идентификатор GPRS-модема Элдис EL-1203: {1}", this.Id, eldisGPRSSysInfo.IMEI);

					//если задан (в настройках) идентификатор принимаемых данных, то проверяем 
					if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.AdapterId))
					{
						//проверка идентификаторов,
						if (eldisGPRSSysInfo.IMEI != this.GroupConnection.AdapterId)
						{
							//если идентификатор не совпадает, то отключаемся
							this.Error = Data.ErrorEnum.SI_AI_ID;
							return true;
						}
					}
					else
					{
						this.GroupConnection.AdapterId = eldisGPRSSysInfo.IMEI;
                        if (this.IsIncomingConnection)
                        {
                            this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;
                            return false;
                        }
					}
					
					this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                    DoPresentConnection();
					return firstTime;
				}
				else if (this.AuthState == AuthStateEnum.AUTH)
				{
					responseData = CurrentEquipRequest?.Equip?.Driver?.GetResponse(stream, CurrentEquipRequest);
					if (responseData == null) return false;
				}
            }
			else if (GroupConnection.Type == Data.ConnectionTypeEnum.ModemRobustelAT ||
					GroupConnection.Type == Data.ConnectionTypeEnum.ModemRobustelMaintenance ||
					GroupConnection.Type == Data.ConnectionTypeEnum.ModemRobustel)
            {
                if (this.AuthState == AuthStateEnum.WAIT)
                {
                    Data.RobustelGPRSSysInfo robustelGPRSSysInfo = RobustelGPRSProtocol.decode(stream);
                    this.AuthState = AuthStateEnum.AUTH;

                    bool firstTime = this.RobustelGPRSSysInfo == null;
                    if (firstTime) this.RobustelGPRSSysInfo = robustelGPRSSysInfo;

                    Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Идентификатор адаптера Robustel: {1}", this.Id, robustelGPRSSysInfo.AdapterId);

                    //если задан (в настройках) идентификатор принимаемых данных, то проверяем 
                    if (!StringHelper.IsNullOrWhiteSpace(GroupConnection.AdapterId))
                    {
                        //проверка идентификаторов,
                        if (robustelGPRSSysInfo.AdapterId != this.GroupConnection.AdapterId)
                        {
                            //если идентификатор не совпадает, то отключаемся
                            this.Error = Data.ErrorEnum.SI_AI_ID;
                            return true;
                        }
                    }
                    else
                    {
						this.GroupConnection.AdapterId = robustelGPRSSysInfo.AdapterId;
                        if (this.IsIncomingConnection)
                        {
                            this.State = Data.Transport.TsSessionStateEnum.IdentRequestComplete;
                            return false;
                        }
                    }
					
                    this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                    DoPresentConnection();
                    return firstTime;
                }
                else if (this.AuthState == AuthStateEnum.AUTH)
                {
                    responseData = CurrentEquipRequest?.Equip?.Driver?.GetResponse(stream, CurrentEquipRequest);
                    if (responseData == null) return false;
                }
            }

            if (this.State != Data.Transport.TsSessionStateEnum.OutgoingConnect || this.CurrentEquipRequest == null || this.CurrentEquipRequest.Status != EquipRequestStatusEnum.InProcess)
            {
                stream.SetLength(0); //Очищаем входные данные
                return false;
            }

            currentError = this.CurrentEquipRequest.Error;

            if (SPDataPackage != null)
            {
                CurrentEquipRequest.SpDataPackage = SPDataPackage;

                if (currentError == Data.ErrorEnum.UNDEFINED)
                {
                    switch (SPDataPackage.Function)
                    {
                        case 0x29:
                        case 0x2C:
                            if (SPDataPackage.FunctionParams == null || SPDataPackage.FunctionParams.Length < 1 || SPDataPackage.FunctionParams[0] != this.UniqueNumber)
                            {
                                currentError = Data.ErrorEnum.AT_UNIQ_NUM;
                                Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Получено чужое сообщение. FunctionParams: {1}, UniqueNumber: {2}", this.Id,
                                    SPDataPackage.FunctionParams != null && SPDataPackage.FunctionParams.Length > 0 ? (object)SPDataPackage.FunctionParams[0] : null, this.UniqueNumber);
                            }

                            if (SPDataPackage.Data.Length == 0)
                            {
                                currentError = Data.ErrorEnum.AT_NO_DATA;
                            }

                            break;
                        case 0x7F: //ошибка
                            switch (SpDataProtocol.GetSpDataError(SPDataPackage))
                            {
                                case SpDataErrorEnum.Ok:
                                    break;
                                case SpDataErrorEnum.UnknownERA:
                                    currentError = Data.ErrorEnum.SP_AUTH_ERROR;
                                    break;
                                case SpDataErrorEnum.InvalidLogPass:
                                    currentError = Data.ErrorEnum.SP_INVALID_ERA;
                                    break;
                                case SpDataErrorEnum.Error:
                                    currentError = Data.ErrorEnum.SP_REQUEST_ERROR;
                                    break;
                            }

                            break;
                    }
                }

                if (currentError == Data.ErrorEnum.UNDEFINED)
                {
                    if (this.CurrentEquipRequest.Equip.Driver is AssvDriver || this.CurrentEquipRequest.Equip.Driver.Protocol is SpDataProtocol)
                    {
                        responseData = rawPackage;
                    }
                    else
                    {
                        responseData = SPDataPackage.Data;
                    }
                }
            }
            else
            {
                if (responseData == null)
                {
                    responseData = CurrentEquipRequest.Equip.Driver.GetResponse(stream, CurrentEquipRequest);
                }
            }

            if (currentError != Data.ErrorEnum.UNDEFINED)
            {
                Boolean comparisonDone = false;
                if (rawPackage != null && currentError == Data.ErrorEnum.SP_INVALID_ERA)
                {
                    comparisonDone = true;
                }
                else if (rawPackage != null && currentError == Data.ErrorEnum.AT_UNIQ_NUM)
                {
                    comparisonDone = true;
                }
                else if (rawPackage != null && currentError == Data.ErrorEnum.SP_AUTH_ERROR && this.CurrentEquipRequest.Equip.Driver != null)
                {
                    if (this.CurrentEquipRequest.Equip.Driver?.EquipTypeInfo?.Code == Data.EquipTypeCodeEnum.AssvDtg || this.CurrentEquipRequest.Equip.Driver is TemTesmartDriver)
                    {
                        comparisonDone = true;
                    }
                }
                Boolean complete = this.CurrentEquipRequest.Equip.Driver.StopRequestOnError(this.CurrentEquipRequest, currentError, comparisonDone);
                if (!complete && this.State == Data.Transport.TsSessionStateEnum.OutgoingConnect)
                    this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
                return complete;
            }

            if (responseData == null)
                return false;

            Program.Log.Write(VspLogMessageType.Debug, "Session {0}. Обработка данных: {1}", this.Id, HexString.FromBytes(responseData));
            this.CurrentEquipRequest.ResponseData = responseData;

            ProcessResponseResult rsp = this.CurrentEquipRequest.Equip.Driver.ProcessResponse(this.CurrentEquipRequest);
            if (rsp.EquipRequest != null)
            {
                this.CurrentEquipRequest = rsp.EquipRequest;
                this.State = Data.Transport.TsSessionStateEnum.HeartBeatRequest;
            }
            else
            {
                this.UpdateLastTransaction();
            }

            this.IsFirstRequestDone = true;
            return rsp.IsComplete;
        }
    }
}
