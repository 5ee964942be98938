using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Значение пользовательского параметра, заданное в групповой операции (еще не привязано к объекту).
	/// </summary>
	public class GroupOperationCustomPropertyObject : IObjectCustomProperty
	{
		public DbCustomProperty CustomPropertyId { get; set; }
		public DbCustomPropertyValue CustomPropertyValueId { get; set; }
		public string Value { get; set; }
	}
}
