/*
 * Adapts the shared object-file wrapper to measurement-scheme files: it names DbMeasureSchemeFile
 * as the stored record type, reads the owning scheme's Id, and sets a given DbMeasureScheme as the
 * file's owner.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms.MeasureSchemeFile
{
    public sealed class WrapMeasureSchemeFile : WrapObjectFile
    {
        public override Type GetTypeOfDbObjectFile()
        {
            return typeof(DbMeasureSchemeFile);
        }

        protected override int GetDbObjectId()
        {
            return ((DbMeasureSchemeFile)Object).MeasureSchemeId.Id;
        }

        protected override void SetDbObjectToDBObjectFile(IDbObjectFile objectFile, object obj)
        {
            ((DbMeasureSchemeFile)objectFile).MeasureSchemeId = (DbMeasureScheme)obj;
        }

        public WrapMeasureSchemeFile(IDbObjectFile obj) : base(obj) 
        {
        }
    }
}
