/*
 * Reports a changed connection type and resolves its group through ConnectionTypeHelper. If the
 * type is not found or has no group, ConnectionGroupType falls back to the enum's default value.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
	public class VspDataTypeConnectionChangedEventArgs : EventArgs
	{
		public ConnectionTypeEnum ConnectionType { get; private set; }
		public ConnectionGroupTypeEnum ConnectionGroupType { get; private set; }

		public VspDataTypeConnectionChangedEventArgs(ConnectionTypeEnum connectionType)
		{
			ConnectionType = connectionType;
			ConnectionTypeInfo item = ConnectionTypeHelper.FindConnectionType(connectionType);
			ConnectionGroupType = item != null && item.Group != null ? item.Group.Type : default(ConnectionGroupTypeEnum);
		}
	}
}
