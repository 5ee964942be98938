/*
 * Data-analysis endpoints for objects. Times arrive as Unix timestamps and are converted with
 * UnixTimeStampToDateTime before reaching AnalyzeService. Results are serialized with
 * Newtonsoft.Json and UnixTimeStampConverter, so dates go back to the client in timestamp form.
 * Export returns either a file or the service's own status code and message.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using ObvaTo.Data;
using ObvaTo.Data.Analysis;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.Analyze;
using Analyze = ObvaTo.Services.WebService.Models.Analyze.Analyze;
using Export = ObvaTo.Services.WebService.Models.Analyze.Export;

namespace ObvaTo.Services.WebService.Controllers
{
    /// <summary>
    /// Контроллер для анализа данных.
    /// </summary>
    [System.Reflection.Obfuscation]
    public class AnalyzeController : Base.BaseItemController
    {
        /// <summary>
        /// Passes the hub context and connection map on to the base controller, which provides
        /// Client and StatusInfo.
        /// </summary>
        public AnalyzeController(IHubContext<ServiceHub> hubContext, MapConnections connections)
            : base(hubContext, connections)
        {
            
        }

        /// <summary>
        /// Temperature
        /// </summary>
        [HttpGet]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.AnalyzeView)]
        public ContentResult AnalyzeTemperature (int id, double timeStart, double timeEnd)
        {
            // Runs synchronously and returns ObjectTemperature analysis data for object id between
            // the two converted times, serialized directly as JSON.
            return Content(JsonConvert.SerializeObject(new AnalyzeService(Client, StatusInfo).GetData(id, UnixTimeStampToDateTime(timeStart), UnixTimeStampToDateTime(timeEnd), AnalyseTypeEnum.ObjectTemperature), new Newtonsoft.Json.JsonConverter[] { new JsonConverters.UnixTimeStampConverter() }), "application/json");
        }

        /// <summary>
        /// QualityHws
        /// </summary>
        [HttpGet]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.AnalyzeView)]
        public ContentResult AnalyzeQualityHws(int id, double timeStart, double timeEnd)
        {
            // Same flow as AnalyzeTemperature, using the QualityHwsHours analysis type instead.
            return Content(JsonConvert.SerializeObject(new AnalyzeService(Client, StatusInfo).GetData(id, UnixTimeStampToDateTime(timeStart), UnixTimeStampToDateTime(timeEnd), AnalyseTypeEnum.QualityHwsHours), new Newtonsoft.Json.JsonConverter[] { new JsonConverters.UnixTimeStampConverter() }), "application/json");
        }

        /// <summary>
        /// Экспорт данных анализа в файл.
        /// </summary>
        [HttpPost]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.AnalyzeView)]
        public async Task<ActionResult> Export([FromBody]Export param)
        {
            // The service returns a tuple: a success flag, file content, file name, error message
            // and status code. param.Type picks the export format and is also passed to
            // FileContent with the file.
            var (ok, file, name, message, code) = await new AnalyzeService(Client, StatusInfo).Export(param.Id, UnixTimeStampToDateTime(param.TimeStart), UnixTimeStampToDateTime(param.TimeEnd), param.Type, param.AnalyzeType);

            if (ok)
                return FileContent(file, param.Type, name);

            // On failure, the status code and message come straight from the service and are
            // returned as plain content.
            return new ContentResult() { StatusCode = code, Content = message };
        }

        /// <summary>
        /// Анализ данных.
        /// </summary>
        [HttpPost]
        [Authorize]
        [WebServiceAuthorize(UserRight = UserRightEnum.AnalyzeView)]
        public ContentResult Analyze([FromBody]Analyze analyze)
        {
            // Serializes whatever the service returns for the posted request, using
            // DecimalTireConverter in addition to the timestamp converter.
            return Content(JsonConvert.SerializeObject(new AnalyzeService(Client, StatusInfo).Analyze(analyze), new JsonConverters.UnixTimeStampConverter(), new JsonConverters.DecimalTireConverter()), "application/json");
        }
    }
}
