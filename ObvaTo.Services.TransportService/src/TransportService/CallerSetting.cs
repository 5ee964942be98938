using LumiSoft.Net;

namespace ObvaTo.Services.TransportService
{
    /// <summary>
    /// Настройки стека SIP телефонии
    /// </summary>
    public class CallerSetting
    {
        public string RegistarServer;//сервер регистрации
        public string ProxyServer;//SIP proxe сервер
        public string STUNServer;//сервер STUN
        public string Domain;
        public string UserName;
        public string AuthenticationName;
        public string Password;

        public int CountThread = 1;//количество потков обработки
        public BindInfoProtocol Protocol = BindInfoProtocol.UDP;
        public int Expires = 180;

        /// <summary>
        /// пока заполним только для одного SIP пользователя и одного STUN сервера 
        /// остальное пока не нужно
        /// </summary>
        /// <param name="registarServer"></param>
        /// <param name="proxyServer"></param>
        /// <param name="stunServer"></param>
        /// <param name="protocol"></param>
        /// <param name="domain"></param>
        /// <param name="userName"></param>
        /// <param name="authenticationName"></param>
        /// <param name="password"></param>
        public CallerSetting(
            string registarServer, string proxyServer, string stunServer, BindInfoProtocol protocol, string domain, string userName, string authenticationName, string password,
            int countThread, int expires)
        {
            this.RegistarServer = registarServer;
            this.ProxyServer = proxyServer;
            // A null STUN server becomes an empty string; the other settings are stored as given
            // and may stay null.
            this.STUNServer = stunServer ?? string.Empty;
            this.Domain = domain;
            this.UserName = userName;
            this.AuthenticationName = authenticationName;
            this.Password = password;
            // The constructor overwrites the field defaults (1 thread, UDP, 180), so those
            // defaults apply only if fields are set directly.
            this.CountThread = countThread;
            this.Protocol = protocol;
            this.Expires = expires;
        }
    }
}
