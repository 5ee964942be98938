/*
 * Applies a batch of message updates to system message statuses. Each update can first be dropped
 * by the age and source filters. It is then merged into a per-batch dictionary of changed status
 * copies keyed by message key, and may add a new DbSystemMessage to the unit of work. After the
 * batch, the changed statuses are written to DbSystemMessageStatus rows and committed; if none
 * changed, the session is committed with only the new messages. The shared statusData is refreshed
 * only after the database commit, so it receives the ids of newly inserted rows.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Вспомогательный класс для обновления данных системных сообшений;
    /// </summary>
    public sealed class SystemMessageUpdateHelper
    {
        /// <summary>
        /// Looks in the batch dictionary first, so several updates for one key in the same batch
        /// act on the same object. Otherwise it clones the entry from statusData, so edits stay off
        /// the shared data until Commit pushes them back. Null means no status is known for the
        /// key.
        /// </summary>
        private static SystemMessageStatusDef GetStatus(in SystemMessageStatusData statusData, 
            in SystemMessageKey key, 
            in Dictionary<SystemMessageKey, SystemMessageStatusDef> DataForUpdate)
        {
            if (DataForUpdate.TryGetValue(key, out var result))
            {
                return result;
            }
            if ((result = statusData.Find(key.MessageObject, key.Code)) != null)
            {
                return (SystemMessageStatusDef)result.Clone();
            }
            return null;
        }


        /// <summary>
        /// Обновление данных системных избщений;
        /// </summary>
        /// <param name="session">сессия базы данных;</param>
        /// <param name="analysisProperties">Общие настройки анализа; </param>
        /// <param name="statusData">Получение данных обновленных статусов из этого итема; </param>
        /// <param name="updateMessageDataCollection">Данные для обновления сообщений;</param>
        public static ErrorEnum UpdateMessages(in UnitOfWork session, 
            in AnalysisCommonProperties analysisProperties, 
            in SystemMessageStatusData statusData,
            in IEnumerable<UpdateMessageData> updateMessageDataCollection)
        {
            // One time snapshot is used for the whole batch, so the age cutoff and the default
            // receive time are the same for every update in it.
            var systemTime = Program.ServiceCore.SystemTimeOffset;
            Dictionary<SystemMessageKey, SystemMessageStatusDef> dataForUpdate = new Dictionary<SystemMessageKey, SystemMessageStatusDef>();
            try
            {
                foreach (var updateMessageData in updateMessageDataCollection)
                {
                    UpdateMessageData(in session, in analysisProperties, in statusData, updateMessageData, systemTime, dataForUpdate);
                }

                // Commit calls CommitChanges itself, so each path commits the session exactly
                // once, and the new DbSystemMessage rows are saved either way.
                if (dataForUpdate.Count > 0)
                {
                    Commit(in session, in statusData, dataForUpdate);
                }
                else
                {
                    session.CommitChanges();
                }

                return ErrorEnum.Ok;
            }
            finally
            {
                // Runs even when an update or the commit throws. The exception then reaches the
                // caller instead of an error code.
                dataForUpdate.Clear();
            }

        }

        private static void UpdateMessageData(in UnitOfWork session, 
            in AnalysisCommonProperties analysisProperties,
            in SystemMessageStatusData statusData,
            in UpdateMessageData updateMessageData, 
            in DateTimeOffset systemTime,
            in Dictionary<SystemMessageKey, SystemMessageStatusDef> dataForUpdate)
        {
            // When the option is on, an update whose event is older than OldEventMessageAge days
            // before local system time is dropped with no status change and no message. With an
            // age of 30, an event 31 days old is dropped and one 29 days old passes. Updates
            // without a TimeEvent always pass this check.
            if (analysisProperties.NotCreateOldEventMessage 
                && updateMessageData.TimeEvent.HasValue 
                && updateMessageData.TimeEvent < systemTime.LocalDateTime.AddDays(-analysisProperties.OldEventMessageAge))
            {
                return;
            }

            var sourceType = updateMessageData.SourceType;
            if (sourceType != SystemMessageSourceTypeEnum.None)
            {
                // Applies only to updates that name a source. Media drops them entirely. Filter
                // keeps only the source bits that are also in MessageSource, so A|B filtered by B
                // leaves B, while filtered by C it leaves None and the update is dropped. Any
                // other setting passes the source unchanged.
                switch (analysisProperties.MessageSourceEnable)
                {
                    case ObjectSourceEnum.Media:
                        return;
                    case ObjectSourceEnum.Filter:
                        sourceType &= analysisProperties.MessageSource;
                        if (sourceType == SystemMessageSourceTypeEnum.None)
                        {
                            return;
                        }
                        break;
                }
            }
            //Вычисляем время регистрации события; 
            DateTime timeReveivedUtc = updateMessageData.TimeReceivedUtc ?? systemTime.UtcDateTime;
            //Находим обект для обновления в коллекциях; 

            var status = GetStatus(in statusData, updateMessageData.Key, dataForUpdate);

            //Определяем, необходимо ли создание нового системного сообщения; 
            bool createNewMessage = updateMessageData.ForceAddMessage;
            // Error always creates a message and never touches the status. Removed and OkRemove
            // create a message and mark the status removed only when a status exists; otherwise
            // only ForceAddMessage creates one. Ok creates a message only on a transition into Ok,
            // meaning the status is new or was removed. A repeated Ok only widens the stored time
            // range and sources.
            switch (updateMessageData.Status)
            {
                case SystemMessageStatusEnum.Error:
                    createNewMessage = true;
                    break;
                case SystemMessageStatusEnum.Removed:
                case SystemMessageStatusEnum.OkRemove:
                    if (status != null)
                    {
                        createNewMessage = true;

                        //Удаляем статус; 
                        status.IsRemoved = true;

                        dataForUpdate[updateMessageData.Key] = status;
                    }
                    break;
                case SystemMessageStatusEnum.Ok:
                    // A removed status that is revived keeps its earlier SourceType bits, and the
                    // new bits are OR-ed into them.
                    if (status == null || status.IsRemoved)
                    {
                        createNewMessage = true;

                        if (status == null)
                        {
                            status = new SystemMessageStatusDef(updateMessageData.Key);
                        }
                        status.IsRemoved = false;
                        status.TimeReceivedUtc = timeReveivedUtc;
                        status.TimeEvent = updateMessageData.TimeEvent;
                        status.TimeEventLast = updateMessageData.TimeEvent;
                        status.SourceType |= sourceType;

                        dataForUpdate[updateMessageData.Key] = status;
                    }
                    else
                    {
                        // TimeEvent holds the earliest event and TimeEventLast the latest. With a
                        // stored range of 10:00 to 12:00, an update at 09:00 moves TimeEvent and
                        // one at 13:00 moves TimeEventLast. Each change also refreshes
                        // TimeReceivedUtc.
                        if (updateMessageData.TimeEvent.HasValue)
                        {
                            if (!status.TimeEvent.HasValue || updateMessageData.TimeEvent < status.TimeEvent)
                            {
                                status.TimeReceivedUtc = timeReveivedUtc;
                                status.TimeEvent = updateMessageData.TimeEvent;

                                dataForUpdate[updateMessageData.Key] = status;
                            }
                            if (!status.TimeEventLast.HasValue || updateMessageData.TimeEvent > status.TimeEventLast)
                            {
                                status.TimeReceivedUtc = timeReveivedUtc;
                                status.TimeEventLast = updateMessageData.TimeEvent;

                                dataForUpdate[updateMessageData.Key] = status;
                            }
                        }

                        // The status is only queued for saving when the update adds new source
                        // bits. A stored A with an incoming A adds nothing, so a status that is
                        // otherwise unchanged stays out of dataForUpdate.
                        if (status.SourceType != (status.SourceType | sourceType))
                        {
                            status.TimeReceivedUtc = timeReveivedUtc;
                            status.SourceType |= sourceType;

                            dataForUpdate[updateMessageData.Key] = status;
                        }
                    }
                    break;
            }


            if (createNewMessage)
            {
                // The message is attached to the session and is saved only by the commit in
                // UpdateMessages.
                var message = new DbSystemMessage(session)
                {
                    ObjectType = (byte)updateMessageData.MessageObject.ObjectType,
                    ObjectId = updateMessageData.MessageObject.ObjectId,
                    TimeReceivedUtc = timeReveivedUtc,
                    TimeEvent = updateMessageData.TimeEvent
                };
                updateMessageData.Code.ToOther(message);
                message.Status = (byte)updateMessageData.Status;
                message.Error = (int?)updateMessageData.Error;
                message.SourceType = (short)sourceType;
            }
        }

        private static void Commit(in UnitOfWork session, in SystemMessageStatusData statusData, in Dictionary<SystemMessageKey, SystemMessageStatusDef> dataForUpdate)
        {
            // Only statuses with an Id already have rows, and those rows are loaded in one query
            // by the id list.
            var ids = dataForUpdate.Values.Where(it => it.Id.HasValue).Select(it => it.Id.Value).ToArray();

            Dictionary<int, DbSystemMessageStatus> dbStatuses = null;
            if (ids.Length > 0)
            {
                dbStatuses = ((Session)session)
                    .GetObjects(VspDataHelper.XpoClasses.DbSystemMessageStatus, new DevExpress.Data.Filtering.InOperator("Id", ids), null, -1, true, true)
                    .OfType<DbSystemMessageStatus>()
                    .ToDictionary(it => it.Id);
            }


            List<Tuple<SystemMessageStatusDef, DbSystemMessageStatus>> addStatuses = new List<Tuple<SystemMessageStatusDef, DbSystemMessageStatus>>();
            foreach (var def in dataForUpdate.Values)
            {
                DbSystemMessageStatus dbStatus = null;
                if (dbStatuses != null)
                {
                    if (def.Id != null)
                    {
                        dbStatuses.TryGetValue((int)def.Id, out dbStatus);
                    }
                }


                // A removed status without a loaded row is simply dropped. One with a row deletes
                // that row.
                if (def.IsRemoved)
                {
                    dbStatus?.Delete();
                }
                else
                {
                    // A status whose Id is set but whose row was not loaded also gets a new row.
                    if (dbStatus == null)
                    {
                        dbStatus = new DbSystemMessageStatus(session);
                        addStatuses.Add(new Tuple<SystemMessageStatusDef, DbSystemMessageStatus>(def, dbStatus));
                    }

                    dbStatus.ObjectType = (byte)def.MessageObject.ObjectType;
                    dbStatus.ObjectId = def.MessageObject.ObjectId;
                    def.Code.ToOther(dbStatus);
                    dbStatus.TimeReceivedUtc = def.TimeReceivedUtc;
                    dbStatus.TimeEvent = def.TimeEvent;
                    dbStatus.TimeEventLast = def.TimeEventLast;
                    dbStatus.SourceType = (short)def.SourceType;
                }
            }
            // The commit comes first so that the new rows get their database Ids, which are then
            // copied back to the status objects before statusData receives them.
            session.CommitChanges();



            addStatuses.ForEach(it => it.Item1.Id = it.Item2.Id);

            // Because this runs only after a successful commit, a failed commit leaves the shared
            // statusData as it was.
            var updateDefs = dataForUpdate.Values.Where(it => !it.IsRemoved).ToArray();
            var removeDefs = dataForUpdate.Values.Where(it => it.IsRemoved).ToArray();

            if (updateDefs.Length > 0)
            {
                statusData.Update(updateDefs);
            }

            if (removeDefs.Length > 0)
            {
                statusData.Remove(removeDefs);
            }

            dataForUpdate.Clear();
        }
    }
}
