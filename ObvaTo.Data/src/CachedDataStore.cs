/*
 * Wraps an XPO IDataStore so that some select statements are answered from an in-memory cache of
 * rows, kept per table, while every other call goes straight to the wrapped provider. Public
 * members take the instance lock with Read() and then the provider lock with Write(). SetDataStore
 * and Dispose take the instance lock with Write(), so they cannot overlap the other members. For a
 * select, CreateCachedDataResult builds a plan that says whether to read from the cache, from the
 * provider or from both. FillCacheResult builds rows from the cache, UpdateCachedData stores the
 * rows of a direct read, and FieldFilter cuts full cached rows back to the columns the caller
 * asked for. The unregister methods record each removed id in KeysRemoved, so a later direct read
 * never puts it back into the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public sealed partial class CachedDataStore: IDataStore, ISafeNameMaker, ICommandChannel, IDisposable
    {
        /// <summary>
        /// Set once, inside the instance write lock, so a second Dispose call does nothing.
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// Instance-wide lock. Ordinary operations enter it with Read(), while SetDataStore and
        /// Dispose enter it with Write(). Every member here takes it before the DataProvider lock,
        /// and new code should keep that order.
        /// </summary>
        public LockObject<object> locker { get; private set; }

        /// <summary>
        /// Cache entries keyed by table name, guarded by their own Locker. The ticket type used
        /// below shows the guarded object is a Dictionary&lt;string, CachedTable&gt;.
        /// </summary>
        internal CachedTableCollection Tables { get; private set; }
        /// <summary>
        /// The wrapped store behind its own lock. Every use in this class goes through a Write()
        /// ticket, even for reads, so only one call reaches the provider at a time.
        /// </summary>
        private LockObject<IDataStore> DataProvider { get; set; }

        /// <summary>
        /// A null provider is rejected. When tablesCollection is null the store creates its own
        /// collection and disposes it with itself. A collection passed in is never added to
        /// objectsToDispose, so the caller keeps ownership of it.
        /// </summary>
        public CachedDataStore(IDataStore provider, CachedTableCollection tablesCollection)
        {
            this.objectsToDispose = new List<IDisposable>();

            if (provider == null)
                throw new ArgumentNullException(nameof(provider));

            // The LockObject constructor takes the name by ref, so it needs a variable. The same
            // variable is reused for the provider lock's name.
            string lockName = "CachedDataStore";
            this.locker = new LockObject<object>(ref lockName);

            if (tablesCollection == null)
            {
                tablesCollection = new CachedTableCollection();
                this.objectsToDispose.Add(tablesCollection);
            }
            this.Tables = tablesCollection;

            lockName = "CachedDataStore.DataProvider";
            this.DataProvider = new LockObject<IDataStore>(ref lockName, ref provider);
        }


        /// <summary>
        /// Objects created by this store that Dispose must release. In the shown code that is only
        /// the collection made in the constructor when none was passed.
        /// </summary>
        private List<IDisposable> objectsToDispose;

        /// <summary>
        /// Closes the connection of the current provider through VspDataHelper and then swaps in
        /// the new one. The old provider is not disposed here, and the cached tables are left as
        /// they are. Taking the instance lock with Write() first makes the swap wait for any call
        /// in flight.
        /// </summary>
        public void SetDataStore(IDataStore provider)
        {
            using (this.locker.Write())
            using (var provideTicket = this.DataProvider.Write())
            {
                VspDataHelper.CloseDataStoreConnection(provideTicket.Object);

                provideTicket.Object = provider;
            }
        }

        /// <summary>
        /// Runs its body only once. It closes and, where possible, disposes the provider, leaves a
        /// null provider behind (IsOpened then reports false), and finally disposes the owned
        /// objects.
        /// </summary>
        public void Dispose()
        {
            using (this.locker.Write())
            {
                if (!this.isDisposed)
                {
                    this.isDisposed = true;

                    using (var provideTicket = this.DataProvider.Write())
                    {
                        VspDataHelper.CloseDataStoreConnection(provideTicket.Object);

                        if (provideTicket.Object is IDisposable)
                            provideTicket.Object.Dispose();

                        provideTicket.Object = null;
                    }

                    // Owned objects are released after the provider, and the list is cleared so
                    // nothing can be disposed twice.
                    foreach (var it in this.objectsToDispose)
                        it.Dispose();
                    this.objectsToDispose.Clear();
                }
            }
        }

        public AutoCreateOption AutoCreateOption
        {
            get
            {
                using (this.locker.Read())
                using (var provideTicket = this.DataProvider.Write())
                    return provideTicket.Object.AutoCreateOption;
            }
        }
        /// <summary>
        /// Passes the statements straight to the provider. No cached row is changed or removed
        /// here; the cache is only trimmed through UnregisterObjectById and UnregisterObjectsById.
        /// </summary>
        public ModificationResult ModifyData(params ModificationStatement[] dmlStatements)
        {
            using (this.locker.Read())
            using (var provideTicket = this.DataProvider.Write())
                return provideTicket.Object.ModifyData(dmlStatements);
        }
        /// <summary>
        /// Takes only the instance lock itself and hands the whole batch to SelectDataCore.
        /// </summary>
        public SelectedData SelectData(params SelectStatement[] selects)
        {
            using (this.locker.Read())
            {
                return this.SelectDataCore(selects);
            }
        }
        public UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params DBTable[] tables)
        {
            using (this.locker.Read())
            using (var provideTicket = this.DataProvider.Write())
                return provideTicket.Object.UpdateSchema(dontCreateIfFirstTableNotExist, tables);
        }
        /// <summary>
        /// Commands are forwarded only when the provider also implements ICommandChannel; otherwise
        /// an InvalidOperationException is thrown.
        /// </summary>
        public object Do(string command, object args)
        {
            using (this.locker.Read())
            using (var provideTicket = this.DataProvider.Write())
            {
                if (!(provideTicket.Object is ICommandChannel cmdChannel))
                    throw new InvalidOperationException();

                return cmdChannel.Do(command, args);
            }
        }

        /// <summary>
        /// The caller must already hold a ticket on the Tables lock. The result is true only for a
        /// registered table whose Behavior is not None. The Count check skips the lookup when
        /// nothing is registered.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool IsCachedTable(in LockTicket<Dictionary<string, CachedTable>> ticket, in string tableName)
        {
            return
               ticket.Object.Count > 0
               && ticket.Object.TryGetValue(tableName, out var cachedTable)
               && cachedTable.Behavior != CachedTableBehavior.None;
        }

        /// <summary>
        /// Чтение данных:
        /// 1) Попытка чтения из кэша
        /// 2) Чтение прямым запросом
        /// 3) Дозагрузка кэша преднамеренным чтением всех записей таблицы (2-й проход чтения из кэша)
        /// </summary>
        private CachedDataResult CreateCachedDataResult(in LockTicket<Dictionary<string, CachedTable>> ticket, in SelectStatement select)
        {
            // The default plan is a direct read of the statement as it came in. Every early return
            // below keeps that plan.
            var cachedData = new CachedDataResult();
            cachedData.CompleteBehavior = CachedDataCompleteBehaviorEnum.GetFromDirectResult;
            cachedData.OriginalSelect = select;
            cachedData.DirectSelect = select;

            // если в запросе не указана таблица => чтение напрямую
            if (select.Table == null || StringHelper.IsNullOrEmpty(select.Table.Name))
                return cachedData;

            // если нет информации о кэшировании таблицы => чтение напрямую
            if (!ticket.Object.TryGetValue(@select.Table.Name, out cachedData.Table) || cachedData.Table.Behavior == CachedTableBehavior.None)
                return cachedData;

            // если кол-во извлекаемых элементов не указано, то выставляем в "все записи" (0 - "все записи", -1 - "ничего")
            if (select.TopSelectedRecords == -1)
            {
                // This changes the caller's statement so that the direct read returns all records,
                // and the statement is not considered for the cache.
                select.TopSelectedRecords = 0;

                return cachedData;
            }

            // если в запросе указаны параметры => чтение напрямую
            if (!select.Operands.All(it => it.GetType() == typeof(QueryOperand)))
                return cachedData;

            // установка поведения выборки: c преднамеренным чтением или без

            // требуется преднамеренное чтение всех полей (это 1-й запрос при чтении таблицы)
            if (select.Operands.Count == cachedData.Table.SelectFields.Count)
            {
                // With exactly as many columns as SelectFields, each name must match at the same
                // position. For example, with SelectFields [Id, Name, GroupId], a request for [Id,
                // GroupId, Name] fails at position 1 and is read directly.
                for (int n = 0; n < select.Operands.Count; n++)
                {
                    if ((select.Operands[n] as QueryOperand).ColumnName != cachedData.Table.SelectFields[n].Name)
                        return cachedData;
                }

                // требуется преднамеренное чтение всех полей (2-й запрос при чтении таблицы)
                cachedData.FieldSelectBehavior = CachedFieldSelectBehaviorEnum.All;
            }

            // ограничения запроса: т/к требуется преднамеренное чтение всех записей, то поля запроса должны соответствовать
            else if (select.Operands.Count < cachedData.Table.SelectFields.Count)
            {
                // Unless ForceSelectAllFields is set, every requested column must be Id or a group
                // column; with that flag any smaller set qualifies. A request with more columns
                // than SelectFields falls to the else branch and is read directly.
                if (!cachedData.Table.ForceSelectAllFields)
                    for (int n = 0; n < select.Operands.Count; n++)
                    {
                        if ((select.Operands[n] as QueryOperand).ColumnName == "Id"
                            || cachedData.Table.GroupObjects.ContainsKey((select.Operands[n] as QueryOperand).ColumnName))
                            continue;

                        return cachedData;
                    }

                // чтение без преднамеренного чтения всех записей (1-й запрос при чтении таблицы)
                cachedData.FieldSelectBehavior = CachedFieldSelectBehaviorEnum.IdAndGroups;
            }
            else
                return cachedData;

            // Only plain statements can use the cache: no grouping, no sub nodes, no sorting and
            // no skip. When any of these is present, the plan stays direct and the statement is
            // not widened.
            if (select.GroupCondition == null
                && select.GroupProperties.Count == 0
                && select.SubNodes.Count == 0
                && select.SortProperties.Count == 0
                && select.SkipSelectedRecords == 0)
            {
                // Without a condition, only an unlimited read (TopSelectedRecords 0) is planned as
                // a full-table read. Any positive top count stays direct.
                if (select.Condition == null)
                {
                    // если кол-во извлекаемых элементов не указано, то выставляем в "все записи" (0 - "все записи", -1 - "ничего")
                    if (select.TopSelectedRecords == 0)
                    {
                        // The statement is widened before the cache check, so even on a miss the
                        // direct read returns full rows that UpdateCachedData can store. Here
                        // DirectSelect is still the caller's statement, so its operand list is the
                        // one replaced.
                        this.UpdateSelectForAllFieldsIfNeed(in cachedData, in cachedData.DirectSelect);

                        cachedData.SelectType = CachedSelectTypeEnum.All;
                        // Once a full read has filled the table, the cache answers. A null
                        // DirectSelect marks that no provider query is needed.
                        if (cachedData.Table.AllWasFilled)
                        {
                            cachedData.CompleteBehavior = CachedDataCompleteBehaviorEnum.GetFromCacheResult;
                            cachedData.DirectSelect = null;
                        }
                    }
                }

                else if (select.Condition.GetType() == typeof(BinaryOperator))
                {
                    var binaryOp = (BinaryOperator)select.Condition;
                    // Only "column = value" qualifies. The left side must be exactly a
                    // QueryOperand, and the right side any OperandValue type.
                    if (binaryOp.LeftOperand.GetType() == typeof(QueryOperand)
                        && binaryOp.OperatorType == BinaryOperatorType.Equal
                        && typeof(OperandValue).IsAssignableFrom(binaryOp.RightOperand.GetType()))
                    {
                        QueryOperand leftOp = (QueryOperand)binaryOp.LeftOperand;
                        OperandValue rightOp = (OperandValue)binaryOp.RightOperand;

                        // чтение напрямую: Id=VALUE
                        if (leftOp.ColumnName == "Id")
                        {
                            this.UpdateSelectForAllFieldsIfNeed(in cachedData, in cachedData.DirectSelect);

                            cachedData.SelectType = CachedSelectTypeEnum.Id;

                            if (cachedData.Table.Objects.ContainsKey(rightOp.Value))
                            {
                                cachedData.CompleteBehavior = CachedDataCompleteBehaviorEnum.GetFromCacheResult;
                                cachedData.FieldValues.Add(rightOp.Value);
                                cachedData.DirectSelect = null;
                            }
                            else
                            {
                                cachedData.DirectFieldValues.Add(rightOp.Value);
                            }
                        }
                        // чтение напрямую: group_column_name=VALUE
                        else if (cachedData.Table.GroupObjects.TryGetValue(leftOp.ColumnName, out var group) && select.TopSelectedRecords == 0)
                        {
                            this.UpdateSelectForAllFieldsIfNeed(in cachedData, in cachedData.DirectSelect);

                            cachedData.SelectType = CachedSelectTypeEnum.Group;
                            cachedData.ObjectGroup = group;

                            if (cachedData.Table.AllWasFilled || (cachedData.Table.GroupObjects.TryGetValue(leftOp.ColumnName, out var cachedObjectGroup)
                                                                  && cachedObjectGroup.FieldValues.Contains(rightOp.Value)))
                            {
                                cachedData.CompleteBehavior = CachedDataCompleteBehaviorEnum.GetFromCacheResult;
                                cachedData.FieldValues.Add(rightOp.Value);
                                cachedData.DirectSelect = null;
                            }
                            else
                            {
                                cachedData.DirectFieldValues.Add(rightOp.Value);
                            }
                        }
                    }
                }

                else if (select.Condition.GetType() == typeof(UnaryOperator))
                {
                    // чтение напрямую: (X IS NULL)
                    if (select.TopSelectedRecords == 0)
                    {
                        var unaryOp = (UnaryOperator)select.Condition;
                        // IS NULL on a group column is handled as a lookup of the group value
                        // null, with the same fill rules as an equality test.
                        if (unaryOp.Operand.GetType() == typeof(QueryOperand) && unaryOp.OperatorType == UnaryOperatorType.IsNull)
                        {
                            QueryOperand leftOp = (QueryOperand)unaryOp.Operand;
                            if (cachedData.Table.GroupObjects.TryGetValue(leftOp.ColumnName, out var group))
                            {
                                this.UpdateSelectForAllFieldsIfNeed(in cachedData, in cachedData.DirectSelect);
                                
                                cachedData.SelectType = CachedSelectTypeEnum.Group;
                                cachedData.ObjectGroup = group;

                                if (cachedData.Table.AllWasFilled
                                   || (cachedData.Table.GroupObjects.TryGetValue(leftOp.ColumnName, out var cachedObjectGroup)
                                       && cachedObjectGroup.FieldValues.Contains(null)))
                                {
                                    cachedData.CompleteBehavior = CachedDataCompleteBehaviorEnum.GetFromCacheResult;
                                    cachedData.FieldValues.Add(null);
                                    cachedData.DirectSelect = null; 
                                }
                                else
                                {
                                    cachedData.DirectFieldValues.Add(null);
                                }
                            }
                        }
                    }
                }
                
                else if(select.Condition.GetType() == typeof(InOperator))
                {
                    // чтение напрямую: (X IN (...))
                    if (select.TopSelectedRecords == 0)
                    {
                        var inop = (InOperator) select.Condition;
                        // Only the first list element is checked to be an OperandValue; every
                        // element is later cast to OperandValue.
                        if (inop.LeftOperand.GetType() == typeof(QueryOperand)
                            && inop.Operands.Count > 0
                            && typeof(OperandValue).IsAssignableFrom(inop.Operands[0].GetType()))
                        {
                            QueryOperand leftOp = (QueryOperand) inop.LeftOperand;
                            CachedObjectGroup group = null;
                            // group stays null for the Id column, and that null selects the Id
                            // branch below.
                            if (leftOp.ColumnName == "Id" || cachedData.Table.GroupObjects.TryGetValue(leftOp.ColumnName, out group))
                            {
                                object opValue;
                                var listValueSelect = new List<CriteriaOperator>();

                                if (group == null)
                                {
                                    this.UpdateSelectForAllFieldsIfNeed(in cachedData, in cachedData.DirectSelect);

                                    cachedData.SelectType = CachedSelectTypeEnum.Id;

                                    // Each id is sorted into a cache hit (FieldValues) or a miss
                                    // (DirectFieldValues plus listValueSelect, which keeps the
                                    // original operand for the narrowed query).
                                    for (int i = 0; i < inop.Operands.Count; ++i)
                                    {
                                        opValue = ((OperandValue) inop.Operands[i]).Value;

                                        // чтение напрямую по id
                                        if (!cachedData.Table.Objects.ContainsKey(opValue))
                                        {
                                            listValueSelect.Add(inop.Operands[i]);
                                            cachedData.DirectFieldValues.Add(opValue);
                                        }
                                        else
                                            cachedData.FieldValues.Add(opValue);
                                    }
                                }
                                else
                                {
                                    this.UpdateSelectForAllFieldsIfNeed(in cachedData, in cachedData.DirectSelect);

                                    cachedData.SelectType = CachedSelectTypeEnum.Group;
                                    cachedData.ObjectGroup = group;

                                    for (int i = 0; i < inop.Operands.Count; ++i)
                                    {
                                        opValue = ((OperandValue) inop.Operands[i]).Value;

                                        // чтение напрямую по group_column_name
                                        if (!cachedData.Table.AllWasFilled && !@group.FieldValues.Contains(opValue))
                                        {
                                            listValueSelect.Add(inop.Operands[i]);
                                            cachedData.DirectFieldValues.Add(opValue);
                                        }
                                        else
                                            cachedData.FieldValues.Add(opValue);
                                    }
                                }
                                // If every value missed, the plan stays a direct read of the whole
                                // widened statement. For example, Id IN (1,2,3) with 1 and 3
                                // cached gives FieldValues {1,3}, DirectSelect Id IN (2), and both
                                // result flags set.
                                if (listValueSelect.Count < inop.Operands.Count)
                                {
                                    cachedData.CompleteBehavior = CachedDataCompleteBehaviorEnum.GetFromCacheResult;
                                    if (listValueSelect.Count == 0)
                                        cachedData.DirectSelect = null;
                                    else
                                    {
                                        cachedData.CompleteBehavior |= CachedDataCompleteBehaviorEnum.GetFromDirectResult;

                                        // The condition is cloned before it is narrowed, so the
                                        // caller's statement keeps its full value list.
                                        var inop2 = inop.Clone();

                                        inop2.Operands.Clear();
                                        inop2.Operands.AddRange(listValueSelect);

                                        // The narrowed query reuses the alias and the already
                                        // widened operands, so its rows have the full SelectFields
                                        // shape that UpdateCachedData expects.
                                        cachedData.DirectSelect = new SelectStatement(cachedData.Table.ClassInfo.Table, select.Alias);
                                        cachedData.DirectSelect.Operands.AddRange(select.Operands);
                                        cachedData.DirectSelect.Condition = inop2;
                                    }
                                }
                            }
                        }
                    }
                } 
            } 


            return cachedData;
        }


        /// <summary>
        /// Acts only for IdAndGroups plans. It saves the requested operands for FieldFilter, then
        /// replaces them with one column per SelectFields entry, in that order, under the
        /// statement's alias. For All plans the operands already match SelectFields, so nothing
        /// changes.
        /// </summary>
        private void UpdateSelectForAllFieldsIfNeed(in CachedDataResult cachedData, in SelectStatement select)
        {
            if (cachedData.FieldSelectBehavior == CachedFieldSelectBehaviorEnum.IdAndGroups)
            {
                cachedData.OriginalSelectOperands = select.Operands;
                select.Operands = new CriteriaOperatorCollection(cachedData.Table.SelectFields.Count);
                for (int i = 0; i < cachedData.Table.SelectFields.Count; ++i)
                {
                    select.Operands.Add(new QueryOperand(select.Table.GetColumn(cachedData.Table.SelectFields[i].Name), select.Alias));
                }
            }
        }

        /// <summary>
        /// Maps each requested column to its position in SelectFields and builds new rows of that
        /// shape, leaving cached rows untouched. For example, with SelectFields [Id, Name, GroupId]
        /// and a request for [Id, GroupId], the indexes are [0, 2] and the row (1, "a", 5) becomes
        /// (1, 5).
        /// </summary>
        private SelectStatementResultRow[] FieldFilter(CachedDataResult cachedData, in ICollection<SelectStatementResultRow> rows)
        {
            if (rows.Count > 0 && cachedData.FieldSelectBehavior == CachedFieldSelectBehaviorEnum.IdAndGroups
                                      && cachedData.OriginalSelectOperands != null)
            {
                int i;
                int[] fieldIndex = new int[cachedData.OriginalSelectOperands.Count];
                for (i = 0; i < cachedData.OriginalSelectOperands.Count; ++i)
                {
                    fieldIndex[i] = cachedData.Table.SelectFields.FindIndex(c => c.Name == ((QueryOperand)cachedData.OriginalSelectOperands[i]).ColumnName);
                }

                int ind = 0;
                var result = new SelectStatementResultRow[rows.Count];
                object[] tempValue;
                foreach (var row in rows)
                {
                    tempValue = new object[fieldIndex.Length];
                    for (int n = 0; n < fieldIndex.Length; ++n)
                    {
                        tempValue[n] = row.Values[fieldIndex[n]];
                    }
                    result[ind] = new SelectStatementResultRow(tempValue);
                    ++ind;
                }
                return result;
            }
            else
                return rows as SelectStatementResultRow[] ?? rows.ToArray();
        }

        /// <summary>
        /// заполнение результата выборки из кэша
        /// </summary>
        private void FillCacheResult(in CachedDataResult cachedData)
        {
            // Builds the result only from Table.Objects. Rows come out in the dictionary's
            // enumeration order, and ids missing from Objects are skipped, so there can be fewer
            // rows than requested values.
            cachedData.SelectResult = new SelectStatementResult();

            if (cachedData.SelectType == CachedSelectTypeEnum.All)
                cachedData.SelectResult.Rows = this.FieldFilter(cachedData, cachedData.Table.Objects.Values);

            else if (cachedData.SelectType == CachedSelectTypeEnum.Id)
            {
                if (cachedData.FieldValues.Count == 1)
                {
                    if (cachedData.Table.Objects.TryGetValue(cachedData.FieldValues.First(), out var row))
                        cachedData.SelectResult.Rows = this.FieldFilter(cachedData, new[] { row });
                }
                else
                {
                    var rows = new List<SelectStatementResultRow>(cachedData.FieldValues.Count);
                    SelectStatementResultRow row;

                    foreach (var fieldValue in cachedData.FieldValues)
                    {
                        if (cachedData.Table.Objects.TryGetValue(fieldValue, out row))
                            rows.Add(row);
                    }

                    cachedData.SelectResult.Rows = this.FieldFilter(cachedData, rows);
                }
            }
            else if (cachedData.SelectType == CachedSelectTypeEnum.Group)
            {
                // Group reads scan every cached row and compare the value at ObjectGroup.Index. A
                // single value uses object.Equals, and several values use Contains on the
                // FieldValues list.
                if (cachedData.FieldValues.Count == 1)
                {
                    var value = cachedData.FieldValues.First();
                    var rows = new List<SelectStatementResultRow>();
                    foreach (var row in cachedData.Table.Objects.Values)
                    {
                        if (object.Equals(row.Values[cachedData.ObjectGroup.Index], value))
                            rows.Add(row);
                    }

                    cachedData.SelectResult.Rows = this.FieldFilter(cachedData, rows);
                }
                else
                {
                    var rows = new List<SelectStatementResultRow>();
                    foreach (var row in cachedData.Table.Objects.Values)
                    {
                        if (cachedData.FieldValues.Contains(row.Values[cachedData.ObjectGroup.Index]))
                            rows.Add(row);
                    }

                    cachedData.SelectResult.Rows = this.FieldFilter(cachedData, rows);
                }
            }
        }

        /// <summary>
        /// обновление кэша по результату выборки из источника. добавляем только полные записи без пропусков + фильтрация (выбранные поля)
        /// </summary>
        private void UpdateCachedData(CachedDataResult cachedData)
        {
            // The direct result is stored only when DirectSelect read every field of a named table
            // in SelectFields order, which is the shape the planner produces. DirectSelect must
            // not be null, so this runs only after a direct read.
            if (cachedData.DirectSelect.Table == null || StringHelper.IsNullOrEmpty(cachedData.DirectSelect.Table.Name)
                || !cachedData.DirectSelect.Operands.All(it => it.GetType() == typeof(QueryOperand)))
                return;

            if (cachedData.Table == null || cachedData.DirectSelect.Operands.Count != cachedData.Table.SelectFields.Count)
                return;

            for (int n = 0; n < cachedData.DirectSelect.Operands.Count; n++)
            {
                if ((cachedData.DirectSelect.Operands[n] as QueryOperand).ColumnName != cachedData.Table.SelectFields[n].Name)
                    return;
            }


            // A full read marks the table filled only for the Cache behavior. A group read records
            // the newly loaded values unless the table is already full. An empty result still
            // records them, so the next identical read is answered, empty, from the cache.
            switch (cachedData.SelectType)
            {
                case CachedSelectTypeEnum.All:
                    if (cachedData.Table.Behavior == CachedTableBehavior.Cache)
                        cachedData.Table.AllWasFilled = true;
                    break;

                case CachedSelectTypeEnum.Group:
                    if (!cachedData.Table.AllWasFilled)
                        foreach (var fieldValue in cachedData.DirectFieldValues)
                            cachedData.ObjectGroup.FieldValues.Add(fieldValue);
                    break;
            }

            // Rows are stored only when the first row has more than one column and an int in
            // column 0, which is used as the key. Only the first row is checked.
            if (cachedData.DirectSelectResult.Rows.Length > 0 && cachedData.DirectSelectResult.Rows[0].Values.Length > 1 &&
                cachedData.DirectSelectResult.Rows[0].Values[0] != null &&
                cachedData.DirectSelectResult.Rows[0].Values[0].GetType() == typeof(int))
            {

                switch (cachedData.Table.Behavior)
                {
                    case CachedTableBehavior.Cache:
                        if (cachedData.Table.Objects.Count == 0 && cachedData.DirectSelectResult.Rows.Length > 0)
                            cachedData.Table.Objects.EnsureCapacity(cachedData.DirectSelectResult.Rows.Length);

                        foreach (var row in cachedData.DirectSelectResult.Rows)
                        {
                            // A key listed in KeysRemoved is never stored again. Any other row
                            // replaces the cached row with the same key.
                            if (!cachedData.Table.KeysRemoved.Contains(row.Values[0]))
                                cachedData.Table.Objects[row.Values[0]] = row;
                        }
                        break;

                    case CachedTableBehavior.CacheByGroup:
                        // Under CacheByGroup a row is kept only if its value at some group's Index
                        // is a loaded value of that group; otherwise any cached copy of that key
                        // is dropped.
                        foreach (var row in cachedData.DirectSelectResult.Rows)
                        {
                            if ( cachedData.Table.GroupObjects.Values.Any(it => it.FieldValues.Contains(row.Values[it.Index])))
                            {
                                if (!cachedData.Table.KeysRemoved.Contains(row.Values[0]))
                                    cachedData.Table.Objects[row.Values[0]] = row;
                            }
                            else
                                cachedData.Table.Objects.Remove(row.Values[0]);

                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Delegates to the table collection without taking the instance lock.
        /// </summary>
        public void Clear(bool removeTables)
        {
            this.Tables.Clear(removeTables);
        }

        /// <summary>
        /// Under the Tables write lock, drops the cached row and remembers the id so direct reads
        /// do not store it again. Unknown table names are ignored.
        /// </summary>
        public void UnregisterObjectById(string tableName, object objectId)
        {
            using (var tablesTicket = Tables.Locker.Write())
            {
                if (tablesTicket.Object.TryGetValue(tableName, out var cachedTable))
                {
                    cachedTable.Objects.Remove(objectId);
                    cachedTable.KeysRemoved.Add(objectId);
                }
            }
        }

        /// <summary>
        /// Same as UnregisterObjectById for each id, all under one write ticket.
        /// </summary>
        public void UnregisterObjectsById(string tableName, IEnumerable objectIdCollection)
        {
            using (var tablesTicket = Tables.Locker.Write())
            {
                if (tablesTicket.Object.TryGetValue(tableName, out var cachedTable))
                {
                    foreach (var objectId in objectIdCollection)
                    {
                        cachedTable.Objects.Remove(objectId);
                        cachedTable.KeysRemoved.Add(objectId);
                    }
                }
            }
        }

        /// <summary>
        /// The event's TableId is looked up as a table name key. The result is true only if the
        /// object's id is currently in Objects.
        /// </summary>
        internal bool CheckExistInCached(DbSystemDataEvent dataEvent)
        {
            using (var tablesTicket = Tables.Locker.Read())
            {
                return
                   tablesTicket.Object.TryGetValue(dataEvent.Key.TableId, out var cachedTable)
                   && cachedTable.Objects.ContainsKey(dataEvent.Key.ObjectId);
            }
        }

        /// <summary>
        /// Requires the provider to implement IDataStoreSchemaExplorer, otherwise an
        /// InvalidOperationException is thrown.
        /// </summary>
        public string[] GetStorageTablesList(bool includeViews)
        {
            using (this.locker.Read())
            using (var providerTicket = this.DataProvider.Write())
            {
                if (providerTicket.Object is IDataStoreSchemaExplorer schemaExplorer)
                    return schemaExplorer.GetStorageTablesList(includeViews);

                throw new InvalidOperationException();
            }
        }

        /// <returns>
        /// Создана ли таблица архива в этой операции.
        /// После создания таблиц может понадобится их синхронизация CalculateTableSynchronizeStatements, т/к при создании конфигурации устанавливаются настройки для архивных объектов
        /// </returns>
        public bool CreateArchiveTableIfNotExists(XPClassInfo dbClassInfo, SystemMessageObjectTypeEnum objectType, PollDataTypeEnum pollDataType)
        {
            // The UpdateSchema call below takes both locks again while this method already holds
            // them, so the same thread must be able to re-enter a LockObject.
            using (this.locker.Read())
            using (var providerTicket = this.DataProvider.Write())
            {
                if (!(providerTicket.Object is IVspProvider provider))
                    throw new InvalidOperationException();

                // есть создание
                if (this.UpdateSchema(true, dbClassInfo.Table) == UpdateSchemaResult.FirstTableNotExists)
                {
                    try
                    {
                        provider.ExplicitBeginTransaction();

                        var impDataSchema = VspDataHelper.PrepareSchema(dbClassInfo);
                        provider.CreateTable(impDataSchema);

                        if (impDataSchema.PrimaryKey != null)
                            provider.CreatePrimaryKey(impDataSchema);

                        if (impDataSchema.Indexes.Count > 0)
                            foreach (var index in impDataSchema.Indexes)
                                provider.CreateIndex(impDataSchema, index);

                        // триггеры создавать только если они нужны
                        if (objectType != SystemMessageObjectTypeEnum.Unknown && pollDataType != PollDataTypeEnum.None && TriggerHelper.TableHasTrigger(impDataSchema))
                        {
                            provider.CreateTrigger(TriggerHelper.GetDbTriggerOfDataTable(impDataSchema, TypeTriggerEnum.INSERT, objectType, pollDataType));
                            provider.CreateTrigger(TriggerHelper.GetDbTriggerOfDataTable(impDataSchema, TypeTriggerEnum.UPDATE, objectType, pollDataType));
                            provider.CreateTrigger(TriggerHelper.GetDbTriggerOfDataTable(impDataSchema, TypeTriggerEnum.DELETE, objectType, pollDataType));
                        }

                        provider.ExplicitCommitTransaction();
                    }
                    catch
                    {
                        // Any failure rolls the transaction back and rethrows the original
                        // exception.
                        provider.ExplicitRollbackTransaction();
                        throw;
                    }

                    return true;
                }

                return false;
            }
        }

        public void DropTable(DBTable table)
        {
            using (this.locker.Read())
            using (var providerTicket = this.DataProvider.Write())
            {
                // Dropping requires an IVspProvider; other providers cause an
                // InvalidOperationException.
                if (!(providerTicket.Object is IVspProvider provider))
                    throw new InvalidOperationException();

                provider.DropTable(table);
            }
        }

        /// <summary>
        /// Returns false for providers without shrink support, while ShrinkDatabase throws for them
        /// instead.
        /// </summary>
        internal bool AllowShrinkDatabase()
        {
            using (this.locker.Read())
            using (var providerTicket = this.DataProvider.Write())
            {
                if (providerTicket.Object is IShrinkDBSupport shrinkDbSupport)
                    return shrinkDbSupport.AllowShrinkDatabase();

                return false;
            }
        }

        internal bool ShrinkDatabase()
        {
            using (this.locker.Read())
            using (var providerTicket = this.DataProvider.Write())
            {
                if (providerTicket.Object is IShrinkDBSupport shrinkDbSupport)
                    return shrinkDbSupport.ShrinkDatabase();

                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// This and the three methods below forward to the provider's ISafeNameMaker and throw
        /// InvalidOperationException when it has none.
        /// </summary>
        public string ComposeSafeColumnName(string columnName)
        {
            using (this.locker.Read())
            using (var providerTicket = this.DataProvider.Write())
            {
                if (providerTicket.Object is ISafeNameMaker provider)
                    return provider.ComposeSafeColumnName(columnName);

                throw new InvalidOperationException();
            }
        }

        public string ComposeSafeConstraintName(string constraintName)
        {
            using (this.locker.Read())
            using (var providerTicket = this.DataProvider.Write())
            {
                if (providerTicket.Object is ISafeNameMaker provider)
                    return provider.ComposeSafeConstraintName(constraintName);

                throw new InvalidOperationException();
            }
        }

        public string ComposeSafeSchemaName(string tableName)
        {
            using (this.locker.Read())
            using (var providerTicket = this.DataProvider.Write())
            {
                if (providerTicket.Object is ISafeNameMaker provider)
                    return provider.ComposeSafeSchemaName(tableName);

                throw new InvalidOperationException();
            }
        }

        public string ComposeSafeTableName(string tableName)
        {
            using (this.locker.Read())
            using (var providerTicket = this.DataProvider.Write())
            {
                if (providerTicket.Object is ISafeNameMaker provider)
                    return provider.ComposeSafeTableName(tableName);

                throw new InvalidOperationException();
            }
        }

        public bool IsOpened
        {
            get
            {
                using (this.locker.Read())
                using (var providerTicket = this.DataProvider.Write())
                {
                    // A null provider, as left by Dispose, counts as closed.
                    if (providerTicket.Object == null)
                        return false;

                    if (providerTicket.Object is ConnectionProviderSql provider)
                    {
                        if (provider.Connection == null)
                            return false;

                        return provider.Connection.State == ConnectionState.Open;
                    }

                    // A communication channel is open only in the Opened state. Any other provider
                    // type raises NotSupportedException.
                    if (providerTicket.Object is System.ServiceModel.ICommunicationObject channel)
                        return channel.State == System.ServiceModel.CommunicationState.Opened;

                    throw new NotSupportedException("DataProvider");
                }
            }
        }

        /// <summary>
        /// Casts the provider directly to IVspProvider, so reading or setting this with any other
        /// provider type throws InvalidCastException.
        /// </summary>
        internal int CommandTimeOut
        {
            get
            {
                using (this.locker.Read())
                using (var providerTicket = this.DataProvider.Write())
                    return ((IVspProvider)providerTicket.Object).CommandTimeOut;
            }
            set
            {
                using (this.locker.Read())
                using (var providerTicket = this.DataProvider.Write())
                    ((IVspProvider)providerTicket.Object).CommandTimeOut = value;
            }
        }
    }
}
