/*
 * Wraps a database file record for editing. The constructor copies the record's id, name, size and
 * change time into plain properties. SaveData writes those properties back, creating a new record
 * of the type the subclass names when saving as a copy or when no record exists yet. Subclasses
 * supply the record type, the owner id and how the owner passed as args[0] is attached. Wrappers
 * sort by name, then by change time.
 */
using DevExpress.XtraEditors;
using System;
using System.IO;
using System.Windows.Forms;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public abstract class WrapObjectFile : WrapObjectEx, IComparable
    {
        public new IDbObjectFile Object
        {
            get { return (IDbObjectFile)base.Object; }
            protected set { base.Object = value; }
        }
        public int ObjectId { get; set; }
        public string FileName { get; set; }
        public string Name { get; set; }
        public DateTime TimeChanged { get; set; }
        public long Size { get; set; }
        
        public WrapObjectFile(IDbObjectFile obj) : base(obj)
        {
            if (Object != null)
            {
                ObjectId = GetDbObjectId();
                Name = Object.Name;
                Size = Object.Size;
                TimeChanged = Object.TimeChanged;
            }
        }

        protected abstract int GetDbObjectId();
        public abstract Type GetTypeOfDbObjectFile();
        protected abstract void SetDbObjectToDBObjectFile(IDbObjectFile objectFile, object obj);

        public int CompareTo(object obj)
        {
            // Null, or a different concrete wrapper type, always compares as less.
            if (obj == null || obj.GetType() != GetType())
                return -1;

            WrapObjectFile objFile = (WrapObjectFile)obj;
            int cmp = Name.CompareTo(objFile.Name);
            if (cmp == 0)
                cmp = TimeChanged.CompareTo(objFile.TimeChanged);
            return cmp;
        }

        protected IDbObjectFile GetDbObjectFile(DevExpress.Xpo.Session session)
        {
            // The record type must have a public constructor that takes a single Session.
            return (IDbObjectFile)Activator.CreateInstance(GetTypeOfDbObjectFile(), new object[] { session });
        }

        public override void SaveData(DevExpress.Xpo.Session session, bool saveAs, params object[] args)
        {
            // A removed wrapper deletes its record only on a plain save. Save-as leaves the
            // existing record alone.
            if (IsRemoved)
            {
                if (!saveAs)
                    Delete();
            }
            else
            {
                try
                {
                    if (saveAs || Object == null)
                    {
                        Object = GetDbObjectFile(session);
                    }
                    // args[0] must be present. It is handed to the subclass to link the record to
                    // its owner.
                    SetDbObjectToDBObjectFile(Object, args[0]);
                    Object.Name = Name;

                    // File bytes are read from disk only when FileName is set. Otherwise the
                    // record keeps its existing Data.
                    if (!FileName.IsNullOrWhiteSpace())
                    {
                        MemoryStream ms = new MemoryStream();
                        using (FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read))
                        {
                            fs.CopyTo(ms);
                        }
                        Object.Data = ms.ToArray();
                    }
                    // Size is stored as int, so sizes above int.MaxValue do not fit.
                    Object.Size = (int)Size;
                    Object.TimeChanged = TimeChanged;
                    // A UnitOfWork saves its objects when changes are committed. Any other session
                    // needs an explicit Save.
                    if (!(session is DevExpress.Xpo.UnitOfWork))
                        session.Save(Object);
                }
                catch (Exception ex)
                {
                    // Errors are shown and then rethrown, so the caller can tell the save
                    // failed.
                    if (ex is UserException)
                        XtraMessageBox.Show(ex.Message, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else
                        XtraMessageBox.Show(ErrorEnum.CD12.GetDescription(), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    throw;
                }
            }
        }
    }
}
