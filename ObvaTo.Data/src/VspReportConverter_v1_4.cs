/*
 * Upgrades a report template in place by renaming old data member names to paths under "Report".
 * It handles the report itself, every nested report, every control binding and text, and every
 * calculated field. Each is looked up in one mapping table, and the method returns whether
 * anything changed.
 */
using System.Linq;
using DevExpress.XtraReports.UI;

namespace ObvaTo.Data
{
    /// <summary>
    /// Конвертер шаблонов отчетов из версии 1.4 в версию 1.5
    /// </summary>
    public class VspReportConverter_v1_4 : VspReportConverter
    {
        public VspReportConverter_v1_4(XtraReport report) : base(report)
        {
        }

        /// <summary>
        /// Each row holds the old name, its new path in an ordinary report, and its new path in a
        /// report whose DataMember is "Report.Archive".
        /// </summary>
        private static readonly string[][] valuesToReplase = new[] {
            new[] {"Equip", "Report.Archive", "Report.Archive"                                   },
            new[] {"EquipStart", "Report.Start", "Report.Archive.StartOfArchive"                 },
            new[] {"EquipEnd", "Report.End", "Report.Archive.EndOfArchive"                       },
            new[] {"EquipDiff", "Report.Diff", "Report.Archive.DiffOfArchive"                    },
            new[] {"EquipEvents", "Report.ActiveEvents", "Report.ActiveEventsOfArchive"          },
            new[] {"Common", "Report.Common", "Report.Common"                                    },
            new[] {"Settings", "Report.Settings", "Report.Archive.SettingsOfArchive"             },
            new[] {"UnitGroup", "Report.UnitGroup", "Report.Archive.UnitGroupOfArchive"          },
            new[] {"CustomProperty", "Report.CustomProperty", "Report.Archive.CustomPropertyOfArchive" }
        };

        public override bool Convert()
        {
            var isConverted = false;
            // An empty data member becomes "Report". No row's first column equals "Report", so the
            // loop below leaves it as "Report".
            if (report.DataMember.IsNullOrWhiteSpace())
            {
                report.DataMember = "Report";
                isConverted = true;
            }

            foreach (var valuesPair in valuesToReplase)
            {
                if (report.DataMember == valuesPair[0])
                {
                    report.DataMember = valuesPair[1];
                    isConverted = true;
                }
            }

            // Nested reports get the same treatment. Their data members have to be renamed before
            // the control loop, because that loop reads them.
            foreach (var xreport in report.AllControls<XtraReportBase>())
            {
                if (xreport.DataMember.IsNullOrWhiteSpace())
                {
                    xreport.DataMember = "Report";
                    isConverted = true;
                }

                foreach (var valuesPair in valuesToReplase)
                {
                    if (xreport.DataMember == valuesPair[0])
                    {
                        xreport.DataMember = valuesPair[1];
                        isConverted = true;
                    }
                }
            }

            foreach (var control in report.AllControls<XRControl>())
            {
                // This depends on the renaming above: a report that used "Equip" now reads
                // "Report.Archive", and its controls take the third column.
                var isReportArchive = control.Report?.DataMember == "Report.Archive";

                foreach (var valuesPair in valuesToReplase)
                {
                    var pattern = valuesPair[0] + ".";
                    var replacement = (isReportArchive ? valuesPair[2] : valuesPair[1]) + ".";

                    foreach (XRBinding bnd in control.DataBindings)
                    {
                        // The replacement check keeps a second run from prefixing again. For
                        // example, "Common.Name" becomes "Report.Common.Name" once, and without
                        // the check the next pass would make it "Report.Report.Common.Name".
                        if (bnd.DataMember.Contains(pattern) && !bnd.DataMember.Contains(replacement))
                        {
                            bnd.Assign(bnd.DataSource, bnd.DataMember.Replace(pattern, replacement));
                            isConverted = true;
                        }
                    }

                    if (control.Text.Contains(pattern) && !control.Text.Contains(replacement))
                    {
                        control.Text = control.Text.Replace(pattern, replacement);
                        isConverted = true;
                    }
                }
            }

            // Calculated fields follow the same rule as reports: an empty data member becomes
            // "Report", and exact old names are mapped by the second column.
            foreach (var calcField in report.CalculatedFields)
            {
                if (calcField.DataMember.IsNullOrWhiteSpace())
                {
                    calcField.DataMember = "Report";
                    isConverted = true;
                }

                foreach (var valuesPair in valuesToReplase)
                {
                    if (calcField.DataMember == valuesPair[0])
                    {
                        calcField.DataMember = valuesPair[1];
                        isConverted = true;
                    }
                }
            }
            return isConverted;
        }
    }
}
