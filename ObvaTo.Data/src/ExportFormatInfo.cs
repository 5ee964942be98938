/*
 * Holds one selectable export choice as a fixed record. Only code in the same assembly can create
 * it, because the constructor is internal. The three values are set once there, and the private
 * setters stop later changes.
 */
namespace ObvaTo.Data
{
    using DevExpress.XtraPrinting;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// One export format the user can pick: the DevExpress format, a display name and its file
    /// extension text.
    /// </summary>
    public class ExportFormatInfo
    {
        /// <summary>
        /// Stores the values exactly as given, with no null or empty check, so a null display name
        /// or extension text is kept and returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ExportFormatInfo(DevExpress.XtraPrinting.ExportFormat format, string displayName, string fileExtentions)
        {
            this.Format = format;
            this.DisplayName = displayName;
            this.FileExtentions = fileExtentions;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The separator came from the obfuscator's string table; it is not decoded, the two
            // names are joined directly.
            return (this.Format + string.Empty + this.DisplayName);
        }

        /// <summary>
        /// Holds the DevExpress export format value, which also forms the first part of the text
        /// ToString returns.
        /// </summary>
        public DevExpress.XtraPrinting.ExportFormat Format
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.format;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.format = value;
            }
        }

        public string DisplayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.displayName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.displayName = value;
            }
        }

        /// <summary>
        /// The extension text is kept as one string, with no parsing or splitting here.
        /// </summary>
        public string FileExtentions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.fileExtentions;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.fileExtentions = value;
            }
        }

        /// <summary>
        /// Backing fields, written only through the private setters during construction.
        /// </summary>
        private DevExpress.XtraPrinting.ExportFormat format;
        private string displayName;
        private string fileExtentions;
    }
}
