/*
 * Flags for where to create links; StartMenu and Desktop combine to 3.
 */
using System;

namespace ObvaTo.Update
{
  [Flags]
  public enum CreateLinkEnum
  {
    None = 0,
    StartMenu = 1,
    Desktop = 2,
  }
}
