/*
 * Administrator-only endpoints read the current license, check emails and activation codes,
 * activate demo or commercial licenses directly or through an email exchange, finish an email
 * activation from an uploaded file, and deactivate a license. Every call goes through the static
 * LicenseHelper, and failures come back through ErrorResult as plain text. Several endpoints link
 * a timeout source with the request's cancellation token. An OperationCanceledException is then
 * reported as a timeout if the timeout source fired, or as a cancellation otherwise. Bad input and
 * helper failures answer with status 400, and cancellations answer with status 500.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using ObvaTo.Data;
using ObvaTo.Guardant;
using ObvaTo.Services.Remote.Spl;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Helpers;
using ObvaTo.Services.WebService.Infrastructure;

namespace ObvaTo.Services.WebService.Controllers
{
  [Obfuscation]
  public class LicenseController : BaseItemController
  {
    public LicenseController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
    {
    }


    /// <summary>
    /// All three limits are in seconds. TryDeactivate adds the acquisition and deactivation limits
    /// together, giving 60 + 60 = 120 seconds.
    /// </summary>
    protected static readonly int LicenseAcquisitionTimeoutInSeconds = 60;
    protected static readonly int LicenseActivationTimeoutInSeconds = 60;
    protected static readonly int LicenseDeactivationTimeoutInSeconds = 60;
    protected static readonly string TimeoutErrorMessage = "Operation timed out";
    protected static readonly string CancelledErrorMessage = "Operation was cancelled";
    protected static readonly string NoLicenseErrorMessage = "No license information available";
    /// <summary>
    /// Status 500 covers both a timeout and an aborted request. Status 400 covers invalid input and
    /// any failure reported by the helper.
    /// </summary>
    protected static readonly int CancelledStatus = 500;
    protected static readonly int ErrorStatus = 400;

    [HttpPost]
    [Authorize]
    [WebServiceAuthorize(UserRight = UserRightEnum.Administrator)]
    public ActionResult Info(CancellationToken cancellationToken)
    {
      var timeout = TimeSpan.FromSeconds(LicenseAcquisitionTimeoutInSeconds);

      using var timeoutToken = new CancellationTokenSource();
      // The linked token is cancelled when either the client aborts or the timer fires, so the
      // helper only has to watch one token.
      using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutToken.Token);
      
      // The timer starts here, after linking, so the full 60 seconds are counted from this point.
      timeoutToken.CancelAfter(timeout);

      try
      {
        // A null license is not an error at this point; control falls through to the 400 "No
        // license information available" result at the end of the method.
        var license = LicenseHelper.GetLicense(cts.Token);
        if (license != null)
        {
          // The message list always starts with StateMessage, followed by any additional state
          // lines in their original order.
          var list = new List<string>();
          list.Add(license.StateMessage);
          list.AddRange(license.StateAddLines);

          // Versions are sent as strings, and the release date is formatted as two-digit day and
          // month followed by a four-digit year, separated by dots.
          var content = new 
          {
            state = license.State,
            storeType = license.StoreType,
            messages = list,
            isActiveSubscription = license.IsActiveSubscription,
            productVersion = VspGlobal.ProductVersion.ToString(),
            databaseVersion = VspGlobal.DatabaseVersion.ToString(),
            releaseDate = VspGlobal.ReleaseDate.ToString("dd.MM.yyyy")
          };

          return GetContent(content);
        }
      }
      catch (OperationCanceledException)
      {
        // The check reads the timeout source itself, not the linked one, because the linked token
        // is cancelled in both cases and cannot show which one happened.
        if (timeoutToken.Token.IsCancellationRequested)
        {
          return ErrorResult(statusCode:CancelledStatus, error: TimeoutErrorMessage, mediaType: "text/plain; encoding=utf-8");
        }

        return ErrorResult(statusCode:CancelledStatus, error: CancelledErrorMessage, mediaType: "text/plain; encoding=utf-8");
      }

      return ErrorResult(statusCode:ErrorStatus, error: NoLicenseErrorMessage, mediaType: "text/plain; encoding=utf-8");
    }

    [HttpPost]
    [Authorize]
    [WebServiceAuthorize(UserRight = UserRightEnum.Administrator)]
    public ActionResult ValidateEmail(string email)
    {
      // Only validates the address and changes no license state; a valid email returns 200 and an
      // invalid one returns 400.
      var isCorrect = VspCommonHelper.IsCorrectEmail(email);
      if (!isCorrect)
      {
        return ErrorResult(statusCode:ErrorStatus, error: "Invalid email", mediaType: "text/plain; encoding=utf-8");
      }

      return OkResult("Valid email");
    }
    
    [HttpPost]
    [Authorize]
    [WebServiceAuthorize(UserRight = UserRightEnum.Administrator)]
    public ActionResult ValidateActivationCode(string activationCode)
    {
      // TryParseActivateCode returns null for a code it cannot parse; the parsed value is thrown
      // away here because only validity is reported.
      var isCorrect = VspCommonHelper.TryParseActivateCode(activationCode);
      if (!isCorrect.HasValue)
      {
        return ErrorResult(statusCode:ErrorStatus, error: "Invalid activation code", mediaType: "text/plain; encoding=utf-8");
      }

      return OkResult("Valid activation code");
    }
    
    [HttpPost]
    [Authorize]
    [WebServiceAuthorize(UserRight = UserRightEnum.Administrator)]
    public async Task<ActionResult> FinishActivationByEmail(CancellationToken cancellationToken, IFormFile file)
    {
      // A missing or zero-length upload is rejected before anything is written to disk.
      if (file == null || file.Length == 0)
      {
        return ErrorResult(statusCode:ErrorStatus, error: "No license activation file was provided, or the file is empty", mediaType: "text/plain; encoding=utf-8");
      }
      
      string fileContents;
      try
      {
        // The upload is copied to a new temporary file and then read back as UTF-8 text. Any
        // failure while copying or reading returns a 400 without details.
        var tmpFile = Path.GetTempFileName();
        using (var stream = System.IO.File.Create(tmpFile))
        {
          await file.CopyToAsync(stream);
        }
        fileContents = await System.IO.File.ReadAllTextAsync(tmpFile, Encoding.UTF8);
      }
      catch (Exception)
      {
        return ErrorResult(statusCode:ErrorStatus, error: "Cannot get contents from the uploaded activation file", mediaType: "text/plain; encoding=utf-8");
      }

      // Content that is empty or only whitespace skips activation and reaches the generic 400 at
      // the end of the method.
      if (!string.IsNullOrWhiteSpace(fileContents))
      {
        var timeout = TimeSpan.FromSeconds(LicenseActivationTimeoutInSeconds);

        using var timeoutToken = new CancellationTokenSource();
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutToken.Token);
        
        timeoutToken.CancelAfter(timeout);

        try
        {
          // The helper gets the linked token, so both the 60-second limit and a client abort can
          // stop it.
          LicenseHelper.FinishActivationByEmail(fileContents, cts.Token);
          return OkResult("License is activated");
        }
        catch (UserException ex)
        {
          // The UserException message is passed to the client as the error text. These specific
          // catch clauses must stay ahead of the general catch (Exception), as C# requires.
          return ErrorResult(statusCode:ErrorStatus, error: ex.Message, mediaType: "text/plain; encoding=utf-8");
        }
        catch (OperationCanceledException)
        {
          if (timeoutToken.Token.IsCancellationRequested)
          {
            return ErrorResult(statusCode:CancelledStatus, error: TimeoutErrorMessage, mediaType: "text/plain; encoding=utf-8");
          }

          return ErrorResult(statusCode:CancelledStatus, error: CancelledErrorMessage, mediaType: "text/plain; encoding=utf-8");
        }
        catch (Exception ex)
        {
          // Any other failure is reported as an invalid file, with the exception message added as
          // an exposed detail.
          return ErrorResult(statusCode:ErrorStatus, error: "Invalid license activation file", detail: ex.Message, isExposeError:true, mediaType: "text/plain; encoding=utf-8");
        }
      }

      return ErrorResult(statusCode:ErrorStatus, error: "Invalid license activation file", mediaType: "text/plain; encoding=utf-8");
    }

    [HttpPost]
    [Authorize]
    [WebServiceAuthorize(UserRight = UserRightEnum.Administrator)]
    public ActionResult TryDeactivate(CancellationToken cancellationToken)
    {
      // Reading and deactivating share one budget of 120 seconds, because both calls run under the
      // same linked token.
      var timeout = TimeSpan.FromSeconds(LicenseAcquisitionTimeoutInSeconds + LicenseDeactivationTimeoutInSeconds);

      using var timeoutToken = new CancellationTokenSource();
      using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutToken.Token);
      
      timeoutToken.CancelAfter(timeout);

      try
      {
        var license = LicenseHelper.GetLicense(cts.Token);
        if (license != null)
        {
          // Only a license whose store type is Hasp is deactivated; any other store type returns
          // 400 "No license for deactivation found".
          if (license.StoreType == LicenseStorageTypeEnum.Hasp)
          {
            LicenseHelper.DeactivateLicense(cts.Token);

            return OkResult("License is deactivated");
          }

          return ErrorResult(statusCode:ErrorStatus, error: "No license for deactivation found", mediaType: "text/plain; encoding=utf-8");
        }
      }
      catch (Exception ex)
      {
        // This catch takes every exception, including cancellation, so a timeout here answers 400
        // with the exception message instead of the 500 used by Info.
        return ErrorResult(statusCode:ErrorStatus, error: NoLicenseErrorMessage, detail: ex.Message, isExposeError:true, mediaType: "text/plain; encoding=utf-8");
      }

      return ErrorResult(statusCode:ErrorStatus, error: NoLicenseErrorMessage, mediaType: "text/plain; encoding=utf-8");
    }
    
    [HttpPost]
    [Authorize]
    [WebServiceAuthorize(UserRight = UserRightEnum.Administrator)]
    public ActionResult ActivateDemoLicense(CancellationToken cancellationToken, string name, string email, string phone)
    {
      var timeout = TimeSpan.FromSeconds(LicenseActivationTimeoutInSeconds);

      using var timeoutToken = new CancellationTokenSource();
      using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutToken.Token);

      // The name must be non-blank and at most 255 characters, and the length is measured before
      // trimming, so padding spaces count. A 256-character name is rejected.
      if (string.IsNullOrWhiteSpace(name) || name.Length > 255)
      {
        return ErrorResult(statusCode:ErrorStatus, error: GetParameterInvalidMessage("name"), mediaType: "text/plain; encoding=utf-8");
      }

      // The email must be non-blank, pass IsCorrectEmail, and be at most 255 characters.
      if (string.IsNullOrWhiteSpace(email) || !VspCommonHelper.IsCorrectEmail(email) || email.Length > 255)
      {
        return ErrorResult(statusCode:ErrorStatus, error: GetParameterInvalidMessage("email"), mediaType: "text/plain; encoding=utf-8");
      }

      // The phone is optional, but when it is given it must be at most 255 characters.
      if (!string.IsNullOrEmpty(phone) && phone.Length > 255)
      {
        return ErrorResult(statusCode:ErrorStatus, error: GetParameterInvalidMessage("phone"), mediaType: "text/plain; encoding=utf-8");
      }

      // The timer starts only after all inputs pass validation.
      timeoutToken.CancelAfter(timeout);

      try
      {
        // Name and email are trimmed before the call. A null or empty phone is passed on
        // unchanged, and any other phone is trimmed.
        LicenseHelper.ActivateDemoLicense(
          cancellationToken,
          name: name.Trim(),
          email: email.Trim(),
          phone: string.IsNullOrEmpty(phone)?phone:phone.Trim());

        return OkResult("New demo license is activated");
      }
      catch (Exception ex)
      {
        // Any failure during activation answers 400 with the exception message exposed as detail.
        return ErrorResult(statusCode:ErrorStatus, error: "Cannot activate demo license", detail: ex.Message, isExposeError:true, mediaType: "text/plain; encoding=utf-8");
      }
    }

    [HttpPost]
    [Authorize]
    [WebServiceAuthorize(UserRight = UserRightEnum.Administrator)]
    public ActionResult ActivateCommercialLicense(CancellationToken cancellationToken, string activationCode)
    {
      var timeout = TimeSpan.FromSeconds(LicenseActivationTimeoutInSeconds);

      using var timeoutToken = new CancellationTokenSource();
      using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutToken.Token);

      // The raw code is parsed here, and the parsed value, not the original string, is what
      // reaches the helper.
      var activateCode = VspCommonHelper.TryParseActivateCode(activationCode);
      if (!activateCode.HasValue)
      {
        return ErrorResult(statusCode:ErrorStatus, error: GetParameterInvalidMessage("activationCode"), mediaType: "text/plain; encoding=utf-8");
      }

      timeoutToken.CancelAfter(timeout);

      try
      {
        LicenseHelper.ActivateCommercialLicense(
          cancellationToken, 
          activateCode.Value);

        // A 200 result is returned as soon as the helper call returns without an exception.
        return OkResult("New commercial license is activated");
      }
      catch (Exception ex)
      {
        return ErrorResult(statusCode:ErrorStatus, error: "Cannot activate commercial license", detail: ex.Message, isExposeError:true, mediaType: "text/plain; encoding=utf-8");
      }
    }
    
    
    [HttpPost]
    [Authorize]
    [WebServiceAuthorize(UserRight = UserRightEnum.Administrator)]
    public ActionResult StartDemoActivationByEmail(CancellationToken cancellationToken, string name, string email, string phone)
    {
      var timeout = TimeSpan.FromSeconds(LicenseActivationTimeoutInSeconds);

      using var timeoutToken = new CancellationTokenSource();
      using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutToken.Token);

      // Unlike ActivateDemoLicense, this method has no length limits and no phone check, and it
      // passes name, email and phone to the helper untrimmed.
      if (string.IsNullOrWhiteSpace(name))
      {
        return ErrorResult(statusCode:ErrorStatus, error: GetParameterInvalidMessage("name"), mediaType: "text/plain; encoding=utf-8");
      }

      if (string.IsNullOrWhiteSpace(email) || !VspCommonHelper.IsCorrectEmail(email))
      {
        return ErrorResult(statusCode:ErrorStatus, error: GetParameterInvalidMessage("email"), mediaType: "text/plain; encoding=utf-8");
      }

      timeoutToken.CancelAfter(timeout);

      try
      {
        var messages = LicenseHelper.StartDemoActivationByEmail(
          cancellationToken, name, email, phone);

        // The helper's messages are joined with newlines, so ["a", "b"] becomes "a\nb" in the 200
        // body.
        return OkResult(string.Join("\n", messages));
      }
      catch (Exception ex)
      {
        return ErrorResult(statusCode:ErrorStatus, error: "Cannot activate demo license", detail: ex.Message, isExposeError:true, mediaType: "text/plain; encoding=utf-8");
      }
    }
    
    [HttpPost]
    [Authorize]
    [WebServiceAuthorize(UserRight = UserRightEnum.Administrator)]
    public ActionResult StartCommercialActivationByEmail(CancellationToken cancellationToken, string activationCode)
    {
      var timeout = TimeSpan.FromSeconds(LicenseActivationTimeoutInSeconds);

      using var timeoutToken = new CancellationTokenSource();
      using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutToken.Token);

      // The same parse rule as in ActivateCommercialLicense applies: an unparseable code returns
      // 400 before the timer starts.
      var activateCode = VspCommonHelper.TryParseActivateCode(activationCode);
      if (!activateCode.HasValue)
      {
        return ErrorResult(statusCode:ErrorStatus, error: GetParameterInvalidMessage("activationCode"), mediaType: "text/plain; encoding=utf-8");
      }

      timeoutToken.CancelAfter(timeout);

      try
      {
        var messages = LicenseHelper.StartCommercialActivationByEmail(
          cancellationToken, 
          activateCode.Value);

        // As in the demo variant, the messages returned by the helper are joined with newlines
        // into the success text.
        return OkResult(string.Join("\n", messages));
      }
      catch (Exception ex)
      {
        return ErrorResult(statusCode:ErrorStatus, error: "Cannot activate commercial license", detail: ex.Message, isExposeError:true, mediaType: "text/plain; encoding=utf-8");
      }
    }
    
   
    /// <summary>
    /// Builds the shared 400 text for a failed parameter check, quoting the parameter name given by
    /// the caller.
    /// </summary>
    private string GetParameterInvalidMessage(
      string pName)
    {
      return "Value of the parameter '" + pName + "' is invalid";
    }
    
  }
}
