namespace ObvaTo
{
    /// <summary>
    /// Объект, у которого есть ключ <see cref="VspObjectKey"/>.
    /// </summary>
    public interface IVspObjectKeySupport
    {
        VspObjectKey ObjectKey { get; }
    }
}
