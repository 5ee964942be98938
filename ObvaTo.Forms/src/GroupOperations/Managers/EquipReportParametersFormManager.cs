/*
 * Manages a group operation that edits the report header parameters of equipment: consumer,
 * address, contract, Gmin, Gmax, temperature and pressure. UpdateDataDict reads the stored header
 * of each equipment whose type has archives into DataDict, and InitTable and FillDataRow show
 * those values as seven string columns. OnOpen works only on selected items that have a DataDict
 * entry. For one item it opens the equipment form; for several it opens a dialog prefilled with
 * the values they share. OnProcessResult then reloads those items in a new unit of work, writes
 * only the fields the dialog set, updates each item's status and commits once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using ObvaTo.Forms.Properties;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Forms.GroupOperations.Shared;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class EquipReportParametersFormManager : EquipGroupOperationFormManager<EquipReportParametersFormManagerDataItem>
    {
        /// <summary>
        /// Column handles are assigned in InitTable and read in FillDataRow, so rows can be filled
        /// only after the table has been initialised.
        /// </summary>
        DataColumn cConsumer;
        DataColumn cAddress;
        DataColumn cContract;
        DataColumn cGMin;
        DataColumn cGMax;
        DataColumn cTemperature;
        DataColumn cPressure;

        public override void InitTable()
        {
            base.InitTable();

            // Each column gets an internal name, a caption and a type. All seven columns are
            // strings, Gmin and Gmax included, because the header stores every value as a string.
            cConsumer = VspDataHelper.AddColumn(Table, "Consumer", "Потребитель", typeof(string), true);
            cAddress = VspDataHelper.AddColumn(Table, "Address", "Адрес", typeof(string), true);
            cContract = VspDataHelper.AddColumn(Table, "Contract", "Договор", typeof(string), true);
            cGMin = VspDataHelper.AddColumn(Table, "Gmin", "Gmin", typeof(string), true);
            cGMax = VspDataHelper.AddColumn(Table, "Gmax", "Gmax", typeof(string), true);
            cTemperature = VspDataHelper.AddColumn(Table, "Temperature", "Температура ХВ", typeof(string), true);
            cPressure = VspDataHelper.AddColumn(Table, "Pressure", "Давление ХВ", typeof(string), true);
        }

        protected override void FillDataRow(DataRow row, DbEquip equip, EquipReportParametersFormManagerDataItem dataItem)
        {
            // The base row content is filled first, and the report columns are added to it.
            base.FillDataRow(row, equip, dataItem);

            // Rows without a data item leave all seven columns unset. The values themselves are
            // read from DataDict for the same equipment.
            if (dataItem != null)
            {
                VspDataHelper.SetValue(row, cConsumer, DataDict[equip].Consumer);
                VspDataHelper.SetValue(row, cAddress, DataDict[equip].Address);
                VspDataHelper.SetValue(row, cContract, DataDict[equip].Contract);
                VspDataHelper.SetValue(row, cGMin, DataDict[equip].Gmin);
                VspDataHelper.SetValue(row, cGMax, DataDict[equip].Gmax);
                VspDataHelper.SetValue(row, cTemperature, DataDict[equip].Temperature);
                VspDataHelper.SetValue(row, cPressure, DataDict[equip].Pressure);
            }
        }

        public override Image GetFormIcon()
        {
            return Resources.ReportParameters_16x16;
        }

        protected override void UpdateDataDict()
        {
            // Distinct plus ToHashSet means equipment listed twice in DataSet is read only once.
            // Entries are added or overwritten here but never removed.
            foreach (var item in DataSet.Distinct().ToHashSet())
            {
                // Equipment with no type, or whose type is unknown or has no archives, gets no
                // entry, so OnOpen later leaves it out.
                if (item.EquipTypeId != null)
                {
                    EquipTypeInfo equipInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)item.EquipTypeId.Code);

                    if (equipInfo != null && equipInfo.IsHaveArchives)
                    {
                        // The header is read through the form's session. Its Add1 and Add2 fields
                        // hold the values shown as Gmin and Gmax.
                        EquipPropertiesReportHeader parameters = EquipPropertiesReportHeader.FromDb(Form.Session, item);
                        DataDict[item] = new EquipReportParametersFormManagerDataItem()
                        {
                            Gmin = parameters.Add1,
                            Gmax = parameters.Add2,
                            Address = parameters.Address,
                            Consumer = parameters.Consumer,
                            Contract = parameters.Contract,
                            Pressure = parameters.Pressure,
                            Temperature = parameters.Temperature
                        };
                    }
                }
            }
        }

        public override GroupOperationManagerFormResult OnOpen()
        {
            // Selected items without header data are dropped, and if none remain the method
            // returns NoResult.
            DbEquip[] targetItems = GetSelectedItems().Where(item => DataDict.ContainsKey(item)).ToArray();

            if (targetItems.Length != 0)
            {
                // A single item is edited directly in its equipment form, opened with "Reports".
                // NoResult is returned afterwards, so OnProcessResult has nothing to apply.
                if (targetItems.Length == 1)
                {
                    DbEquip item = targetItems.First();

                    VspFormManager.OpenForm<VspFormEquip>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, item, "Reports"); 
                }
                else
                {
                    // For several items the dialog starts from the values common to all of them. A
                    // field on which the items differ starts empty.
                    EquipReportParametersData commonParams = GetCommonData(targetItems.Select(i => DataDict[i]).ToArray());
                    object result = VspFormManager.OpenForm<EquipGroupReportParametersForm>(Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, commonParams);

                    // Only a returned EquipReportParametersData is passed on, together with the
                    // items it applies to. Any other outcome, such as a closed dialog, falls
                    // through to NoResult.
                    if (result != null && result is EquipReportParametersData)
                    {
                        return new GroupOperationManagerFormResult(new EquipReportParametersManagerFormResult()
                        {
                            ReportData = result as EquipReportParametersData,
                            SelectedItems = targetItems
                        }, true);
                    }
                } 
            }            

            return GroupOperationManagerFormResult.NoResult();
        }

        public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker)
        {
            // A result of any other type is ignored, yet Ok is still returned.
            if (result != null && result.Data != null)
            {
                var formResult = result.Data as EquipReportParametersManagerFormResult;
                if (formResult != null)
                {                    
                    // A separate unit of work is used, and CommitChanges is called once at the
                    // end. If an exception occurs earlier, nothing from this call is committed.
                    using (UnitOfWork session = VspClient.Default.CreateUnitOfWork())
                    {
                        EquipReportParametersData scopeData = formResult.ReportData;
                        // The server time and the current user are read once and then used for
                        // every status update below.
                        DateTime dt = session.GetSystemTimeUtc();
                        DbUser user = session.GetObjectByKey<DbUser>(VspClient.Default.UserId);

                        int counter = 0;
                        // Equipment is re-queried by Id so that the changed objects belong to this
                        // session and not to the form's session.
                        int[] ids = formResult.SelectedItems.Select(s => s.Id).ToArray();
                        DbEquip[] equips = session.Query<DbEquip>().Where(s => ids.Contains(s.Id)).ToArray();

                        foreach (DbEquip equip in equips)
                        {
                            counter++;
                            // With 3 items the progress goes 33, 66, 100, because the cast
                            // truncates 33.3 and 66.7. An empty list never enters the loop, so no
                            // division happens.
                            double percentage = counter * 100.0 / equips.Length;
                            worker.SetProgress((int)percentage);

                            var scope = EquipPropertiesReportHeader.FromDb(session, equip);

                            // The header is saved only when at least one field was set by the
                            // dialog.
                            if (UpdatePropertiesScope(scope, scopeData))
                            {
                                scope.Save(session);
                            }
                        }

                        // Status is updated for every selected item, including those whose header
                        // did not change.
                        foreach (var equip in equips)
                        {
                            UpdateItemStatus(equip, dt, user);
                        }

                        session.CommitChanges();
                    }
                }
            }

            return GroupOperationManagerProcessingResult.Ok();
        }

        /// <summary>
        /// Each optional value that holds a value overwrites the matching header field, and a None
        /// leaves that field as it is. Gmin and Gmax go to Add1 and Add2. The method returns true
        /// if any field was written.
        /// </summary>
        private bool UpdatePropertiesScope(EquipPropertiesReportHeader scope, EquipReportParametersData data)
        {
            string value;
            bool isPropertyUpdated = false;

            if (data.Gmin.TryGetValue(out value))
            {
                scope.Add1 = value;
                isPropertyUpdated = true;
            }

            if (data.Gmax.TryGetValue(out value))
            {
                scope.Add2 = value;
                isPropertyUpdated = true;
            }

            if (data.Temperature.TryGetValue(out value))
            {
                scope.Temperature = value;
                isPropertyUpdated = true;
            }

            if (data.Pressure.TryGetValue(out value))
            {
                scope.Pressure = value;
                isPropertyUpdated = true;
            }

            if (data.Consumer.TryGetValue(out value))
            {
                scope.Consumer = value;
                isPropertyUpdated = true;
            }

            if (data.Address.TryGetValue(out value))
            {
                scope.Address = value;
                isPropertyUpdated = true;
            }

            if (data.Contract.TryGetValue(out value))
            {
                scope.Contract = value;
                isPropertyUpdated = true;
            }

            return isPropertyUpdated;
        }

        /// <summary>
        /// Builds the dialog's starting values: each field keeps a value only when all the items
        /// agree on it.
        /// </summary>
        EquipReportParametersData GetCommonData(IEnumerable<EquipReportParametersFormManagerDataItem> dataItems)
        {
            return new EquipReportParametersData()
            {
                Gmin = OneOrNone(dataItems.Select(i => i.Gmin)),
                Gmax = OneOrNone(dataItems.Select(i => i.Gmax)),
                Temperature = OneOrNone(dataItems.Select(i => i.Temperature)),
                Pressure = OneOrNone(dataItems.Select(i => i.Pressure)),
                Address = OneOrNone(dataItems.Select(i => i.Address)),
                Contract = OneOrNone(dataItems.Select(i => i.Contract)),
                Consumer = OneOrNone(dataItems.Select(i => i.Consumer))
            };
        }

        /// <summary>
        /// Returns Some only when exactly one distinct value is found: ["5","5"] gives Some("5"),
        /// while ["5","7"] or an empty input give None. Nulls compare equal in Distinct, so
        /// all-null input gives Some(null).
        /// </summary>
        VspOptional<string> OneOrNone(IEnumerable<string> a)
        {
            var ar = a.Distinct().ToArray();

            if (ar.Length != 1)
            {
                return VspOptional.None<string>();
            }
            else return VspOptional.Some(ar[0]);
        }
    }
}
