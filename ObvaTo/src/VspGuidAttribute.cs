using System;

namespace ObvaTo
{
    /// <summary>
    /// GUID attribute для вспомогательных классов
    /// </summary>
    public class VspGuidAttribute: Attribute
    {
        /// <summary>
        /// GUID
        /// </summary>
        public Guid Guid { get; private set; }

        #region allocate

        /// <summary>
        /// GUID
        /// </summary>
        /// <param name="guid"></param>
        public VspGuidAttribute(string guid)
        {
            // Only the "D" format of 32 hex digits with hyphens is accepted; braces or other
            // formats throw FormatException, and so does null.
            Guid = Guid.ParseExact(guid, "D");
        }

        #endregion
    }
}
