using System;

namespace ObvaTo
{
    /// <summary>
    /// Аргумент события изменения прогресса бэкграунд операции.
    /// </summary>
    public class VspThreadProgressChangedEventArgs : EventArgs
    {
        #region properties

        /// <summary>
        /// Процент выполнения бэкграунд операции
        /// </summary>
        public int? Percent { get; private set; }

        /// <summary>
        /// Пользовательский контекст операции
        /// </summary>
        public Object UserState { get; private set; }

        #endregion

        #region allocate

        /// <summary>
        /// Создает новый экземпляр класса VspThreadProgressChangedEventArgs.
        /// </summary>
        /// <param name="percent">Процент выполнения бэкграунд операции</param>
        /// <param name="userState">Пользовательский контекст операции</param>
        public VspThreadProgressChangedEventArgs(int? percent, Object userState)
        {
            // A null Percent lets progress be reported without a known percentage. No range check
            // is made on the value, so it is not forced to stay between 0 and 100.
            Percent = percent;
            UserState = userState;
        }

        #endregion
    }
}
