using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using System;
using System.Data;

namespace ObvaTo.Data
{
    /// <summary>
    /// Size is always set in a file, but in the database the column can be empty.
    /// </summary>
    public interface IDbObjectFile
    {
        /// <summary>
        /// Соответствует колонке [Id]
        /// </summary>
        int Id { get; set; }
        /// <summary>
        /// Актуальное имя с последним расширением
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// The file contents; Size records their length.
        /// </summary>
        byte[] Data { get; set; }
        /// <summary>
        /// Соответствует колонке [DataSize]
        /// В файле всегда должен быть заполнен в отличии от БД
        /// </summary>
        int Size { get; set; }
        DateTime TimeChanged { get; set; }
        /// <summary>
        /// Владелец файла (оборудование, точка учета или узел).
        /// </summary>
        object Parent { get; set; }
    }

    /// <summary>
    /// Internal modify path used by the providers; the bulk copy methods are alternatives to
    /// BaseProcessModifyData.
    /// </summary>
    internal interface IVspModifyDataProvider
    {
        IDbTransaction Transaction { get; }

        /// <summary>
        /// The explicit transaction calls must be paired: Begin, then either Commit or Rollback.
        /// </summary>
        void ExplicitBeginTransaction();
        void ExplicitCommitTransaction();
        void ExplicitRollbackTransaction();

        ModificationResult BaseProcessModifyData(ModificationStatement[] statements);

        ModificationResult BulkCopyInsert(ModificationStatement[] statements);
        ModificationResult BulkCopyInsertIdentity(ModificationStatement[] statements);
        ModificationResult BulkCopyUpdate(ModificationStatement[] statements);
    }
}
