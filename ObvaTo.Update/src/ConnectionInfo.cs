
/*
 * Holds one named database connection: server, database, and for SQL authentication a user name
 * and password. Config reads and writes it.
 */
namespace ObvaTo.Update
{
    public class ConnectionInfo
    {
        string name = null;
        string serverName = null;
        string dbName = null;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string ServerName
        {
            get { return serverName; }
            set { serverName = value; }
        }

        public string DBName
        {
            get { return dbName; }
            set { dbName = value; }
        }

        bool sqlAuth = false;
        public bool SQLAuth
        {
            get { return sqlAuth; }
            set { sqlAuth = value; }
        }

        string userName = null;
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        string password = null;
        public string Password
        {
            get { return password; }
            // Holds the plain password in memory; Config encrypts it only when writing the file.
            set { password = value; }
        }

        public override string ToString()
        {
            // Formatting the object as text shows the profile name, or null if none is set.
            return this.Name;
        }
    }
}
