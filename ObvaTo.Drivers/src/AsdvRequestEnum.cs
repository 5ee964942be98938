namespace ObvaTo.Drivers;

/// <summary>
/// The values are explicit and run without gaps from 0 to 7.
/// </summary>
public enum AsdvRequestEnum {
    GetEEPROM = 0, //чтение
    GetFLASH = 1, //чтение
    GetProgMemory = 2,
    ClearData = 3, //очистка выбранных архивов
    RestartAndGoToKernel = 4, //рестарт и переход в ядро контроллера
    CommandGoToLoader = 5,
    SetTask = 6, //установка задания на чтение/запись значений ЕЕПРОМ
    WriteSetting = 7, //установка новых параметров времени или таймаутов
}
