/*
 * Makes the DbError table mirror the described values of ErrorEnum. A row is created or renamed
 * for each value with a non-blank description, and rows whose Ids have no such value are deleted.
 * The method itself never commits the session.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public static class ErrorHelper
    {
        public static void Sync(Session session)
        {
            Dictionary<int, DbError> dbErrors = session.Query<DbError>().ToDictionary(it => it.Id);
            // Distinct removes aliased enum members that share a number, which would otherwise
            // make ToDictionary throw on a duplicate key.
            Dictionary<int, string> errorEnums = ((ErrorEnum[])Enum.GetValues(typeof(ErrorEnum))).Distinct().Where(it => !it.GetDescription(false).IsNullOrWhiteSpace()).ToDictionary(it => (int)it, it => it.GetDescription(false));
            foreach (KeyValuePair<int, string> errorEnum in errorEnums)
            {
                if (!dbErrors.TryGetValue(errorEnum.Key, out DbError dbError))
                {
                    dbError = new DbError(session) { Id = errorEnum.Key };
                }
                dbError.Name = errorEnum.Value;
            }
            foreach (DbError dbError in dbErrors.Values)
            {
                if (!errorEnums.ContainsKey(dbError.Id))
                {
                    dbError.Delete();
                }
            }
        }
    }
}
