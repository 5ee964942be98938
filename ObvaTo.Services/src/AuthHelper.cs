/*
 * Checks whether users are local Windows administrators, looks up database users by their full
 * name, and validates passwords. Users with a domain are checked against the Windows domain
 * through a PrincipalContext, and users without one are checked against the password stored in the
 * database. The Windows calls throw PlatformNotSupportedException on other systems, and each
 * method's throwOnError flag decides whether that exception, or any other, reaches the caller or
 * becomes false.
 */
using System;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Security.Principal;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services;

public static class AuthHelper
{
    /// <summary>
    /// Returns true if current user has Administrator role.
    /// Dont works on CentOS.
    /// </summary>
    public static bool CurrentUserIsAdmin(bool throwOnError)
    {
        try
        {
            if (OperatingSystem.IsWindows())
            {
                using WindowsIdentity windowsIdentity = WindowsIdentity.GetCurrent();
                var principal = new WindowsPrincipal(windowsIdentity);
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            else
            {
                // Thrown on purpose so that the catch below applies the same throwOnError rule to
                // non-Windows systems as to real failures.
                throw new PlatformNotSupportedException();
            }
        }
        catch
        {
            if (throwOnError)
            {
                throw;
            }
            return false;
        }
    }

    public static bool ValidateDomainUser(string domainName, string userName, string userPassword, bool throwOnError)
    {
        try
        {
            if (OperatingSystem.IsWindows())
            {
                using PrincipalContext domainPrincipalContext = new PrincipalContext(ContextType.Domain, domainName);
                // ServerBind connects to the server by the given name; bad credentials return
                // false, while directory or network failures throw and then go through
                // throwOnError.
                return domainPrincipalContext.ValidateCredentials(userName, userPassword,
                    ContextOptions.ServerBind);
            }
            else
            {
                throw new PlatformNotSupportedException();
            }
        }
        catch
        {
            if (throwOnError)
            {
                throw;
            }
            return false;
        }
    }

    public static UserDef GetUserByFullName(Session session, string userFullName)
    {
        return GetUserByFullName(session, userFullName, out _);
    }

    public static UserDef GetUserByFullName(Session session, string userFullName, out DbUser loadedUser)
    {
        var userNameInfo = UserNameInfo.ParseUserFullName(userFullName);
        // The full name is split into a domain and a name. Both branches load every candidate row
        // with ToArray and compare in memory with EqualCompareICTrim. A name without a domain
        // matches only rows whose Domain is null. A row whose Domain is empty is found by neither
        // branch. If several rows match, the first one is returned.
        var dbUser = !StringHelper.IsNullOrWhiteSpace(userNameInfo.Domain)
            ? session.Query<DbUser>().Where(c => c.Domain != null).ToArray()
                .FirstOrDefault(c => StringHelper.EqualCompareICTrim(c.Domain, userNameInfo.Domain)
                                     && StringHelper.EqualCompareICTrim(c.Name, userNameInfo.Name))
            : session.Query<DbUser>().Where(c => c.Domain == null).ToArray()
                .FirstOrDefault(c => StringHelper.EqualCompareICTrim(c.Name, userNameInfo.Name));
        loadedUser = dbUser;
        if (dbUser == null)
        {
            return null;
        }
        return UserDef.FromDb(dbUser);
    }

    public static string PasswordClientToServer(string userFullName, string password)
    {
        return userFullName.Contains("\\") ? CryptHelper.CryptStringToStringUTF8(password, false, false) : CryptHelper.GetHashFromString(password);
    }

    public static bool ValidateUser(UserDef userDef, string passwordFromClient)
    {
        if (userDef == null)
        {
            throw new ArgumentNullException(nameof(userDef));
        }

        if (StringHelper.IsNullOrWhiteSpace(userDef.Domain))
        {
            return CryptHelper.VerifyHashedPasswordKeyWithHashedPassword(passwordFromClient, userDef.Password);
        }
        // PasswordClientToServer passed the domain password through CryptStringToStringUTF8 with
        // the first flag false; here the same helper runs with true before the domain check. With
        // throwOnError true, directory errors reach the caller.
        return ValidateDomainUser(userDef.Domain, userDef.Name, CryptHelper.CryptStringToStringUTF8(passwordFromClient, true, false), true);
    }

    public static bool ValidateUserWeb(UserDef userDef, string password)
    {
        if (userDef == null)
        {
            throw new ArgumentNullException(nameof(userDef));
        }
        
        if (StringHelper.IsNullOrWhiteSpace(userDef.Domain))
        {
            // This web path compares the GetHashFromString value directly, while domain failures
            // return false instead of throwing.
            return CryptHelper.GetHashFromString(password) == userDef.Password;
        }
        return ValidateDomainUser(userDef.Domain, userDef.Name, password, false);
    }
}
