/*
 * Handles files attached to equipment, measure schemes and nodes: download, paged listing,
 * deletion, upload with limits and duplicate-name checks. Each action that checks access first
 * checks the user right for the owner type through FileListService.GetUserRight, where the flag is
 * false for reading and true for writing. It then checks the owning object through StatusInfo.
 * Upload limits come from SystemUploadProperties, read from the database on each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using MimeMapping;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.File;
using ObvaTo.Services.WebService.Models.File;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Controllers
{
    [Obfuscation]
    public class FileListController : BaseItemController
    {
        /// <summary>
        /// Returned under the key "error" whenever model binding fails or a CheckNames query has no
        /// names.
        /// </summary>
        protected const string InvalidQueryError = "Недопустимые параметры запроса";

        public FileListController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections) { }
        [HttpGet]
        [Authorize]
        public ActionResult File(int id, string type)
        {
            using (UnitOfWork uow = Client.CreateUnitOfWork(true))
            {
                Client.UserRights.ThrowExceptionIfDeny(FileListService.GetUserRight(type, false));
                // Picks the file entity from the type string: "DbEquip" gives DbEquipFile,
                // "DbMeasureScheme" gives DbMeasureSchemeFile, and any other value gives
                // DbNodeFile.
                IDbObjectFile file = (IDbObjectFile)uow.GetObjectByKey(type == nameof(DbEquip) ? typeof(DbEquipFile) : type == nameof(DbMeasureScheme) ? typeof(DbMeasureSchemeFile) : typeof(DbNodeFile), id);
                if (file == null)
                    return ErrorResult(404, "File not found", null, false, "text/plain; encoding=utf-8");
                // The owner check needs the loaded file, so it can only run after the lookup and
                // the 404 branch.
                StatusInfo.ThrowExeptionIfForbidden(file.Parent);
                // The download name is the UTF-8 bytes of the file name in Base64, so "a.txt"
                // becomes "YS50eHQ=". The MIME type is still derived from the raw name.
                byte[] raw = Encoding.UTF8.GetBytes(file.Name);
                string encodedname = Convert.ToBase64String(raw, 0,raw.Length);
                return File(file.Data, MimeUtility.GetMimeMapping(file.Name), encodedname);
            }
        }

        [HttpPost]
        [Authorize]
        public ContentResult Files([FromBody]FileListFilter filter)
        {
            Client.UserRights.ThrowExceptionIfDeny(FileListService.GetUserRight( filter.Type, false));
            StatusInfo.ThrowExeptionIfForbidden(filter.Type,filter.Id);
            // The response wraps the page in data and echoes the request's PageInfo next to it.
            return Content(JsonConvert.SerializeObject(new {data = new FileListService(Client, StatusInfo).GetFiles(filter), PageInfo = filter.PageInfo}));
        }

        [HttpDelete]
        [Authorize]
        public async Task Files(int[] files, string type)
        {
            await new FileListService(Client, StatusInfo).Delete(files, type);
        }
        
        [HttpGet]
        [Authorize]
        public ActionResult GetConfig()
        {
            return GetContent(GetUploadProperties());
        }

        /// <summary>
        /// Opens its own unit of work and disposes it once the properties have been read.
        /// </summary>
        private SystemUploadProperties GetUploadProperties()
        {
            using (var uow = Client.CreateUnitOfWork(true))
            {
                return SystemUploadPropertiesScope.FromDb(uow).GetProperties();
            }
        }

        /// <summary>
        /// Checks extension, then size, then name length, and stops at the first failure. errors
        /// therefore holds at most one "error" entry, so a file that is too large and has a long
        /// name reports only the size. Limits are exclusive, which means a file exactly MaxFileSize
        /// bytes long passes.
        /// </summary>
        private bool ValidateFileUpload(FileEx file, SystemUploadProperties uploadProperties, out Dictionary<string, string> errors)
        {
            errors = new Dictionary<string, string>();

            // validate extension
            if (!uploadProperties.ValidateExtension(file.FileName))
            {
                errors.Add("error","Недопустимый тип файла!");
                return false;
            }

            // validate file size
            if (file.File.Length > uploadProperties.MaxFileSize)
            {
                errors.Add("error","Файл слишком большой!");
                return false;
            }

            // validate filename length
            if (file.FileName.Length > uploadProperties.MaxFileNameLength)
            {
                errors.Add("error","Имя файла слишком длинное!");
                return false;
            }

            return true;
        }
        
        
        [HttpPost]
        [Authorize]
        public async Task<ActionResult> CreateFileEx([FromForm] FileEx fileData)
        {
            // Returns before any rights or database work when form binding fails.
            if (!ModelState.IsValid)
                return ValidationErrorResult(new {error = InvalidQueryError});
            
            Client.UserRights.ThrowExceptionIfDeny(FileListService.GetUserRight(fileData.Type, true));
            StatusInfo.ThrowExeptionIfForbidden(fileData.Type, fileData.Id.Value);
            
            // Read only after the rights and owner checks have passed.
            var uploadProperties = GetUploadProperties();

            if (!ValidateFileUpload(fileData, uploadProperties, out var errors))
                return ValidationErrorResult(errors);
            
            var service = new FileListService(Client, StatusInfo);
            var result = await service.CreateFileEx(fileData);
            // A service-level error becomes status 551 with the error text as plain text, and
            // success is serialized as-is.
            if(result.Type == ObvaTo.Api.Enums.ResultType.Error)
                return ErrorResult(551, result.Error, null, false, "text/plain; encoding=utf-8");
            return GetContent(result);
        }
        
        [HttpPost]
        [Authorize]
        public async Task<ActionResult> CheckNames([FromBody]FileDupsQuery query)
        {
            // An empty or missing Names array counts as an invalid query, the same as a binding
            // failure.
            if (!ModelState.IsValid || query.Names==null || query.Names.Length==0)
                return ValidationErrorResult(new {error = InvalidQueryError});
            
            Client.UserRights.ThrowExceptionIfDeny(FileListService.GetUserRight(query.Type, true));
            StatusInfo.ThrowExeptionIfForbidden(query.Type, query.Id.Value);

            var service = new FileListService(Client, StatusInfo);

            // Whatever CheckNames returns is sent under the key error.
            return GetContent(new {error=await service.CheckNames(query)});
        }
    }
}
