using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Models.Import;

namespace ObvaTo.Services.WebService.Filters.Api
{
    /// <summary>
    /// Класс для авторизации API.
    /// </summary>
    internal class ApiAuthorizeAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// Instance state shared between the executing and executed stages of one request; the
        /// filter instance must not be reused across concurrent requests.
        /// </summary>
        private string ConnectionId { get; set; }
        private ImportDataParams Param { get; set; }

        #region Методы

        public override void OnActionExecuting(ActionExecutingContext context)
        {
            MapConnections connections = (MapConnections)context.HttpContext.RequestServices.GetService(typeof(MapConnections));

            using VspDatabase database = new VspDatabase(
                VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, true),
                DataLayerTypeEnum.Client,
                CachedTableCollection.Default,
                true);

            // The cast gives null if the argument is missing or of another type, and Param.User is
            // then read without a null check.
            Param = context.ActionArguments["importParams"] as ImportDataParams;

            using var unitOfWork = database.CreateUnitOfWork(false);
            // The user is looked up by full name; a valid password alone is not enough if the user
            // is disabled, which gives 403, not 401.
            UserDef user = AuthHelper.GetUserByFullName(unitOfWork, Param.User);

            // Проверим авторизацию пользователя.
            if (user != null && AuthHelper.ValidateUserWeb(user, Param.Password))
            {
                // Если данные верны, но пользователь заблокирован.
                if (!user.Enabled)
                    context.Result = new ContentResult() { StatusCode = 403, Content = "Пользователь заблокирован." };
                else
                {
                    // Если данные верны, устанавливаем идентифкатор подключения.
                    ConnectionId = Guid.NewGuid().ToString();
                    // Добавление в список.
                    connections.Add(Param.User, ConnectionId, Param.Password);
                }
            }
            else
            {
                // Unknown user and wrong password give the same 401 message, so the response does
                // not show which one failed.
                context.Result = new ContentResult() { StatusCode = 401, Content = "Неверный логин или пароль." };
            }

            base.OnActionExecuting(context);
        }
        /// <summary>
        /// Removal runs whenever Param was bound, including requests rejected with 401 or 403, when
        /// ConnectionId was never added for this request.
        /// </summary>
        public override void OnResultExecuted(ResultExecutedContext context)
        {
            // Если пользователь авторизировался.
            if (Param != null)
            {
                MapConnections connections = (MapConnections)context.HttpContext.RequestServices.GetService(typeof(MapConnections));
                // Удаляем из списка.
                connections.Remove(Param.User, ConnectionId);
            }

            base.OnResultExecuted(context);
        }
        #endregion
    }
}
