/*
 * Combinable flags that hide the close-application or detail buttons; None hides neither.
 */
using System;

namespace ObvaTo.Forms
{
    [Flags]
    public enum VspFormErrorModeEnum
    {
        None                    = 0,
        HideCloseAppButton      = 1,
        HideDetailButton        = 2
    }
}
