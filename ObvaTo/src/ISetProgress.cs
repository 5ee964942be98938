namespace ObvaTo
{
    /// <summary>
    /// Приемник сообщений о ходе длительной работы (VspThread): userState - текст или объект состояния.
    /// </summary>
    public interface ISetProgress
    {
        void SetProgress(object userState);
    }
}
