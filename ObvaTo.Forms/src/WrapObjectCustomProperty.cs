/*
 * Carries one custom property assignment as plain ids and a string value, copied from the wrapped
 * IObjectCustomProperty when one is given; with null, Object stays null and fields keep defaults.
 */
using System;

using DevExpress.Xpo;

using ObvaTo.Data;

namespace ObvaTo.Forms
{
	public class WrapObjectCustomProperty : WrapObject
	{
		new public IObjectCustomProperty Object
		{
			get => (IObjectCustomProperty)base.Object;
			protected set => base.Object = value;
		}

		public int CustomPropertyId { get; set; }
		public int? CustomPropertyValueId { get; set; }
		public string Value { get; set; }

		public WrapObjectCustomProperty(IObjectCustomProperty obj) : base(obj)
		{
			if (Object != null)
			{
				CustomPropertyId = obj.CustomPropertyId.Id;
				CustomPropertyValueId = obj.CustomPropertyValueId?.Id;
				Value = obj.Value;
			}
		}
	}
}
