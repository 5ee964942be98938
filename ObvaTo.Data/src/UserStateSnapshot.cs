/*
 * Holds an account's enabled flag, name, password, domain, email and phone as passed to the
 * constructor; the setters are private, so the values cannot change after construction.
 */
namespace ObvaTo.Data
{
    public class UserStateSnapshot
    {
        public bool Enabled { get; private set; }
        public string Name { get; private set; }
        public string Password { get; private set; }
        public string Domain { get; private set; }
        public string Email { get; private set; }
        public string PhoneNumber { get; private set; }

        public UserStateSnapshot(bool enabled, string name, string password, string domain, string email, string phone)
        {
            Enabled = enabled;
            Name = name;
            Password = password;
            Domain = domain;
            Email = email;
            PhoneNumber = phone;
        }
    }
}
