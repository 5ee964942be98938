namespace ObvaTo.Update {
    /// <summary>
    /// Base type that can only be created through a derived class.
    /// </summary>
    public class SqlObject {
        protected SqlObject() {
        }
    }
}
