/*
 * Makes the DevExpress web document viewer show each unknown exception's own message, such as the
 * report validation texts, instead of the base handler's text.
 */
using DevExpress.Xpo;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Web.WebDocumentViewer;
using Newtonsoft.Json;
using System;

namespace ObvaTo.Services.WebService.Infrastructure.Report
{
    public class ReportExceptionHandler : WebDocumentViewerExceptionHandler
    {
        public override string GetUnknownExceptionMessage(Exception e)
        {
            return e.Message;
        }
    }
}
