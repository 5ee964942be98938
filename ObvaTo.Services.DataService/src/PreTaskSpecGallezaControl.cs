using ObvaTo.Data;
 
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;


namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Задача PreTask---DsEquipTask: Специализированное Управление вызывным осциллографом (для энергоцентра)
    /// </summary>
    internal class PreTaskSpecGallezaControl : PreTaskBase
    {
        // откр/закрыть
        internal bool Open { get; set; } 
        // конструктор
        internal PreTaskSpecGallezaControl() : base(DsEquipTaskTypeEnum.Specified) { }
    }
}
