/*
 * Keeps the open measure scheme list form in step with change notifications about stored objects.
 * DataEventToCollection first moves itself onto the UI thread, then picks a branch by which
 * persistent class changed. Each branch reloads the affected objects from Session, refreshes the
 * matching WrapMeasureSchemeListItem wrappers, and rewrites their rows in `table`, with grid
 * repaints suspended between BeginUpdate and EndUpdate. The branches also edit the caches
 * Statistics, EquipTimeSpans, EquipPollDataSources and MeasureSchemeCustomPropertiesData, and
 * refresh those caches before the affected rows are refilled.
 */
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class VspFormMeasureSchemeList : VspForm, ISubscriberToCollection
    {
        /// <summary>
        /// Handles one change notification: exactly one branch runs, chosen by args.ClassInfo. Both
        /// ObjectsToRemove and ObjectsToUpdate are keyed by object id. Each value carries a
        /// Properties list of name/value strings, which some branches read so they can filter
        /// before loading anything.
        /// </summary>
        public void DataEventToCollection(object sender, DataEventToCollectionEventArgs args)
        {
            // Notifications may arrive on another thread. The call is re-posted asynchronously to
            // the UI thread, and the return stops the body from running here; the re-posted call
            // passes this check.
            if (InvokeRequired)
            {
                BeginInvoke(new DataEventToCollectionEventHandler(DataEventToCollection), sender, args);
                return;
            }

            // The list header itself changed. Only its Name is refreshed, into the wrapper, the
            // bar editor and the caption.
            if (args.ClassInfo == VspDataHelper.XpoClasses.DbMeasureSchemeList)
            {
                if (wrapMeasureSchemeList.Object != null)
                {
                    // Removal wins: the form is closed and the update check below is never
                    // reached.
                    if (args.ObjectsToRemove.ContainsKey(wrapMeasureSchemeList.Object.Id))
                    {
                        Close(true);
                        return;
                    }

                    if (args.ObjectsToUpdate.ContainsKey(wrapMeasureSchemeList.Object.Id))
                    {
                        // Reloads the header by key; in XPO the second argument true forces the
                        // object to be read again from the database rather than taken from the
                        // session cache.
                        var xpo = Session.GetObjectByKey<DbMeasureSchemeList>(wrapMeasureSchemeList.Object.Id, true);
                        wrapMeasureSchemeList.Name = xpo.Name;
                        barName.EditValue = wrapMeasureSchemeList.Name;

                        SetFormText();
                    }
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbMeasureSchemeListItem)
            {
                // Items are synchronized only once the wrapper is bound to a stored list Object.
                if (wrapMeasureSchemeList.Object != null)
                {
                    BeginUpdate();

                    //Удаление объектов
                    WrapMeasureSchemeListItem wmsli = null;
                    // dict1 indexes the wrappers already bound to a stored item, by that item's
                    // id. dict2 indexes every wrapper by measure scheme id, so an unbound wrapper
                    // can still be matched by its scheme. ToDictionary throws on a duplicate key,
                    // so each scheme and each bound item must appear only once in the list.
                    var dict1 = wrapMeasureSchemeList.WrapMeasureSchemeListItems.Where(
                        it => it.Object != null).ToDictionary(it => it.Object.Id);
                    var dict2 = wrapMeasureSchemeList.WrapMeasureSchemeListItems.ToDictionary(it => it.MeasureSchemeId);
                    // Removal keys are item ids, matched through dict1; ids the list does not hold
                    // are ignored.
                    foreach (var key in args.ObjectsToRemove.Keys)
                    {
                        if (dict1.TryGetValue(key, out wmsli)) RemoveItem(wmsli);
                    }

                    //Добавление и обновление объектов
                    var itemsToAdd = new List<WrapMeasureSchemeListItem>();
                    // Updated items may belong to any list, so each one is loaded and its owner is
                    // checked.
                    foreach (var key in args.ObjectsToUpdate.Keys)
                    {
                        var dbItem = Session.GetObjectByKey<DbMeasureSchemeListItem>(key, true);
                        // The owner is compared by reference with the wrapper's Object. An item
                        // that now points to another list takes the else branch and is removed
                        // from this one.
                        if (dbItem.MeasureSchemeListId == wrapMeasureSchemeList.Object)
                        {
                            // The row is looked up by the wrapper's current scheme id, which is
                            // the table's primary key, before FillData overwrites the wrapper.
                            if (dict1.TryGetValue(key, out wmsli))
                            {
                                //Обновление
                                var dr = table.Rows.Find(wmsli.MeasureSchemeId);
                                wmsli.FillData(dbItem);
                                if (dr != null) FillDataRow(dr, wmsli);
                            }
                            else if (dict2.TryGetValue(dbItem.MeasureSchemeId.Id, out wmsli))
                            {
                                //Привязывание объекта
                                if (wmsli.Object == null) wmsli.Assign(dbItem);

                                // An unbound wrapper with the same scheme is bound to the stored
                                // item (Assign runs only if it has no Object yet) and then
                                // refreshed like a bound one.
                                var dr = table.Rows.Find(wmsli.MeasureSchemeId);
                                wmsli.FillData(dbItem);
                                if (dr != null) FillDataRow(dr, wmsli);
                            }
                            else
                            {
                                //Добавление
                                wmsli = new WrapMeasureSchemeListItem(wrapMeasureSchemeList, dbItem);
                                // New wrappers join the list at once, but their rows are built
                                // only after the loop, once the side caches have been loaded for
                                // all of them in one batch.
                                wrapMeasureSchemeList.WrapMeasureSchemeListItems.Add(wmsli);
                                itemsToAdd.Add(wmsli);
                            }
                        }
                        else
                        {
                            //Удаление
                            if (dict1.TryGetValue(key, out wmsli)) RemoveItem(wmsli);
                        }
                    }

                    //Обработка новых строк
                    if (itemsToAdd.Count > 0)
                    {
                        //Обновление свойств
                        UpdateCustomPropertiesData(itemsToAdd.Select(it => it.MeasureSchemeId));

                        //Обновление состояния таблиц
                        UpdateStatistics(itemsToAdd.Select(it => it.MeasureSchemeId));

                        //Обновление меток времени
                        var eids2 = itemsToAdd.Where(c => c.EquipId != null).Select(c => c.EquipId.Value).Distinct().ToArray();
                        // Distinct equipment ids of the new items only, with items lacking
                        // equipment skipped. For example, new items on equipment 5, 5 and none
                        // give [5]. Time spans and poll sources are loaded before the rows below
                        // are created and filled.
                        UpdateEquipTimeSpans(eids2);
                        UpdateLastEquipPollDataSources(eids2);

                        foreach (var it in itemsToAdd)
                        {
                            // New rows are appended to the end of the table, one per new wrapper.
                            var dr = table.NewRow();
                            FillDataRow(dr, it);
                            table.Rows.Add(dr);
                        }
                    }

                    // Closes the update block opened above and lets the grid repaint once.
                    EndUpdate();
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbMeasureScheme)
            {
                // Scheme changes are keyed by scheme id. The loop walks a snapshot because
                // RemoveItem changes the wrapper list while it runs.
                if (wrapMeasureSchemeList.WrapMeasureSchemeListItems.Count > 0)
                {
                    BeginUpdate();
                    foreach (var wmsli in wrapMeasureSchemeList.WrapMeasureSchemeListItems.ToArray())
                    {
                        if (args.ObjectsToRemove.ContainsKey(wmsli.MeasureSchemeId))
                        {
                            RemoveItem(wmsli);
                        }
                        else if (args.ObjectsToUpdate.ContainsKey(wmsli.MeasureSchemeId))
                        {
                            // For an updated scheme, the wrapper is refreshed from the reloaded
                            // scheme, its statistics are reloaded, and the time caches are
                            // reloaded when it has equipment. The row is rewritten last.
                            var xpo = Session.GetObjectByKey<DbMeasureScheme>(wmsli.MeasureSchemeId, true);
                            wmsli.FillData(xpo);
                            UpdateStatistics(new[] { wmsli.MeasureSchemeId });

                            //Метки времени
                            if (wmsli.EquipId != null)
                            {
                                var eids2 = new[] { wmsli.EquipId.Value };
                                UpdateEquipTimeSpans(eids2);
                                UpdateLastEquipPollDataSources(eids2);
                            }

                            FillRow(wmsli.MeasureSchemeId);
                        }
                    }

                    EndUpdate();
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbEquip)
            {
                // Only equipment updates are handled; wrappers without equipment are skipped. The
                // wrapper is refilled from its reloaded scheme, not from the equipment object. A
                // null result, a scheme no longer found, leaves the row as it is.
                if (wrapMeasureSchemeList.WrapMeasureSchemeListItems.Count > 0)
                {
                    BeginUpdate();
                    foreach (var wmsli in wrapMeasureSchemeList.WrapMeasureSchemeListItems.ToArray())
                    {
                        if (wmsli.EquipId == null) continue;
                        if (args.ObjectsToUpdate.ContainsKey(wmsli.EquipId.Value))
                        {
                            var xpo = Session.GetObjectByKey<DbMeasureScheme>(wmsli.MeasureSchemeId, true);
                            if (xpo != null)
                            {
                                wmsli.FillData(xpo);
                                FillRow(wmsli.MeasureSchemeId);
                            }
                        }
                    }
                    EndUpdate();
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbNode)
            {
                if (wrapMeasureSchemeList.WrapMeasureSchemeListItems.Count > 0)
                {
                    // The result is discarded; the call only loads the changed nodes into the
                    // session in one batch, ahead of the per-scheme reloads below.
                    Session.GetObjectsByKeys<DbNode>(args.ObjectsToUpdate.Keys);

                    BeginUpdate();
                    foreach (var wmsli in wrapMeasureSchemeList.WrapMeasureSchemeListItems.ToArray())
                    {
                        // NodeId is not nullable, so it is looked up directly. Each wrapper on a
                        // changed node is refilled from its reloaded scheme.
                        if (args.ObjectsToUpdate.ContainsKey(wmsli.NodeId))
                        {
                            var xpo = Session.GetObjectByKey<DbMeasureScheme>(wmsli.MeasureSchemeId, true);
                            if (xpo != null)
                            {
                                wmsli.FillData(xpo);
                                FillRow(wmsli.MeasureSchemeId);
                            }
                        }
                    }
                    EndUpdate();
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbAddress)
            {
                if (wrapMeasureSchemeList.WrapMeasureSchemeListItems.Count > 0)
                {
                    // Same batch load as for nodes, here for the changed addresses.
                    Session.GetObjectsByKeys<DbAddress>(args.ObjectsToUpdate.Keys);

                    BeginUpdate();
                    foreach (var wmsli in wrapMeasureSchemeList.WrapMeasureSchemeListItems.ToArray())
                    {
                        // A wrapper may reference several addresses; a change to any one of them
                        // refills it.
                        if (wmsli.AddressIds != null)
                        {
                            if (wmsli.AddressIds.Any(it => args.ObjectsToUpdate.ContainsKey(it)))
                            {
                                var xpo = Session.GetObjectByKey<DbMeasureScheme>(wmsli.MeasureSchemeId, true);
                                if (xpo != null)
                                {
                                    wmsli.FillData(xpo);
                                    FillRow(wmsli.MeasureSchemeId);
                                }
                            }
                        }
                    }
                    EndUpdate();
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbUser)
            {
                if (wrapMeasureSchemeList.WrapMeasureSchemeListItems.Count > 0)
                {
                    // Same batch load as for nodes, here for users.
                    Session.GetObjectsByKeys<DbUser>(args.ObjectsToUpdate.Keys);

                    BeginUpdate();
                    foreach (var wmsli in wrapMeasureSchemeList.WrapMeasureSchemeListItems.ToArray())
                    {
                        // Only the user stored as last editor is tracked; wrappers without one are
                        // skipped.
                        if (wmsli.UserIdLastEdit != null)
                        {
                            if (args.ObjectsToUpdate.ContainsKey(wmsli.UserIdLastEdit.Value))
                            {
                                var xpo = Session.GetObjectByKey<DbMeasureScheme>(wmsli.MeasureSchemeId, true);
                                if (xpo != null)
                                {
                                    wmsli.FillData(xpo);
                                    FillRow(wmsli.MeasureSchemeId);
                                }
                            }
                        }
                    }
                    EndUpdate();
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbMeasureSchemeProperty)
            {
                // changedData collects scheme ids whose rows must be rewritten. On removal,
                // Statistics is scanned through snapshots, since entries are deleted while
                // iterating. Only entries whose runtime type is exactly
                // MeasureSchemeTableStatistic are matched, by Id, against the removed property
                // ids. A scheme left with no entries is dropped from Statistics.
                var changedData = new HashSet<int>();
                if (args.ObjectsToRemove.Count > 0)
                {
                    foreach (var ms in Statistics.ToArray())
                    {
                        foreach (var item in ms.Value.ToArray())
                        {
                            if (item.Value.GetType() == typeof(MeasureSchemeTableStatistic))
                            {
                                if (args.ObjectsToRemove.ContainsKey(((MeasureSchemeTableStatistic)item.Value).Id.Value))
                                {
                                    changedData.Add(ms.Key);
                                    ms.Value.Remove(item.Key);
                                }
                            }
                        }
                        if (ms.Value.Count == 0) Statistics.Remove(ms.Key);
                    }
                }

                {
                    //Добавление и обновление объектов
                    var itemsToAdd = new List<int>();
                    // The filter reads the event payload rather than the database. A property is
                    // loaded only if its Name starts with "PollDataTableStatistic." and its
                    // MeasureSchemeId is non-zero and has a row. For example, Name
                    // "PollDataTableStatistic.X" with MeasureSchemeId "42" is kept only while row
                    // 42 exists.
                    foreach (var e in args.ObjectsToUpdate)
                    {
                        string name = null;
                        int measureSchemeId = 0;
                        foreach (var p in e.Value.Properties)
                        {
                            switch (p.Key)
                            {
                                case "Name":
                                    name = p.Value;
                                    break;
                                case "MeasureSchemeId":
                                    measureSchemeId = int.Parse(p.Value);
                                    break;
                            }
                        }
                        if (!StringHelper.IsNullOrWhiteSpace(name) &&
                            name.StartsWith(string.Format("{0}.", "PollDataTableStatistic")) &&
                            measureSchemeId != 0 &&
                            table.Rows.Find(measureSchemeId) != null)
                            itemsToAdd.Add(e.Key);
                    }

                    if (itemsToAdd.Count > 0)
                    {
                        // Loads all kept properties in one call. Null results are skipped, and so
                        // is anything ParseStatistic cannot turn into a statistic. Every statistic
                        // that is kept is stored under its scheme id.
                        foreach (var xpo in Session.GetObjectsByKey(VspDataHelper.XpoClasses.DbMeasureSchemeProperty, itemsToAdd, true).Cast<DbMeasureSchemeProperty>().ToArray())
                        {
                            if (xpo == null) continue;
                            var stat = ParseStatistic(xpo);
                            if (stat == null) continue;
                            UpdateStatistic(xpo.MeasureSchemeId.Id, stat);
                            changedData.Add(xpo.MeasureSchemeId.Id);
                        }
                    }

                    // Rewrites each affected row once, whether the statistic was removed or
                    // updated.
                    if (changedData.Count > 0)
                    {
                        BeginUpdate();
                        foreach (var it in changedData)
                        {
                            FillRow(it);
                        }
                        EndUpdate();
                    }
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbEquipProperty)
            {
                // Here changedData holds equipment ids, not scheme ids. Removed properties cannot
                // be loaded, so their Name and EquipId come from the payload. Only two names
                // matter, each clearing its own cache entry for that equipment. name and equipId
                // are reset on every pass so values never carry over.
                var changedData = new HashSet<int>();
                string name = null;
                int equipId = 0;

                foreach (var e in args.ObjectsToRemove)
                {
                    name = null;
                    equipId = 0;
                    foreach (var p in e.Value.Properties)
                    {
                        switch (p.Key)
                        {
                            case "Name":
                                name = p.Value;
                                break;
                            case "EquipId":
                                equipId = int.Parse(p.Value);
                                break;
                        }
                    }
                    if (!StringHelper.IsNullOrWhiteSpace(name) &&
                        equipId != 0)
                    {
                        if (name == "LastEquipTimeUtcOffset")
                        {
                            changedData.Add(equipId);
                            EquipTimeSpans.Remove(equipId);
                        }
                        else if (name == "LastEquipPollDataSource")
                        {
                            changedData.Add(equipId);
                            EquipPollDataSources.Remove(equipId);
                        }
                    }
                }

                {
                    //Добавление и обновление объектов
                    var equipIds1 = new List<int>();
                    // equipIds1 and equipIds2 hold property keys (e.Key), not equipment ids, split
                    // by which of the two names the property has.
                    var equipIds2 = new List<int>();
                    foreach (var e in args.ObjectsToUpdate)
                    {
                        name = null;
                        equipId = 0;
                        foreach (var p in e.Value.Properties)
                        {
                            switch (p.Key)
                            {
                                case "Name":
                                    name = p.Value;
                                    break;
                                case "EquipId":
                                    equipId = int.Parse(p.Value);
                                    break;
                            }
                        }
                        if (!StringHelper.IsNullOrWhiteSpace(name) &&
                            equipId != 0)
                        {
                            if (name == "LastEquipTimeUtcOffset")
                                equipIds1.Add(e.Key);
                            else if (name == "LastEquipPollDataSource")
                                equipIds2.Add(e.Key);
                        }
                    }
                    if (equipIds1.Count > 0)
                    {
                        // The equipment id recorded for repaint is taken from the loaded property,
                        // not from the payload.
                        foreach (var xpo in Session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquipProperty, equipIds1, true).Cast<DbEquipProperty>().ToArray())
                        {
                            if (xpo == null) continue;
                            UpdateEquipTimeSpan(xpo);
                            changedData.Add(xpo.EquipId.Id);
                        }
                    }

                    if (equipIds2.Count > 0)
                    {
                        foreach (var xpo in Session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquipProperty, equipIds2, true).Cast<DbEquipProperty>().ToArray())
                        {
                            if (xpo == null) continue;
                            UpdateLastEquipPollDataSource(xpo);
                            changedData.Add(xpo.EquipId.Id);
                        }
                    }

                    // Rows are scanned instead of calling FillRow, because FillRow takes a scheme
                    // id and one equipment can serve several rows. Each row's wrapper comes from
                    // the cObject column; rows with no wrapper or no equipment are skipped.
                    if (changedData.Count > 0)
                    {
                        BeginUpdate();

                        WrapMeasureSchemeListItem wmsli;
                        foreach (DataRow dr in table.Rows)
                        {
                            if ((wmsli = dr.Field<WrapMeasureSchemeListItem>(cObject)) != null)
                            {
                                if (wmsli.EquipId != null)
                                {
                                    if (changedData.Contains(wmsli.EquipId.Value))
                                    {
                                        FillDataRow(dr, wmsli);
                                    }
                                }
                            }
                        }

                        EndUpdate();
                    }
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbCustomProperty)
            {
                // A custom property keeps its column only while its ObjectTypes flags include
                // MeasureScheme and its DisplayIn flags include MeasureSchemeList; otherwise the
                // column is removed. UpdateCustomPropertyColumn returning true for any property
                // marks the visible column set as changed.
                if (args.ObjectsToUpdate.Count > 0)
                {
                    bool isVisibleColumnsChanged = false;
                    var dbCustomPropertys = Session.GetObjectsByKeys<DbCustomProperty>(args.ObjectsToUpdate.Keys).ToArray();
                    foreach (var dbCustomProperty in dbCustomPropertys)
                    {
                        if (((CustomPropertyObjectTypeEnum)dbCustomProperty.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.MeasureScheme) &&
                                ((CustomPropertyDisplayInEnum)dbCustomProperty.DisplayIn).HasFlag(CustomPropertyDisplayInEnum.MeasureSchemeList))
                        {
                            if (UpdateCustomPropertyColumn(dbCustomProperty))
                                isVisibleColumnsChanged = true;
                        }
                        else
                            RemoveCustomPropertyColumn(dbCustomProperty.Id);
                    }
                    if (isVisibleColumnsChanged)
                    {
                        // When the visible columns change, they are rebuilt and every row is
                        // refilled so the new columns get values.
                        BeginUpdate();
                        UpdateVisibleColumns();

                        foreach (DataRow dataRow in table.Rows)
                        {
                            FillDataRow(dataRow, dataRow.Field<WrapMeasureSchemeListItem>(cObject));
                        }

                        EndUpdate();
                    }
                }

                // Columns of deleted custom properties are removed; no rows are refilled here.
                if (args.ObjectsToRemove.Count > 0)
                {
                    foreach (var id in args.ObjectsToRemove.Keys)
                    {
                        RemoveCustomPropertyColumn(id);
                    }
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbMeasureSchemeCustomProperty)
            {
                // Same pattern as the statistics branch, over MeasureSchemeCustomPropertiesData: a
                // removed value is matched by its own Id, and schemes left empty are dropped.
                var changedData = new HashSet<int>();
                if (args.ObjectsToRemove.Count > 0)
                {
                    foreach (var ms in MeasureSchemeCustomPropertiesData.ToArray())
                    {
                        foreach (var item in ms.Value.ToArray())
                        {
                            if (args.ObjectsToRemove.ContainsKey(item.Value.Id))
                            {
                                changedData.Add(ms.Key);
                                ms.Value.Remove(item.Key);
                            }
                        }
                        if (ms.Value.Count == 0) MeasureSchemeCustomPropertiesData.Remove(ms.Key);
                    }
                }

                {
                    //Добавление и обновление объектов
                    var itemsToAdd = new List<int>();
                    // Only MeasureSchemeId is read from the payload. It must be non-zero and must
                    // have a row, or the property is not loaded.
                    foreach (var e in args.ObjectsToUpdate)
                    {
                        int measureSchemeId = 0;
                        foreach (var p in e.Value.Properties)
                        {
                            switch (p.Key)
                            {
                                case "MeasureSchemeId":
                                    measureSchemeId = int.Parse(p.Value);
                                    break;
                            }
                        }
                        if (measureSchemeId != 0 &&
                            table.Rows.Find(measureSchemeId) != null)
                            itemsToAdd.Add(e.Key);
                    }

                    if (itemsToAdd.Count > 0)
                    {
                        // Each loaded value is stored through SetMeasureSchemeCustomProperty, and
                        // its scheme is marked for repaint.
                        foreach (var xpo in Session.GetObjectsByKeys<DbMeasureSchemeCustomProperty>(itemsToAdd, true).ToArray())
                        {
                            SetMeasureSchemeCustomProperty(xpo);
                            changedData.Add(xpo.MeasureSchemeId.Id);
                        }
                    }

                    if (changedData.Count > 0)
                    {
                        BeginUpdate();
                        foreach (var it in changedData)
                        {
                            FillRow(it);
                        }
                        EndUpdate();
                    }
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbSystemProperty ||
                args.ClassInfo == VspDataHelper.XpoClasses.DbUserProperty)
            {
                // A poll data view refresh is needed when a property named "View.PollDataInfo.*"
                // changes or is removed. For system properties any such name counts. For user
                // properties the entry must also belong to the current user, compared as strings.
                bool is_refreshData = false;
                if (args.ClassInfo == VspDataHelper.XpoClasses.DbSystemProperty)
                {
                    if (args.ObjectsToUpdate.Any(c => c.Value.Properties.Any(p => p.Key == "Name" && p.Value.StartsWith("View.PollDataInfo.")))
                        || args.ObjectsToRemove.Any(c => c.Value.Properties.Any(p => p.Key == "Name" && p.Value.StartsWith("View.PollDataInfo."))))
                        is_refreshData = true;
                }
                if (args.ClassInfo == VspDataHelper.XpoClasses.DbUserProperty)
                {
                    if (args.ObjectsToUpdate.Any(c => c.Value.Properties.Any(p => p.Key == "UserId" && p.Value == VspClient.Default.UserId.ToString())
                            && c.Value.Properties.Any(p => p.Key == "Name" && p.Value.StartsWith("View.PollDataInfo.")))
                        || args.ObjectsToRemove.Any(c => c.Value.Properties.Any(p => p.Key == "UserId" && p.Value == VspClient.Default.UserId.ToString())
                            && c.Value.Properties.Any(p => p.Key == "Name" && p.Value.StartsWith("View.PollDataInfo."))))
                        is_refreshData = true;
                }
                if (is_refreshData)
                {
                    // Runs the poll data view timer handler directly, doing the same work as a
                    // timer tick.
                    timerPollDataView_Tick(this, EventArgs.Empty);
                }
            }
            else if (args.ClassInfo == VspDataHelper.XpoClasses.DbConsumer)
            {
                // Same batch load as for nodes, here for consumers; only wrappers with a
                // ConsumerId on a changed consumer are refilled from their reloaded scheme.
                if (wrapMeasureSchemeList.WrapMeasureSchemeListItems.Count > 0)
                {
                    Session.GetObjectsByKeys<DbConsumer>(args.ObjectsToUpdate.Keys);

                    BeginUpdate();
                    foreach (var wmsli in wrapMeasureSchemeList.WrapMeasureSchemeListItems.ToArray())
                    {
                        if (wmsli.ConsumerId != null)
                        {
                            if (args.ObjectsToUpdate.ContainsKey(wmsli.ConsumerId.Value))
                            {
                                var xpo = Session.GetObjectByKey<DbMeasureScheme>(wmsli.MeasureSchemeId, true);
                                if (xpo != null)
                                {
                                    wmsli.FillData(xpo);
                                    FillRow(wmsli.MeasureSchemeId);
                                }
                            }
                        }
                    }
                    EndUpdate();
                }
            }
        }
    }
}
