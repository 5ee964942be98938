/*
 * Adapts Esco_mtr_06_Driver to another device model by replacing only the field table that
 * GetFields returns. Construction and all request and response handling are inherited.
 */
namespace ObvaTo.Drivers
{
    using ObvaTo.Data;

    public class Esco_TM_3E_Driver : Esco_mtr_06_Driver
    {
        public Esco_TM_3E_Driver(EquipTypeInfo equipTypeInfo, EscoTProtocol EscoTProtocol)
            : base(equipTypeInfo, EscoTProtocol)
        {
        }

        protected override EscoField[] GetFields()
        {
            // Four shared entries come first, then two groups with the suffixes _1 and _2 whose
            // first numbers differ by 76: Q_1 is at 27 and Q_2 at 103, t1_1 at 76 and t1_2 at 152.
            // A new array is built on every call, so a caller that changes it does not affect
            // later calls.
            EscoField[] _dataMapp = {
             new EscoField(10, "tхв", 2, 1),
        new EscoField( 12, "Pхв", 1, 2),
        new EscoField( 13, "tнар", 2, 1),
        new EscoField( 15, "Tвкл", 4, 3),
        new EscoField( 27, "Q_1", 7, 0),
        new EscoField( 34, "M1_1", 7, 5),
        new EscoField( 41, "M2_1", 7, 5),
        new EscoField( 48, "M3_1", 7, 5),
        new EscoField( 55, "V1_1", 7, 5),
        new EscoField( 62, "V2_1", 7, 5),
        new EscoField( 76, "t1_1", 2, 1),
        new EscoField( 78, "t2_1", 2, 1),
        new EscoField( 80, "P1_1", 1, 2),
        new EscoField( 81, "P2_1", 1, 2),
        new EscoField( 82, "Tн_1", 4, 3),
        new EscoField( 86, "TGmin_1", 4, 3),
        new EscoField( 90, "TGmax_1", 4, 3),
        new EscoField( 94, "Tdtmin_1", 4, 3),
        new EscoField( 98, "Tтн_1", 4, 3),
        new EscoField( 102, "Ошибки_1", 1, 4),
        new EscoField( 103, "Q_2", 7, 0),
        new EscoField( 110, "M1_2", 7, 5),
        new EscoField( 117, "M2_2", 7, 5),
        new EscoField( 124, "M3_2", 7, 5),
        new EscoField( 131, "V1_2", 7, 5),
        new EscoField( 138, "V2_2", 7, 5),
        new EscoField( 152, "t1_2", 2, 1),
        new EscoField( 154, "t2_2", 2, 1),
        new EscoField( 156, "P1_2", 1, 2),
        new EscoField( 157, "P2_2", 1, 2),
        new EscoField( 158, "Tн_2", 4, 3),
        new EscoField( 162, "TGmin_2", 4, 3),
        new EscoField( 166, "TGmax_2", 4, 3),
        new EscoField( 170, "Tdtmin_2", 4, 3),
        new EscoField( 174, "Tтн_2", 4, 3),
        new EscoField( 178, "Ошибки_2", 1, 4),
    };

            return _dataMapp;
        }
    }
}
