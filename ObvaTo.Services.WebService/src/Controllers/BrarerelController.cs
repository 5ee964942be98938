/*
 * Handles report requests for a point of accounting by creating a new BrarerelService for each
 * request from the base controller's Client and StatusInfo and returning whatever the service
 * produces. Params and Report pass through service filters before the action runs. Period takes
 * the same parameter model as Report but has no filter attribute, and its result is returned as
 * content instead of a file.
 */
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters.Report;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Report;
using ObvaTo.Services.WebService.Models.Report;

namespace ObvaTo.Services.WebService.Controllers
{
  [Obfuscation]
  public class BrarerelController : BaseItemController
  {
    public BrarerelController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
    {
    }


    /// <summary>
    /// Получить параметры отчета для указанной точки учета
    /// </summary>
    /// <param name="id">ID точки учета</param>
    [HttpGet]
    [Authorize]
    [ServiceFilter(typeof(ReportBrarerelParam))]
    public async Task<ContentResult> Params([FromQuery]int id)
    {
      // The service is created for each request, so no service state carries over between calls.
      var brarerelService = new BrarerelService(Client, StatusInfo);
      var result = await brarerelService.Params(id);

      return GetContent(result);
    }

    [HttpPost]
    [Authorize]
    [ServiceFilter(typeof(ReportBrarerelValidation))]
    public async Task<FileContentResult> Report(
      [FromBody]ReportBrarerelParams param)
    {
      var brarerelService = new BrarerelService(Client, StatusInfo);
      var (reportData, exportFileName) = await brarerelService.Report(param);

      // The export name is Base64 of its UTF-8 bytes, so the download name is ASCII only; for
      // example "Ab" becomes "QWI=". The client must decode both steps to get the real name.
      var bytesHtml = Encoding.UTF8.GetBytes(exportFileName);
      var headerFileName = System.Convert.ToBase64String(bytesHtml, 0, bytesHtml.Length);

      // The HTML report string is sent as UTF-8 bytes with a text/html content type.
      return File(Encoding.UTF8.GetBytes(reportData), "text/html", headerFileName);
    }

    /// <param name="param">Параметры запроса для формирования отчета</param>
    /// <returns></returns>
    [HttpPost]
    [Authorize]
    public async Task<ContentResult> Period(
      [FromBody]ReportBrarerelParams param)
    {
      var brarerelService = new BrarerelService(Client, StatusInfo);
      var result = await brarerelService.Period(param);

      return GetContent(result);
    }
  }
}
