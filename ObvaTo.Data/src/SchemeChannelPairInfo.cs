/*
 * Pairs a direct and a reverse channel of the same measuring system, checks the pair once in the
 * constructor, and gives it value equality.
 */
using System;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о паре каналов (прямой и обратный) одной измерительной системы
    /// </summary>
    public class SchemeChannelPairInfo
    {
        /// <summary>
        /// Прямой канал
        /// </summary>
        public SchemeChannelInfo Direct { get; private set; }

        /// <summary>
        /// Обратный канал
        /// </summary>
        public SchemeChannelInfo Reverse { get; private set; }

        /// <summary>
        /// Тип измерительной системы
        /// </summary>
        public SchemeSystemTypeEnum SystemType { get { return Direct.SystemType; } }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="direct"></param>
        /// <param name="reverse"></param>
        public SchemeChannelPairInfo(SchemeChannelInfo direct, SchemeChannelInfo reverse)
        {
            // Both channels are required, and nulls are rejected before the direction check reads
            // their properties.
            if (direct == null)
            {
                throw new ArgumentNullException("direct");
            }
            if (reverse == null)
            {
                throw new ArgumentNullException("reverse");
            }
            // Rejects swapped directions and mixed systems, so SystemType can be read from Direct
            // alone.
            if (direct.Direction != SchemeChannelDirectionEnum.Direct || reverse.Direction != SchemeChannelDirectionEnum.Reverse || direct.SystemType != reverse.SystemType)
            {
                throw new ArgumentOutOfRangeException("Некорректная пара каналов");
            }

            Direct = direct;
            Reverse = reverse;
        }

        #region Equals methods

        /// <summary>
        /// Overrided Equals method.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // An exact runtime type match is required, so a derived instance never equals a base
            // one.
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }

            var other = (SchemeChannelPairInfo)obj;

            // object.Equals hands off to the channels' own Equals, so two pairs built from
            // different but equal channel objects are equal.
            return object.Equals(Direct, other.Direct) && object.Equals(Reverse, other.Reverse);
        }

        /// <summary>
        /// Возвращает хэш код обекта.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // XOR of the two channel hashes ignores order, so a pair and one with the channels
            // swapped hash alike, while Equals still tells them apart.
            var result = 0;
            if (Direct != null)
            {
                result ^= Direct.GetHashCode();
            }
            if (Reverse != null)
            {
                result ^= Reverse.GetHashCode();
            }
            return result;
        }

        #endregion

        public override string ToString()
        {
            // Joins both channel texts with "+", direct first.
            return Direct.ToString() + "+" + Reverse.ToString();
        }
    }
}
