using ObvaTo.Data.Transport;
using ObvaTo.Guardant;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ObvaTo.Data;
using System.IO.Ports;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System.Net.NetworkInformation;
using Microsoft.Extensions.Hosting.WindowsServices;
using System.Security.Cryptography;

namespace ObvaTo.Services.TransportService
{
    /// <summary>
    /// Класс регистрации лицензии
    /// </summary>
    internal class LicenseBag
    {
        /// <summary>
        /// Набор токенов
        /// </summary>
        internal List<string> Tokens { get; private set; }
        /// <summary>
        /// Объект лицензии
        /// </summary>
        internal VspLicense License { get; set; }
        /// <summary>
        /// Номер тика с последней операции опроса лицензии
        /// </summary>
        internal uint? LastChangedTime { get; set; }
        /// <summary>
        /// Конструктор
        /// </summary>
        internal LicenseBag()
        {
            Tokens = new List<string>();
        }
    }
    /// <summary>
    /// Класс службы TransportService
    /// </summary>
    internal class HostedService : VspServerHost<TransportService>
    {
        /// <summary>
        /// Период повторного открытия службы WCF при ошибке открытия
        /// </summary>
        private static readonly TimeSpan OpenWcfRetryPeriod = new TimeSpan(0, 0, 5);
        /// <summary>
        /// Максимальное количество попыток открытия службы
        /// </summary>
        private const int OpenWcfRetryMaxCount = 12;
        /// <summary>
        /// Адаптер сокета прослушивания 
        /// </summary>
        private LockObject<ListenSocket> ListenSocketAdapter;
        /// <summary>
        /// Конструктор службы
        /// </summary>
        /// <param name="serviceCore"></param>
        public HostedService(VspServerCore<TransportService> serviceCore)
            : base(serviceCore)
        {
            ListenSocketAdapter = new LockObject<ListenSocket>("WindowsService.ListenSocketAdapter");
        }
        /// <summary>
        /// Перегрузка метода запуска службы
        /// </summary>
        /// <param name="ct">Сигнал отмены операции</param>
        /// <returns>Задача</returns>
        public override Task StartAsync(CancellationToken ct)
        {
            var retry = 0;
            var opened = false;

            while (!ct.IsCancellationRequested && !opened)
            {
                if (!opened)
                {
                    // Инициализируем сокет для прослушивания данных от клиентов
                    opened = ListenSocketAdapterOpen();
                    // Если сервер не открылся, то выполняем цикл с проверкой на количество попыток
                    if (!opened)
                    {
                        // Проверим количество попыток
                        retry++;
                        if (retry >= OpenWcfRetryMaxCount)
                        {
                            ServiceEventHelper.WriteAppEventError($"Не удалось открыть порт {VspGlobal.ServerConfiguration.Network.TransportServiceAssvPort} для прослушивания.");
                            _serverCore.Logger.LogError($"Не удалось открыть порт {VspGlobal.ServerConfiguration.Network.TransportServiceAssvPort} для прослушивания.");
                            break;
                        }
                    }
                }

                // Если сокет не открыт, то вносим паузу перед повторной попыткой
                if (!opened)
                    ct.WaitHandle.WaitOne(OpenWcfRetryPeriod);
            }

            // Если ничего не открывалось, то выходим
            if (!opened)
            {
                _serverCore.Logger.LogDebug($"SERVICE: INITIALIZATION FAILED");
                return Task.CompletedTask;
            }

            return base.StartAsync(ct);
        }
        /// <summary>
        /// Перегрузка метода остановки службы
        /// </summary>
        /// <param name="cancellationToken">Сигнал отмены операции</param>
        /// <returns>Задача</returns>
        public override Task StopAsync(CancellationToken cancellationToken)
        {
            _serverCore.Logger.LogDebug($"SERVICE: STOP...");
            return base.StopAsync(cancellationToken);
        }
        /// <summary>
        /// Запуск сокета прослушивания 
        /// </summary>
        /// <returns>Результат операции настройки и запуска сокета</returns>
        private bool ListenSocketAdapterOpen()
        {
            using (var ListenSocketAdapter = this.ListenSocketAdapter.Write())
                try
                {
                    if (ListenSocketAdapter.Object != null)
                        ListenSocketAdapterClose();

                    ListenSocketAdapter.Object = new ListenSocket(VspGlobal.ServerConfiguration.Network.TransportServiceAssvPort);
                    return ListenSocketAdapter.Object.Open();
                }
                catch
                {
                    return false;
                }
        }
        /// <summary>
        /// Закрытие сокета прослушивания 
        /// </summary>
        private void ListenSocketAdapterClose()
        {
            using (var ListenSocketAdapter = this.ListenSocketAdapter.Write())
            {
                try
                {
                    if (ListenSocketAdapter.Object != null)
                        ListenSocketAdapter.Object.Close();
                }
                catch { }
                ListenSocketAdapter.Object = null;
            }
        }
    }
}
