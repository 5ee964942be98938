/*
 * Base for named-property sets: a flat string dictionary whose keys share the Scope prefix. The
 * dictionary is loaded from rows a subclass supplies or copied from another scope, turned into
 * typed fields by OnLoad, and turned back into strings by OnSave. Both Save methods let OnSave
 * edit a copy and commit only if it returns true. When RemoveNotExistProperties is set, they then
 * drop in-scope keys or rows the copy lacks before adding or updating the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    public abstract class PropertiesScope
    {
        public string Scope { get; private set; }
        public bool RemoveNotExistProperties { get; private set; }
        public Dictionary<string, string> Properties { get; protected set; }

        public PropertiesScope(string scope, bool removeNotExistProperties)
        {
            if (StringHelper.IsNullOrWhiteSpace(scope))
                throw new ArgumentNullException("scope");

            Scope = scope;
            RemoveNotExistProperties = removeNotExistProperties;
            Properties = new Dictionary<string, string>();
        }

        protected abstract List<IBaseProperty> LoadFromDb(Session session);
        protected abstract IBaseProperty CreateNewBaseProperty(Session session);

        private Dictionary<string, IBaseProperty> LoadFromDbSession(Session session)
        {
            // Rows are indexed by Name; two rows with the same name make ToDictionary throw
            // ArgumentException.
            return LoadFromDb(session).ToDictionary(c => c.Name, c => c);
        }

        public void Load(Session session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            Properties = LoadFromDbSession(session).ToDictionary(c => c.Key, c => c.Value.Value);
            OnLoad(Properties);
        }

        public void Load(PropertiesScope propertiesScope)
        {
            if (propertiesScope == null)
                throw new ArgumentNullException("equipPropertiesScope");

            // Builds a new dictionary holding only the entries whose key starts with this Scope,
            // so a wider scope can be narrowed and later edits do not reach the source.
            Properties = propertiesScope.Properties.Where(c => c.Key.StartsWith(Scope)).ToDictionary(c => c.Key, c => c.Value);
            OnLoad(Properties);
        }

        public bool Save(PropertiesScope propertiesDest)
        {
            if (propertiesDest == null)
                throw new ArgumentNullException("equipPropertiesScope");

            var properties = new Dictionary<string, string>(Properties);
            if (!OnSave(properties))
                return false;

            // The destination is edited on a copy and replaced only at the end. Example: with
            // scope "Redirect" and destination {Redirect.Enabled, Redirect.RedirectEndpoint,
            // Other.X}, OnSave leaves only Redirect.Enabled=False. With removal on, the result is
            // {Redirect.Enabled=False, Other.X}.
            var propertiesDestCopy = new Dictionary<string, string>(propertiesDest.Properties);

            if (RemoveNotExistProperties)
            {
                foreach (var key in propertiesDestCopy.Keys.ToArray())
                {
                    if (key.StartsWith(Scope) && !properties.ContainsKey(key))
                        propertiesDestCopy.Remove(key);
                }
            }

            foreach (var prop in properties)
            {
                propertiesDestCopy[prop.Key] = prop.Value;
            }

            Properties = properties;
            propertiesDest.Properties = propertiesDestCopy;
            return true;
        }

        public bool Save(Session session)
        {
            var properties = new Dictionary<string, string>(Properties);
            if (!OnSave(properties))
                return false;

            var dbProps = LoadFromDbSession(session);

            if (RemoveNotExistProperties)
            {
                // Any row returned by LoadFromDb that the saved dictionary lacks is deleted, so
                // removal reaches only the rows the subclass query selected.
                foreach (var pair in dbProps)
                {
                    if (!properties.ContainsKey(pair.Key))
                        pair.Value.Delete();
                }
            }

            IBaseProperty prop;
            foreach (var pair in properties)
            {
                if (!dbProps.TryGetValue(pair.Key, out prop))
                {
                    prop = CreateNewBaseProperty(session);
                    prop.Name = pair.Key;
                }
                // Assigning only on a change leaves rows with equal values untouched.
                if (prop.Value != pair.Value)
                    prop.Value = pair.Value;
            }

            this.Properties = properties;
            return true;
        }

        protected virtual void OnLoad(Dictionary<string, string> properties)
        {
        }

        protected virtual bool OnSave(Dictionary<string, string> properties)
        {
            return true;
        }

        protected T Get<T>(Dictionary<string, string> properties, string name, T defaultValue)
        {
            string s;
            // Keys are Scope, a dot and the name. With Scope "A" and name "Count", a stored "5"
            // under "A.Count" returns 5 for T int. A missing or blank value returns defaultValue,
            // and an unconvertible one makes ChangeType throw.
            if (properties.TryGetValue(Scope + "." + name, out s))
            {
                if (!StringHelper.IsNullOrWhiteSpace(s))
                {
                    var value = Convert.ChangeType(s, typeof(T));
                    if (value != null)
                        return (T)value;
                }
            }
            return defaultValue;
        }

        protected void Set(Dictionary<string, string> properties, string name, object value)
        {
            properties[Scope + "." + name] = value.ToString();
        }
    }
}
