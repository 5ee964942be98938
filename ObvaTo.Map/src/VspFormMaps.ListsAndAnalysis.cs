/*
 * Handles the map form's ribbon commands: opening list, message, report and analysis dialogs for
 * the current selection, and changing map size, node size, address search, GIS field settings,
 * clustering and the splitter layout. The list, message and report handlers return when
 * SelectedItem is null, sort it by runtime type into a measure scheme, node or address set, and
 * pass on the first non-empty set, checked in that order. The analysis handlers open a
 * single-scheme form when the selection is a measure scheme; otherwise they open a multi-scheme
 * form over VspSelectedData, but only when its capability flag is true. The map size, node size
 * and GIS field commands act only when mapControl1.Map is set and store their changes with
 * SaveMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.ViewInfo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Map
{
    public partial class VspFormMaps : VspForm, ISubscriberToCollection
    {
        /// <summary>
        /// Opens the measure scheme list as a selection dialog for the selected scheme, node or
        /// address. The owner is Params.PreviousForm, not this.ParentForm.
        /// </summary>
        private void barNewMeasureSchemeList_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (SelectedItem == null)
            {
                return;
            }

            // Each set holds at most the one selected item. They are tested scheme first, then
            // node, then address, so a scheme takes priority if an item matches more than one
            // type.
            HashSet<DbMeasureScheme> ms = new HashSet<DbMeasureScheme>();
            HashSet<DbNode> node = new HashSet<DbNode>();
            HashSet<DbAddress> addr = new HashSet<DbAddress>();
            if (this.SelectedItem is DbMeasureScheme dbMeasureScheme)
            {
                ms.Add(dbMeasureScheme);
            }

            if (this.SelectedItem is DbNode dbNode)
            {
                node.Add(dbNode);
            }

            if (this.SelectedItem is DbAddress dbAddress)
            {
                addr.Add(dbAddress);
            }

            if (ms.Count > 0)
            {
                VspSelectedData data = new VspSelectedData(ms);
                VspFormManager.OpenForm<VspFormMeasureSchemeList>(Params.PreviousForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Selection, new object[] { data });
            }
            else
            {
                if (node.Count > 0)
                {
                    VspSelectedData data = new VspSelectedData(node);
                    VspFormManager.OpenForm<VspFormMeasureSchemeList>(Params.PreviousForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Selection, new object[] { data });
                }
                else
                {
                    // Any other item type matches none of the sets, and no form opens.
                    if (addr.Count > 0)
                    {
                        VspSelectedData data = new VspSelectedData(addr);
                        VspFormManager.OpenForm<VspFormMeasureSchemeList>(Params.PreviousForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Selection, new object[] { data });
                    }
                }
            }
        }

        /// <summary>
        /// Works like the measure scheme list handler but opens VspFormEquipList, with the same
        /// owner, selection reason and type priority.
        /// </summary>
        private void barNewEquipList_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (SelectedItem == null)
            {
                return;
            }

            HashSet<DbMeasureScheme> ms = new HashSet<DbMeasureScheme>();
            HashSet<DbNode> node = new HashSet<DbNode>();
            HashSet<DbAddress> addr = new HashSet<DbAddress>();
            if (this.SelectedItem is DbMeasureScheme dbMeasureScheme)
            {
                ms.Add(dbMeasureScheme);
            }

            if (this.SelectedItem is DbNode dbNode)
            {
                node.Add(dbNode);
            }

            if (this.SelectedItem is DbAddress dbAddress)
            {
                addr.Add(dbAddress);
            }

            if (ms.Count > 0)
            {
                VspSelectedData data = new VspSelectedData(ms);
                VspFormManager.OpenForm<VspFormEquipList>(Params.PreviousForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Selection, new object[] { data });
            }
            else
            {
                if (node.Count > 0)
                {
                    VspSelectedData data = new VspSelectedData(node);
                    VspFormManager.OpenForm<VspFormEquipList>(Params.PreviousForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Selection, new object[] { data });
                }
                else
                {
                    if (addr.Count > 0)
                    {
                        VspSelectedData data = new VspSelectedData(addr);
                        VspFormManager.OpenForm<VspFormEquipList>(Params.PreviousForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Selection, new object[] { data });
                    }
                }
            }
        }

        /// <summary>
        /// Changes the map size only on an explicit Yes. No and Cancel both leave the map as it is.
        /// </summary>
        private void MapSize_ItemClick(object sender, ItemClickEventArgs e)
        {
            DialogResult result = XtraMessageBox.Show(this.ParentForm, "Вы действительно хотите задать размер карты?",
                VspFormManager.AppCaptionName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                // The map size is set before SaveMap, so the stored map includes the new size.
                if (mapControl1.Map != null)
                {
                    mapControl1.Map.SetMapSize();
                    SaveMap();
                }
            }
        }

        /// <summary>
        /// Passes the current SizeUzl to a numeric parameter form and treats a null result as
        /// cancel, leaving the size unchanged.
        /// </summary>
        private void MapNodeSize_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (mapControl1.Map != null)
            {
                object obj = VspFormManager.OpenForm<VspFormNumParam>(this.ParentForm, VspFormShowTypeEnum.Form,
                    VspFormReasonTypeEnum.None, mapControl1.Map.SizeUzl);
                if (obj != null)
                {
                    // The returned object is converted with Convert.ToInt32, so any value
                    // convertible to Int32 is accepted. The size is saved before the nodes are
                    // redrawn with UpdateUzlSize.
                    mapControl1.Map.SizeUzl = Convert.ToInt32(obj);
                    SaveMap();
                    mapControl1.Map.UpdateUzlSize();
                    // GIS info is refreshed only in GIS mode, because in other modes it is not
                    // shown.
                    if (mapMode == MapMode.Gis)
                    {
                        UpdateGisInfo();
                    }
                }
            }
        }

        private void FindAddress_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Searching needs the street table to be initialised, so the command does nothing
            // until isTableInit is true. The search starts with an empty string.
            if (mapControl1.Map != null && mapControl1.Map.isTableInit)
            {
                mapControl1.Map.FindStreet("");
            }
        }

        private void GisFieldsSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (mapControl1.Map != null)
            {
                // Only an OK result saves the map and marks the GIS connection as configured. Any
                // other result leaves isGisCon unchanged.
                DialogResult result = mapControl1.Map.OpenStreetDefines();
                if (result == DialogResult.OK)
                {
                    SaveMap();
                    isGisCon = true;
                }
            }
        }

        private void SinStreet()
        {
        }

        /// <summary>
        /// Keeps the left panel at four fifths of the container width on every resize. Integer
        /// division runs first, so a width of 1003 gives 1003 / 5 = 200, then 200 * 4 = 800.
        /// </summary>
        private void splitContainerControl1_Resize(object sender, EventArgs e)
        {
            splitContainerControl1.SplitterPosition = splitContainerControl1.Width / 5 * 4;
        }

        /// <summary>
        /// Opens the user system message dialog for the selection. Each selected object is
        /// converted with SystemMessageShowObject.FormDb, and the resulting array is passed as the
        /// form's parameters.
        /// </summary>
        private void barButtonItem1_ItemClick_1(object sender, ItemClickEventArgs e)
        {
            if (SelectedItem == null)
            {
                return;
            }

            HashSet<DbMeasureScheme> ms = new HashSet<DbMeasureScheme>();
            HashSet<DbNode> node = new HashSet<DbNode>();
            HashSet<DbAddress> addr = new HashSet<DbAddress>();
            if (this.SelectedItem is DbMeasureScheme dbMeasureScheme)
            {
                ms.Add(dbMeasureScheme);
            }

            if (this.SelectedItem is DbNode dbNode)
            {
                node.Add(dbNode);
            }

            if (this.SelectedItem is DbAddress dbAddress)
            {
                addr.Add(dbAddress);
            }

            if (ms.Count > 0)
            {
                VspFormManager.OpenForm<VspFormSystemMessageUser>(this.ParentForm, VspFormShowTypeEnum.Dialog,
                    VspFormReasonTypeEnum.None, ms.Select(it => SystemMessageShowObject.FormDb(it)).ToArray());
            }
            else
            {
                if (node.Count > 0)
                {
                    VspFormManager.OpenForm<VspFormSystemMessageUser>(this.ParentForm, VspFormShowTypeEnum.Dialog,
                        VspFormReasonTypeEnum.None, node.Select(it => SystemMessageShowObject.FormDb(it)).ToArray());
                }
                else
                {
                    if (addr.Count > 0)
                    {
                        VspFormManager.OpenForm<VspFormSystemMessageUser>(this.ParentForm, VspFormShowTypeEnum.Dialog,
                            VspFormReasonTypeEnum.None, addr.Select(it => SystemMessageShowObject.FormDb(it)).ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Applies only when the map is an OpenStreetMap. Other map types leave both the clustering
        /// and the caption untouched.
        /// </summary>
        private void barCheckItemCluster_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (mapControl1.Map is OpenStreetMap googleOpenStreetMap)
            {
                googleOpenStreetMap.ClusterItem = barCheckItemCluster.Checked;

                // The caption names the action the next click will perform, so it reads "disable"
                // while grouping is on.
                if (googleOpenStreetMap.ClusterItem)
                {
                    barCheckItemCluster.Caption = "Отключить группировку";
                }
                else
                {
                    barCheckItemCluster.Caption = "Включить группировку";
                }
            }
        }

        /// <summary>
        /// Sends the first non-empty set to VspFormCommonHelper.ShowReportFiles, using the same
        /// scheme, node, address priority as the list handlers.
        /// </summary>
        private void barButtonItem1_ItemClick_2(object sender, ItemClickEventArgs e)
        {
            if (SelectedItem == null)
            {
                return;
            }

            HashSet<DbMeasureScheme> ms = new HashSet<DbMeasureScheme>();
            HashSet<DbNode> node = new HashSet<DbNode>();
            HashSet<DbAddress> addr = new HashSet<DbAddress>();
            if (this.SelectedItem is DbMeasureScheme dbMeasureScheme)
            {
                ms.Add(dbMeasureScheme);
            }

            if (this.SelectedItem is DbNode dbNode)
            {
                node.Add(dbNode);
            }

            if (this.SelectedItem is DbAddress dbAddress)
            {
                addr.Add(dbAddress);
            }

            if (ms.Count > 0)
            {
                VspFormCommonHelper.ShowReportFiles(new VspSelectedData(ms));
            }
            else
            {
                if (node.Count > 0)
                {
                    VspFormCommonHelper.ShowReportFiles(new VspSelectedData(node));
                }
                else
                {
                    if (addr.Count > 0)
                    {
                        VspFormCommonHelper.ShowReportFiles(new VspSelectedData(addr));
                    }
                }
            }
        }

        /// <summary>
        /// A measure scheme selection opens the single-scheme temperature graph. Any other
        /// selection opens the multi-scheme form, but only when some scheme under it allows
        /// temperature graphs.
        /// </summary>
        private void barAnalysisTemperatureGraph_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (SelectedItem == null)
            {
                return;
            }

            HashSet<DbMeasureScheme> ms = new HashSet<DbMeasureScheme>();
            if (this.SelectedItem is DbMeasureScheme dbMeasureScheme)
            {
                ms.Add(dbMeasureScheme);
            }

            // The VspSelectedData is built from the whole SelectedItem even when a single scheme
            // is handled, so it can cover schemes under a node or address.
            VspSelectedData selected = new VspSelectedData(SelectedItem);
            // Count is 1 exactly when SelectedItem is a DbMeasureScheme, because the set holds at
            // most one item.
            if (ms.Count == 1)
            {
                VspFormManager.OpenForm<VspFormAnalysisTemperatureGraph>(this.ParentForm, VspFormShowTypeEnum.Dialog,
                    VspFormReasonTypeEnum.Form, ms.First());
            }
            else
            {
                if (selected.HasAnyMeasureSchemeWithAllowTemperatureGraph)
                {
                    VspFormManager.OpenForm<VspFormAnalysisTemperatureGraphs>(this.ParentForm, VspFormShowTypeEnum.Dialog,
                        VspFormReasonTypeEnum.Form, selected);
                }
            }
        }

        /// <summary>
        /// Same pattern as the temperature graph handler, with the regime consumption form for one
        /// scheme and the plural form gated by HasAnyMeasureSchemeForAnalysisRegimeComsumption.
        /// </summary>
        private void barAnalysisRegimeConsumption_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (SelectedItem == null)
            {
                return;
            }

            HashSet<DbMeasureScheme> ms = new HashSet<DbMeasureScheme>();
            if (this.SelectedItem is DbMeasureScheme dbMeasureScheme)
            {
                ms.Add(dbMeasureScheme);
            }

            VspSelectedData selected = new VspSelectedData(SelectedItem);
            if (ms.Count == 1)
            {
                VspFormManager.OpenForm<VspFormAnalysisRegimeConsumption>(this.ParentForm, VspFormShowTypeEnum.Dialog,
                    VspFormReasonTypeEnum.Form, ms.First());
            }
            else
            {
                if (selected.HasAnyMeasureSchemeForAnalysisRegimeComsumption)
                {
                    VspFormManager.OpenForm<VspFormAnalysisRegimeConsumptions>(this.ParentForm, VspFormShowTypeEnum.Dialog,
                        VspFormReasonTypeEnum.Form, selected);
                }
            }
        }

        /// <summary>
        /// Same pattern for hot water quality. The single-scheme form gets the scheme, and the
        /// multi-scheme form gets the VspSelectedData when HasAnyMeasureSchemeForAnalysisQualityHws
        /// is true.
        /// </summary>
        private void barAnalysisQualityHws_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (SelectedItem == null)
            {
                return;
            }

            HashSet<DbMeasureScheme> ms = new HashSet<DbMeasureScheme>();
            if (this.SelectedItem is DbMeasureScheme dbMeasureScheme)
            {
                ms.Add(dbMeasureScheme);
            }

            VspSelectedData selected = new VspSelectedData(SelectedItem);

            if (ms.Count == 1)
            {
                VspFormManager.OpenForm<VspFormAnalysisQualityHws>(this.ParentForm, VspFormShowTypeEnum.Dialog,
                    VspFormReasonTypeEnum.Form, ms.First());
            }
            else
            {
                if (selected.HasAnyMeasureSchemeForAnalysisQualityHws)
                {
                    VspFormManager.OpenForm<VspFormAnalysisQualitysHws>(this.ParentForm, VspFormShowTypeEnum.Dialog,
                        VspFormReasonTypeEnum.Form, selected);
                }
            }
        }

        /// <summary>
        /// Only a measure scheme selection opens general analysis. A null or other item fails the
        /// type pattern and does nothing.
        /// </summary>
        private void barAnalysis_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (SelectedItem is DbMeasureScheme measureScheme)
            {
                VspFormManager.OpenForm<VspFormAnalysis>(this.ParentForm, VspFormShowTypeEnum.Dialog,
                    VspFormReasonTypeEnum.None, measureScheme);
            }
        }

        /// <summary>
        /// Returns immediately when the analysis right UsAS01_Analysis is denied.
        /// </summary>
        private void barAnalysisSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (VspClient.Default.UserRights.Deny(UserRightEnum.UsAS01_Analysis))
            {
                return;
            }

            VspSelectedData selected = new VspSelectedData(SelectedItem);

            // The settings dialog opens only if the selection contains at least one measure scheme
            // and the Allow check on the same right also succeeds.
            if (selected.HasAnyMeasureScheme)
            {
                if (VspClient.Default.UserRights.Allow(UserRightEnum.UsAS01_Analysis))
                {
                    VspFormManager.OpenForm<VspFromMeasureSchemesAnalysisSettings>(this.ParentForm, VspFormShowTypeEnum.Dialog,
                        VspFormReasonTypeEnum.None, selected);
                }
            }
        }

        /// <summary>
        /// Releases the designer component container only on explicit disposal, not when called
        /// from a finalizer, and then lets the base form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
