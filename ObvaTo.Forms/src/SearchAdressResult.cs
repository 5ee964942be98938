namespace ObvaTo.Forms
{
    /// <summary>
    /// Результат операции поиска по сети неизвестного адреса прибора
    /// </summary>
    public enum SearchAdressResult
    {
        /// <summary>
        /// Фактический адрес прибора совпадает с указанным
        /// </summary>
        Complete,

        /// <summary>
        /// Адрес прибора не совпадает с указанным
        /// </summary>
        NoFindAdress,

        /// <summary>
        /// Ошибка связи
        /// </summary>
        Error,

        /// <summary>
        /// Нет ответа с указанным адресом прибора
        /// </summary>
        NoResponse,

        /// <summary>
        /// Нет запроса
        /// </summary>
        NoRequest,
    }
}
