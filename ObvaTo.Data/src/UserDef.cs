/*
 * Holds a plain copy of a DbUser's id, state and credentials, detached from any session. ToDb
 * finds the matching row again by Id in a session the caller chooses.
 */
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class UserDef
    {
        public int Id { get; private set; }
        public bool Enabled { get; private set; }
        public string Name { get; private set; }
        public string Domain { get; private set; }
        public string Password { get; private set; }
        /// <summary>
        /// Built as "domain\name" by UserNameInfo, so a blank domain gives just the name.
        /// </summary>
        public string FullName => UserNameInfo.GetUserFullName(Domain, Name);

        public static UserDef FromDb(DbUser dbUser)
        {
            return new UserDef
            {
                Id = dbUser.Id,
                Enabled = dbUser.Enabled,
                Name = dbUser.Name,
                Domain = dbUser.Domain,
                Password = dbUser.Password
            };
        }

        public DbUser ToDb(Session session)
        {
            // Returns null when no user with this Id exists in that session.
            return session.Query<DbUser>().Where(c => c.Id == Id).FirstOrDefault();
        }
    }
}
