using System.Collections.Generic;

namespace ObvaTo.Data
{

    /// <summary>
    /// Группа общих параметров прибора
    /// Для одного вида параметра может быть несколько по структуре, привязанных к разным интерфейсам (фаза1(5 байт), фаза2(4 байта), время)
    /// </summary>
    public class CommonParamGroupInfo
    {
        private Dictionary<SchemeSystemTypeEnum, CommonParamInfo> systemParams;

        /// <summary>
        /// Тип группы общих параметров
        /// </summary>
        public CommonParamGroupEnum Type { get; private set; }
        /// <summary>
        /// Коллекция схем
        /// </summary>
        public ReadOnlyDictionary<SchemeSystemTypeEnum, CommonParamInfo> SystemParams { get; private set; }

        public CommonParamGroupInfo(CommonParamGroupEnum type)
        {
            Type = type;
            // The public view wraps the private dictionary, so params added through DefineParam
            // show up in it at once.
            SystemParams = new ReadOnlyDictionary<SchemeSystemTypeEnum, CommonParamInfo>(systemParams = new Dictionary<SchemeSystemTypeEnum, CommonParamInfo>());
        }

        /// <summary>
        /// Определить упакованный параметр
        /// </summary>
        /// <param name="systemType"></param>
        /// <param name="commonParamInfo"></param>
        public void DefineParam(SchemeSystemTypeEnum systemType, CommonParamInfo commonParamInfo)
        {
            // Defining a second param for the same system type throws, because Dictionary.Add
            // rejects duplicate keys.
            systemParams.Add(systemType, commonParamInfo);
            // Each param keeps a back link to its group, so a param defined into two groups keeps
            // only the last one.
            commonParamInfo.CommonParamGroup = this;
        }

        /// <summary>
        /// Найти базовый упакованный параметр (без привязки к системе измерений). 
        /// </summary>
        /// <returns></returns>
        public CommonParamInfo FindBaseParam()
        {
            return FindParam(SchemeSystemTypeEnum.None);
        }

        /// <summary>
        /// Поиск упакованного параметра
        /// </summary>
        /// <param name="systemType">системе измерений (None - базовые)</param>
        /// <returns></returns>
        public CommonParamInfo FindParam(SchemeSystemTypeEnum systemType)
        {
            CommonParamInfo commonParam;
            if (!SystemParams.TryGetValue(systemType, out commonParam))
            {
                // For SV a missing param falls back to the SO param; other types get null when not
                // defined.
                if (systemType == SchemeSystemTypeEnum.SV)
                    SystemParams.TryGetValue(SchemeSystemTypeEnum.SO, out commonParam);
            }
            return commonParam;
        }
    }
}
