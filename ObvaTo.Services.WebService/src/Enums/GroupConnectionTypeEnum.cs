using ObvaTo.Data;

namespace ObvaTo.Services.WebService
{
    /// <summary>
    /// Values of DbGroupConnection.Type (an int holding a ConnectionTypeEnum) that the web service tests for.
    /// </summary>
    static class GroupConnectionTypeEnum
    {
        /// <summary>
        /// The group connection type "without connection".
        /// </summary>
        public const int UnknownOrNone = (int)ConnectionTypeEnum.None;
    }
}
