/*
 * Pairs an object id with its row version, writes both as XML attributes under an element name the
 * caller chooses, and compares them by value. Equals accepts any IObjectVersionProvider, so it can
 * match other provider types too. SetEquals compares two collections without regard to order by
 * sorting each on Id first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    public class ObjectVersion : IObjectVersionProvider
    {
        public int Id { get; set; }
        public int RowVersion { get; set; }

        public XElement ToXml(string xName)
        {
            XElement xElement = new XElement(xName);
            xElement.Add(new XAttribute(nameof(Id), Id.ToString()));
            xElement.Add(new XAttribute(nameof(RowVersion), RowVersion.ToString()));
            return xElement;
        }

        public static ObjectVersion FromXml(XElement xObject, string xName)
        {
            // The string converts to an XName with no namespace, so an element in a namespace
            // never matches; the exception carries only the local name that was found.
            if (xObject.Name != xName)
                throw new ArgumentException(xObject.Name.LocalName);

            // A missing attribute fails on its Value access, and non-numeric text makes int.Parse
            // throw.
            return new ObjectVersion
            {
                Id = int.Parse(xObject.Attribute(nameof(Id)).Value),
                RowVersion = int.Parse(xObject.Attribute(nameof(RowVersion)).Value),
            };
        }

        public static ObjectVersion FromOther(IObjectVersionProvider other)
        {
            return new ObjectVersion
            {
                Id = other.Id,
                RowVersion = other.RowVersion,
            };
        }

        public override bool Equals(Object obj)
        {
            IObjectVersionProvider other = obj as IObjectVersionProvider;
            if (other == null)
                return false;
            if (!Id.Equals(other.Id))
                return false;
            if (!RowVersion.Equals(other.RowVersion))
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            // XOR can collide: Id 5 with RowVersion 5 and Id 3 with RowVersion 3 both give 0.
            // Equals still tells them apart, and equal objects always get equal hashes.
            var hashCode = Id.GetHashCode();
            hashCode ^= RowVersion.GetHashCode();
            return hashCode;
        }

        public static bool SetEquals(IEnumerable<ObjectVersion> set1, IEnumerable<ObjectVersion> set2)
        {
            // The count check rejects collections of different sizes early; each input is
            // enumerated again for sorting. SequenceEqual uses Equals, so matching Ids with
            // different RowVersion values make the sets unequal.
            if (set1.Count() != set2.Count())
                return false;
            return set1.OrderBy(it => it.Id).SequenceEqual(set2.OrderBy(it => it.Id));
        }
    }
}
