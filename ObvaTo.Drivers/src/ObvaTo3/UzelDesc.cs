/*
 * Describes one node for a driver: equipment settings, the engine library name, ten unit IDs, the
 * equipment version and type, an indicator style and an auxiliary structure.
 */
using ObvaTo.Data;

namespace ObvaTo.Drivers.ObvaTo3
{
    internal class UzelDesc
    {
        internal EquipSettingsInfo m_eSettings;
        internal string m_sDLLName;                       // имя "движка" драйвера
        internal int m_iUnits1;
        internal int m_iUnits2;
        internal int m_iUnits3;
        internal int m_iUnits4;
        internal int m_iUnits5;
        internal int m_iUnits6;
        internal int m_iUnits7;
        internal int m_iUnits8;
        internal int m_iUnits9;
        internal int m_iUnits10;
        internal int m_iEqVersion;
        internal int m_iEqTypeID;

        /// <summary>
        /// тип светодиода СПОД
        /// 0-Outlined
        /// 1-Filled
        /// 2-Flat
        /// </summary>
        internal int swGrType = 0; 

        /// <summary>
        /// Readonly, so this DOPSTRUCT instance lasts for the object's lifetime, and Clear leaves
        /// it untouched.
        /// </summary>
        internal readonly DOPSTRUCT pDopStruct = new DOPSTRUCT();
        
        internal UzelDesc()
        {
            Clear();
        }

        /// <summary>
        /// Resets only the library name and the indicator style; the settings, unit IDs, version
        /// and type keep their values.
        /// </summary>
        internal void Clear()
        {
            m_sDLLName = "";
            swGrType = 0;
        }
    }
}
