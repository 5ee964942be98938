/*
 * Keys a common parameter together with an optional channel, with value equality and matching ==
 * and != operators.
 */
namespace ObvaTo.Data
{
    /// <summary>
    /// Ключ схемы в виде канала в заданном параметре.
    /// </summary>
    public class SchemeParamKey
    {
        /// <summary>
        /// Код общего параметра
        /// </summary>
        public CommonParamEnum CommonParam { get; private set; }

        public SchemeChannelKey ChannelKey { get; private set; }

        public SchemeParamKey(CommonParamEnum commonParam, SchemeChannelKey channelKey)
        {
            CommonParam = commonParam;
            ChannelKey = channelKey;
        }

        /// <summary>
        /// Возвращает хэш код объекта.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // A null channel hashes as the parameter code alone, and two keys with null channels
            // and the same code compare equal.
            if (ChannelKey == null) return CommonParam.GetHashCode();
            return CommonParam.GetHashCode() ^ ChannelKey.GetHashCode();
        }

        /// <summary>
        /// Проверяет на равенство объекты. Метод переопреден.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // The exact type check means a derived key never equals a base key.
            if (obj == null || obj.GetType() != typeof(SchemeParamKey)) return false;
            return EqualsInternal(this, (SchemeParamKey)obj);
        }

        static bool EqualsInternal(SchemeParamKey left, SchemeParamKey right)
        {
            // Two null keys are equal, and a null key is unequal to any non-null key, so the
            // operators accept null on either side. Channels are compared with ==, using whatever
            // that operator means for SchemeChannelKey.
            if ((object)left == null && (object)right == null)
                return true;
            else
                return (object)left != null && (object)right != null &&
                    left.ChannelKey == right.ChannelKey &&
                    left.CommonParam == right.CommonParam;
        }

        public static bool operator ==(SchemeParamKey left, SchemeParamKey right)
        {
            return EqualsInternal(left, right);
        }

        public static bool operator !=(SchemeParamKey left, SchemeParamKey right)
        {
            return !EqualsInternal(left, right);
        }
    }
}
