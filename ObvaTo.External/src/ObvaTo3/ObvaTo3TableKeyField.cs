/*
 * Describes one key column: its property name, its DataColumn, and its position in the key.
 */
using DevExpress.Xpo.Metadata;
using System.Data;
using ObvaTo.Data;
using DevExpress.Xpo.DB;
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Helpers;
using DevExpress.Utils;

namespace ObvaTo.External.ObvaTo3 {
	internal class ObvaTo3TableKeyField {

		internal string PropertyName { get; private set; }
		internal int IndexInKey { get; set; }
		internal DataColumn DataColumn { get; set; }

		internal ObvaTo3TableKeyField(string propertyName) {
			PropertyName = propertyName;
			// -1 marks a position not yet assigned.
			IndexInKey = -1;
		}
	}
}
