/*
 * Pairs an object with a list of name/value strings taken from a data event.
 * ParseFormDbSystemDataEvent splits the event's Properties text on the form-feed character into
 * name=value entries. It keeps only the names listed in VspDataHelper.TriggerFields for the
 * event's table id. The list stays empty when Properties is null or the table id has no entry.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data;

public class DataEventObjectInfo {
	#region - public
	public object                                 Object { get; private set; }
	public List<KeyValuePair<string, string>>     Properties { get; private set; }
	#endregion
	#region - ctor
	public DataEventObjectInfo(object obj, List<KeyValuePair<string, string>> properties) {
		this.Object     = obj;
		this.Properties = properties;
	}
	#endregion
	#region - API
	public void SetObject(object obj) {
		this.Object = obj;
	}
	public static DataEventObjectInfo ParseFromObject(object obj) {
		return new DataEventObjectInfo(obj, new List<KeyValuePair<string, string>>());
	}
	public static DataEventObjectInfo ParseFormDbSystemDataEvent(object obj, SpDef.DbSystemDataEvent dbSystemDataEvent) {
		var result = new DataEventObjectInfo(obj, new List<KeyValuePair<string, string>>());
		if(dbSystemDataEvent.Properties != null && VspDataHelper.TriggerFields.TryGetValue(dbSystemDataEvent.Key.TableId, out var triggerFieldsForEvents)) {
			// Removing empty entries drops the empty pieces left by leading, trailing or doubled
			// separators.
			var props = dbSystemDataEvent.Properties.Split(['\x0C'], StringSplitOptions.RemoveEmptyEntries);
			foreach(var prop in props) {
				// The name is the text before the first '=', so a value may itself contain '='.
				// Entries with no '=' are skipped.
				var index = prop.IndexOf('=');
				if(index != -1) {
					var key = prop.Substring(0, index);
					if(triggerFieldsForEvents.Contains(key)) {
						var value = prop.Substring(index + 1, prop.Length - (index + 1));
						// For example, for the entries Code="A1", Flag=NULL and Num=5, with all
						// three names listed, this yields ("Code","A1") and ("Flag",null). Num=5
						// is dropped because it is neither NULL nor quoted.
						if(value == "NULL") {
							result.Properties.Add(new KeyValuePair<string, string>(key, null));
						}
						else if(value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"') {
							result.Properties.Add(new KeyValuePair<string, string>(key, value.Substring(1, value.Length - 2)));
						}
					}
				}
			}
		}
		return result;
	}
	#endregion
}
