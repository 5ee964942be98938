/*
 * Builds display names for measuring points and searches nodes and measuring schemes that have map
 * coordinates. FindObjectsOnMap reads the requested item types from the filter and calls the node
 * search, the point search or both, each appending TreeItem entries to one shared list, which is
 * then ordered by text. Both searches load every row of their table with ToArray and filter in
 * memory, keeping only items with latitude and longitude that StatusInfo allows and whose name or
 * address matches the filter text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DevExpress.Xpo;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Models.Builders
{
    [Obfuscation(Exclude = false, Feature = "-rename")]
    public class PointsBuilder
    {
        /// <summary>
        /// Joins name, equipment type, measure system and serial number, adding ", " only when the
        /// text built so far is not blank. Example: name "Boiler", a found type named T, system
        /// number 2 named S and serial "123" give "Boiler, T (S), 123".
        /// </summary>
        public string GetPointFullName(string name, int? equipId, int? equipTypeCode, int? equipSystemNumber, string serialNumber)
        {
            var pointFullName = name;
            if (equipId.HasValue)
            {
                var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)(equipTypeCode ?? 0));
                if (equipType != null)
                {
                    if (!StringHelper.IsNullOrWhiteSpace(pointFullName))
                    {
                        pointFullName += ", ";
                    }

                    pointFullName += equipType.Name;
                    // The system name is appended only when the type lists a system with that
                    // number; otherwise nothing is added.
                    if (equipSystemNumber != null)
                    {
                        var system = equipType.MeasureSystems.FirstOrDefault(c => c.Number == equipSystemNumber.Value);
                        if (system != null)
                        {
                            pointFullName += " (" + system.Name + ")";
                        }
                    }
                }

                if (!StringHelper.IsNullOrWhiteSpace(serialNumber))
                {
                    if (!StringHelper.IsNullOrWhiteSpace(pointFullName))
                    {
                        pointFullName += ", ";
                    }

                    pointFullName += serialNumber;
                }
            }
            else if (equipSystemNumber != null)
            {
                // Without equipment only the system number is shown, so 3 gives " (ИС3)"; with a
                // null name the result starts with a space, and with nothing set the result is
                // null.
                pointFullName += " (ИС" + equipSystemNumber.Value + ")";
            }

            return pointFullName;
        }

        public List<TreeItem> FindObjectsOnMap(SearchFilter filter, UnitOfWork session, StatusInfo statusInfo)
        {
            var arr = new List<TreeItem>();
            if (filter.Types != null)
            {
                if (((IEnumerable<ItemType>)filter.Types).Contains(ItemType.Node))
                {
                    FindNodesOnMap(filter, arr, session, statusInfo);
                }

                if (((IEnumerable<ItemType>)filter.Types).Contains(ItemType.Point))
                {
                    FindPointsOnMap(filter, arr, session, statusInfo);
                }
            }

            // OrderBy is stable, so equal texts keep nodes ahead of points; this final sort
            // replaces the per-type name ordering.
            return arr.OrderBy(r => r.Text).ToList();
        }

        private void FindNodesOnMap(SearchFilter filter, List<TreeItem> list, UnitOfWork session, StatusInfo statusInfo)
        {
            IEnumerable<DbNode> nodes;
            if (filter.WholeWord)
            {
                // Whole-word mode wraps the escaped text in \b boundaries, so regex characters in
                // the text match literally and "Park" matches "Park St" but not "Parkway";
                // CaseSensitive chooses between exact and IgnoreCase matching.
                nodes = session.Query<DbNode>().ToArray().Where(r => r.Latitude.HasValue && r.Longitude.HasValue && statusInfo.IsAllowedNode(r.Id) &&
                                                                      ((r.Name != null && Regex.IsMatch(r.Name, @"\b" + Regex.Escape(filter.Text) + @"\b", filter.CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase)) ||
                                                                      (r.AddressId != null && Regex.IsMatch(r.AddressId.FullName, @"\b" + Regex.Escape(filter.Text) + @"\b", filter.CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase))));
            }
            else
            {
                // Substring mode uses ordinal IndexOf, so "ark" matches "Park"; a match in either
                // the node name or its address full name is enough.
                var comparison = filter.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                nodes = session.Query<DbNode>().ToArray().Where(r => r.Latitude.HasValue && r.Longitude.HasValue && statusInfo.IsAllowedNode(r.Id) &&
                                                                      ((r.Name != null && r.Name.IndexOf(filter.Text, comparison) > -1) ||
                                                                      (r.AddressId != null && r.AddressId.FullName.IndexOf(filter.Text, comparison) > -1)));
            }

            list.AddRange(nodes.OrderBy(r => r.Name).Select(r => new NodeTreeItem(r, statusInfo)));
        }

        private void FindPointsOnMap(SearchFilter filter, List<TreeItem> list, UnitOfWork session, StatusInfo statusInfo)
        {
            IEnumerable<DbMeasureScheme> schemes;
            if (filter.WholeWord)
            {
                // Same matching as the node search, but against the scheme full name and the
                // address of the scheme's node.
                schemes = session.Query<DbMeasureScheme>().ToArray().Where(r => r.Latitude.HasValue && r.Longitude.HasValue && statusInfo.IsAllowedMeasureScheme(r.Id) &&
                                                                               ((r.FullName != null && Regex.IsMatch(r.FullName, @"\b" + Regex.Escape(filter.Text) + @"\b", filter.CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase)) ||
                                                                                (r.NodeId.AddressId != null && Regex.IsMatch(r.NodeId.AddressId.FullName, @"\b" + Regex.Escape(filter.Text) + @"\b", filter.CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase))));
            }
            else
            {
                var comparison = filter.CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
                schemes = session.Query<DbMeasureScheme>().ToArray().Where(r => r.Latitude.HasValue && r.Longitude.HasValue && statusInfo.IsAllowedMeasureScheme(r.Id) &&
                                                                               ((r.FullName != null && r.FullName.IndexOf(filter.Text, comparison) > -1) ||
                                                                                (r.NodeId.AddressId != null && r.NodeId.AddressId.FullName.IndexOf(filter.Text, comparison) > -1)));
            }

            list.AddRange(schemes.OrderBy(r => r.Name).Select(item => new PointTreeItem(item, statusInfo)));
        }
    }
}
