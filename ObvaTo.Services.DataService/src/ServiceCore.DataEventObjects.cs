/*
 * Turns the key/value property lists of data event objects into sets of integer ids, and reacts to
 * remove and update events for database classes. Each extractor walks every object's properties,
 * parses the id under one key, and keeps it only if it is nonzero and allowed. A HashSet result
 * collapses duplicates. The two event handlers do nothing unless the class is a subscription
 * class. They then log equipment and group-connection changes, or reload SystemNode through
 * CheckDb on the shared DatabaseSession.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using System.Collections.Generic;
using System.Linq;
using static ObvaTo.Data.VspDataHelper;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.DataService
{
    internal partial class ServiceCore : VspServerCore<DataService>, ISubscriberToCollections
    {
        /// <summary>
        /// Reads SetDataSourceId from each object. If the key appears more than once, the last
        /// parse wins. A non-numeric value leaves 0 through TryParse, so that object is dropped.
        /// For example, "7" adds 7 and "abc" adds nothing.
        /// </summary>
        private HashSet<int> GetSetDataSourceIdFromSetDataSourceItems(IEnumerable<DataEventObjectInfo> dataEventObjects)
        {
            var result = new HashSet<int>();

            foreach (var dataEventObjectInfo in dataEventObjects)
            {
                // Reset for every object, so an object without the key cannot inherit the previous
                // object's id.
                var setDataSourceId = 0;
                foreach (var propertyValue in dataEventObjectInfo.Properties)
                {
                    if (propertyValue.Key == nameof(DbSetDataSourceItem.SetDataSourceId))
                        int.TryParse(propertyValue.Value, out setDataSourceId);
                }

                if (setDataSourceId != 0)
                    result.Add(setDataSourceId);
            }

            return result;
        }

        /// <summary>
        /// Same walk keyed on the literal "EquipId", but an id also has to be in allowEquipIds. For
        /// example, "5" with allowed {3, 5} adds 5, and "4" adds nothing.
        /// </summary>
        private HashSet<int> GetEquipIdFromEquipSettings(IEnumerable<DataEventObjectInfo> dataEventObjects,
            ICollection<int> allowEquipIds)
        {
            var result = new HashSet<int>();

            foreach (var dataEventObjectInfo in dataEventObjects)
            {
                var equipId = 0;
                foreach (var propertyValue in dataEventObjectInfo.Properties)
                {
                    if (propertyValue.Key == "EquipId")
                        int.TryParse(propertyValue.Value, out equipId);
                }

                if (equipId != 0 && allowEquipIds.Contains(equipId))
                    result.Add(equipId);
            }

            return result;
        }

        /// <summary>
        /// An object qualifies only when its Name starts with prefix, its EquipId parses to a
        /// nonzero id, and that id is allowed. For example, prefix "Cam", Name "CamA", EquipId "5"
        /// and allowed {5} give {5}.
        /// </summary>
        private HashSet<int> GetEquipIdFromEquipProperties(IEnumerable<DataEventObjectInfo> dataEventObjects,
            ICollection<int> allowEquipIds, string prefix)
        {
            var result = new HashSet<int>();

            foreach (var dataEventObjectInfo in dataEventObjects)
            {
                // Stays null when the object has no Name key, which the check below rejects.
                string name = null;
                var equipId = 0;
                foreach (var propertyValue in dataEventObjectInfo.Properties)
                {
                    switch (propertyValue.Key)
                    {
                        case nameof(DbEquipProperty.Name):
                            name = propertyValue.Value;
                            break;
                        case nameof(DbEquip.EquipId):
                            int.TryParse(propertyValue.Value, out equipId);
                            break;
                    }
                }

                // The whitespace check runs first, so StartsWith is never called on a null name.
                if (!StringHelper.IsNullOrWhiteSpace(name) && name.StartsWith(prefix) && equipId != 0 && allowEquipIds.Contains(equipId))
                    result.Add(equipId);
            }

            return result;
        }

        /// <summary>
        /// Same pattern for the literal "SetId", filtered by allowSetIds.
        /// </summary>
        private HashSet<int> GetSetIdFromSetEquips(IEnumerable<DataEventObjectInfo> dataEventObjects,
            ICollection<int> allowSetIds)
        {
            var result = new HashSet<int>();

            foreach (var dataEventObjectInfo in dataEventObjects)
            {
                var setId = 0;
                foreach (var propertyValue in dataEventObjectInfo.Properties)
                {
                    if (propertyValue.Key == "SetId")
                        int.TryParse(propertyValue.Value, out setId);
                }

                if (setId != 0 && allowSetIds.Contains(setId))
                    result.Add(setId);
            }

            return result;
        }

        /// <summary>
        /// Runs after a record of a known class is removed; objectInfo is not read here.
        /// </summary>
        private void OnRemoveObject(bool isSubscriptionClass, XPClassInfo xpClassInfo, int objId, DataEventObjectInfo objectInfo)
        {
            if (!isSubscriptionClass)
                return;

            if (xpClassInfo == VspDataHelper.XpoClasses.DbEquip)
                Program.Log.Write(VspLogMessageType.Debug, $"DB UPDATE. RemoveEquip Id: {objId}");
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbGroupConnection)
                Program.Log.Write(VspLogMessageType.Debug, $"DB UPDATE. RemoveGroupConnection Id: {objId}");
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemNode)
            {
                // Removing this server's own node record throws, because the running instance no
                // longer has a description. Removing other nodes is ignored.
                if (objId == VspGlobal.ServerConfiguration.SystemNode.Id)
                    throw new VspServiceException(
                        $"Не найдено описание экземпляра сервера Id = {VspGlobal.ServerConfiguration.SystemNode.Id}.");
            }
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemProperty)
            {
                // Any removed system property triggers a full reload of SystemNode.
                SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
            }
        }

        private void OnUpdateObject(bool isSubscriptionClass, XPClassInfo xpClassInfo, int objId, DataEventObjectInfo objectInfo)
        {
            if (!isSubscriptionClass)
                return;

            if (xpClassInfo == VspDataHelper.XpoClasses.DbEquip)
                Program.Log.Write(VspLogMessageType.Debug, $"DB UPDATE. UpdateEquip Id: {objId}");
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbGroupConnection)
                Program.Log.Write(VspLogMessageType.Debug, $"DB UPDATE. UpdateGroupConnection Id: {objId}");
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemNode)
            {
                // Only an update to this server's own node reloads SystemNode; updates to other
                // nodes are ignored.
                if (objId == VspGlobal.ServerConfiguration.SystemNode.Id)
                    SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
            }
            else if (xpClassInfo == VspDataHelper.XpoClasses.DbSystemProperty)
            {
                SystemNode = ServiceHelper.CheckDb(DatabaseSession, true);
            }

            else if (xpClassInfo == VspDataHelper.XpoClasses.DbReportTask)
            {
                // Sets the report task's wait handle, releasing whatever is waiting on it so it
                // can pick up the changed report task.
                ReportTask.WaitHandle.Set();
            }
        }
    }
}
