/*
 * Filter choice by checked state; None is the default zero value.
 */
namespace ObvaTo.Forms
{
    public enum CheckedFilterEnum
    {
        None,
        Checked,
        Unchecked
    }
}
