/*
 * Manages a group operation that assigns a temperature graph, an outside-temperature placement and
 * an analysis type to several measure schemes. UpdateDataDict caches these three values for
 * schemes whose system type allows temperature graphs, and FillDataRow shows them as text. For
 * several schemes, OnOpen shows a dialog pre-filled with the values they share. OnReset builds a
 * result that clears all three values. OnProcessResult writes the result to every selected scheme
 * in one unit of work and commits once.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers
{
    public class MeasureSchemeTemperatureGraphFormManager : MeasureSchemeGroupOperationFormManager<MeasureSchemeTemperatureGraphFormManagerDataItem>
    {
        /// <summary>
        /// Read-only text columns filled with entity names and the analysis type's description.
        /// </summary>
        private System.Data.DataColumn cTemperatureGraph;
        private System.Data.DataColumn cTemperatureOutside;
        private System.Data.DataColumn cAnalysisType;

        public override bool IsResetEnabled()
        {
            return true;
        }

        /// <summary>
        /// A new scheme is cached only when it has a NodeEquipId, a loadable scheme file and a
        /// system type that SchemeHelper.AllowTemperatureGraph accepts. Other schemes get no entry,
        /// and OnOpen and OnReset ignore them. A cached scheme keeps its scheme info but has the
        /// three values read again from the entity.
        /// </summary>
        protected override void UpdateDataDict()
        {
            foreach (var measureScheme in DataSet.Distinct().ToHashSet())
            {
                if (!DataDict.ContainsKey(measureScheme))
                {
                    if (measureScheme.NodeEquipId != null)
                    {
                        var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId));
                        if (schemeInfo != null && SchemeHelper.AllowTemperatureGraph(schemeInfo.SystemType))
                        {
                            DataDict[measureScheme] = new MeasureSchemeTemperatureGraphFormManagerDataItem()
                                {
                                    SchemeInfoData = schemeInfo,
                                    TemperatureGraph = measureScheme.TemperatureGraphId,
                                    TemperatureOutside = measureScheme.TemperatureOutsideId,
                                    AnalysisType = (TemperatureGraphAnalysisTypeEnum) measureScheme.TemperatureGraphAnalysisType,
                                };
                        }
                    }
                }
                else
                {
                    DataDict[measureScheme].TemperatureGraph = measureScheme.TemperatureGraphId;
                    DataDict[measureScheme].TemperatureOutside = measureScheme.TemperatureOutsideId;
                    DataDict[measureScheme].AnalysisType = (TemperatureGraphAnalysisTypeEnum) measureScheme.TemperatureGraphAnalysisType;
                }
            }
        }

        public override Image GetFormIcon()
        {
            return Resources.Menu_TemperatureGraph_16x16;
        }

        public override void InitTable()
        {
            base.InitTable();

            // Columns are added in this order: placement, graph, analysis type.
            cTemperatureOutside = Table.AddColumn("TemperatureOutside", "Размещение", typeof(string), @readonly: true);
            cTemperatureGraph = Table.AddColumn("TemperatureGraph", "График", typeof(string), @readonly: true);
            cAnalysisType = Table.AddColumn("AnalysisType", "Тип контроля", typeof(string), @readonly: true);
        }

        protected override void FillDataRow(System.Data.DataRow row, DbMeasureScheme measureScheme, MeasureSchemeTemperatureGraphFormManagerDataItem dataItem)
        {
            base.FillDataRow(row, measureScheme, dataItem);

            // Empty strings are shown when there is no cache entry or when the graph or placement
            // is unset.
            var tempGraphName = string.Empty;
            var tempOutsideName = string.Empty;
            var analysisType = string.Empty;
            if (dataItem != null)
            {
                if (DataDict[measureScheme].TemperatureGraph != null)
                    tempGraphName = DataDict[measureScheme].TemperatureGraph.Name;
                if (DataDict[measureScheme].TemperatureOutside != null)
                    tempOutsideName = DataDict[measureScheme].TemperatureOutside.Name;
                // The text comes from GetDescription on the cached enum value.
                analysisType = DataDict[measureScheme].AnalysisType.GetDescription();
            }
            row.SetValue(cTemperatureGraph, tempGraphName);
            row.SetValue(cTemperatureOutside, tempOutsideName);
            row.SetValue(cAnalysisType, analysisType);
        }

        /// <summary>
        /// Fetches the schemes, graph and placement again by Id in a fresh unit of work, so every
        /// assigned object belongs to that session. A null graph or placement clears the reference.
        /// Each scheme gets the same three values and is stamped through UpdateItemStatus with the
        /// time and user read once.
        /// </summary>
        public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker)
        {
            if (result != null && result.Data != null)
            {
                if (result.Data is MeasureSchemeTemperatureGraphManagerFormResult formResult)
                {
                    // Declared with using, so the session is disposed when the enclosing block
                    // ends, after CommitChanges.
                    using var tempSession = VspClient.Default.CreateUnitOfWork(true);
                    var currentTime = tempSession.GetSystemTimeUtc();
                    var user = tempSession.GetObjectByKey<DbUser>(VspClient.Default.UserId);
                    var ids = formResult.SelectedSchemes.Select(s => s.Id).ToArray();
                    var schemes = tempSession.Query<DbMeasureScheme>().Where(s => ids.Contains(s.Id)).ToArray();
                    var tempGraph = formResult.TemperatureGraph != null ? tempSession.GetObjectByKey<DbTemperatureGraph>(formResult.TemperatureGraph.Id) : null;
                    var tempOutside = formResult.TemperatureOutside != null ? tempSession.GetObjectByKey<DbTemperatureOutside>(formResult.TemperatureOutside.Id) : null;
                    var counter = 0;
                    foreach (var measureScheme in schemes)
                    {
                        counter++;
                        // Computed in double and then truncated: with three schemes, 33.3 becomes
                        // 33, then 66, then 100.
                        var progressValue = counter * 100d / schemes.Length;

                        measureScheme.TemperatureGraphAnalysisType = (int) formResult.AnalysisType;
                        measureScheme.TemperatureGraphId = tempGraph;
                        measureScheme.TemperatureOutsideId = tempOutside;

                        UpdateItemStatus(measureScheme, currentTime, user);

                        worker.SetProgress((int) progressValue);
                    }

                    tempSession.CommitChanges();
                }
            }

            // Ok is returned even when Data is not a temperature graph result and nothing changed.
            return GroupOperationManagerProcessingResult.Ok();
        }

        public override GroupOperationManagerFormResult OnReset()
        {
            // The filter is not materialized; it runs again whenever SelectedSchemes is
            // enumerated.
            var selectedSchemes = GetSelectedItems().Where(scheme => DataDict.ContainsKey(scheme));
            if (selectedSchemes.Any() && XtraMessageBox.Show(Form.ParentForm, "Очистить настройки графиков для всех выбранных точек учета?", VspFormManager.AppCaptionName,
                                                             MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // None and two nulls make OnProcessResult clear the settings of every selected
                // scheme.
                var res = new MeasureSchemeTemperatureGraphManagerFormResult()
                    {
                        AnalysisType = TemperatureGraphAnalysisTypeEnum.None,
                        TemperatureOutside = null,
                        TemperatureGraph = null,
                        SelectedSchemes = selectedSchemes
                    };
                return new GroupOperationManagerFormResult(res, true);
            }

            return GroupOperationManagerFormResult.NoResult();
        }

        public override GroupOperationManagerFormResult OnOpen()
        {
            var selectedSchemes = GetSelectedItems().Where(scheme => DataDict.ContainsKey(scheme)).ToArray();
            if (selectedSchemes.Length > 0)
            {
                // A single scheme is edited in its own form on the TemperatureGraph page; no
                // result is returned.
                if (selectedSchemes.Length == 1)
                {
                    var firstScheme = selectedSchemes.First();
                    VspFormManager.OpenForm<VspFormMeasureScheme>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, firstScheme, "TemperatureGraph");
                }
                else
                {
                    // A value is common only if all selected schemes agree on it. Two schemes on
                    // graph G and one on graph H give two distinct graphs, so the dialog starts
                    // with no graph. If none of the three has a graph, the single distinct value
                    // is null as well.
                    var selectedSchemesTempGraphs = selectedSchemes.Select(scheme => DataDict[scheme].TemperatureGraph).Distinct().ToArray();
                    var selectedSchemesTempOutsides = selectedSchemes.Select(scheme => DataDict[scheme].TemperatureOutside).Distinct().ToArray();
                    var selectedSchemesAnalysisTypes = selectedSchemes.Select(scheme => DataDict[scheme].AnalysisType).Distinct().ToArray();
                    var commonTempGraph = selectedSchemesTempGraphs.Length == 1 ? selectedSchemesTempGraphs[0] : null;
                    var commonTempOutside = selectedSchemesTempOutsides.Length == 1 ? selectedSchemesTempOutsides[0] : null;
                    // An analysis type that is not shared starts as None.
                    var commonAnalysisType = selectedSchemesAnalysisTypes.Length == 1 ? selectedSchemesAnalysisTypes[0] : TemperatureGraphAnalysisTypeEnum.None;

                    var openFormParams = new MeasureSchemeGroupTemperatureGraphForm.TGFormParams
                        {
                            AnalysisType = commonAnalysisType,
                            TemperatureOutside = commonTempOutside,
                            TemperatureGraph = commonTempGraph
                        };
                    var formResult = VspFormManager.OpenForm<MeasureSchemeGroupTemperatureGraphForm>(Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, openFormParams);
                    // A null or differently typed dialog return leads to NoResult.
                    if (formResult != null)
                    {
                        if (formResult is MeasureSchemeGroupTemperatureGraphForm.TGFormResult tgFormResult)
                        {
                            var res = new MeasureSchemeTemperatureGraphManagerFormResult()
                                {
                                    AnalysisType = tgFormResult.AnalysisType,
                                    TemperatureGraph = tgFormResult.TemperatureGraph,
                                    TemperatureOutside = tgFormResult.TemperatureOutside,
                                    SelectedSchemes = selectedSchemes
                                };
                            return new GroupOperationManagerFormResult(res, true);
                        }
                    }
                }
            }

            return GroupOperationManagerFormResult.NoResult();
        }
    }
}
