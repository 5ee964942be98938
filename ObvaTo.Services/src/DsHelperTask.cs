/*
 * Defines the jobs handed to the data service of a system node. The base task carries the node,
 * the devices, the processing style and a dictionary for results. Subtypes add the extra inputs
 * for saving data, updating messages and sending mail. Each subtype fixes its Type in its
 * constructor, while State and Result start as Pending and Unknown.
 */
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services
{
    /// <summary>
    /// Тип задания службе данных.
    /// </summary>
    public enum DsHelperTaskTypeEnum
    {
        /// <summary>
        /// ZuluLink has the same value as PollData, so code cannot tell the two apart by Type, and
        /// a switch may list only one of them.
        /// </summary>
        PollData, SaveData, UpdateMessage, SendEmail, PollEventLog, PollTPData,
        // The device list's poll of the selected devices: the data service's poll request
        ZuluLink = PollData,
    }

    /// <summary>
    /// Задание службе данных узла SystemNodeId; DsHelper выполняет задания одного узла по очереди.
    /// </summary>
    public class DsHelperTask
    {
        public int SystemNodeId { get; set; }
        public DsHelperTaskTypeEnum Type { get; set; }
        public List<DbEquip> Equips { get; set; } = new List<DbEquip>();
        public RequestProcessStyleEnum ProcessStyle { get; set; }
        public Dictionary<string, object> Objects { get; set; } = new Dictionary<string, object>();
        public TaskStateEnum State { get; set; } = TaskStateEnum.Pending;
        public ErrorEnum Result { get; set; } = ErrorEnum.Unknown;
        public int? LastRequestId { get; set; }
    }

    public class DsHelperTaskSaveData : DsHelperTask
    {
        public ArchiveEquipTable EquipTable { get; set; }
        public int UserId { get; set; }
        public PollDataSourceEnum PollDataSource { get; set; }

        public DsHelperTaskSaveData()
        {
            // An object initializer runs after this constructor, so setting Type in an initializer
            // would override this value.
            Type = DsHelperTaskTypeEnum.SaveData;
        }
    }

    public class DsHelperTaskUpdateMessage : DsHelperTask
    {
        public List<UpdateMessageData> UpdateMessageDatas { get; set; } = new List<UpdateMessageData>();

        public DsHelperTaskUpdateMessage()
        {
            Type = DsHelperTaskTypeEnum.UpdateMessage;
        }
    }

    public class DsHelperTaskSendEmail : DsHelperTask
    {
        public string RecipientEmail { get; set; }
        public SmtpProperties SmtpProperties { get; set; }

        public DsHelperTaskSendEmail()
        {
            Type = DsHelperTaskTypeEnum.SendEmail;
        }
    }

    public class DsHelperStartedEventArgs : System.EventArgs
    {
        public DsHelperTask Task { get; private set; }

        public DsHelperStartedEventArgs(DsHelperTask task)
        {
            Task = task;
        }
    }

    public delegate void DsHelperStartedEventHandler(object sender, DsHelperStartedEventArgs e);
    public delegate void DsHelperStoppedEventHandler(object sender, DsHelperStoppedEventArgs e);
    public delegate void DsHelperResponseEventHandler(object sender, DsHelperResponseEventArgs e);
}
