/*
 * Names where a file lives: either a file path or an XPO persistent object, created only through
 * the two factory methods. Equals and GetHashCode let two stores be compared or used as keys.
 */
using DevExpress.Xpo;
using System;

namespace ObvaTo.Data
{
    public class FileStore
    {
        public FileStoreTypeEnum Type { get; private set; }

        public object Source { get; private set; }

        private FileStore()
        {

        }

        public static FileStore FromFile(string filePath)
        {
            return new FileStore { Type = FileStoreTypeEnum.File, Source = filePath };
        }

        public static FileStore FromDatabase(PersistentBase dbObject)
        {
            return new FileStore { Type = FileStoreTypeEnum.Database, Source = dbObject };
        }

        public override bool Equals(object obj)
        {
            // Checks run in this order: same runtime type, same store Type, both sources non-null,
            // then a comparison by source kind. Two stores with null sources are unequal, even to
            // themselves.
            if (obj == null || obj.GetType() != this.GetType())
            {
                return false;
            }

            if (this.Type != ((FileStore)obj).Type)
            {
                return false;
            }

            if (this.Source == null || ((FileStore)obj).Source == null)
            {
                return false;
            }

            if (this.Source.GetType() == typeof(string) && ((FileStore)obj).Source.GetType() == typeof(string))
            {
                // Paths compare case-insensitively, so "C:\Data\A.txt" equals "c:\data\a.TXT".
                return string.Equals((string)this.Source, (string)((FileStore)obj).Source, StringComparison.InvariantCultureIgnoreCase);
            }

            var dbObj1 = this.Source as IXPObject;
            if (dbObj1 != null)
            {
                var dbObj2 = ((FileStore)obj).Source as IXPObject;
                // XPO objects of the same class compare by the key that ClassInfo.GetId returns.
                // Two instances that carry the same key are equal even if they are different
                // objects.
                if (dbObj2 != null && this.Source.GetType() == ((FileStore)obj).Source.GetType())
                {
                    return object.Equals(dbObj1.ClassInfo.GetId(dbObj1), dbObj2.ClassInfo.GetId(dbObj2));
                }
            }

            // Any other pairing, such as a string against an XPO object, uses the source's own
            // Equals.
            return this.Source.Equals(((FileStore)obj).Source);
        }

        public override int GetHashCode()
        {
            int hashCode = this.Type.GetHashCode();
            if (this.Source != null)
            {
                // The hash includes the source's own hash; paths are hashed case-insensitively.
                // Database objects that are separate instances can therefore hash differently
                // while Equals calls them equal.
                var path = this.Source as string;
                hashCode = hashCode ^ (path != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(path) : this.Source.GetHashCode());
            }

            return hashCode;
        }
    }
}
