/*
 * Collects a snapshot of the current operating-system account and moves it to and from an XML
 * element named OsUser. Collect fills the user name on every system. On Windows it also fills the
 * Windows identity, the administrator role and the domain names, and each lookup that fails leaves
 * its value null or false. ToXml always writes IsAdmin and writes the string values as attributes
 * only when they are not blank, so FromXml leaves a missing attribute as null or false.
 */
using System;
using System.DirectoryServices.ActiveDirectory;
using System.Security.Principal;
using System.Xml.Linq;

namespace ObvaTo.Services;

public class OsUserInfo
{
    public const string XName = "OsUser";

    public bool IsAdmin { get; set; }
    public string UserName { get; set; }
    public string WindowsUserName { get; set; }
    public string CurrentDomain { get; set; }
    public string ComputerDomain { get; set; }

    public XElement ToXml()
    {
        var xOsUser = new XElement(XName);
        xOsUser.Add(new XAttribute("IsAdmin", IsAdmin));
        if (!StringHelper.IsNullOrWhiteSpace(UserName))
        {
            xOsUser.Add(new XAttribute("UserName", UserName));
        }
        if (!StringHelper.IsNullOrWhiteSpace(WindowsUserName))
        {
            xOsUser.Add(new XAttribute("WindowsUserName", WindowsUserName));
        }
        if (!StringHelper.IsNullOrWhiteSpace(CurrentDomain))
        {
            xOsUser.Add(new XAttribute("CurrentDomain", CurrentDomain));
        }
        if (!StringHelper.IsNullOrWhiteSpace(ComputerDomain))
        {
            xOsUser.Add(new XAttribute("ComputerDomain", ComputerDomain));
        }
        return xOsUser;
    }

    public static OsUserInfo FromXml(XElement xObject)
    {
        // Any other element name is rejected, so callers must pass the OsUser element itself and
        // not a parent element.
        if (xObject.Name != XName)
        {
            throw new InvalidCastException();
        }
        var res = new OsUserInfo();
        XAttribute xAttribute;

        if ((xAttribute = xObject.Attribute("IsAdmin")) != null)
        {
            // The explicit bool conversion of XAttribute throws FormatException if the text is not
            // a valid XML boolean, such as "yes".
            res.IsAdmin = (bool)xAttribute;
        }
        if ((xAttribute = xObject.Attribute("UserName")) != null)
        {
            res.UserName = xAttribute.Value;
        }
        if ((xAttribute = xObject.Attribute("WindowsUserName")) != null)
        {
            res.WindowsUserName = xAttribute.Value;
        }
        if ((xAttribute = xObject.Attribute("CurrentDomain")) != null)
        {
            res.CurrentDomain = xAttribute.Value;
        }
        if ((xAttribute = xObject.Attribute("ComputerDomain")) != null)
        {
            res.ComputerDomain = xAttribute.Value;
        }
        return res;
    }

    public static OsUserInfo Collect()
    {
        var osUser = new OsUserInfo();
        osUser.UserName = Environment.UserName;
        if (OperatingSystem.IsWindows())//For .NET 5.0. Only way to check current OS
        {
            try
            {
                //Getting windows roles from WindowsIdentity class. Works only on Windows system. Not works on Linux
                using var currentIdentity = WindowsIdentity.GetCurrent();
                osUser.WindowsUserName = currentIdentity.Name;
                var role = new WindowsPrincipal(currentIdentity);
                osUser.IsAdmin = role.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch
            {
            }
            try
            {
                // The domain lookup is skipped when UserDomainName equals MachineName ignoring
                // case, as happens for a local account. The outer try also catches exceptions
                // thrown by these Environment reads.
                if (!StringHelper.IsNullOrWhiteSpace(Environment.UserDomainName)
                    && !StringHelper.IsNullOrWhiteSpace(Environment.MachineName)
                    && Environment.UserDomainName.ToLower() != Environment.MachineName.ToLower())
                {
                    try
                    {
                        // Each domain call has its own try, so a failure to get the current domain
                        // still lets the computer domain be read.
                        osUser.CurrentDomain = Domain.GetCurrentDomain().Name;
                    }
                    catch
                    {
                    }
                    try
                    {
                        osUser.ComputerDomain = Domain.GetComputerDomain().Name;
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {

            }
        }
        return osUser;
    }
}
