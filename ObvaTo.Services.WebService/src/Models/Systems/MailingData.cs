/*
 * Mailing settings: on/off switches for email notifications, emailed reports and SMS
 * notifications, limits on report files by count and by size, and the nested email and SMS
 * settings blocks.
 */
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.Systems
{
    [System.Reflection.Obfuscation]
    public class MailingData
    {
        public bool NotificationEmailEnable { get; set; }
        public bool ReportEmailEnable { get; set; }
        public int ReportEmailMaxFilesCount { get; set; }
        public int ReportEmailMaxFilesSize { get; set; }
        public bool NotificationSmsEnable { get; set; }

        public EmailData Email { get; set; }
        public SmsData Sms { get; set; }
    }
}
