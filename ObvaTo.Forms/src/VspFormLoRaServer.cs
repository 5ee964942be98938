/*
 * Dialog for editing one LoRa server record held in a WrapLoRaServer. OnLoadData takes the record
 * and the full server list from Params.Objects and fills the controls. After Check passes,
 * butOk_Click writes the controls back into the same wrapper and returns it through Params.Result.
 * Choosing a type in comboType shows either the token panel or the user/password panel, resizes
 * the form to fit and, once loading has finished, puts in a default server address. For the Other
 * type, a test button opens a WebSocket to the entered address, sends an authorization request and
 * shows the outcome.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Drivers;
using ObvaTo.Forms.Properties;
using System.Threading;
using System.Drawing;
using System.Text;
using System.Net.WebSockets;
using System.Windows.Forms;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Редактирование объекта типа <see cref="ObvaTo.Data.DbLoRaServer"/>.
    /// </summary>
    public class VspFormLoRaServer : VspForm
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public VspFormLoRaServer()
        {
            // Controls must exist before their MaxLength can be set. The name and address limits
            // come from the mapped field sizes of DbLoRaServer, so typed text cannot be longer
            // than the stored column. The token memo gets a fixed 32768 limit instead.
            InitializeComponent();

            //Установка ограничения длинны полей редактирования
            textName.Properties.MaxLength = //
                VspDataHelper.XpoClasses.DbLoRaServer.FindMember(nameof(DbLoRaServer.Name)).MappingFieldSize;
            textNetworkAddress.Properties.MaxLength = //
                VspDataHelper.XpoClasses.DbLoRaServer.FindMember(nameof(DbLoRaServer.NetworkAddress)).MappingFieldSize;
            memoToken.Properties.MaxLength = 32768;
        }

        /// <summary>
        /// Загрузка данных в элементы управления.
        /// </summary>
        protected override void OnLoadData()
        {
            //
            //Разбираем объекты
            foreach (var it in Params.Objects.Where(o => o != null))
            {
                //
                //Редактируемый объект
                if (it.GetType() == typeof(WrapLoRaServer))
                {
                    // Objects are matched by their exact runtime type, so a subclass of
                    // WrapLoRaServer or of List<WrapLoRaServer> would not be picked up here.
                    LoRaServer = (WrapLoRaServer)it;
                    continue;
                }

                //
                //Все элементы коллекции
                if (it.GetType() == typeof(List<WrapLoRaServer>))
                {
                    // The list is kept only for the name uniqueness test in Check. It is read
                    // there on every save and on every connection test.
                    LoRaServers = (List<WrapLoRaServer>)it;
                    continue;
                }
            }
            // The form cannot work without the list, so loading stops here with an exception. The
            // edited object itself is not tested for null at this point.
            if (LoRaServers == null)
                throw new ArgumentNullException(nameof(LoRaServers));

            //
            //Создание ново объекта
            if (Params.ReasonType == VspFormReasonTypeEnum.New)
            {
                // In New mode a fresh wrapper replaces anything found in Params.Objects. This same
                // instance is later handed back in Params.Result.
                LoRaServer = new WrapLoRaServer(null);
            }

            textName.Text = LoRaServer.Data.Name;

            //
            //Заполнение комбобокса
            if (VspGlobal.AllowErLoRa || LoRaServer.Data.Type == LoRaTypeEnum.ThingPark)
                comboType.Properties.Items.Add(VspCommonHelper.GetDescription(LoRaTypeEnum.ThingPark), LoRaTypeEnum.ThingPark, -1);
            // Other is always offered. ThingPark and ErThingPark are listed only when
            // VspGlobal.AllowErLoRa is set or the record already has that type, so an existing
            // record never loses its own type from the list.
            comboType.Properties.Items.Add(VspCommonHelper.GetDescription(LoRaTypeEnum.Other), LoRaTypeEnum.Other, -1);
            if (VspGlobal.AllowErLoRa || LoRaServer.Data.Type == LoRaTypeEnum.ErThingPark)
                comboType.Properties.Items.Add(VspCommonHelper.GetDescription(LoRaTypeEnum.ErThingPark), LoRaTypeEnum.ErThingPark, -1);
            // The item is looked up by its enum value. If the record's type is not among the
            // listed items, the first item is selected instead. For example, with AllowErLoRa off
            // and a type that is not listed, only Other is present, so Other is chosen.
            var selItem = comboType.Properties.Items.GetItem(LoRaServer.Data.Type);
            if (selItem == null)
                selItem = comboType.Properties.Items.First();
            comboType.SelectedItem = selItem;

            // With no stored address, a default address for the selected type is filled in and
            // loading ends here. The disable flag and the credential fields are then left as the
            // defaults the controls start with.
            if (LoRaServer.Data.NetworkAddress == null)
            {
                //
                //Установка адреса сервера по умолчанию
                UpdateDefaultNetworkAddress(GetSelectedType());
                return;
            }
            else
            {
                //
                //Из данных
                textNetworkAddress.Text = LoRaServer.Data.NetworkAddress;
            }
            checkDisable.Checked = LoRaServer.Data.IsDisabled;

            //
            //Токен или (имя пользователя и пароль)
            if (LoRaServer.Data.Type == LoRaTypeEnum.ThingPark || LoRaServer.Data.Type == LoRaTypeEnum.ErThingPark)
            {
                // Which credential fields are loaded depends on the stored type, not on the
                // selected combo item. Values held for the other kind of type stay in the data and
                // are never shown.
                memoToken.Text = LoRaServer.Data.Token;
            }
            else if (LoRaServer.Data.Type == LoRaTypeEnum.Other)
            {
                textUserName.Text = LoRaServer.Data.UserName;
                textPassword.Text = LoRaServer.Data.Password;
            }
        }

        /// <summary>
        /// LoRaServer.
        /// </summary>
        WrapLoRaServer LoRaServer;
        /// <summary>
        /// Текущий список объектов LoRaServers в модели.
        /// Необходим для проверки уникальности наименования.
        /// </summary>
        List<WrapLoRaServer> LoRaServers;

        /// <summary>
        /// Выбранный тип.
        /// </summary>
        LoRaTypeEnum GetSelectedType() => //
             (comboType.SelectedItem is DevExpress.XtraEditors.Controls.ImageComboBoxItem it) ? (LoRaTypeEnum)it.Value : default;

        /// <summary>
        /// Выполняет проверку значений.
        /// </summary>
        /// <returns></returns>
        bool Check()
        {
            //
            //Проверка наименования
            if (StringHelper.IsNullOrWhiteSpace(textName.Text))
            {
                // Each failed check focuses the control at fault, shows a warning and returns
                // false. The checks run in order, so only the first problem found is reported.
                textName.Focus();
                XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, //
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            //
            //Проверка на уникальность
            if (LoRaServers.Any(it => !it.IsRemoved && it != LoRaServer && StringHelper.EqualCompareICTrimEnd(it.Data.Name, textName.Text)))
            {
                // Removed entries and the edited wrapper itself (compared by reference) are
                // skipped. Any other entry with a matching name, as judged by
                // StringHelper.EqualCompareICTrimEnd, blocks the save.
                textName.Focus();
                XtraMessageBox.Show(this, "Наименование должно быть уникальным.", VspFormManager.AppCaptionName, //
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            //
            //Проверка выбора типа
            if (GetSelectedType() == LoRaTypeEnum.None)
            {
                // GetSelectedType returns default(LoRaTypeEnum) when no item is selected, so this
                // check also catches an empty selection.
                comboType.Focus();
                XtraMessageBox.Show(this, "Необходимо выбрать тип оператора.", VspFormManager.AppCaptionName, //
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            //
            //Проверка адреса сервера
            if (StringHelper.IsNullOrWhiteSpace(textNetworkAddress.Text))
            {
                textNetworkAddress.Focus();
                XtraMessageBox.Show(this, "Адрес cервера не может быть пустым.", VspFormManager.AppCaptionName, //
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }


            switch (GetSelectedType())
            {
                case LoRaTypeEnum.ThingPark:
                case LoRaTypeEnum.ErThingPark:
                    {

                        // For the token types a non-empty token is required as well, and it is
                        // checked only after the address is valid.
                        if (!Uri.TryCreate(textNetworkAddress.Text, UriKind.Absolute, out var uriResult) ||
                            (uriResult.Scheme != Uri.UriSchemeHttp && uriResult.Scheme != Uri.UriSchemeHttps))
                        {
                            textNetworkAddress.Focus();
                            XtraMessageBox.Show(this, "Адрес cервера указан не верно. Ожидается адрес http или https-адрес.", VspFormManager.AppCaptionName,
                                 MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                        else if (StringHelper.IsNullOrWhiteSpace(memoToken.Text))
                        {
                            memoToken.Focus();
                            XtraMessageBox.Show(this, "Токен авторизации не может быть пустым.", VspFormManager.AppCaptionName,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                    break;

                case LoRaTypeEnum.Other:
                    {
                        // For Other only the user name is required. An empty password is accepted
                        // and is stored as null on save.
                        if (!Uri.TryCreate(textNetworkAddress.Text, UriKind.Absolute, out var uriResult) ||
                            (uriResult.Scheme != "ws" && uriResult.Scheme != "wss"))
                        {
                            textNetworkAddress.Focus();
                            XtraMessageBox.Show(this, "Адрес cервера указан не верно. Ожидается адрес ws или wss-адрес.", VspFormManager.AppCaptionName,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                        else if (StringHelper.IsNullOrWhiteSpace(textUserName.Text))
                        {
                            textUserName.Focus();
                            XtraMessageBox.Show(this, "Имя пользователя не может быть пустым.", VspFormManager.AppCaptionName,
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                    break;
            }

            // This point is reached only when every check that applies to the selected type has
            // passed.
            return true;
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            if (!Check())
                return;

            // Only the credential fields of the selected type are written. For example, switching
            // a record from a token type to Other keeps its old Token in the data.
            LoRaServer.Data.Name = textName.Text;
            var type = GetSelectedType();
            LoRaServer.Data.Type = type;
            LoRaServer.Data.NetworkAddress = textNetworkAddress.Text;
            switch (type)
            {
                case LoRaTypeEnum.ThingPark:
                case LoRaTypeEnum.ErThingPark:
                    LoRaServer.Data.Token = memoToken.Text;
                    break;
                case LoRaTypeEnum.Other:
                    LoRaServer.Data.UserName = textUserName.Text;
                    // A password that is empty or whitespace is saved as null rather than as an
                    // empty string.
                    LoRaServer.Data.Password = StringHelper.IsNullOrWhiteSpace(textPassword.Text) ? null : textPassword.Text;
                    break;
            }
            LoRaServer.Data.IsDisabled = checkDisable.Checked;
            
            //
            //Отдать обратно оригинальный объект
            Params.Result = LoRaServer;

            // Params.Result is set before Close, so the caller can tell a save from a cancel by
            // whether a result was returned.
            Close();
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void comboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This runs whenever the selection changes, including when OnLoadData sets
            // comboType.SelectedItem.
            var type = GetSelectedType();

            //
            //Пересчитать положение элементов управления
            var controlLevelMap = new ControlLevelMap();
            controlLevelMap.StepOfHeight = 6;
            // The user/password panel and the test button are visible only for Other. The token
            // panel is visible for both ThingPark types.
            controlLevelMap.Set(panelUserPassword, type == LoRaTypeEnum.Other);
            testConnectonButton.Visible = type == LoRaTypeEnum.Other;
            controlLevelMap.Set(panelToken, type == LoRaTypeEnum.ThingPark | type == LoRaTypeEnum.ErThingPark);
            // Relocate returns the rectangle taken up by the laid-out panels. The form height then
            // becomes its bottom plus one step plus the bottom button panel. For example, a bottom
            // of 137 gives 137 + 6 + 45 = 188.
            var relocateRect = controlLevelMap.Relocate();

            //
            //Установка новых размеров формы
            ClientSize = new Size(ClientSize.Width, //
                relocateRect.Bottom + controlLevelMap.StepOfHeight + panelControl1.Height);

            //
            //Установка адреса сервера по умолчанию
            if (IsDataLoaded)
                UpdateDefaultNetworkAddress(type);
        }

        /// <summary>
        /// Every type change made after loading overwrites the address the user entered with this
        /// type's default. Other gets an empty address because it has no default.
        /// </summary>
        private void UpdateDefaultNetworkAddress(LoRaTypeEnum type) //
        {
            switch (type)
            {
                //
                //thingpark
                case LoRaTypeEnum.ThingPark:
                    textNetworkAddress.Text = "https://dx-api.thingpark.io/core/latest/api";
                    break;
                //
                //Другие
                case LoRaTypeEnum.Other:
                    textNetworkAddress.Text = "";
                    break;
                case LoRaTypeEnum.ErThingPark:
                    textNetworkAddress.Text = "https://ernet.ertelecom.ru/api";
                    break;
            }

            // Picking a new type also clears the disable flag, both here and in OnLoadData when
            // the record has no address.
            checkDisable.Checked = false;
        }

        /// <summary>
        /// This is an async void event handler. Every failure, including the timeouts below, ends
        /// in the catch block and is shown as an error message.
        /// </summary>
        private async void testConnectonButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The test supports only the WebSocket login of the Other type. The full Check
                // runs first, so the address is already known to be a valid ws or wss URI.
                if (GetSelectedType() != LoRaTypeEnum.Other)
                    return;

                if (!Check())
                    return;

                // The button is disabled while the test runs to stop overlapping runs. The finally
                // block turns it back on.
                testConnectonButton.Enabled = false;                

                using (ClientWebSocket webSocket = new ClientWebSocket())
                {
                    //
                    //Подключение
                    CancellationTokenSource cts = new CancellationTokenSource();
                    // Each network step gets its own CancellationTokenSource that cancels after
                    // 6000 ms. A stalled connect, send, receive or close therefore ends with an
                    // exception caught below.
                    cts.CancelAfter(6000);
                    await webSocket.ConnectAsync(new Uri(textNetworkAddress.Text), cts.Token);
                    if (webSocket.State == WebSocketState.Open)
                    {
                        //
                        //Авторизация
                        var req = new UserAuthReq(textUserName.Text,
                            (StringHelper.IsNullOrWhiteSpace(textPassword.Text) ? string.Empty : textPassword.Text)).toJson();
                        // The authorization request is JSON produced by UserAuthReq and sent as
                        // one complete text frame. A blank password is sent as an empty string.
                        var bytesToSend = new ArraySegment<byte>(Encoding.UTF8.GetBytes(req));
                        cts = new CancellationTokenSource();
                        cts.CancelAfter(6000);
                        await webSocket.SendAsync(bytesToSend, WebSocketMessageType.Text, true, cts.Token);

                        //
                        //Чтение ответа
                        var bytesReceived = new ArraySegment<byte>(new byte[4096]);
                        cts = new CancellationTokenSource();
                        cts.CancelAfter(6000);
                        // The reply is read with one ReceiveAsync into a 4096-byte buffer. Only
                        // result.Count bytes are decoded afterwards.
                        var result = await webSocket.ReceiveAsync(bytesReceived, cts.Token);
                        // A close frame in answer to the login is treated as a failed
                        // authorization. The handshake is completed first, and then the error is
                        // raised.
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            //
                            //Закрытие соединения
                            cts = new CancellationTokenSource();
                            cts.CancelAfter(6000);
                            await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, cts.Token);

                            //
                            //Ошибка
                            throw new Exception("Ошибка авторизации. Проверьте логин и пароль.");
                        }
                        else
                        {
                            //
                            //Преобразование json
                            string json = Encoding.UTF8.GetString(bytesReceived.Array, 0, result.Count);
                            UserAuthResp resp = UserAuthResp.fromJSON(json);
                            // UserAuthResp.status decides the outcome. Either way the socket is
                            // closed before any message is shown.
                            if (resp.status)
                            {
                                //
                                //Авторизация прошла успешно

                                //
                                //Закрытие соединения
                                cts = new CancellationTokenSource();
                                cts.CancelAfter(6000);
                                await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, cts.Token);

                                // The form may have been closed while the awaits were running, so
                                // no dialog is shown on a disposed form.
                                if (IsDisposed)
                                    return;

                                //
                                //Успех
                                XtraMessageBox.Show(this, "Авторизация успешна.", VspFormManager.AppCaptionName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            else
                            {
                                //
                                //Ошибка

                                //
                                //Закрытие соединения
                                cts = new CancellationTokenSource();
                                cts.CancelAfter(6000);
                                await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, cts.Token);

                                var errStringFromLoriot = resp.err_string;
                                // Only the exact error string invalid_login_or_password gets the
                                // login/password message. Any other value, or an empty one, gives
                                // the general authorization error.
                                if (StringHelper.IsNullOrWhiteSpace(errStringFromLoriot)
                                        || errStringFromLoriot != "invalid_login_or_password")
                                    throw new Exception("Ошибка авторизации.");
                                else if (errStringFromLoriot == "invalid_login_or_password")
                                    throw new Exception("Логин не найден, или пароль не подтвержден.");
                            }
                        }
                    }
                    else
                    {
                        // Any state other than Open after ConnectAsync completes is reported as a
                        // failed connection.
                        throw new Exception("Не удалось выполнить подключение.");
                    }
                }
            }
            catch (Exception ex)
            {
                // The IsDisposed checks here and in finally stop a message box from opening, or
                // the button from being touched, after the form has closed during the test.
                if (!IsDisposed)
                    XtraMessageBox.Show(this, ex.Message, VspFormManager.AppCaptionName, //
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (!IsDisposed)
                    testConnectonButton.Enabled = true;
            }
        }

        /// <summary>
        /// Освобождение ресурсов.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not during
            // finalization.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormLoRaServer));
            labelControl1 = new LabelControl();
            labelControl2 = new LabelControl();
            textName = new TextEdit();
            panelControl1 = new PanelControl();
            testConnectonButton = new SimpleButton();
            butOk = new SimpleButton();
            butCancel = new SimpleButton();
            memoToken = new VspMemoEdit();
            labelControl3 = new LabelControl();
            comboType = new ImageComboBoxEdit();
            labelControl4 = new LabelControl();
            textNetworkAddress = new TextEdit();
            panelToken = new PanelControl();
            panelUserPassword = new PanelControl();
            textPassword = new TextEdit();
            textUserName = new TextEdit();
            labelControl5 = new LabelControl();
            labelControl6 = new LabelControl();
            checkDisable = new CheckEdit();
            ((System.ComponentModel.ISupportInitialize)textName.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)panelControl1).BeginInit();
            panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)memoToken.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)comboType.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textNetworkAddress.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)panelToken).BeginInit();
            panelToken.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)panelUserPassword).BeginInit();
            panelUserPassword.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)textPassword.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textUserName.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkDisable.Properties).BeginInit();
            SuspendLayout();
            //
            // labelControl1
            //
            labelControl1.Location = new Point(12, 14);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new Size(77, 13);
            labelControl1.TabIndex = 0;
            labelControl1.Text = "Наименование:";
            //
            // labelControl2
            //
            labelControl2.Location = new Point(12, 66);
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new Size(79, 13);
            labelControl2.TabIndex = 4;
            labelControl2.Text = "Адрес сервера:";
            //
            // textName
            //
            textName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textName.Location = new Point(115, 11);
            textName.Name = "textName";
            textName.Size = new Size(337, 20);
            textName.TabIndex = 1;
            //
            // panelControl1
            //
            panelControl1.Controls.Add(checkDisable);
            panelControl1.Controls.Add(testConnectonButton);
            panelControl1.Controls.Add(butOk);
            panelControl1.Controls.Add(butCancel);
            panelControl1.Dock = DockStyle.Bottom;
            panelControl1.Location = new Point(0, 325);
            panelControl1.Name = "panelControl1";
            panelControl1.Size = new Size(464, 45);
            panelControl1.TabIndex = 8;
            //
            // testConnectonButton
            //
            testConnectonButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            testConnectonButton.ImageOptions.Image = (Image)resources.GetObject("testConnectonButton.ImageOptions.Image");
            testConnectonButton.Location = new Point(12, 10);
            testConnectonButton.Name = "testConnectonButton";
            testConnectonButton.Size = new Size(129, 23);
            testConnectonButton.TabIndex = 0;
            testConnectonButton.Text = "Тест подключения";
            testConnectonButton.Click += new EventHandler(testConnectonButton_Click);
            //
            // butOk
            //
            butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butOk.ImageOptions.Image = Resources.Action_Save;
            butOk.Location = new Point(237, 10);
            butOk.Name = "butOk";
            butOk.Size = new Size(100, 23);
            butOk.TabIndex = 1;
            butOk.Text = "Сохранить";
            butOk.Click += new EventHandler(butOk_Click);
            //
            // butCancel
            //
            butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butCancel.DialogResult = DialogResult.Cancel;
            butCancel.ImageOptions.Image = Resources.Action_Cancel;
            butCancel.Location = new Point(343, 10);
            butCancel.Name = "butCancel";
            butCancel.Size = new Size(100, 23);
            butCancel.TabIndex = 2;
            butCancel.Text = "Отмена";
            butCancel.Click += new EventHandler(butCancel_Click);
            //
            // memoToken
            //
            memoToken.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            memoToken.Location = new Point(12, 26);
            memoToken.Name = "memoToken";
            memoToken.Properties.AllowMultiLines = false;
            memoToken.Properties.ScrollBars = ScrollBars.Both;
            memoToken.Size = new Size(440, 150);
            memoToken.TabIndex = 1;
            //
            // labelControl3
            //
            labelControl3.Location = new Point(12, 40);
            labelControl3.Name = "labelControl3";
            labelControl3.Size = new Size(54, 13);
            labelControl3.TabIndex = 2;
            labelControl3.Text = "Оператор:";
            //
            // comboType
            //
            comboType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            comboType.Location = new Point(115, 37);
            comboType.Name = "comboType";
            comboType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            comboType.Size = new Size(337, 20);
            comboType.TabIndex = 3;
            comboType.SelectedIndexChanged += new EventHandler(comboType_SelectedIndexChanged);
            //
            // labelControl4
            //
            labelControl4.Location = new Point(12, 3);
            labelControl4.Name = "labelControl4";
            labelControl4.Size = new Size(102, 13);
            labelControl4.TabIndex = 0;
            labelControl4.Text = "Токен авторизации:";
            //
            // textNetworkAddress
            //
            textNetworkAddress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textNetworkAddress.Location = new Point(115, 63);
            textNetworkAddress.Name = "textNetworkAddress";
            textNetworkAddress.Size = new Size(337, 20);
            textNetworkAddress.TabIndex = 5;
            //
            // panelToken
            //
            panelToken.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            panelToken.Controls.Add(labelControl4);
            panelToken.Controls.Add(memoToken);
            panelToken.Location = new Point(0, 143);
            panelToken.Name = "panelToken";
            panelToken.Size = new Size(464, 176);
            panelToken.TabIndex = 7;
            //
            // panelUserPassword
            //
            panelUserPassword.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            panelUserPassword.Controls.Add(textPassword);
            panelUserPassword.Controls.Add(textUserName);
            panelUserPassword.Controls.Add(labelControl5);
            panelUserPassword.Controls.Add(labelControl6);
            panelUserPassword.Location = new Point(0, 89);
            panelUserPassword.Name = "panelUserPassword";
            panelUserPassword.Size = new Size(464, 48);
            panelUserPassword.TabIndex = 6;
            //
            // textPassword
            //
            textPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textPassword.Location = new Point(115, 26);
            textPassword.Name = "textPassword";
            textPassword.Properties.UseSystemPasswordChar = true;
            textPassword.Size = new Size(337, 20);
            textPassword.TabIndex = 3;
            //
            // textUserName
            //
            textUserName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textUserName.Location = new Point(115, 0);
            textUserName.Name = "textUserName";
            textUserName.Size = new Size(337, 20);
            textUserName.TabIndex = 1;
            //
            // labelControl5
            //
            labelControl5.Location = new Point(12, 29);
            labelControl5.Name = "labelControl5";
            labelControl5.Size = new Size(41, 13);
            labelControl5.TabIndex = 2;
            labelControl5.Text = "Пароль:";
            //
            // labelControl6
            //
            labelControl6.Location = new Point(12, 3);
            labelControl6.Name = "labelControl6";
            labelControl6.Size = new Size(97, 13);
            labelControl6.TabIndex = 0;
            labelControl6.Text = "Имя пользователя:";
            //
            // checkDisable
            //
            checkDisable.Location = new Point(147, 13);
            checkDisable.Name = "checkDisable";
            checkDisable.Properties.Caption = "Отключить";
            checkDisable.Size = new Size(84, 17);
            checkDisable.TabIndex = 3;
            //
            // VspFormLoRaServer
            //
            AcceptButton = butOk;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = butCancel;
            ClientSize = new Size(464, 370);
            Controls.Add(panelUserPassword);
            Controls.Add(panelToken);
            Controls.Add(comboType);
            Controls.Add(panelControl1);
            Controls.Add(textNetworkAddress);
            Controls.Add(textName);
            Controls.Add(labelControl2);
            Controls.Add(labelControl3);
            Controls.Add(labelControl1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            IconOptions.Icon = (Icon)resources.GetObject("VspFormLoRaServer.IconOptions.Icon");
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MaximizeBox = false;
            Name = "VspFormLoRaServer";
            StartPosition = FormStartPosition.CenterParent;
            Text = "LoRa-сервер";
            ((System.ComponentModel.ISupportInitialize)textName.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)panelControl1).EndInit();
            panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)memoToken.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)comboType.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textNetworkAddress.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)panelToken).EndInit();
            panelToken.ResumeLayout(false);
            panelToken.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)panelUserPassword).EndInit();
            panelUserPassword.ResumeLayout(false);
            panelUserPassword.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)textPassword.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textUserName.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkDisable.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private LabelControl labelControl1;
        private LabelControl labelControl2;
        private TextEdit textName;
        private PanelControl panelControl1;
        private SimpleButton butOk;
        private SimpleButton butCancel;
        private VspMemoEdit memoToken;
        private LabelControl labelControl3;
        private ImageComboBoxEdit comboType;
        private LabelControl labelControl4;
        private TextEdit textNetworkAddress;
        /// <summary>
        /// The token panel and the user/password panel are shown and hidden by
        /// comboType_SelectedIndexChanged, which also resizes the form from their layout.
        /// </summary>
        private PanelControl panelToken;
        private PanelControl panelUserPassword;
        private TextEdit textPassword;
        private TextEdit textUserName;
        private LabelControl labelControl5;
        private LabelControl labelControl6;
        private SimpleButton testConnectonButton;
        private CheckEdit checkDisable;
    }
}
