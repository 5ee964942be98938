/*
 * Pairs a table with the TableIntegrator that works on it. The constructor rejects a null table or
 * integrator with ArgumentNullException.
 */
using DevExpress.Xpo.Metadata;
using System;
using System.Linq.Expressions;
using ObvaTo.Data.SpData;

namespace ObvaTo.Data
{
    public class TableIntegratorBag
    {
        public TableIntegratorBag(TableInfo table, TableIntegrator tableIntegrator)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            if (tableIntegrator == null)
            {
                throw new ArgumentNullException("tableIntegrator");
            }

            this.Table = table;
            this.TableIntegrator = tableIntegrator;
        }

        public TableInfo Table { get; private set; }

        public TableIntegrator TableIntegrator { get; private set; }

        /// <summary>
        /// Optional and settable after construction, unlike the two required members.
        /// </summary>
        public XPMemberInfo TotalMember { get; set; }
    }
}
