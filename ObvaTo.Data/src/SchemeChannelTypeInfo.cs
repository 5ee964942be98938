using System;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе канала
    /// </summary>
    public class SchemeChannelTypeInfo
    {
        /// <summary>
        /// Тип канала
        /// </summary>
        public SchemeChannelTypeEnum Type { get; private set; }

        /// <summary>
        /// Наименование канала (англ.)
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Наименование канала (рус.)
        /// </summary>
        public string Caption { get; private set; }

        /// <summary>
        /// Тип измерительной системы, которой принадлежит канал
        /// </summary>
        public SchemeSystemTypeEnum SystemType { get; private set; }

        /// <summary>
        /// Направление канала. Прямой или обратный
        /// </summary>
        public SchemeChannelDirectionEnum Direction { get; private set; }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="type"></param>
        /// <param name="systemType"></param>
        /// <param name="direction"></param>
        public SchemeChannelTypeInfo(SchemeChannelTypeEnum type, SchemeSystemTypeEnum systemType, SchemeChannelDirectionEnum direction)
        {
            // Name and Caption are derived from the channel type, so they always follow the enum
            // member and its description.
            Type = type;
            Name = type.ToString();
            Caption = type.GetDescription();
            SystemType = systemType;
            Direction = direction;
        }
    }
}
