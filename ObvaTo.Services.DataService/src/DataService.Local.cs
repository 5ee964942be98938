using Microsoft.Extensions.Hosting;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.DataService
    {
    internal class DsEquipTaskPollCurrentItem
        {
        /// <summary>
        /// Request and Response share the RequestDef type, so the two roles differ only by which
        /// field holds them.
        /// </summary>
        internal RequestDef Request;
        internal RequestDef Response;
        internal PollDataTypeEnum PollDataType;
        }
    internal class PreTaskPollCurrent : PreTaskBase
        {
        internal PollDataTypeEnum PollDataType { get; set; }
        internal bool ForcePollEquipSettings { get; set; }
        
        /// <summary>
        /// The task type is always PollCurrent and cannot be changed by callers.
        /// </summary>
        internal PreTaskPollCurrent()
            : base(DsEquipTaskTypeEnum.PollCurrent)
            {
            }
        }
    internal class PollDataServiceTaskBag
        {
        //сессии для всех поллируемых приборов
        internal Dictionary<int, DsSession> Sessions { get; private set; }

        
        
        //сессии для приборов входящих в каналы которые состоят в группах управления
        //внутренним массивом идут задачи, здесь сразу же выполняется подготовка для управления
        //т.к. при упраляющем запросе в коде обработки ответа на запрос ссылки на эти задачи отсутствуют
        //используем Dictionary, т.к. без проверки логики, таблицу каналов можно перезаписать так что и группы будут разные содержать
        internal Dictionary<int, List<DsEquipTask>> ControlEquipTasks { get; private set; }
        #region construct.destruct

        /// <summary>
        /// Initializes a new instance of the <see cref="PollDataServiceTaskBag"/> class.
        /// </summary>
        internal PollDataServiceTaskBag()
            {
            // Both maps start out empty and are created only here, since their setters are
            // private. Callers can change the contents but cannot replace either map.
            Sessions = new Dictionary<int, DsSession>();
            // Each device ID maps to its own task list; the code builds the list but fills nothing
            // into it. Because it is a Dictionary, a device occurring more than once stays under
            // one key.
            ControlEquipTasks=new Dictionary<int, List<DsEquipTask>>();
            }

        #endregion
        }
    }
