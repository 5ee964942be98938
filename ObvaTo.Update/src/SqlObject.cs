/*
 * Base for objects that write themselves to an XElement through Save.
 */
namespace ObvaTo.Update {
    public abstract class SqlObject {
        protected SqlObject() {
        }
        public abstract System.Xml.Linq.XElement Save();
    }
}
