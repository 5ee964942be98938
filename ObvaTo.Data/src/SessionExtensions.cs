/*
 * Wraps an XPO Session with helpers for reading the database server's clock, counting rows,
 * fetching by key, and sending set-based DELETE and UPDATE statements straight to the data layer
 * without loading objects. Delete and Update build statements from a criteria with XPO's query
 * generators, stamp each with a Count() taken just before, and pass them to DataLayer.ModifyData.
 * The generic, single-field and by-keys overloads resolve class and member info and funnel into
 * those two. The by-keys forms split keys into IN batches of XpoDefault.MaxInSize and check an
 * ICancel flag between batches. MakeInsertWithId inserts an object under its own Id, and
 * GetObjects can fill only chosen persistent fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Generators;
using DevExpress.Xpo.Metadata.Helpers;

namespace ObvaTo.Data
{
    public static class SessionExtensions
    {
        /// <summary>
        /// Returns false when no object has this key, and result is then null; exceptions from the
        /// lookup are not caught here.
        /// </summary>
        public static bool TryGetObjectByKey<T>(this Session session, object id, bool alwaysGetFromDataStore, out T result) where T : IXPObject
        {
            result = session.GetObjectByKey<T>(id, alwaysGetFromDataStore);
            return result != null;
        }
        /// <summary>Время UTC из базы в местное время (null остается null).</summary>
        public static DateTime? DateTimeToLocal(DateTime? utc)
        {
            return utc?.GetDateTimeToLocal();
        }

        public static DateTime GetDateTimeToLocal(this DateTime utc)
        {
            // SpecifyKind only relabels the value as UTC without shifting it, so ToLocalTime
            // converts with this machine's zone; e.g. 12:00 read back with Kind Unspecified
            // becomes 15:00 on a UTC+3 machine.
            return DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime();
        }

        public static TimeSpan GetSystemTimeUtcSpanOffset(this Session session)
        {
            // The minute difference between the server's UtcNow and Now is the server's own zone
            // offset, not the client's; e.g. a server at UTC+3 yields 180. The expression reads no
            // member of XPObjectType, which only supplies a class to evaluate against.
            return TimeSpan.FromMinutes((int)session.Evaluate<XPObjectType>(new FunctionOperator(FunctionOperatorType.DateDiffMinute, new FunctionOperator(FunctionOperatorType.UtcNow), new FunctionOperator(FunctionOperatorType.Now)), null));
        }

        public static DateTimeOffset GetSystemTimeOffset(this Session session)
        {
            // Same minute difference as above, then the server's UtcNow is shifted by it; e.g.
            // UtcNow 09:00 and 180 minutes give 12:00 with offset +03:00. The two values come from
            // separate queries, and the offset is whole minutes.
            int tzMinutes = (int)session.Evaluate<XPObjectType>(new FunctionOperator(FunctionOperatorType.DateDiffMinute, new FunctionOperator(FunctionOperatorType.UtcNow), new FunctionOperator(FunctionOperatorType.Now)), null);
            TimeSpan offset = new TimeSpan(0, tzMinutes, 0);
            DateTime dt = (DateTime)session.Evaluate<XPObjectType>(new FunctionOperator(FunctionOperatorType.UtcNow), null);
            dt = dt.Add(offset);
            return new DateTimeOffset(dt, offset);
        }


        public static DateTime GetSystemTimeUtc(this Session session)
        {
            // Server UTC time, not the client clock.
            return (DateTime)session.Evaluate<XPObjectType>(new FunctionOperator(FunctionOperatorType.UtcNow), null);
        }
        //============================================
        public static int GetObjectCount<T>(this Session session, CriteriaOperator criteria = null)
        {
            // Count() is evaluated in the database; a null criteria counts all rows of the class.
            return (int)session.Evaluate<T>(CriteriaOperator.Parse("Count()"), criteria);
        }
        public static int GetObjectCount(this Session session, XPClassInfo xpClassInfo, CriteriaOperator criteria = null)
        {
            return (int)session.Evaluate(xpClassInfo, CriteriaOperator.Parse("Count()"), criteria);
        }
        //============================================
        public static T GetObjectByKey<T>(this Session session, object id, bool alwaysGetFromDb, bool throwOnException)
        {
            T result = default(T);
            try
            {
                result = session.GetObjectByKey<T>(id, alwaysGetFromDb);
            }
            catch
            {
                // With throwOnException false any failure yields default(T), which the caller
                // cannot tell apart from a key that matched nothing.
                if (throwOnException)
                    throw;
            }
            return result;
        }

        //===========================================
        public static IEnumerable<T> GetObjectsByKeys<T>(this Session session, ICollection idCollection, bool alwaysGetFromDb = false, bool throwOnException = true)
        {
            IEnumerable<T> result = null;
            try
            {
                XPClassInfo classInfo = session.GetClassInfo(typeof(T));
                // Null entries are dropped, so the result can be shorter than idCollection when
                // some keys match no object.
                result = session.GetObjectsByKey(classInfo, idCollection, alwaysGetFromDb).Cast<T>().Where(it => it != null);
            }
            catch
            {
                if (throwOnException)
                    throw;
                // With throwOnException false a failure gives an empty sequence, not null.
                result = new T[] { };
            }
            return result;
        }
        public static ModificationResult Delete<T>(this Session session, CriteriaOperator criteria) where T : IXPObject
        {
            XPClassInfo classInfo = session.GetClassInfo(typeof(T));
            return Delete(session, classInfo, criteria);
        }
        //============================================
        public static ModificationResult Delete(this Session session, XPClassInfo classInfo, CriteriaOperator criteria)
        {
            // A null criteria becomes True, so the DELETE matches every row of the class's table.
            if (criteria == null)
                criteria = CriteriaOperator.Parse("True");
            DevExpress.Xpo.Generators.BatchWideDataHolder4Modification tidm = new DevExpress.Xpo.Generators.BatchWideDataHolder4Modification(session);
            // Matching rows are counted first, in a separate query, and that count is set as
            // RecordsAffected on every generated statement; e.g. 10 matching rows give 10 on each
            // statement.
            int recordsAffected = (int)session.Evaluate(classInfo, CriteriaOperator.Parse("Count()"), criteria);
            List<ModificationStatement> dmlStatements =
                DevExpress.Xpo.Generators.DeleteQueryGenerator.GenerateDelete(classInfo,
                    DevExpress.Xpo.Generators.ObjectGeneratorCriteriaSet.GetCommonCriteriaSet(criteria), tidm);
            foreach (ModificationStatement ms in dmlStatements)
            {
                ms.RecordsAffected = recordsAffected;
            }
            var m = dmlStatements.ToArray();
            // Runs directly on the data layer rather than through the session's objects, so
            // objects already loaded in this session are not marked deleted by it.
            return session.DataLayer.ModifyData(m);
        }
        //============================================
        public static void DeleteByKeys<T>(this Session session, ICollection keys, ICancel cancel = null) where T : IXPObject
        {
            XPClassInfo classInfo = session.GetClassInfo(typeof(T));
            DeleteByKeys(session, classInfo, keys, cancel);
        }
        //============================================
        public static void DeleteByKeys(this Session session, XPClassInfo classInfo, ICollection keys, ICancel cancel = null)
        {
            // Returns at once on no keys; otherwise the do-while would still make one pass with an
            // empty IN list.
            if (keys.Count == 0) return;
            int n = 0;
            do
            {
                // Cancellation is checked before each batch; batches already sent are not undone.
                if (cancel != null && cancel.Cancel) return;
                // Takes the next slice of at most XpoDefault.MaxInSize keys; e.g. with MaxInSize
                // 256 and 600 keys the loop runs three times with 256, 256 and 88 keys.
                var idCollection = keys.Cast<object>().Skip(n).Take(XpoDefault.MaxInSize).ToList();

                n += idCollection.Count;
                // Filters with IN on the key property's name over just this slice.
                CriteriaOperator criteria = new InOperator(classInfo.KeyProperty.Name, idCollection);

                Delete(session, classInfo, criteria);
            }
            while (n < keys.Count);
        }
        //================================================================================
        public static ModificationResult Update<T>(this Session session, string field, object value, CriteriaOperator criteria) where T : IXPObject
        {
            XPClassInfo classInfo = session.GetClassInfo(typeof(T));
            return Update(session, classInfo, field, value, criteria);
        }
        //================================================================================
        public static ModificationResult Update<T>(this Session session, List<KeyValuePair<XPMemberInfo, object>> propertyValue, CriteriaOperator criteria) where T : IXPObject
        {
            XPClassInfo classInfo = session.GetClassInfo(typeof(T));
            return Update(session, classInfo, propertyValue, criteria);
        }
        //================================================================================
        public static ModificationResult Update(this Session session, XPClassInfo classInfo, string field, object value, CriteriaOperator criteria)
        {
            // The single member and value become a one-entry list for the list-based Update.
            XPMemberInfo propertyInfo = classInfo.GetMember(field);
            List<KeyValuePair<XPMemberInfo, object>> propertyValue = new List<KeyValuePair<XPMemberInfo, object>>();
            propertyValue.Add(new KeyValuePair<XPMemberInfo, object>(propertyInfo, value));

            return Update(session, classInfo, propertyValue, criteria);
        }
        //================================================================================
        public static void UpdateByKeys<T>(this Session session, string field, object value, ICollection keys, ICancel cancel = null) where T : IXPObject
        {
            XPClassInfo classInfo = session.GetClassInfo(typeof(T));
            UpdateByKeys(session, classInfo, field, value, keys, cancel);
        }
        //================================================================================
        public static void UpdateByKeys(this Session session, XPClassInfo classInfo, string field, object value, ICollection keys, ICancel cancel = null)
        {
            XPMemberInfo propertyInfo = classInfo.GetMember(field);
            List<KeyValuePair<XPMemberInfo, object>> propertyValue = new List<KeyValuePair<XPMemberInfo, object>>();
            propertyValue.Add(new KeyValuePair<XPMemberInfo, object>(propertyInfo, value));

            UpdateByKeys(session, classInfo, propertyValue, keys, cancel);
        }
        //================================================================================
        public static void UpdateByKeys(this Session session, XPClassInfo classInfo, List<KeyValuePair<XPMemberInfo, object>> propertyValue, ICollection keys, ICancel cancel = null)
        {
            // Same batching and cancellation as DeleteByKeys; every batch writes the same values.
            if (keys.Count == 0) return;
            int n = 0;
            do
            {
                if (cancel != null && cancel.Cancel) return;
                var idCollection = keys.Cast<object>().Skip(n).Take(XpoDefault.MaxInSize).ToList();

                n += idCollection.Count;
                CriteriaOperator criteria = new InOperator(classInfo.KeyProperty.Name, idCollection);

                Update(session, classInfo, propertyValue, criteria);
            }
            while (n < keys.Count);

        }
        //================================================================================
        public static ModificationResult Update(this Session session, XPClassInfo classInfo, List<KeyValuePair<XPMemberInfo,object>> propertyValue, CriteriaOperator criteria)
        {
            // A null criteria becomes True, so every row of the class's table is updated.
            if (criteria == null)
                criteria = CriteriaOperator.Parse("True");
            DevExpress.Xpo.Generators.BatchWideDataHolder4Modification tidm = new DevExpress.Xpo.Generators.BatchWideDataHolder4Modification(session);
            int recordsAffected = (int)session.Evaluate(classInfo, CriteriaOperator.Parse("Count()"), criteria);
            
            // Members keep the order of propertyValue, which the parameter loop below relies on by
            // index.
            MemberInfoCollection properties = new MemberInfoCollection(classInfo, propertyValue.Select(x => x.Key).ToArray());

            List<ModificationStatement> dmlStatements =
                DevExpress.Xpo.Generators.UpdateQueryGenerator.GenerateUpdate(classInfo, properties,
                    DevExpress.Xpo.Generators.ObjectGeneratorCriteriaSet.GetCommonCriteriaSet(criteria), tidm);
            #region ActUpdatesParam

            foreach (UpdateStatement us in dmlStatements.OfType<UpdateStatement>())
            {
                // Parameters are filled by position: parameter i takes propertyValue[i], so their
                // count and order must match the list.
                for (int i = 0; i < us.Parameters.Count; ++i)
                {
                    ValueConverter converter = propertyValue[i].Key.Converter;
                    // A member's ValueConverter turns the value into its storage form first; e.g.
                    // UInt64ToInt64ValueConverter turns a ulong into a long.
                    object val2 = converter != null ? converter.ConvertToStorageType(propertyValue[i].Value) : propertyValue[i].Value;
                    // A persistent object is written as its key value, so a reference member
                    // stores the id of the referenced object.
                    if (val2 is IXPObject val2Obj)
                    {
                        us.Parameters[i].Value = val2Obj.ClassInfo.GetId(val2);
                    }
                    else
                    {
                        us.Parameters[i].Value = val2;
                    }
                }
                us.RecordsAffected = recordsAffected;
            }

            #endregion ActUpdatesParam

            var m = dmlStatements.ToArray();
            return session.DataLayer.ModifyData(m);

        }
        //================================================================
        public static ModificationResult MakeInsertWithId(this Session session, PersistentBase theObject)
        {
            if (session == null) throw new ArgumentNullException(nameof(session));
            XPClassInfo classInfo = theObject.ClassInfo;
            XPMemberInfo keyInfo = classInfo.KeyProperty;
            // Requires a key mapped to a column named Id and a non-null key value; otherwise
            // InvalidOperationException.
            if (keyInfo == null || keyInfo.MappingField != "Id") throw new InvalidOperationException();
            object id = keyInfo.GetValue(theObject);
            if (id == null) throw new InvalidOperationException();
            XPMemberInfo optimisticMember = classInfo.OptimisticLockField;
            // A null optimistic-lock field is set to 0 before the insert so the new row starts
            // with a lock value.
            if (optimisticMember != null && optimisticMember.GetValue(theObject) == null)
                optimisticMember.SetValue(theObject, 0);

            BatchWideDataHolder4Modification holder = new BatchWideDataHolder4Modification(session);
            var properties = XPClassInfo.GetPropertiesListForUpdateInsert(session, theObject, false, false);
            List<ModificationStatement> dmls = InsertQueryGenerator.GenerateInsert(theObject.ClassInfo.Dictionary, holder, theObject, properties);

            if (dmls == null || dmls.Count == 0) throw new InvalidOperationException();
            InsertStatement insert = (InsertStatement)dmls[0];
            // An identity parameter means the generated INSERT leaves the key to the database, so
            // the Id column and the object's key value are added to keep the given id.
            if (insert.IdentityParameter != null)
            {
                // Operands and Parameters are parallel lists; inserting into both at index 0 keeps
                // them aligned.
                insert.Operands.Insert(0, new QueryOperand("Id", null, DBColumnType.Int32));
                insert.Parameters.Insert(0, new OperandValue(id));
            }

            ModificationResult res = null;
            // IDENTITY_INSERT is turned on, the insert is run and it is turned off again inside
            // one explicit transaction; any failure rolls it back, turns IDENTITY_INSERT off and rethrows.
            session.ExplicitBeginTransaction();
            try
            {
                // SET IDENTITY_INSERT is SQL Server syntax, so this method depends on that
                // database.
                session.ExecuteNonQuery($"SET IDENTITY_INSERT {classInfo.TableName} ON");

                res = session.DataLayer.ModifyData(dmls.ToArray());
                
                session.ExecuteNonQuery($"SET IDENTITY_INSERT {classInfo.TableName} OFF");
                session.ExplicitCommitTransaction();
            }
            catch
            {
                session.ExplicitRollbackTransaction();
                // Turning IDENTITY_INSERT off is attempted after the rollback and its own failure
                // is ignored, so the original exception is the one rethrown.
                try
                {
                    session.ExecuteNonQuery($"SET IDENTITY_INSERT {classInfo.TableName} OFF");
                }
                catch
                {
                }
                throw;
            }
            return res;
        }
        //============================================================
        public static ICollection GetObjects(this Session session, XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting, int topSelectedRecords, bool selectDeleted, bool force, IEnumerable<string> fields)
        {
            // Same as the overload below, with no records skipped.
            return GetObjects(session, classInfo, criteria, sorting, 0, topSelectedRecords, selectDeleted, force, fields);
        }
        //============================================================
        public static ICollection GetObjects(this Session session, XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting, int skipSelectedRecords, int topSelectedRecords, bool selectDeleted, bool force, IEnumerable<string> fields)
        {
            // With fields given, only those columns are selected and copied into new objects; with
            // null fields the normal session query runs, and force is used only there.
            if (fields != null)
            {
                var props = new CriteriaOperatorCollection();
                var propertis = new List<XPMemberInfo>();
                foreach (var field in fields)
                { //проверяем поля класса
                    // Unknown names are skipped the same way as non-persistent ones, so propertis
                    // and props stay the same length and order.
                    var pi = classInfo.FindMember(field);
                    if (pi != null && pi.IsPersistent) //игнорим свойства не персистентных полей (к примеру области (справочники как связь PersistentBase, а обычные поля нет))
                    {
                        propertis.Add(pi);
                        props.Add(new OperandProperty(pi.Name));
                    }
                }
                //make select
                var data = session.SelectData(classInfo, props, criteria, selectDeleted, skipSelectedRecords, topSelectedRecords, sorting);

                var result = new List<PersistentBase>();
                foreach (var dr in data)
                {
                    // Objects are created as new objects in this session, not loaded ones, and
                    // members not selected keep their defaults.
                    PersistentBase obj = (PersistentBase)classInfo.CreateNewObject(session);
                    for (int i = 0; i < propertis.Count(); i++)
                    {
                        // Column i of each row belongs to propertis[i] because props was built in
                        // that order.
                        propertis[i].SetValue(obj, dr[i]);
                    }
                    result.Add(obj);
                }

                return result;
            }
            return session.GetObjects(classInfo, criteria, sorting, skipSelectedRecords, topSelectedRecords, selectDeleted, force);

        }
        //=========================================================================
        public static bool ExistInSession(this XPBaseObject obj)
        {
            if (obj == null) return false;
            // Looks only in this session's loaded objects without querying the database, so a
            // stored object not loaded here gives false.
            return obj.Session.GetLoadedObjectByKey(obj.ClassInfo, obj.ClassInfo.GetId(obj)) != null;
        }
    }
}
