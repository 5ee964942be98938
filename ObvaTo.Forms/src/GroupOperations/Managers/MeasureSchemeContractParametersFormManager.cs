/*
 * Sets contract parameters on many measure schemes at once. UpdateDataDict loads each scheme's
 * system type and contract properties as optional values, and the grid shows the contract number.
 * OnOpen either opens a single scheme's own form or shows a dialog prefilled with the values all
 * selected schemes share. OnProcessResult then writes only the values the dialog left set into
 * each scheme's contract properties, inside one unit of work that is committed at the end. None
 * thus means "no common value" on the way in and "leave unchanged" on the way out.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    /// <summary>
    /// Shared shape for the per-scheme item, the dialog input and the dialog output, so the
    /// dialog's result can be saved field by field by SaveToPropertiesScope.
    /// </summary>
    public class ContractParametersData
    {
        public VspOptional<String> Number { get; set; }
        public VspOptional<double?> ThermalPowerSO { get; set; }
        public VspOptional<double?> ThermalPowerSV { get; set; }
        public VspOptional<double?> ThermalPowerGVS { get; set; }
        public VspOptional<double?> ThermalPowerLosses { get; set; }
        public VspOptional<double?> ThermalPowerLossesGVS { get; set; }
        public VspOptional<double?> ExpenseVolumeGVS { get; set; }
        public VspOptional<double?> TemperatureIndoor { get; set; }
    }

    public class MeasureSchemeContractParametersDataItem : ContractParametersData
    {
        /// <summary>
        /// Taken from the scheme's stored scheme info, or Unknown when that info cannot be loaded.
        /// In this code it only feeds IsHeat.
        /// </summary>
        public SchemeSystemTypeEnum SystemType { get; set; }
    }

    public class MeasureSchemeContractParametersFormOptions : ContractParametersData
    {
        /// <summary>
        /// True only when every item passed to GetCommonDataItem has a heat system. With no items
        /// at all, All yields true.
        /// </summary>
        public bool IsHeat { get; set; }
    }

    /// <summary>
    /// Carries the dialog output from OnOpen to OnProcessResult, together with the schemes that
    /// were selected when the dialog opened.
    /// </summary>
    public class MeasureSchemeContractParametersFormResult
    {
        public ContractParametersData ContractParametersData { get; set; }
        public IEnumerable<DbMeasureScheme> SelectedSchemes { get; set; }
    }


    public class MeasureSchemeContractParametersFormManager : MeasureSchemeGroupOperationFormManager<MeasureSchemeContractParametersDataItem>
    {
        /// <summary>
        /// Created by InitTable and filled by FillDataRow.
        /// </summary>
        DataColumn cNumber;

        public override void InitTable()
        {
            base.InitTable();
            this.cNumber = VspDataHelper.AddColumn(this.Table, "Number", "Номер договора", typeof(string), true, false);

        }

        protected override void FillDataRow(DataRow row, DbMeasureScheme scheme, MeasureSchemeContractParametersDataItem dataItem)
        {
            base.FillDataRow(row, scheme, dataItem);
            if (dataItem != null)
            {
                // The number is read from DataDict for the scheme, and a None number leaves the
                // cell null.
                VspDataHelper.SetValue(row, this.cNumber, this.DataDict[scheme].Number.TryGetValue(out var number) ? number : null);
            }
        }

        public override Image GetFormIcon()
        {
            return Properties.Resources.Menu_Contract_16x16;
        }

        protected override void UpdateDataDict()
        {
            // Each scheme is handled once, its file store and contract properties are loaded, and
            // its dictionary entry is replaced with fresh values.
            foreach (DbMeasureScheme scheme in DataSet.Distinct().ToHashSet())
            {
                var si = SchemeInfo.Load(FileStore.FromDatabase(scheme.SchemeId));
                var p = MeasureSchemePropertiesContract.FromDb(Form.Session, scheme);
                var item = new MeasureSchemeContractParametersDataItem()
                {
                    SystemType = si != null ? si.SystemType : SchemeSystemTypeEnum.Unknown,
                    Number = ToOptional(p.Number),
                    ExpenseVolumeGVS = ToOptional(p.ExpenseVolumeGVS),
                    TemperatureIndoor = ToOptional(p.TemperatureIndoor),
                    ThermalPowerGVS = ToOptional(p.ThermalPowerGVS),
                    ThermalPowerLosses = ToOptional(p.ThermalPowerLosses),
                    ThermalPowerLossesGVS = ToOptional(p.ThermalPowerLossesGVS),
                    ThermalPowerSO = ToOptional(p.ThermalPowerSO),
                    ThermalPowerSV = ToOptional(p.ThermalPowerSV),
                };
                this.DataDict[scheme] = item;
            }
        }

        /// <summary>
        /// Empty strings are treated like null, so a blank contract number never counts as a common
        /// value in OneOrNone.
        /// </summary>
        private VspOptional<String> ToOptional(String v)
        {
            if(String.IsNullOrEmpty(v))
            {
                return VspOptional.None<String>();
            }
            return VspOptional.Some(v);
        }
        private VspOptional<double?> ToOptional(double? v)
        {
            if (v == null)
            {
                return VspOptional.None<double?>();
            }
            return VspOptional.Some((double?)v.Value);
        }

        public override GroupOperationManagerFormResult OnOpen()
        {
            IEnumerable<DbMeasureScheme> selectedSchemes = this.GetSelectedItems();
            int selectedSchemeCount = selectedSchemes.Count();
            if(selectedSchemeCount > 0)
            {
                if( selectedSchemeCount == 1)
                {
                    DbMeasureScheme selectedScheme = selectedSchemes.First();
                    VspFormManager.OpenForm<VspFormMeasureScheme>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, selectedScheme, "Contract");
                }
                else
                {
                    // Schemes missing from DataDict are skipped, so the prefill reflects only
                    // loaded schemes while the update still targets every selected one.
                    MeasureSchemeContractParametersDataItem[] items = selectedSchemes.Where(s => this.DataDict.ContainsKey(s))
                        .Select(s => this.DataDict[s])
                        .ToArray();
                    MeasureSchemeContractParametersFormOptions commonDataItem = GetCommonDataItem(items);
                    Object result = VspFormManager.OpenForm<MeasureSchemeContractParametersForm>(this.Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, commonDataItem);
                    if(result != null)
                    {
                        // The options object passed in derives from ContractParametersData, so
                        // returning it passes this check. Null or any other type gives NoResult.
                        if(result is ContractParametersData)
                        {
                            var data = new MeasureSchemeContractParametersFormResult() { ContractParametersData = result as ContractParametersData, SelectedSchemes = selectedSchemes };
                            return new GroupOperationManagerFormResult(data, startProcessing: true);
                        }
                    }
                }
            }
            return GroupOperationManagerFormResult.NoResult();
        }

        private VspOptional<T> GetNone<T>()
        {
            return VspOptional.None<T>();
        }

        /// <summary>
        /// Each parameter is reduced to one value with OneOrNone. For example, numbers "12", "12",
        /// "12" give Some("12"), while "12" and "15" give None.
        /// </summary>
        private MeasureSchemeContractParametersFormOptions GetCommonDataItem(MeasureSchemeContractParametersDataItem[] dataItems)
        {
            var item = new MeasureSchemeContractParametersFormOptions();
            item.IsHeat = dataItems.All(i => SchemeHelper.IsHaveHeat(i.SystemType));
            item.Number = OneOrNone(dataItems.Select(i => i.Number));
            item.ExpenseVolumeGVS = OneOrNone(dataItems.Select(i => i.ExpenseVolumeGVS));
            item.TemperatureIndoor = OneOrNone(dataItems.Select(i => i.TemperatureIndoor));
            item.ThermalPowerGVS = OneOrNone(dataItems.Select(i => i.ThermalPowerGVS));
            item.ThermalPowerLosses = OneOrNone(dataItems.Select(i => i.ThermalPowerLosses));
            item.ThermalPowerLossesGVS = OneOrNone(dataItems.Select(i => i.ThermalPowerLossesGVS));
            item.ThermalPowerSO = OneOrNone(dataItems.Select(i => i.ThermalPowerSO));
            item.ThermalPowerSV = OneOrNone(dataItems.Select(i => i.ThermalPowerSV));
            return item;
        }

        private VspOptional<T> OneOrNone<T>(IEnumerable<VspOptional<T>> a)
        {
            // Distinct relies on VspOptional's equality. Exactly one distinct value is returned as
            // it is, and that value is None when every input is None. An empty input or any
            // disagreement gives None.
            var distinctItems = a.Distinct().ToArray();
            if (distinctItems.Length != 1)
            {
                return VspOptional.None<T>();
            }
            return distinctItems[0];
        }

        public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker)
        {
            if(result != null && result.Data != null)
            {
                var formResult = result.Data as MeasureSchemeContractParametersFormResult;
                if (formResult != null)
                {
                    // Everything runs in a fresh unit of work. The schemes are queried again by id
                    // so that the contract changes and status updates are tracked in this unit of
                    // work and reach the database through its CommitChanges.
                    using (UnitOfWork tempUnitOfWork = VspClient.Default.CreateUnitOfWork(true))
                    {
                        DateTime currentTime = tempUnitOfWork.GetSystemTimeUtc();
                        DbUser currentUser = tempUnitOfWork.GetObjectByKey<DbUser>(VspClient.Default.UserId);
                        int[] ids = formResult.SelectedSchemes.Select(s => s.Id).ToArray();
                        DbMeasureScheme[] currentSchemes = tempUnitOfWork.Query<DbMeasureScheme>().Where(s => ids.Contains(s.Id)).ToArray();
                        int current = 0;
                        var updated = new List<DbMeasureScheme>();
                        foreach(DbMeasureScheme dbScheme in currentSchemes)
                        {
                            current++;
                            // Progress is a percentage of the re-queried schemes: the 3rd scheme
                            // of 4 gives 75.
                            double progress = current * 100.0 / currentSchemes.Length;
                            worker.SetProgress((int)progress);
                            if(dbScheme != null )
                            {
                                MeasureSchemePropertiesContract contract = MeasureSchemePropertiesContract.FromDb(tempUnitOfWork, dbScheme);
                                SaveToPropertiesScope(formResult.ContractParametersData, contract);
                                contract.Save(tempUnitOfWork);
                                updated.Add(dbScheme);
                            }
                        }
                        // Status updates run only after every contract has been saved, and only
                        // for schemes that were processed, all with the same time and user.
                        foreach(var dbScheme in updated)
                        {
                            UpdateItemStatus(dbScheme, currentTime, currentUser);
                        }
                        // One commit covers every contract and status change made in this unit of
                        // work.
                        tempUnitOfWork.CommitChanges();
                    }
                }
            }
            // Ok is returned in every case, including when the result carries no form data.
            return GroupOperationManagerProcessingResult.Ok();
            
        }

        /// <summary>
        /// Copies only fields that hold a value, so None leaves the stored value untouched. A Some
        /// that holds null for a numeric field is still written and clears that property. The
        /// single variable v is reused for every numeric out argument.
        /// </summary>
        private void SaveToPropertiesScope(ContractParametersData data, MeasureSchemePropertiesContract contract)
        {
            if (data.Number.TryGetValue(out String number))
            {
                contract.Number = number;
            }
            if (data.ExpenseVolumeGVS.TryGetValue(out double? v))
            {
                contract.ExpenseVolumeGVS = v;
            }
            if (data.TemperatureIndoor.TryGetValue(out v))
            {
                contract.TemperatureIndoor = v;
            }
            if (data.ThermalPowerGVS.TryGetValue(out v))
            {
                contract.ThermalPowerGVS = v;
            }
            if (data.ThermalPowerLosses.TryGetValue(out v))
            {
                contract.ThermalPowerLosses = v;
            }
            if (data.ThermalPowerLossesGVS.TryGetValue(out v))
            {
                contract.ThermalPowerLossesGVS = v;
            }
            if (data.ThermalPowerSO.TryGetValue(out v))
            {
                contract.ThermalPowerSO = v;
            }
            if (data.ThermalPowerSV.TryGetValue(out v))
            {
                contract.ThermalPowerSV = v;
            }
        }
    }
}
