using System.IO;
using DevExpress.Xpo.DB;
using ObvaTo.Data;

namespace ObvaTo.Drivers;

/// <summary>
/// Протокол без проверки адреса и контрольной суммы: CheckAddress, CheckData и CheckSum всегда
/// возвращают true, поэтому кадр распознаётся только в FindResponse.
/// </summary>
public class TSSh_1M_02Protocol : Protocol {
    /// <summary>
    /// Чтение почасового архива + контролируемые ресурсы + измеряемая величина
    /// </summary>
    public const byte ReadHourArchive = 0x01;

    /// <summary>
    /// Чтение суточного архива + контролируемые ресурсы + измеряемая величина
    /// </summary>
    public const byte ReadDayArchive = 0x02;

    /// <summary>
    /// Текущий архив
    /// </summary>
    public const byte ReadCurrent = 0x03;

    /// <summary>
    /// Чтение первого блока архива Г(i)
    /// </summary>
    public const byte Read1IntegratorBlock = 0x04;

    /// <summary>
    /// Чтение второго блока архива Г(i)
    /// </summary>
    public const byte Read2IntegratorBlock = 0x05;

    /// <summary>
    /// Повтор блока
    /// </summary>
    public const byte RepeatBlock = 0x06;

    /// <summary>
    /// Чтение следующего блока
    /// </summary>
    public const byte ReadNextBlock = 0x07;

    /// <summary>
    /// Чтение суточного архива за дополнительные сутки
    /// </summary>
    public const byte ReadExternalDayArchive = 0x08;

    /// <summary>
    /// Нулевые значения стаффинга до и после задают для запроса и ответа отдельно; другие протоколы
    /// ниже задают свои ненулевые значения.
    /// </summary>
    public TSSh_1M_02Protocol() {
        StuffRequest.Before = 0x00;
        StuffRequest.After = 0x00;
        StuffResponse.Before = 0x00;
        StuffResponse.After = 0x00;
    }

    /// <summary>
    /// Проверка адреса в ответе на адрес запроса
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="address"></param>
    /// <returns></returns>
    public override bool CheckAddress(ref byte[] buffer, int address) => true;

    /// <summary>
    /// Проверка данных в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckData(ref byte[] buffer) => true;

    /// <summary>
    /// Проверка контрольной суммы в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckSum(ref byte[] buffer) => true;

    /// <summary>
    /// Адреса и контрольной суммы в кадрах нет
    /// </summary>
    public override byte[] GetAddress(int address) => new byte[0];

    public override byte[] GetSum(ref byte[] buffer, int offset, int count) => new byte[0];

    /// <summary>
    /// Ответ считается полным, только если запрос начинается с 0x85, а последний принятый байт
    /// равен 0x4F. До этого ResponseLink не задаётся и приём продолжается.
    /// </summary>
    public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest) {
        var rInfo = new ResponseStreamInfo();

        if (stream.Length >= 2) {
            var buffer = stream.GetBuffer();
            int count = 0;
            if (equipRequest.RequestData[0] == 0x85 && buffer[stream.Length - 1] == 0x4F) {
                // Длина зависит от второго байта запроса: команды 0x01–0x07 ждут не меньше 19
                // байт, 0x08 и выше ждут 35 (например, ReadExternalDayArchive).
                if (equipRequest.RequestData[1] < 0x08)
                    count = 19;
                else
                    count = 35;

                if (stream.Length >= count) {
                    // Весь накопленный поток берётся как один ответ начиная с нулевого байта;
                    // хвост после кадра не отделяется.
                    rInfo.ReviewedBytes = (int)stream.Length;
                    rInfo.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
            }
        }

        return rInfo;
    }
}
