/*
 * Turns a SQL Server connection string into an XML sem-location fragment holding the database
 * name, an ODBC DSN block, and the user name and password.
 */
using System.Xml.Linq;
using Microsoft.Data.SqlClient;

namespace ObvaTo.Map.Ingeo
{
    public static class Helper
    {
        /// <summary>
        /// ConStr is parsed by SqlConnectionStringBuilder, so a malformed string throws before any
        /// XML is built; the result is the element's formatted text.
        /// </summary>
        public static string GetXML(string ConStr)
        {
            SqlConnectionStringBuilder People = new SqlConnectionStringBuilder(ConStr);

            XElement SemLocation = new XElement("sem-location", new XAttribute("driver", "SQL Server"));

            SemLocation.Add(new XElement("param", new XAttribute("name", "DATABASE NAME"), new XText(People.InitialCatalog)));

            XElement ODBCDSN = new XElement("param", new XAttribute("name", "ODBC DSN"),
                    new XElement("param", new XAttribute("name", "Driver"), new XText("SQL Server")),
                    new XElement("param", new XAttribute("name", "Server"), new XText(People.DataSource)),
                    new XElement("param", new XAttribute("name", "Database"), new XText(People.InitialCatalog)));

            // Trusted_Connection is added only under integrated security, while the USER NAME and
            // PASSWORD params below are written either way, as the builder reports them.
            if (People.IntegratedSecurity)
                ODBCDSN.Add(new XElement("param", new XAttribute("name", "Trusted_Connection"), new XText("Yes")));

            SemLocation.Add(ODBCDSN);

            SemLocation.Add(new XElement("param", new XAttribute("name", "USER NAME"), new XText(People.UserID)));
            SemLocation.Add(new XElement("param", new XAttribute("name", "PASSWORD"), new XText(People.Password)));

            return SemLocation.ToString();
        }
    }
}
