/*
 * Holds a start time, season type, confirmation type and overwrite flag as plain settable values,
 * with no validation or logic.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraWizard;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Utils;

namespace ObvaTo.Forms
{
    public class MeasureSchemeSeasonSettingsForGroupOperation
    {
        public DateTime TimeStart { get; set; }

        public SeasonTypeEnum SeasonType { get; set; }

        public SeasonConfirmEnum ConfirmType { get; set; }

        /// <summary>
        /// Nothing sets defaults, so this starts false and TimeStart starts at DateTime.MinValue.
        /// </summary>
        public bool OverwriteExisting { get; set; }
    };
}
