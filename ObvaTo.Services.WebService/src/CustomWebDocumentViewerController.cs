/*
 * Subclasses the reporting web document viewer controller only to require an authenticated user
 * through [Authorize]. The injected controller service is passed unchanged to the base
 * constructor.
 */
using Microsoft.AspNetCore.Authorization;
using DevExpress.AspNetCore.Reporting.WebDocumentViewer;
using DevExpress.AspNetCore.Reporting.WebDocumentViewer.Native.Services;
using DevExpress.XtraReports.Web.WebDocumentViewer;
using System.Reflection;
using ObvaTo.Data;

/// <summary>
/// Переопределение контроллера отчетов
/// </summary>
[Obfuscation(Exclude = true)]
[Authorize]
public class CustomWebDocumentViewerController : WebDocumentViewerController
{
    public CustomWebDocumentViewerController(IWebDocumentViewerMvcControllerService controllerService) : base(controllerService)
    {
    }
}
