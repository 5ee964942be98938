/*
 * Adapts the generic file wrapper to DbNodeFile records: it reports the record type, reads the
 * owning node's id, and attaches a file record to a DbNode.
 */
using System;

using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms.Node
{
    public sealed class WrapNodeFile : WrapObjectFile
    {
        #region Properties

        public override Type GetTypeOfDbObjectFile()
        {
            return typeof(DbNodeFile);
        }

        protected override int GetDbObjectId()
        {
            // Reading .Id throws if the file record has no NodeId.
            return ((DbNodeFile)(object)this.Object).NodeId.Id;
        }

        protected override void SetDbObjectToDBObjectFile(IDbObjectFile objectFile, object obj)
        {
            ((DbNodeFile)(object)objectFile).NodeId = (DbNode)obj;
        }
        #endregion

        public WrapNodeFile(IDbObjectFile obj)
            : base(obj)
        {
        }
    }
}
