/*
 * Pairs a connection type with the case it applies in; only this assembly creates entries.
 */
namespace ObvaTo.Data;
public class ConnectionTypeEntry {

	public ConnectionTypeEnum Type { get; private set; }
	public ConnectionTypeCaseEnum InCase { get; private set; }

	internal ConnectionTypeEntry(ConnectionTypeEnum type, ConnectionTypeCaseEnum inCase) {
		Type = type;
		InCase = inCase;
	}

}
