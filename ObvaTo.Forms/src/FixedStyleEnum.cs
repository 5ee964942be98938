/*
 * Fixed side: None, Left or Right; None is the default zero value.
 */
namespace ObvaTo.Forms
{
    public enum FixedStyleEnum
    {
        None,
        Left,
        Right
    }
}
