/*
 * Three groups of view settings, each converting to and from a flat string dictionary under its
 * own dotted prefix. The groups are the poll-data depth, a common address-display flag, and
 * web-section toggles with two id lists. Each Load reads only the keys it knows and falls back to
 * a default when a key is absent. It then either returns a new object or assigns it to the owner's
 * property. Each Save overwrites its keys and leaves other keys as they are. Booleans are stored
 * as "True"/"False" text and id lists as JSON arrays.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Data
{
    public class PollDataInfoViewProperties
    {
        #region ==================== Constants

        public const string PrefixViewPollDataInfo = "View.PollDataInfo";

        #endregion

        #region ==================== Properties

        public PollDataTimeBase Depth { get; set; }

        #endregion

        #region ==================== Constructor

        /// <summary>
        /// A null depth throws ArgumentNullException.
        /// </summary>
        public PollDataInfoViewProperties(PollDataTimeBase depth)
        {
            Depth = depth ?? throw new ArgumentNullException(nameof(depth));
        }

        #endregion

        #region ==================== Methods (internal for Properties extension)

        /// <summary>
        /// Reads "View.PollDataInfo.Depth" through PollDataTimeBase.Parse; when the key is missing
        /// the depth is 33 days, the same value Default uses. Only the key's presence is checked,
        /// so a present value goes to Parse as it is.
        /// </summary>
        internal static void Load(IPollDataInfoViewProperties obj, ref Dictionary<string, string> properties)
        {
            // Depth
            const string sDepth = PrefixViewPollDataInfo + ".Depth";
            var view_depth = properties.TryGetValue(sDepth, out var depth)
                ? PollDataTimeBase.Parse(depth)
                : new PollDataTimeDepth(new TimeSpan(33, 0, 0, 0));

            // собрать объект
            obj.PollDataInfoView = new PollDataInfoViewProperties(view_depth);
        }

        internal static void Save(IPollDataInfoViewProperties obj, ref Dictionary<string, string> properties)
        {
            // View.PollDataInfo.
            const string prefix = PrefixViewPollDataInfo + ".";

            // Depth
            var view_depth_name = prefix + nameof(Depth);
            // Requires PollDataInfoView and its Depth to be set, or this throws
            // NullReferenceException. The stored text comes from ToString and is read back by
            // PollDataTimeBase.Parse, so the two must stay compatible.
            properties[view_depth_name] = obj.PollDataInfoView.Depth.ToString();
        }

        #endregion

        #region ==================== Static

        /// <summary>
        /// Shared instance whose Depth setter is public, so changing it changes the default seen by
        /// every user of Default.
        /// </summary>
        public static readonly PollDataInfoViewProperties Default = new PollDataInfoViewProperties(new PollDataTimeDepth(new TimeSpan(33, 0, 0, 0)));

        #endregion
    }


    public class ViewCommonProperties
    {
        #region ==================== Constants

        public const string PrefixViewCommon = "View.Common";

        #endregion

        #region ==================== Properties

        public Boolean HideNodeNameInAddress { get; set; }

        #endregion

        #region ==================== Methods (internal for Properties extension)

        /// <summary>
        /// A missing key gives false. A present value goes through Boolean.Parse, which accepts
        /// "True"/"False" in any letter case and throws FormatException otherwise. Unlike the other
        /// groups, it returns the object instead of assigning it to an owner.
        /// </summary>
        internal static ViewCommonProperties Load(ref Dictionary<string, string> properties)
        {
            // View.Common.
            const string prefix = PrefixViewCommon + ".";

            // HideNodeNameInAddress
            var view_hide_node_name_name = prefix + nameof(HideNodeNameInAddress);
            var view_hide_node_name = properties.TryGetValue(view_hide_node_name_name, out var hide_node_name)
                ? Boolean.Parse(hide_node_name)
                : false;

            // собрать объект
            return new ViewCommonProperties
            {
                HideNodeNameInAddress = view_hide_node_name,
            };
        }

        /// <summary>
        /// Instance method, unlike the static Save of the other groups; writes "True" or "False"
        /// under "View.Common.HideNodeNameInAddress".
        /// </summary>
        internal void Save(ref Dictionary<string, string> properties)
        {
            // View.Common.
            const string prefix = PrefixViewCommon + ".";

            // HideNodeNameInAddress
            var view_hide_node_name_name = prefix + nameof(HideNodeNameInAddress);
            properties[view_hide_node_name_name] = HideNodeNameInAddress.ToString();
        }

        #endregion

        #region ==================== Static

        /// <summary>
        /// All-default instance, with HideNodeNameInAddress false, which is also what Load yields
        /// for an empty dictionary.
        /// </summary>
        public static readonly ViewCommonProperties Default = new ViewCommonProperties();

        #endregion
    }


    public class ViewWebProperties
    {
        #region ==================== Constants

        public const string PrefixViewWeb = "View.Web";

        #endregion

        #region ==================== Properties

        /// <summary>
        /// Every section defaults to visible, so an empty dictionary loads with everything enabled
        /// and both lists empty.
        /// </summary>
        public Boolean Info { get; set; } = true;
        public Boolean MeasureSchemes { get; set; } = true;
        public Boolean Equips { get; set; } = true;
        public Boolean Extra { get; set; } = true;
        public Boolean Map { get; set; } = true;
        public List<Int32> InfoEquipListIds { get; set; } = new List<Int32>();
        public List<Int32> InfoMeasureSchemeListIds { get; set; } = new List<Int32>();

        #endregion

        #region ==================== Methods (internal for Properties extension)

        /// <summary>
        /// Starts from an all-defaults object and overrides only the keys present, so each missing
        /// key keeps true or an empty list. Flag keys carry an ".Enabled" suffix, for example
        /// "View.Web.Map.Enabled", while the list keys have none.
        /// </summary>
        internal static void Load(IViewWebProperties obj, ref Dictionary<string, string> properties)
        {
            // View.Web.
            const string prefix = PrefixViewWeb + ".";

            // читать
            var view_web = new ViewWebProperties();
            {
                // Info.Enabled
                var view_web_info_enabled_name = prefix + nameof(Info) + ".Enabled";
                if (properties.TryGetValue(view_web_info_enabled_name, out var xInfo))
                    view_web.Info = Boolean.Parse(xInfo);

                // MeasureSchemes.Enabled
                var view_web_measure_scheme_enabled_name = prefix + nameof(MeasureSchemes) + ".Enabled";
                if (properties.TryGetValue(view_web_measure_scheme_enabled_name, out var xMeasureSchems))
                    view_web.MeasureSchemes = Boolean.Parse(xMeasureSchems);

                // Equips.Enabled
                var view_web_equip_enabled_name = prefix + nameof(Equips) + ".Enabled";
                if (properties.TryGetValue(view_web_equip_enabled_name, out var xEquips))
                    view_web.Equips = Boolean.Parse(xEquips);

                // Extra.Enabled
                var view_web_extra_enabled_name = prefix + nameof(Extra) + ".Enabled";
                if (properties.TryGetValue(view_web_extra_enabled_name, out var xExtra))
                    view_web.Extra = Boolean.Parse(xExtra);

                // Map.Enabled
                var view_web_map_enabled_name = prefix + nameof(Map) + ".Enabled";
                if (properties.TryGetValue(view_web_map_enabled_name, out var xMap))
                    view_web.Map = Boolean.Parse(xMap);

                // InfoEquipListIds
                var view_info_equip_name = prefix + nameof(InfoEquipListIds);
                // The value must be a JSON array such as "[3,5]"; each element is cast to Int32,
                // so an element that cannot convert throws.
                if (properties.TryGetValue(view_info_equip_name, out var xInfoEquipListIds))
                    view_web.InfoEquipListIds = JArray.Parse(xInfoEquipListIds).Select(it => (Int32)it).ToList();

                // InfoMeasureSchemeListIds
                var view_info_measure_scheme_name = prefix + nameof(InfoMeasureSchemeListIds);
                if (properties.TryGetValue(view_info_measure_scheme_name, out var xInfoMeasureSchemeListIds))
                    view_web.InfoMeasureSchemeListIds = JArray.Parse(xInfoMeasureSchemeListIds).Select(it => (Int32)it).ToList();
            }

            // собрать объект
            obj.ViewWeb = view_web;
        }

        /// <summary>
        /// Writes all seven keys on every call, defaults included, so Load on the saved dictionary
        /// restores the same values. The lists are written with JArray.ToString, whose indented
        /// JSON JArray.Parse reads back.
        /// </summary>
        internal static void Save(IViewWebProperties obj, ref Dictionary<string, string> properties)
        {
            // View.Web.
            var prefix = PrefixViewWeb + ".";

            // Info.Enabled
            var view_web_info_enabled_name = prefix + nameof(Info) + ".Enabled";
            properties[view_web_info_enabled_name] = obj.ViewWeb.Info.ToString();

            // MeasureSchemes.Enabled
            var view_web_measure_scheme_enabled_name = prefix + nameof(MeasureSchemes) + ".Enabled";
            properties[view_web_measure_scheme_enabled_name] = obj.ViewWeb.MeasureSchemes.ToString();

            // Equip.Enabled
            var view_web_equip_enabled_name = prefix + nameof(Equips) + ".Enabled";
            properties[view_web_equip_enabled_name] = obj.ViewWeb.Equips.ToString();

            // Extra.Enabled
            var view_web_extra_enabled_name = prefix + nameof(Extra) + ".Enabled";
            properties[view_web_extra_enabled_name] = obj.ViewWeb.Extra.ToString();

            // Map.Enabled
            var view_web_map_enabled_name = prefix + nameof(Map) + ".Enabled";
            properties[view_web_map_enabled_name] = obj.ViewWeb.Map.ToString();

            // InfoEquipListIds
            var view_web_info_equip_name = prefix + nameof(InfoEquipListIds);
            properties[view_web_info_equip_name] = new JArray(obj.ViewWeb.InfoEquipListIds).ToString();

            // InfoMeasureSchemeListIds
            var view_web_info_measure_scheme_name = prefix + nameof(InfoMeasureSchemeListIds);
            properties[view_web_info_measure_scheme_name] = new JArray(obj.ViewWeb.InfoMeasureSchemeListIds).ToString();
        }

        #endregion

        #region ==================== Static

        /// <summary>
        /// Shared all-defaults instance; its lists and flags are mutable, so changing them alters
        /// the default for every caller.
        /// </summary>
        public static readonly ViewWebProperties Default = new ViewWebProperties();

        #endregion

    }
}
