/*
 * Upgrades a report template in place and reports whether anything changed. It first adds a "page
 * X of Y" counter to the top margin band if none is present. It then replaces each Text binding to
 * a parameters data source with fixed text or with a [Settings.…] placeholder expression. Running
 * it again on a converted template changes nothing and returns false.
 */
using System;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Native.Parameters;
using DevExpress.XtraReports.UI;

namespace ObvaTo.Data
{
    /// <summary>
    /// Конвертер шаблонов отчетов из версии 1.3 в версию 1.4
    /// </summary>
    public class VspReportConverter_v1_3 : VspReportConverter
    {
        public VspReportConverter_v1_3(XtraReport report) : base(report)
        {
        }

        public override bool Convert()
        {
            var isConverted = false;
            // Добавляем номера страниц
            var phb = report.Bands[BandKind.TopMargin];
            if (phb != null)
            {
                // The check accepts a control named "pageNumber" or any total-page counter already
                // in the band, which keeps the step from adding a second counter.
                var exist = phb.Controls["pageNumber"] != null || phb.Controls.OfType<XRPageInfo>().Any(it => it.PageInfo == PageInfo.NumberOfTotal);

                if (!exist)
                {
                    var pageNumber = new XRPageInfo { Name = "pageNumber" };
                    phb.Controls.Add(pageNumber);
                    pageNumber.PageInfo = PageInfo.NumberOfTotal;
                    pageNumber.Format = "Страница {0} из {1}";
                    // Dpi / 254 converts tenths of a millimetre into report units. At Dpi 254 the
                    // height is 45 units (4.5 mm) and the width is 400. At Dpi 100 they come to
                    // about 17.7 and 157.5.
                    pageNumber.HeightF = report.Dpi / 254 * 45;
                    pageNumber.WidthF = report.Dpi / 254 * 400;
                    // Right-aligns the counter to the printable width. With a page width of 2100,
                    // margins of 100 and 100, and a width of 400, X = 2100 - 200 - 400 = 1500.
                    pageNumber.LocationF = new System.Drawing.PointF(report.PageWidth - (report.Margins.Left + report.Margins.Right) - pageNumber.WidthF, 0);
                    pageNumber.Font = new System.Drawing.Font("Arial", 9, System.Drawing.FontStyle.Regular);
                    pageNumber.TextAlignment = TextAlignment.MiddleRight;
                    isConverted = true;
                }
            }

            // Проверяем параметры отчетов, если они находятся в источнике Parameters, то нужно заменить на жестко заданные значения
            foreach (var control in report.AllControls<XRControl>())
            {
                XRBinding bnd = control.DataBindings["Text"];
                // GetType() is compared for exact equality, so a subclass of ParametersDataSource
                // does not match. Other bindings, and data members not listed below, are left
                // unchanged and do not set isConverted.
                if (bnd != null && bnd.DataSource != null && bnd.DataSource.GetType() == typeof(ParametersDataSource) && !bnd.DataMember.IsNullOrWhiteSpace())
                {
                    switch (bnd.DataMember)
                    {
                        case "HeaderText":
                            {
                                // The binding is removed. The parameter's current value is copied
                                // as static text, and if the parameter or its value is missing,
                                // the old Text stays as it was.
                                control.DataBindings.Remove(bnd);
                                if (report.Parameters["HeaderText"] != null && report.Parameters["HeaderText"].Value != null)
                                    control.Text = report.Parameters["HeaderText"].Value.ToString();
                                isConverted = true;
                            }
                            break;
                        case "Period":
                            {
                                control.DataBindings.Remove(bnd);
                                // This case and the ones after it drop the binding and put in a
                                // fixed label with a bracketed Settings field, which the report
                                // fills when it runs.
                                control.Text = "за период [Settings.Report_TimeRangeText]";
                                isConverted = true;
                            }
                            break;
                        case "Consumer":
                            {
                                control.DataBindings.Remove(bnd);
                                control.Text = "Потребитель: [Settings.Equip_Consumer]";
                                isConverted = true;
                            }
                            break;
                        case "DevType":
                            {
                                control.DataBindings.Remove(bnd);
                                control.Text = "Тип прибора: [Settings.Equip_EquipType]";
                                isConverted = true;
                            }
                            break;
                        case "DevNumber":
                            {
                                control.DataBindings.Remove(bnd);
                                control.Text = "Номер прибора: [Settings.Equip_SerialNumber]";
                                isConverted = true;
                            }
                            break;
                        case "Address":
                            {
                                control.DataBindings.Remove(bnd);
                                control.Text = "Адрес: [Settings.Common_Address]";
                                isConverted = true;
                            }
                            break;
                        case "Contract":
                            {
                                control.DataBindings.Remove(bnd);
                                control.Text = "Договор: [Settings.Equip_Contract]";
                                isConverted = true;
                            }
                            break;
                        case "Gmin":
                            {
                                control.DataBindings.Remove(bnd);
                                control.Text = "Gmin: [Settings.Equip_Gmin]";
                                isConverted = true;
                            }
                            break;
                        case "Gmax":
                            {
                                control.DataBindings.Remove(bnd);
                                control.Text = "Gmax: [Settings.Equip_Gmax]";
                                isConverted = true;
                            }
                            break;
                    }
                }
            }
            // True if a page counter was added or at least one binding was replaced.
            return isConverted;
        }
    }
}
