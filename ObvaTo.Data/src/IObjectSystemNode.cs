/*
 * Contract for objects with a read-only integer id and a settable system node reference.
 */
using ObvaTo.Data.SpDef;

public interface IObjectSystemNode
{
    int Id { get; }
    DbSystemNode SystemNodeId { get; set; }
}
