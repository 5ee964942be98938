using Microsoft.AspNetCore.Connections;
using System.Runtime.CompilerServices;

namespace ObvaTo.Services
{
    /// <summary>
    /// Вспомогательные функции сервера
    /// </summary>
    internal static class VspServerHelper
    {
        /// <summary>
        /// Получение имени подключения в формате GRPC
        /// </summary>
        /// <param name="connectionContext">Объект контекста</param>
        /// <returns>Имя подключения</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static string GetGrpcPeerName(in ConnectionContext connectionContext)
        {
            if (connectionContext?.RemoteEndPoint == null)
                return "";

            return "ipv4:" + connectionContext.RemoteEndPoint.ToString();
        }
    }
}
