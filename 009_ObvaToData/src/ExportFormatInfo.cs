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
            // The format name and display name are joined with a separator string from the string
            // table.
            return (this.Format + StringTable.Get(0x1692c) + this.DisplayName);
        }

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

        private DevExpress.XtraPrinting.ExportFormat format;
        private string displayName;
        private string fileExtentions;
    }
}
