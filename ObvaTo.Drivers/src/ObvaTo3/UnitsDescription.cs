using DevExpress.Xpo;
using ObvaTo.Data;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Класс инкапсулирует в себе данные о едт, используемых этим условием.
    /// </summary>
    internal class UnitsDescription
    {
        //ID едт

        internal int m_UnitsID;

        //строка из SI единиц

        internal string m_sUnitsSI;
    }
}
