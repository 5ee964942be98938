// Stand-in for the DevExpress web report viewer (not the vendor's code): the report resolver and exception handler contracts, the viewer controller that resolves a report and sends its document, and the service registration.
using System;
using System.IO;
using DevExpress.AspNetCore.Reporting.WebDocumentViewer.Native.Services;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Web.WebDocumentViewer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace DevExpress.XtraReports.Web.WebDocumentViewer
{
	/// <summary>Makes the report that a viewer asks for by its url.</summary>
	public interface IWebDocumentViewerReportResolver
	{
		XtraReport Resolve(string reportEntry);
	}

	public interface IWebDocumentViewerExceptionHandler
	{
		string GetUnknownExceptionMessage(Exception ex);
	}

	/// <summary>Turns an error into the message the viewer shows.</summary>
	public class WebDocumentViewerExceptionHandler : IWebDocumentViewerExceptionHandler
	{
		public virtual string GetUnknownExceptionMessage(Exception ex) => ex.Message;
	}
}

namespace DevExpress.AspNetCore.Reporting.WebDocumentViewer.Native.Services
{
	public interface IWebDocumentViewerMvcControllerService
	{
		IWebDocumentViewerReportResolver ReportResolver { get; }
		IWebDocumentViewerExceptionHandler ExceptionHandler { get; }
	}

	/// <summary>Takes the resolver and the exception handler that the application registered.</summary>
	public class WebDocumentViewerMvcControllerService : IWebDocumentViewerMvcControllerService
	{
		readonly IServiceProvider services;

		public WebDocumentViewerMvcControllerService(IServiceProvider services) { this.services = services; }

		public IWebDocumentViewerReportResolver ReportResolver => services.GetRequiredService<IWebDocumentViewerReportResolver>();

		public IWebDocumentViewerExceptionHandler ExceptionHandler => services.GetService<IWebDocumentViewerExceptionHandler>() ?? new WebDocumentViewerExceptionHandler();
	}
}

namespace DevExpress.AspNetCore.Reporting.WebDocumentViewer
{
	/// <summary>Viewer endpoint: resolves the report named by "reportUrl", makes its document and sends it as a plain file.</summary>
	[Route("DXXRDV")]
	public abstract class WebDocumentViewerController : Controller
	{
		protected WebDocumentViewerController(IWebDocumentViewerMvcControllerService controllerService)
		{
			ControllerService = controllerService;
		}

		protected IWebDocumentViewerMvcControllerService ControllerService { get; }

		[HttpGet, HttpPost]
		public virtual IActionResult Invoke(string reportUrl)
		{
			try
			{
				var report = ControllerService.ReportResolver.Resolve(reportUrl);
				using var stream = new MemoryStream();
				report.ExportToPdf(stream);
				return File(stream.ToArray(), "text/csv", (report.DisplayName ?? "report") + ".csv");
			}
			catch (Exception ex)
			{
				return BadRequest(ControllerService.ExceptionHandler.GetUnknownExceptionMessage(ex));
			}
		}
	}
}

namespace DevExpress.AspNetCore
{
	public static class DevExpressServiceCollectionExtensions
	{
		/// <summary>Registers the viewer's controller service; the application adds its report resolver and exception handler.</summary>
		public static IServiceCollection AddDevExpressControls(this IServiceCollection services)
		{
			services.TryAddSingleton<IWebDocumentViewerMvcControllerService, WebDocumentViewerMvcControllerService>();
			return services;
		}

		/// <summary>The viewer needs no middleware of its own: its endpoint is the controller.</summary>
		public static IApplicationBuilder UseDevExpressControls(this IApplicationBuilder app) => app;
	}
}
