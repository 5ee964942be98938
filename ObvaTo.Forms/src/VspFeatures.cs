namespace ObvaTo.Forms
{
    /// <summary>
    /// Switches of optional client features (the group operation menus). No configuration of them
    /// exists in the repository: every feature is on.
    /// </summary>
    public static class VspFeatures
    {
        public static ClientFeatures Client { get; } = new ClientFeatures();

        public class ClientFeatures
        {
            public GroupOperationFeatures GroupOperations { get; } = new GroupOperationFeatures();
        }

        public class GroupOperationFeatures
        {
            public Feature Equip { get; } = new Feature();
            public Feature GroupConnection { get; } = new Feature();
            public Feature MeasureScheme { get; } = new Feature();
        }

        public class Feature
        {
            public bool Enabled { get; set; } = true;
        }
    }
}
