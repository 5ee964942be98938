/*
 * Declares a map class that keeps all of ZuluMap7's behaviour unchanged and only adds two
 * constructors that pass their arguments straight to the base class.
 */
using ObvaTo.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using ZuluLib;
using ObvaTo.Data;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Map
{
    public class ZuluMap8 : ZuluMap7
    {

        public ZuluMap8(VspUserControl control)
            : base(control)
        {
        }

        public ZuluMap8(VspUserControl control, UnitOfWork Session)
            : base(control, Session)
        {
        }
    }
}
