/*
 * Contract for objects with a read-only integer id and a settable address reference.
 */
using ObvaTo.Data.SpDef;

public interface IObjectAddress
{
    int Id { get; }
    DbAddress AddressId { get; set; }
}
