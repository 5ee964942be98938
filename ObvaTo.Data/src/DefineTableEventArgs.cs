/*
 * Holds a table definition while it is being built. A handler gets the TableInfo and fills Fields,
 * Integrators and EventPairs through the Define methods. Each Define call first adds the caller's
 * field to Fields and then a cloned companion field, with the suffix "_Total" or "_Events". It
 * then records and returns the object that links the two. The lists start empty and nothing checks
 * for duplicates, so defining the same field twice adds it twice.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    internal class DefineTableEventArgs : EventArgs
    {
        #region Properties

        internal TableInfo Table { get; private set; }

        internal List<TableFieldInfo> Fields { get; private set; }

        internal List<TableIntegrator> Integrators { get; private set; }

        /// <summary>
        /// Unlike the other lists, EventPairs has an assembly-visible setter, so a handler can
        /// replace the whole list and not only add to it.
        /// </summary>
        internal List<TableEventPair> EventPairs { get; set; }

        #endregion

        internal DefineTableEventArgs(TableInfo table)
        {
            this.Table = table;
            this.Fields = new List<TableFieldInfo>();
            this.Integrators = new List<TableIntegrator>();
            this.EventPairs = new List<TableEventPair>();
        }

        /// <summary>
        /// Unwraps the nullable limit with Value, so a null argument throws
        /// InvalidOperationException before anything is added.
        /// </summary>
        internal TableIntegrator DefineMakeDelta(TableFieldInfo tableFieldInfoDelta, TableIntegratorMaxValue? maxValue) => DefineMakeDelta(tableFieldInfoDelta, maxValue.Value);

        /// <summary>A delta field with no rollover limit (FloatValue, which the delta calculation takes as no real limit).</summary>
        internal TableIntegrator DefineMakeDelta(TableFieldInfo tableFieldInfoDelta) => DefineMakeDelta(tableFieldInfoDelta, TableIntegratorMaxValue.FloatValue);

        internal TableIntegrator DefineMakeDelta(TableFieldInfo tableFieldInfoDelta, TableIntegratorMaxValue maxValue)
        {
            // The clone becomes the stored running total and the caller's field stays the delta.
            // The integrator receives the total first, then the delta, then the limit.
            TableFieldInfo tableFieldInfo1 = tableFieldInfoDelta.Clone();
            tableFieldInfo1.Name += "_Total";
            tableFieldInfo1.StoreNatural = null; //Поле только для хранения

            this.Fields.Add(tableFieldInfoDelta);
            this.Fields.Add(tableFieldInfo1);
            TableIntegrator tableIntegrator = new TableIntegrator(TableIntegratorTypeEnum.MakeDelta, tableFieldInfo1,
                                                                  tableFieldInfoDelta, maxValue);
            this.Integrators.Add(tableIntegrator);

            return tableIntegrator;
        }

        internal TableIntegrator DefineMakeTotal(TableFieldInfo tableFieldInfoDelta)
        {
            TableFieldInfo tableFieldInfo1 = tableFieldInfoDelta.Clone();
            tableFieldInfo1.Name += "_Total";
            tableFieldInfo1.StoreNatural = null; //Поле только для хранения

            // Unlike DefineMakeDelta, this marks the clone's present-value store as not stored
            // when it has one, and the integrator gets no maximum value.
            if (tableFieldInfo1.StorePresent != null)
            {
                tableFieldInfo1.StorePresent.IsStored = false;
            }

            this.Fields.Add(tableFieldInfoDelta);
            this.Fields.Add(tableFieldInfo1);
            TableIntegrator tableIntegrator = new TableIntegrator(TableIntegratorTypeEnum.MakeTotal, tableFieldInfo1,
                                                                  tableFieldInfoDelta);
            this.Integrators.Add(tableIntegrator);

            return tableIntegrator;
        }

        internal TableEventPair DefineEventPair(TableFieldInfo tableFieldInfoData)
        {
            TableFieldInfo tableFieldInfo1 = tableFieldInfoData.Clone();
            tableFieldInfo1.Name += "_Events";
            tableFieldInfo1.StoreNatural = null; //Поле только для хранения
            // The event companion always gets a new store typed as EquipEventBitNumberGroup,
            // whatever store the data field had.
            tableFieldInfo1.StorePresent =
                new TableFieldStoreInfo(new TableFieldDataType(typeof(EquipEventBitNumberGroup)));

            this.Fields.Add(tableFieldInfoData);
            this.Fields.Add(tableFieldInfo1);
            // Reads MeasureParam.EventGroup from the data field, so that field needs a
            // MeasureParam. Without one this line throws after both fields are already in Fields.
            TableEventPair tableIntegrator = new TableEventPair(tableFieldInfoData, tableFieldInfo1,
                                                                tableFieldInfoData.MeasureParam.EventGroup);
            this.EventPairs.Add(tableIntegrator);

            return tableIntegrator;
        }
    }
}
