/*
 * Hands incoming adapter connections over to existing sessions and manages the shared table of
 * listening TCP ports. Process_IncomingSessions walks the sessions in Bag. When an incoming
 * connection comes from an adapter that another session already serves, it moves the socket and
 * adapter state onto that older session; otherwise the new session presents itself. Listening
 * ports live in ListenSocketsAdapterWithoutIdentification, a port-to-ListenSocketBag dictionary
 * reached only through its lock ticket, where each bag lists the services using the port. Opening
 * or attaching adds a service, detaching closes the port after its last service leaves, and
 * CloseListenSocket and CloseAllListenSockets close ports outright.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;

namespace ObvaTo.Services.TransportService
{

  internal partial class TransportServiceTask
  {
    #region Открытие портов и прослушивание GPRS
    /// <summary>
    ///     Обработать порты: проверить, есть ли активные сессии, которым хотят передать входящую сессию, если да, то
    ///     передать.
    /// </summary>
    private void Process_IncomingSessions(ICancel e)
    {
      // Only a read lock is taken on the collection itself; each session below gets its own write
      // lock.
      using (var bag = Bag.Read(e.CancellationToken))
      {
        foreach (var session in bag.Object.CommSessions)
        {
          // A zero timeout skips any session that is currently locked elsewhere, so that session
          // is not handled in this pass instead of blocking the loop.
          using (var slaveSessionLock = LockTicket.Create(session.Locker, LockTypeEnum.Write, TimeSpan.Zero,
            e.CancellationToken))
          {
            if (slaveSessionLock != null)
            {
              // Candidates are incoming connections that still own a client socket and are either
              // in SettingsSession without a settings session of their own, or in ComplexCommand.
              // A session that has handed its socket over has ClientSocket null and no longer
              // matches here.
              if (session.IsIncomingConnection && session.ClientSocket != null && (session.State == TsSessionStateEnum.SettingsSession && session.HasSettingsSession != true || session.State == TsSessionStateEnum.ComplexCommand))
              {
                // Locks the socket bag's session reference for up to 50 ms; the handover below
                // rewrites it to point at the receiving session.
                using (var hostSessionTicket = session.ClientSocket.Session.TryWrite(50, e.CancellationToken))
                {
                  if (hostSessionTicket != null)
                  {
                    // stopLoop stays true only if every session in the scan could be locked, and
                    // isPassingSuccess records a completed handover. The fallback at the end needs
                    // both, so one busy session postpones the decision.
                    bool stopLoop = true, isPassingSuccess = false;
                    foreach (var checkSession in bag.Object.CommSessions)
                    {
                      using (var hostSessionLock = LockTicket.Create(checkSession.Locker, LockTypeEnum.Write, TimeSpan.FromMilliseconds(50), e.CancellationToken))
                      {
                        // A lock not obtained within 50 ms aborts the scan and suppresses the
                        // fallback, because the session that could not be locked was never
                        // checked.
                        if (hostSessionLock == null)
                        {
                          stopLoop = false;
                          break;
                        }
                        
                        if (hostSessionLock != null && session.Id != checkSession.Id) // Выполняем только если не один и тот же объект
                        {
                          // Only sessions bound to the same adapter, as compared by
                          // AdaptersHelper.EqualAdaptersId on their group connections, take part.
                          if (AdaptersHelper.EqualAdaptersId(session.GroupConnection, checkSession.GroupConnection))
                          {
                            // A same-adapter session that is disconnecting, failed on TCP, is in
                            // ComplexCommand or aborted its settings session receives the
                            // connection. Any other state counts as a second live session on that
                            // adapter.
                            switch (checkSession.State)
                            {
                              case TsSessionStateEnum.Disconnect:
                              case TsSessionStateEnum.TcpError:
                              case TsSessionStateEnum.ComplexCommand:
                              case TsSessionStateEnum.SettingSessionAbort:
                                {
                                  // When the receiving session has begun and enabled try-go-back
                                  // and has a ClosingTime, the remaining window moves to the
                                  // incoming session. For example, with MaxTimeTryGoBack 30 and
                                  // ClosingTime 12.5 s, the incoming session gets 30 + 1 - 12.5 =
                                  // 18.5 s.
                                  if (checkSession.State == TsSessionStateEnum.SettingSessionAbort && checkSession.AssvSlaveSessionSpecTimings != null &&
                                      checkSession.AssvSlaveSessionSpecTimings.IsTryGoBackBegun == true &&
                                      checkSession.AssvSlaveSessionSpecTimings.IsTryGoBack && checkSession.AssvSlaveSessionSpecTimings.ClosingTime != null)
                                  {
                                    if (session.AssvSlaveSessionSpecTimings == null)
                                      session.AssvSlaveSessionSpecTimings = new AssvSlaveSessionSpecTimings();

                                    session.AssvSlaveSessionSpecTimings.SetLeftTimeToTryGoBack((float)(checkSession.AssvSlaveSessionSpecTimings.MaxTimeTryGoBack + 1 - checkSession.AssvSlaveSessionSpecTimings.ClosingTime.Value.TotalSeconds));
                                  }

                                  // Тут либо сессия уже закрывается, либо порт был не верно открыт/закрыт, либо у
                                  // адаптера поставили новый порт
                                  // Если сессия закроется (а она гарантированно закроется), адаптер
                                  // переподключится к нашей сессии, и ничего больше не будет делать
                                  // Это просто страховка, чтобы адаптер переподключился
                                  checkSession.ClientSocket = session.ClientSocket;

                                  // Гарантированно перехватываем канал
                                  hostSessionTicket.Object = checkSession;
                                  // From here the receiving session inherits the incoming
                                  // session's authorization state, every adapter system-info
                                  // block, redirect endpoint, SIP account and pending request.
                                  checkSession.AuthState = session.AuthState;
                                  checkSession.AssvSysInfo = session.AssvSysInfo;
                                  checkSession.SpdSysInfo = session.SpdSysInfo;
                                  checkSession.GPRSSysInfo = session.GPRSSysInfo;

                                  // Registers the receiving session as a user of its port's listen
                                  // socket; AttachToListenSocket does nothing if that port is not
                                  // open.
                                  if (checkSession.GroupConnection.NetworkPort != null)
                                    Program.ServiceCore.TransportTask.AttachToListenSocket(checkSession.GroupConnection.NetworkPort.Value, checkSession);

                                  checkSession.EscoGPRSSysInfo = session.EscoGPRSSysInfo;
                                  checkSession.EldisGPRSSysInfo = session.EldisGPRSSysInfo;
                                  checkSession.UsrGprs730SysInfo = session.UsrGprs730SysInfo;
                                  checkSession.PulsarGPRSSysInfo = session.PulsarGPRSSysInfo;
                                  checkSession.iRZSysInfo = session.iRZSysInfo;
                                  checkSession.RobustelGPRSSysInfo = session.RobustelGPRSSysInfo;
                                  checkSession.TeleofisSysInfo = session.TeleofisSysInfo;
                                  checkSession.Bars02MultiportGPRSSysInfo = session.Bars02MultiportGPRSSysInfo;
                                  checkSession.BitCordSprutNetGPRSSysInfo = session.BitCordSprutNetGPRSSysInfo;

                                  checkSession.LersLiteSysInfo = session.LersLiteSysInfo;
                                  checkSession.LersPlusSysInfo = session.LersPlusSysInfo;
                                  checkSession.Karat902SysInfo = session.Karat902SysInfo;
                                  checkSession.Eldis1203GPRSSysInfo = session.Eldis1203GPRSSysInfo;

                                  checkSession.RedirectEndpoint = session.RedirectEndpoint;
                                  checkSession.SipAccount = session.SipAccount;
                                  checkSession.IncomingReguest = session.IncomingReguest;

                                  // Clearing both sockets and resetting the state to
                                  // SettingsSession leaves the incoming session with no channel.
                                  // As a result, the candidate check above no longer matches it.
                                  session.ClientSocket = null; // Гарантированно закрываем канал у передающего (пере-пере-перехват)
                                  session.RedirectSocket = null;
                                  session.State = TsSessionStateEnum.SettingsSession;

                                  // Adopts the SIM the adapter reports and refreshes the active
                                  // phone number only when the SIM changed; a reported None leaves
                                  // the SIM untouched.
                                  if (checkSession.AssvSysInfo != null && checkSession.AssvSysInfo.ActiveSim != SimNumberEnum.None)
                                  {
                                    if (checkSession.ActiveSim != checkSession.AssvSysInfo.ActiveSim)
                                    {
                                      checkSession.ActiveSim = checkSession.AssvSysInfo.ActiveSim;
                                      checkSession.UpdateActivePhoneNumber(true);
                                    }

                                    // Переварим, если в адаптере сделали перезагрузку, и он теперь на другой симке, запишем в базу, какая симка активна
                                    if (checkSession.GroupConnection.Id != 0 && checkSession.ActiveSim != Program.ServiceCore.GetSimNumberByGroupConnection(checkSession.GroupConnection.Id))
                                    {
                                      // Writes the active SIM to the database only when it differs
                                      // from what ServiceCore holds for this group connection; a
                                      // group connection Id of 0 skips the write. A new read-write
                                      // database is opened and disposed for each such update.
                                      using (var db = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource)), DataLayerTypeEnum.ReadWrite))
                                      {
                                        Program.ServiceCore.UpdateGroupConnectionTsProperty(db, checkSession.GroupConnection.Id, checkSession.ActiveSim);
                                      }
                                    }
                                  }

                                  // Teleofis, Teleofis64 and Mqtt connections are logged by
                                  // adapter id, all other types by network port.
                                  if (session.GroupConnection.Type == ConnectionTypeEnum.Teleofis || session.GroupConnection.Type == ConnectionTypeEnum.Teleofis64
                                      || session.GroupConnection.Type == ConnectionTypeEnum.Mqtt)
                                  {
                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {checkSession.Id}, Адаптер id={checkSession.GroupConnection.AdapterId}. Нашли еще одну сессию к адаптеру: Session {session.Id}, адаптер id={session.GroupConnection.AdapterId}");
                                  }
                                  else
                                  {
                                    Program.Log.Write(VspLogMessageType.Debug, $"Session {checkSession.Id}, Адаптер port={checkSession.GroupConnection.NetworkPort}. Нашли еще одну сессию к адаптеру: Session {session.Id}, адаптер port={session.GroupConnection.NetworkPort}");
                                  }
                                  // The receiving session closes its serial channel and stops SIP
                                  // calling, then presents the connection and restarts TCP
                                  // reception on the socket it just took over.
                                  checkSession.CloseSerial();
                                  // 25.01.2021. При переходе сессии сбрасываем состояние SIP регистрации, иначе сессии шлют запросы в маркер,
                                  // а в случае потоковой модели SIP это приводит к проблемам
                                  checkSession.StopSipCalling();
                                  checkSession.DoPresentConnection();
                                  // 23.12.2018. В режиме live1920 после дампа создается проблема, что МПС пинговал, или еще чего
                                  // и сессия успешно переключалась, а так как таймер check...Live1920 мертв убивал сессию
                                  // хотя сессия явно шла и это был просто редирект и адаптер уже дал ответ.
                                  // Теперь мы перезапускаем таймер
                                  checkSession.TcpReceive_Socket();

                                  // The scan stops after the first handover.
                                  // isPassingSuccess keeps the fallback below from running.
                                  isPassingSuccess = true;

                                  break;
                                }

                              // A same-adapter session in any other state marks the incoming
                              // session with MultiSessionConnectToOneAdapter. The break leaves
                              // only the switch, so the scan goes on. If no later session accepts,
                              // the fallback still runs and the incoming session presents itself
                              // with that error set.
                              default:
                                {
                                  session.Error = ErrorEnum.MultiSessionConnectToOneAdapter;
                                  break;
                                }
                            }
                            if (isPassingSuccess)
                              break;
                          }
                        }                        
                      }
                    }

                    // With every session checked and none taking the connection, the incoming
                    // session keeps it. Its defines are reloaded from the database when
                    // ServiceCore allows that, then it presents the connection and restarts TCP
                    // reception.
                    if (stopLoop && !isPassingSuccess)
                    {
                      bool isDefinesUpToDateFromDb = false;
                      if (Program.ServiceCore.AllowUpdateDefinesFromDB)
                      {
                        session.UpdateDefinesFromDbForIncomingAdapter();
                        isDefinesUpToDateFromDb = true;
                      }

                      if (isDefinesUpToDateFromDb || !Program.ServiceCore.AllowUpdateDefinesFromDB)
                      {
                        session.DoPresentConnection();
                        
                        // 23.12.2018. В режиме live1920 после дампа создается проблема, что МПС пинговал, или еще чего
                        // и сессия успешно переключалась, а так как таймер check...Live1920 мертв убивал сессию
                        // хотя сессия явно шла и это был просто редирект и адаптер уже дал ответ.
                        // Теперь мы перезапускаем таймер
                        session.TcpReceive_Socket();
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }
    #endregion

    #region Control

    /// <summary>
    /// Under a write lock on the collection, starts breaking every session whose GPRS system info
    /// reports this port, with ErrorEnum.Ok as the reason. TransportEvent is set after the lock is
    /// released, even when nothing matched; the result is true if at least one session was found.
    /// </summary>
    internal bool CloseSession(int port)
    {
      bool sessionIsFoundAndClosingStarted = false;

      using (var bag = Bag.Write())
      {
        var needSessions = bag.Object.CommSessions.Where(c => c.GPRSSysInfo != null && c.GPRSSysInfo.Port == port);

        foreach (TsSession session in needSessions)
        {
          session.LetsBreakConnectionStart(ErrorEnum.Ok);
          sessionIsFoundAndClosingStarted = true;
        }
      }

      ServiceCore.TransportEvent.Set();
      return sessionIsFoundAndClosingStarted;
    }

    /// <summary>
    /// Returns true only when the port table exists and has an entry for the port; a null table, as
    /// after CloseAllListenSockets, gives false.
    /// </summary>
    internal bool IsMyTcpPortListenSocket(int port)
    {
      using (var ticket = ListenSocketsAdapterWithoutIdentification.Write())
      {
        if ((ticket.Object != null) && ticket.Object.ContainsKey(port))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Присоединяем сервис к уже открытому на прослушку порту
    /// </summary>
    /// <param name="port"></param>
    /// <param name="service"></param>
    internal void AttachToListenSocket(int port, object service)
    {
      // Adds the service only to a port that is already open. Unlike OpenListenSocket it never
      // opens a socket, so an unknown port is ignored.
      using (var ticket = ListenSocketsAdapterWithoutIdentification.Write())
      {
        if ((ticket.Object != null) && ticket.Object.TryGetValue(port, out var socketBag))
          socketBag.Services.Add(service);
      }
    }

    /// <summary>
    /// Shares one listen socket per port among services: an existing entry just gains the service,
    /// otherwise a new ListenSocket is opened and stored with the service as its first user. The
    /// table is created on first use, including after CloseAllListenSockets has set it to null.
    /// Returns false when Open fails or an exception is caught and logged.
    /// </summary>
    internal bool OpenListenSocket(int port, object service)
    {
      ListenSocketBag bag;
      using (var ticket = ListenSocketsAdapterWithoutIdentification.Write())
      {
        try
        {
          if (ticket.Object == null)
            ticket.Object = new Dictionary<int, ListenSocketBag>();

          if (ticket.Object.TryGetValue(port, out bag))
          {
            bag.Services.Add(service);
            return true;
          }
          else
          {
            var socket = new ListenSocket(port);
            if (socket.Open())
            {
              bag = new ListenSocketBag(socket);
              bag.Services.Add(service);
              ticket.Object.Add(port, bag);
              Program.Log.Write(VspLogMessageType.Debug, $"GPRS-порт {port} открыли на прослушку.");
              return true;
            }
            else
            {
              Program.Log.Write(VspLogMessageType.Debug, $"GPRS-порт {port} НЕ открылся. Возможно занят другим приложением.");
              return false;
            }
          }
        }
        catch (Exception ex)
        {
          // ! Здесь мы перехватываем исключение по порту, чтобы продолжить слушать другие порты.
          Program.Log.Write(VspLogMessageType.Error, $"Ошибка при открытии порта {port}.", ex);
        }
      }

      return false;
    }

    /// <summary>
    /// Removes the service from the port's users and closes the socket only when none remain. If
    /// Close throws, the error is logged and the entry stays in the table, because Remove follows
    /// Close.
    /// </summary>
    internal void DetachFromListenSocket(int port, object service)
    {
      using (var ticket = ListenSocketsAdapterWithoutIdentification.Write())
      {
        if ((ticket.Object != null) && ticket.Object.TryGetValue(port, out var bag))
        {
          bag.Services.Remove(service);
          if (bag.Services.Count == 0)
          {
            try
            {
              bag.ListenSocket.Close();
              ticket.Object.Remove(port);
              Program.Log.Write(VspLogMessageType.Debug, $"Прослушку на порту {port} закрыли.");
            }
            catch (Exception ex)
            {
              // ! Здесь мы перехватываем исключение по порту, чтобы продолжить слушать другие порты.
              Program.Log.Write(VspLogMessageType.Error, $"Ошибка при закрытии порта {port}.", ex);
            }
          }
        }
      }
    }

    /// <summary>
    /// Closes the port however many services still use it. After releasing the table lock, it
    /// starts closing the sessions on that port through CloseSession. An exception from Close is
    /// logged and leaves the entry in place.
    /// </summary>
    internal void CloseListenSocket(int port)
    {
      using (var ticket = ListenSocketsAdapterWithoutIdentification.Write())
      {
        try
        {
          if ((ticket.Object != null) && ticket.Object.TryGetValue(port, out var bag))
          {
            bag.ListenSocket.Close();
            ticket.Object.Remove(port);
            Program.Log.Write(VspLogMessageType.Debug, $"Прослушку на порту {port} закрыли.");
          }
        }
        catch (Exception ex)
        {
          // ! Здесь мы перехватываем исключение по порту, чтобы продолжить слушать другие порты.
          Program.Log.Write(VspLogMessageType.Error, $"Ошибка при закрытии порта {port}.", ex);           
        }
      }

      Program.ServiceCore.TransportTask.CloseSession(port);
    }

    /// <summary>
    /// Each socket is closed inside its own try, so one failure does not stop the rest. The table
    /// is then cleared and set to null, so the next OpenListenSocket rebuilds it; sessions on these
    /// ports are not closed here.
    /// </summary>
    internal void CloseAllListenSockets()
    {
      using (var ticket = ListenSocketsAdapterWithoutIdentification.Write())
      {
        if (ticket.Object != null)
        {
          foreach (var portPair in ticket.Object)
          {
            try
            {
              portPair.Value.ListenSocket.Close();
            }
            catch (Exception ex)
            {
              // ! Здесь мы перехватываем исключение по порту, чтобы продолжить слушать другие порты.
              Program.Log.Write(VspLogMessageType.Error, $"Ошибка при закрытии порта {portPair.Key} (массовое закрытие).", ex);      
            }
          }
          ticket.Object.Clear();
          ticket.Object = null;
        }
      }
    }
    #endregion
  }
}
