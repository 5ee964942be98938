/*
 * Extends the XPO unit of work so that saved rows carry only selected columns: changed properties
 * on update and non-null properties on insert. The constructor turns on property modification
 * tracking, and the update filter reads the per-member modified flags that tracking keeps.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using System;

namespace ObvaTo.Data
{
    public class VspUnitOfWork : UnitOfWork
    {
        public VspUnitOfWork(IDataLayer layer, params IDisposable[] disposeOnDisconnect)
            : base(layer, disposeOnDisconnect)
        {
            TrackPropertiesModifications = true;
        }

        /// <summary>
        /// Starts from the base list and narrows it only for PersistentBase objects while tracking
        /// is on. Other objects, and every object when tracking is off, keep the full list.
        /// </summary>
        protected override MemberInfoCollection GetPropertiesListForUpdateInsert(object theObject, bool isUpdate, bool addDelayedReference)
        {
            MemberInfoCollection members = base.GetPropertiesListForUpdateInsert(theObject, isUpdate, addDelayedReference);
            if (TrackPropertiesModifications)
            {
                PersistentBase pb = theObject as PersistentBase;
                if (pb != null)
                {
                    MemberInfoCollection newMembers = new MemberInfoCollection(pb.ClassInfo);
                    if (isUpdate)
                    {
                        foreach (XPMemberInfo member in members)
                        {
                            // An update with no modified members gets an empty list.
                            if (member.GetModified(theObject))
                            {
                                newMembers.Add(member);
                            }
                        }
                    }
                    else
                    {
                        foreach (XPMemberInfo member in members)
                        {
                            // Null members are left out of inserts, so those columns get whatever
                            // the database assigns by default instead of an explicit null.
                            if (member.GetValue(theObject) != null)
                            {
                                newMembers.Add(member);
                            }
                        }
                    }

                    members = newMembers;
                }
            }

            return members;
        }

    }
}
