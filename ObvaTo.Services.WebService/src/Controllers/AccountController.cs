/*
 * Handles web sign-in and sign-out against the user database. Login opens its own database session
 * and looks up the user. It then checks, in order, that the user exists, is enabled and holds the
 * web-login right, then the failed-login lockout, then password expiry with an optional password
 * change, and finally the password itself. Each rejection returns a 403 with one of the code
 * strings below; most of them first write an account event and commit it. On success Authenticate
 * issues the cookie sign-in. Logout clears the user's hub connections, notifies them, and removes
 * the cookie.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Models.Account;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class AccountController : Base.BaseItemController
    {
        /// <summary>
        /// Machine-readable codes passed as the last argument to ErrorResult next to the
        /// human-readable message, so a client can tell rejection reasons apart without parsing
        /// text.
        /// </summary>
        private const string UserIsDisabled = "user-is-disabled";
        private const string WebLoginDisabled = "web-login-disabled";
        private const string LoginFailureLimitReached = "login-failure-limit-reached";
        private const string AuthFailed = "auth-failed";
        private const string AuthFailedMessage = "Неправильный логин или пароль.";
        private const string PasswordValidationError = "password-validation-error";
        private const string PasswordResetDone = "password-reset-done";
        private const string PasswordResetRequired = "password-reset-required";

        public AccountController(IHubContext<ServiceHub> hubContext, MapConnections connections) 
            : base(hubContext, connections)
        {
        }

        /// <summary>
        /// Builds an identity from a name claim and a UserData claim holding the password, or an
        /// empty string when it is null or empty. It then signs in with the cookie scheme, so later
        /// [Authorize] requests carry these claims.
        /// </summary>
        private async Task Authenticate(string userName, string password)
        {
            List<Claim> claims = new List<Claim>()
            {
                new Claim(ClaimsIdentity.DefaultNameClaimType, userName),
                new Claim(ClaimTypes.UserData,
                    StringHelper.IsNullOrEmpty(password) ? "" : password)
            };
            ClaimsIdentity claimsIdentity = new ClaimsIdentity(claims, CookieAuthenticationDefaults.AuthenticationScheme);
            await HttpContext.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme, new ClaimsPrincipal(claimsIdentity));
        }

        [HttpPost]
        public async Task<ActionResult> Login([FromBody]LoginModel model)
        {
            // One context with the user name, the local and remote hosts and the "Web" logger,
            // reused by every account event written below.
            var userContext = new UserAccountEventContext()
            {
                User = model.User,
                ServerHost = Helpers.Utils.GetLocal(HttpContext.Request.HttpContext.Connection),
                Logger = "Web",
                ClientHost = Helpers.Utils.GetRemote(HttpContext.Request.HttpContext.Connection)
            };
            // Any exception in the block below ends up here, not only a failed connection,
            // including exceptions thrown by the helpers or by a commit. Each of them becomes the
            // same 500 with the no-database-connection code.
            try
            {
                // A new database and unit of work are created for each request and disposed on
                // every return path; the schema is expected to exist already.
                using (var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.ThreadSafe, CachedTableCollection.Default, true))
                using (UnitOfWork session = database.CreateUnitOfWork())
                {
                    DbUser dbUser = null;
                    // Returns admin and fills dbUser. A null admin gives the same 403 as a wrong
                    // password, and no event is written because there is no user to attach it to.
                    var admin = AuthHelper.GetUserByFullName(session, model.User, out dbUser);

                    if (admin == null)
                        return ErrorResult(403, AuthFailedMessage, AuthFailed);

                    // Ids of the groups the user belongs to; together with dbUser they select the
                    // account settings that drive the lockout and expiry checks.
                    var roles = session.Query<DbUserGroupItem>()
                    .Where(it => it.UserId == dbUser)
                    .Select(it => it.UserGroupId).ToArray();

                    var accSettings = AccountSettingsHelper.GetAccountSettings(dbUser, roles);
                    var rightInfo = UserRightsInfo.GetUserRightsInfo(dbUser);

                    // A user with a non-blank Domain, or whose highest group is SuperAdmin, skips
                    // both the lockout and the expiry checks below.
                    var forceChangeDomain = !string.IsNullOrWhiteSpace(dbUser.Domain);
                    var maxGroupCode = UserRightHelper.GetMaxGroupCode(dbUser);

                    // This runs before any password check, so a disabled user gets this response
                    // whatever password was sent; the event is committed before returning.
                    if (!admin.Enabled)
                    {
                        UserAccountEventHelper.CreateEvent(session, dbUser, UserAccountEventCodeEnum.LoginFailedMessage,
                            UserAccountEventStatusCodeEnum.UserIsDisabled, userContext);
                        await session.CommitChangesAsync();
                        return ErrorResult(403, "Пользователь заблокирован.",
                            UserIsDisabled);
                    }

                    if (rightInfo.Deny(UserRightEnum.WebLoginAllow))
                    {
                        UserAccountEventHelper.CreateEvent(session, dbUser, UserAccountEventCodeEnum.LoginFailedMessage,
                            UserAccountEventStatusCodeEnum.WebLoginDisabled, userContext);
                        await session.CommitChangesAsync();

                        return ErrorResult(403, "Пользователю запрещен вход через Web.",
                            WebLoginDisabled);
                    }

                    // Lockout check, which also runs before the password is validated. When
                    // FailedLoginAttemptsCheck returns false, the account is disabled and an
                    // AccountLocked event is committed. Every later attempt then stops at the
                    // disabled branch above.
                    if (!forceChangeDomain && maxGroupCode != UserGroupEnum.SuperAdmin
                    && accSettings != null && accSettings.LockAccountOnFailedLogin &&
                    !UserAccountEventHelper.FailedLoginAttemptsCheck(session, dbUser,
                       accSettings.LoginAttemptsLimit))
                    {
                        dbUser.Enabled = false;
                        UserAccountEventHelper.CreateEvent(session, dbUser, UserAccountEventCodeEnum.AccountLocked,
                            UserAccountEventStatusCodeEnum.FailedLoginLimitReached, userContext);
                        await session.CommitChangesAsync();

                        return ErrorResult(403,
                            "Кол-во неудачных попыток входа пользователя превысило установленный лимит.",
                            LoginFailureLimitReached);
                    }

                    // Expiry branch, taken when TimeToChangePasswordCheck returns false. The
                    // current password must still be correct before a change is allowed or the
                    // expiry message is shown.
                    if (!forceChangeDomain && maxGroupCode != UserGroupEnum.SuperAdmin
                    && accSettings != null && accSettings.EnablePasswordExpire &&
                    !UserAccountEventHelper.TimeToChangePasswordCheck(session, dbUser,
                       accSettings.PasswordExpireDays, accSettings.ForcePasswordChange))
                    {
                        if (!AuthHelper.ValidateUserWeb(admin, model.Password))
                            return await HandleAuthError(session, dbUser, userContext);

                        // The new password is checked against the settings and against the user's
                        // last PasswordRepeatLimit passwords. A failure returns 400 without
                        // writing an event or committing.
                        if (model.ChangePassword)
                        {
                            var passList =
                                UserAccountEventHelper.GetUserPasswords(session, dbUser,
                                    accSettings.PasswordRepeatLimit);

                            AccountValidationSettings validationSettings =
                                new AccountValidationSettings(accSettings, passList);

                            if (validationSettings != null)
                            {
                                string error = null;
                                if (!AccountSettingsHelper.ValidatePasswordSettings(validationSettings,
                                    model.NewPassword, ref error))
                                {
                                    return ErrorResult(400, error, PasswordValidationError);
                                }
                            }

                            // The old and new hashes go into the PasswordChanged event. After the
                            // commit the client gets a 403 and no cookie, so it must log in again
                            // with the new password.
                            var oldPass = dbUser.Password;
                            dbUser.Password = CryptHelper.GetHashFromString(model.NewPassword);

                            UserAccountEventHelper.CreateEvent(session, dbUser,
                                UserAccountEventCodeEnum.PasswordChanged,
                                UserAccountEventStatusCodeEnum.PasswordChanged, userContext,
                                 new OldNewState<string>(oldPass, dbUser.Password));
                            await session.CommitChangesAsync();

                            return ErrorResult(403, "Пароль изменен. Повторите попытку входа.",
                            PasswordResetDone);
                        }

                        // An expired password with no change requested is rejected without writing
                        // an event.
                        return ErrorResult(403,
                        "Срок действия пароля истек. Необходимо установить новый пароль.",
                        PasswordResetRequired);
                    }

                    // Normal path: only a user who passed every check above reaches the password
                    // validation here.
                    if (!AuthHelper.ValidateUserWeb(admin, model.Password))
                        return await HandleAuthError(session, dbUser, userContext);

                    await Authenticate(model.User, model.Password);

                    return Ok();
                }
            }
            catch
            {
                return ErrorResult(500, "Нет соединения с базой данных", "no-database-connection");
            }
        }
    
        /// <summary>
        /// Shared by both password-validation points. It records a FailedLogin event, commits it,
        /// and returns the same generic 403 used for an unknown user.
        /// </summary>
        private async Task<ActionResult> HandleAuthError(UnitOfWork session, DbUser dbUser, UserAccountEventContext userContext)
        {
            UserAccountEventHelper.CreateEvent(session, dbUser, UserAccountEventCodeEnum.LoginFailedMessage,
                UserAccountEventStatusCodeEnum.FailedLogin, userContext);
            await session.CommitChangesAsync();

            return ErrorResult(403, AuthFailedMessage,
                AuthFailed);
        }

        /// <summary>
        /// Requires an authenticated user, because the connection map is keyed by the name taken
        /// from the cookie identity.
        /// </summary>
        [HttpPost]
        [Authorize]
        public async Task Logout([FromServices]IHubContext<ServiceHub> hubContext, [FromServices] MapConnections connections)
        {
            try
            {
                string userName = User.Identity.Name;

                string[] ids;
                // Remove gives back connection ids only when the user had entries. Those clients
                // receive "onLogout" with the user name, and the call blocks until the send
                // completes, before the cookie is cleared.
                if (connections.Remove(userName, out ids))
                   hubContext.Clients.Clients(ids).SendAsync("onLogout", userName).Wait();


                await HttpContext.SignOutAsync(CookieAuthenticationDefaults.AuthenticationScheme);
            }
            catch (Exception ex) { throw new Exception(ex.Message); }
        }
    }
}
