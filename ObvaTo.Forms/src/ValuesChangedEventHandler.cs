/*
 * Handler signature that carries only the sender and plain EventArgs, with no change details.
 */
using System;
using System.Windows.Forms;
using ObvaTo.Common;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
  public delegate void ValuesChangedEventHandler(object sender, EventArgs e);

  

}
