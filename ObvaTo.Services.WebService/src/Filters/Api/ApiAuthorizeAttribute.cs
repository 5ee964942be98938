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
        /// Per-request values are kept in HttpContext.Items, since the filter instance may be
        /// reused across concurrent requests.
        /// </summary>
        private const string ParamKey = nameof(ApiAuthorizeAttribute) + ".Param";
        private const string ConnectionIdKey = nameof(ApiAuthorizeAttribute) + ".ConnectionId";

        #region Методы

        public override void OnActionExecuting(ActionExecutingContext context)
        {
            MapConnections connections = (MapConnections)context.HttpContext.RequestServices.GetService(typeof(MapConnections));

            using VspDatabase database = new VspDatabase(
                VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, true),
                DataLayerTypeEnum.Client,
                CachedTableCollection.Default,
                true);

            // The cast gives null if the argument is missing or of another type, and param.User is
            // then read without a null check.
            var param = context.ActionArguments["importParams"] as ImportDataParams;
            context.HttpContext.Items[ParamKey] = param;

            using var unitOfWork = database.CreateUnitOfWork(false);
            // The user is looked up by full name; a valid password alone is not enough if the user
            // is disabled, which gives 403, not 401.
            UserDef user = AuthHelper.GetUserByFullName(unitOfWork, param.User);

            // Проверим авторизацию пользователя.
            if (user != null && AuthHelper.ValidateUserWeb(user, param.Password))
            {
                // Если данные верны, но пользователь заблокирован.
                if (!user.Enabled)
                    context.Result = new ContentResult() { StatusCode = 403, Content = "Пользователь заблокирован." };
                else
                {
                    // Если данные верны, устанавливаем идентифкатор подключения.
                    var connectionId = Guid.NewGuid().ToString();
                    context.HttpContext.Items[ConnectionIdKey] = connectionId;
                    // Добавление в список.
                    connections.Add(param.User, connectionId, param.Password);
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
        /// Removal runs whenever param was bound, including requests rejected with 401 or 403, when
        /// no connection id was added for this request.
        /// </summary>
        public override void OnResultExecuted(ResultExecutedContext context)
        {
            // Если пользователь авторизировался.
            var param = context.HttpContext.Items[ParamKey] as ImportDataParams;
            if (param != null)
            {
                MapConnections connections = (MapConnections)context.HttpContext.RequestServices.GetService(typeof(MapConnections));
                // Удаляем из списка.
                connections.Remove(param.User, context.HttpContext.Items[ConnectionIdKey] as string);
            }

            base.OnResultExecuted(context);
        }
        #endregion
    }
}
