/*
 * Wraps a DbEquipSettingValue, copying its name and value in the constructor. The value always
 * passes through an XML-legalizing filter.
 */
using DevExpress.Xpo;
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public class WrapEquipSettingValue : WrapObject
    {
        public new DbEquipSettingValue Object
        {
            get { return (DbEquipSettingValue)base.Object; }
            protected set => base.Object = value;
        }

        public string Name { get; set; }

        private string _value;
        public string Value
        {
            get { return _value; }
            // Every assignment, including the constructor's copy from Object.Value, goes through
            // ToLegalXmlString with '?' as its second argument, so the stored value can differ
            // from the database value.
            set { _value = ObvaTo.StringHelper.ToLegalXmlString(value, '?'); }
        }

        public WrapEquipSettingValue(DbEquipSettingValue obj) : base(obj)
        {
            if (Object != null)
            {
                this.Name = Object.Name;
                this.Value = Object.Value;
            }
        }
    }
}
