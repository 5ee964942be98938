// Stand-in for DevExpress XPO (not the vendor's code): the exceptions the ORM throws.
using System;

namespace DevExpress.Xpo.DB.Exceptions
{
    /// <summary>An update or delete found another version of the row than the one that was loaded.</summary>
    public class LockingException : Exception
    {
        public LockingException() : base("Cannot persist the object. It was modified or deleted (purged) by another application.") { }
        public LockingException(string message) : base(message) { }
    }

    public class SchemaCorrectionNeededException : Exception
    {
        public SchemaCorrectionNeededException(string message) : base(message) { }
        public SchemaCorrectionNeededException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class UnableToOpenDatabaseException : Exception
    {
        /// <summary>
        /// The connectionString argument is ignored in this stub; XPO's own exception also puts the
        /// connection string into its message, here only the inner exception's message follows the
        /// fixed text.
        /// </summary>
        public UnableToOpenDatabaseException(string connectionString, Exception innerException) : base("Unable to open database. " + innerException?.Message, innerException) { }
    }

    public class SqlExecutionErrorException : Exception
    {
        public string Sql { get; }
        public string Parameters { get; }
        public SqlExecutionErrorException(string sql, string parameters, Exception innerException) : base("Executing Sql '" + sql + "' with parameters '" + parameters + "' exception '" + innerException?.Message + "'", innerException)
        {
            Sql = sql; Parameters = parameters;
        }
    }

    public class CannotFindAppropriateConnectionProviderException : Exception
    {
        public CannotFindAppropriateConnectionProviderException(string provider) : base("Cannot find an appropriate connection provider for '" + provider + "'") { }
    }
}

namespace DevExpress.Xpo.Exceptions
{
    public class ObjectLayerSecurityException : Exception
    {
        public ObjectLayerSecurityException() : base("The operation is not allowed.") { }
        public ObjectLayerSecurityException(string message) : base(message) { }
    }

    /// <summary>Several failures of one operation, reported together.</summary>
    public class ExceptionBundleException : AggregateException
    {
        public ExceptionBundleException(params Exception[] exceptions) : base(exceptions) { }
    }

    public class InvalidPropertyPathException : Exception
    {
        public InvalidPropertyPathException(string message) : base(message) { }
    }

    public class KeyPropertyAbsentException : Exception
    {
        public KeyPropertyAbsentException(string className) : base("The class '" + className + "' has no key property.") { }
    }
}
