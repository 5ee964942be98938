/*
 * Identifies a report by its id and an optional ReportTableInfo, with an optional landscape flag
 * and an optional loaded DbReport. Equality, hashing and ordering use only the id and the table,
 * so Landscape and Object never affect them.
 */
using System;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class ReportBag : IComparable
    {
        public int ReportId { get; private set; }

        public ReportTableInfo ReportTable { get; private set; }

        public bool? Landscape { get; private set; }

        public DbReport Object { get; private set; }

        /// <summary>
        /// A null DbReport gives ReportId 0.
        /// </summary>
        public ReportBag(DbReport obj, ReportTableInfo reportTableInfo, bool? landscape = null)
        {
            this.Object = obj;
            this.ReportId = obj?.Id ?? 0;
            this.ReportTable = reportTableInfo;
            this.Landscape = landscape;
        }

        public ReportBag(int reportId, ReportTableInfo reportTableInfo, bool? landscape)
        {
            this.Object = null;
            this.ReportId = reportId;
            this.ReportTable = reportTableInfo;
            this.Landscape = landscape;
        }

        /// <summary>
        /// Replaces both the object and the id. A null argument throws NullReferenceException when
        /// it reads Id.
        /// </summary>
        public void Assign(DbReport dbReport)
        {
            this.Object = dbReport;
            this.ReportId = dbReport.Id;
        }

        /// <summary>
        /// Uses the same two fields as equality, so bags that are equal by id and table get the
        /// same hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.ReportTable == null)
            {
                return this.ReportId.GetHashCode();
            }
            else
            {
                return this.ReportId.GetHashCode() ^ this.ReportTable.GetHashCode();
            }
        }

        public override string ToString()
        {
            if (this.ReportTable == null)
            {
                return this.ReportId.ToString();
            }
            else
            {
                return this.ReportId.ToString() + ", " + this.ReportTable.Name;
            }
        }

        public override bool Equals(object obj)
        {
            return EqualsInternal(this, obj as ReportBag);
        }

        public static bool operator ==(ReportBag left, ReportBag right)
        {
            return EqualsInternal(left, right);
        }

        public static bool operator !=(ReportBag left, ReportBag right)
        {
            return !EqualsInternal(left, right);
        }

        private static bool EqualsInternal(ReportBag obj1, ReportBag obj2)
        {
            // Casting to object makes these checks use reference comparison instead of calling the
            // overloaded == again.
            if ((object)obj1 == null && (object)obj2 == null)
            {
                return true;
            }

            // The tables are compared with ReportTableInfo's == operator.
            if ((object)obj1 != null && (object)obj2 != null && obj1.ReportId == obj2.ReportId && obj1.ReportTable == obj2.ReportTable)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Anything that is null or not a ReportBag compares as -1. Bags sort by ReportId first. On
        /// a tie, a bag without a table sorts before one with a table, and two tables are ordered
        /// by Name. For example, (5, null) comes before (5, "A"), which comes before (5, "B").
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null || obj.GetType() != this.GetType())
            {
                return -1;
            }

            ReportBag robj = (ReportBag)obj;

            var returnValue = this.ReportId.CompareTo(robj.ReportId);

            if (returnValue == 0)
            {
                if (this.ReportTable == null && robj.ReportTable == null)
                {
                    returnValue = 0;
                }
                else if (this.ReportTable == null && robj.ReportTable != null)
                {
                    returnValue = -1;
                }
                else if (this.ReportTable != null && robj.ReportTable == null)
                {
                    returnValue = 1;
                }
                else if (this.ReportTable != null && robj.ReportTable != null)
                {
                    returnValue = this.ReportTable.Name.CompareTo(robj.ReportTable.Name);
                }
            }

            return returnValue;
        }
    }
}
