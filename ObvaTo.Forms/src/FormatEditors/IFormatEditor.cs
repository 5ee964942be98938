/*
 * Internal contract exposing a settable SchemaItemLabelValue for format editors.
 */
namespace ObvaTo.Forms.FormatEditors
{    
    internal interface IFormatEditor
    {        
        SchemaItemLabelValue SchemaItem { get; set; }
    }
}
