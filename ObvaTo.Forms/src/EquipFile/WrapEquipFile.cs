/*
 * Adapts the shared object-file wrapper to equipment files: it names DbEquipFile as the stored
 * record type, reads the owning equipment's Id, and sets a given DbEquip as the file's owner.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms.EquipFile
{
    public sealed class WrapEquipFile : WrapObjectFile
    {
        public override Type GetTypeOfDbObjectFile()
        {
            return typeof(DbEquipFile);
        }

        protected override int GetDbObjectId()
        {
            return ((DbEquipFile)Object).EquipId.Id;
        }

        protected override void SetDbObjectToDBObjectFile(IDbObjectFile objectFile, object obj)
        {
            ((DbEquipFile)objectFile).EquipId = (DbEquip)obj;
        }

        public WrapEquipFile(IDbObjectFile obj) : base(obj)
        {
        }
    }
}
