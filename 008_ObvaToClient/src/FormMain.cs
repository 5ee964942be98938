using System;
using System.Threading;
using System.Windows.Forms;
using ObvaTo.Forms;
using ObvaTo.Map;
using ObvaTo.Services;
using ObvaTo.Client.Properties;

namespace ObvaTo.Client
{
    /// <summary>
    /// Main window of the client: the client's screens open from its menu as windows inside it.
    /// "Сменить пользователя" closes it with NeedNewSystemEnter set, so Program returns to the sign-in form.
    /// </summary>
    public class FormMain : VspForm
    {
        public FormMain()
        {
            Text = VspFormManager.AppCaptionName;
            IsMdiContainer = true;
            WindowState = FormWindowState.Maximized;

            var menu = new MenuStrip();
            menu.Items.Add(Menu("Система",
                Item("Сменить пользователя", null, (s, e) => { VspFormManager.NeedNewSystemEnter = true; Close(); }),
                Item("Выход", Resources.МенюВыход, (s, e) => Close())));
            menu.Items.Add(Menu("Объекты",
                Item("Приборы", Resources.МенюОбработкаПриборов, (s, e) => Open<VspFormEquipsV2>()),
                Item("Точки учета", null, (s, e) => Open<VspFormMeasureSchemes>()),
                Item("Режимы работы точек учета", null, (s, e) => Open<VspFormMeasureSchemesSeasons>()),
                Item("Схемы подключения", null, (s, e) => Open<VspFormSchemes>()),
                Item("Наборы", null, (s, e) => Open<VspFormSets>()),
                Item("Территории", null, (s, e) => Open<VspFormTerritories>()),
                Item("Пользовательские параметры", null, (s, e) => Open<VspFormCustomProperties>()),
                Item("Карта", null, (s, e) => Open<VspFormMaps>())));
            menu.Items.Add(Menu("Отчеты",
                Item("Отчеты", null, (s, e) => Open<VspFormReports>()),
                Item("Сформированные отчеты", null, (s, e) => Open<VspFormReportFiles>()),
                Item("Шаблоны имен файлов отчетов", null, (s, e) => Open<VspFormReportFileNameTemplates>())));
            menu.Items.Add(Menu("Анализ",
                Item("Температурные графики", null, (s, e) => Open<VspFormTemperatureGraphs>()),
                Item("Температура наружного воздуха", null, (s, e) => Open<VspFormTemperatureOutsides>()),
                Item("Анализ температурных графиков", null, (s, e) => Open<VspFormAnalysisTemperatureGraphs>()),
                Item("Анализ настроечных параметров приборов", null, (s, e) => Open<VspFormAnalysisEquipCustomizings>())));
            menu.Items.Add(Menu("Обмен данными",
                Item("Импорт данных", null, (s, e) => Open<VspFormDataImport>()),
                Item("Экспорт данных", null, (s, e) => Open<VspFormDataExport>())));
            menu.Items.Add(Menu("Администрирование",
                Item("Пользователи", null, (s, e) => Open<VspFormUsers>()),
                Item("Группы пользователей", null, (s, e) => Open<VspFormUserGroups>()),
                Item("Сеансы опроса", null, (s, e) => Open<VspFormTransportSessions>()),
                Item("Системные сообщения", null, (s, e) => Open<VspFormSystemMessage>())));
            menu.Items.Add(Menu("Справка",
                Item("О программе", Resources.МенюОПрограмме, (s, e) => VspFormManager.OpenForm<VspFormAbout>(this, VspFormShowTypeEnum.Dialog))));
            MainMenuStrip = menu;
            Controls.Add(menu);
        }

        protected override void OnLoadData()
        {
            // The signed-in user's objects and statuses, which the screens ask for; Program disposes it after this window.
            StatusInfo.Default.Init(CancellationToken.None, false);
        }

        private void Open<T>() where T : Form, new()
        {
            VspFormManager.OpenForm<T>(this, VspFormShowTypeEnum.Mdi);
        }

        private static ToolStripMenuItem Menu(string text, params ToolStripItem[] items)
        {
            var menu = new ToolStripMenuItem(text);
            menu.DropDownItems.AddRange(items);
            return menu;
        }

        private static ToolStripMenuItem Item(string text, System.Drawing.Image image, EventHandler click)
        {
            return new ToolStripMenuItem(text, image, click);
        }
    }
}
