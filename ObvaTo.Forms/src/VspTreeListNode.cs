namespace ObvaTo.Forms
{
    /// <summary>
    /// Node ids of VspTreeList with a special meaning. A fictive node (a placeholder row that
    /// stands for no object) is selected alone and is not collapsed or expanded by the arrow
    /// keys; no code of the repository creates one, so no real node id equals it.
    /// </summary>
    public static class VspTreeListNode
    {
        public const int FictiveNodeId = int.MinValue;
    }
}
