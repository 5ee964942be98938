/*
 * Keeps two optional groups of domain settings under the "Domain" system scope: user auto-creation
 * (enabled flag, domains, access level) and client update credentials (domain, user, password).
 * OnLoad creates a group object only when at least one stored key starts with that group's prefix,
 * and sets it to null otherwise. OnSave clears the dictionary and writes back only the groups that
 * are present. FromDb constructs the object and calls the inherited Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    public class SystemPropertiesDomain : SystemPropertiesScope
    {
        public const string Prefix = "Domain";
        public const string CreateUserPrefix = Prefix + ".CreateUser";
        public const string ClientUpdatePrefix = Prefix + ".ClientUpdate";

        public DomainCreateUserProperties CreateUserProperties { get; set; }
        public DomainUpdateProperties UpdateProperties { get; set; }

        public SystemPropertiesDomain()
            : base("Domain", true)
        {

        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // Any key under "Domain.CreateUser" creates the object, even if only some keys exist,
            // and absent keys keep the object's defaults. Enabled must parse as a bool and
            // UserAccess as an integer, or Parse throws.
            if (properties.Any(c => c.Key.StartsWith(CreateUserPrefix)))
            {
                CreateUserProperties = new DomainCreateUserProperties();
                if (properties.TryGetValue(Prefix + ".CreateUser.Enabled", out var p21)) CreateUserProperties.Enabled = bool.Parse(p21);
                if (properties.TryGetValue(Prefix + ".CreateUser.Domains", out var p22)) CreateUserProperties.Domains = p22;
                if (properties.TryGetValue(Prefix + ".CreateUser.UserAccess", out var p23)) CreateUserProperties.UserAccess = (CreateUserAccessEnum)int.Parse(p23);
            }
            else CreateUserProperties = null;

            // Only the keys that exist are copied, and no parsing is done here, so blank values
            // are taken as they are.
            if (properties.Any(c => c.Key.StartsWith(ClientUpdatePrefix)))
            {
                UpdateProperties = new DomainUpdateProperties();
                if (properties.TryGetValue(Prefix + ".ClientUpdate.Domain", out var p31)) UpdateProperties.Domain = p31;
                if (properties.TryGetValue(Prefix + ".ClientUpdate.User", out var p32)) UpdateProperties.User = p32;
                if (properties.TryGetValue(Prefix + ".ClientUpdate.Password", out var p33)) UpdateProperties.Password = p33;
            }
            else
                UpdateProperties = null;
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            properties.Clear();

            if (CreateUserProperties != null)
            {
                properties[Prefix + ".CreateUser.Enabled"] = CreateUserProperties.Enabled.ToString();
                properties[Prefix + ".CreateUser.Domains"] = CreateUserProperties.Domains;
                // UserAccess is stored as its integer value, which matches the int cast used when
                // loading.
                properties[Prefix + ".CreateUser.UserAccess"] = ((int)CreateUserProperties.UserAccess).ToString();
            }

            // The update credentials are written only when user, domain and password are all
            // non-blank. If any one of them is blank, none of the three keys is written.
            if (UpdateProperties != null
                && !StringHelper.IsNullOrWhiteSpace(UpdateProperties.User)
                && !StringHelper.IsNullOrWhiteSpace(UpdateProperties.Domain)
                && !StringHelper.IsNullOrWhiteSpace(UpdateProperties.Password))
            {
                properties[Prefix + ".ClientUpdate.Domain"] = UpdateProperties.Domain;
                properties[Prefix + ".ClientUpdate.User"] = UpdateProperties.User;
                properties[Prefix + ".ClientUpdate.Password"] = UpdateProperties.Password;
            }
            return true;
        }

        public static SystemPropertiesDomain FromDb(Session session)
        {
            var p = new SystemPropertiesDomain();
            p.Load(session);
            return p;
        }

    }
}
