/*
 * Blocks an action with the UserRightError status when the client is open and its rights do not
 * allow UserRight; when the client is not open, the action runs.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Filters
{
    [global::System.Reflection.Obfuscation]
    internal class UserRightAttribute : BaseActionFilterAttribute
    {
        public UserRightEnum UserRight { get; set; }

        protected override void Executing(ActionExecutingContext context)
        {
            // Создание ошибки
            var result = new ContentResult { StatusCode = UserRightError };
            if (Client.IsOpened && !Client.UserRights.Allow(UserRight))
            {
                result.Content = "Нет прав доступа.";
            }

            // Content stays null unless the right was refused, so it also serves as the signal to
            // set the result.
            if (result.Content != null)
            {
                context.Result = result;
            }
        }
    }
}
