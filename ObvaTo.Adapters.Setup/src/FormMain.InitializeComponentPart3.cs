/*
 * Sets layout, value limits and event handlers for the form's modem, Ethernet, event-monitoring,
 * schedule and counter controls.
 */
using System;
using ObvaTo.Forms;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;


namespace ObvaTo.Adapters.Setup
{
    public partial class FormMain : VspForm
    {
        #region Автогенерируемые

        /// <summary>
        /// Every control field must already exist before this runs, since each statement
        /// dereferences one.
        /// </summary>
        private void InitializeComponentPart3()
        {
        this.groupAsevModem.Controls.Add(this.labelControl81);
        this.groupAsevModem.Controls.Add(this.labelControl52);
        this.groupAsevModem.Controls.Add(this.labelControl1);
        this.groupAsevModem.Controls.Add(this.checkAsevModem);
        this.groupAsevModem.Location = new System.Drawing.Point(8, 365);
        this.groupAsevModem.Name = "groupAsevModem";
        this.groupAsevModem.Size = new System.Drawing.Size(592, 106);
        this.groupAsevModem.TabIndex = 1;
        this.groupAsevModem.Text = "Модем";
        // 
        // comboAsevModemSpeeds
        // 
        this.comboAsevModemSpeeds.Location = new System.Drawing.Point(379, 53);
        this.comboAsevModemSpeeds.Name = "comboAsevModemSpeeds";
        this.comboAsevModemSpeeds.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.comboAsevModemSpeeds.Size = new System.Drawing.Size(144, 20);
        this.comboAsevModemSpeeds.TabIndex = 4;
        // 
        // labelControl80
        // 
        this.labelControl80.Location = new System.Drawing.Point(321, 56);
        this.labelControl80.Name = "labelControl80";
        this.labelControl80.Size = new System.Drawing.Size(52, 13);
        this.labelControl80.TabIndex = 3;
        this.labelControl80.Text = "Скорость:";
        // 
        // spinAsevTransmitDelay
        // 
        this.spinAsevTransmitDelay.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
        this.spinAsevTransmitDelay.Location = new System.Drawing.Point(434, 79);
        this.spinAsevTransmitDelay.Name = "spinAsevTransmitDelay";
        this.spinAsevTransmitDelay.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.spinAsevTransmitDelay.Properties.IsFloatValue = false;
        this.spinAsevTransmitDelay.Properties.Mask.EditMask = "d";
        this.spinAsevTransmitDelay.Properties.MaxValue = new decimal(new int[] {
            255,
            0,
            0,
            0});
        this.spinAsevTransmitDelay.Size = new System.Drawing.Size(68, 20);
        this.spinAsevTransmitDelay.TabIndex = 9;
        // 
        // spinAsevAutoAnswer
        // 
        this.spinAsevAutoAnswer.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
        this.spinAsevAutoAnswer.Location = new System.Drawing.Point(110, 79);
        this.spinAsevAutoAnswer.Name = "spinAsevAutoAnswer";
        this.spinAsevAutoAnswer.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.spinAsevAutoAnswer.Properties.IsFloatValue = false;
        this.spinAsevAutoAnswer.Properties.Mask.EditMask = "d";
        this.spinAsevAutoAnswer.Properties.MaxValue = new decimal(new int[] {
            15,
            0,
            0,
            0});
        this.spinAsevAutoAnswer.Size = new System.Drawing.Size(54, 20);
        this.spinAsevAutoAnswer.TabIndex = 6;
        // 
        // comboAsevModemType
        // 
        this.comboAsevModemType.Location = new System.Drawing.Point(84, 53);
        this.comboAsevModemType.Name = "comboAsevModemType";
        this.comboAsevModemType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.comboAsevModemType.Size = new System.Drawing.Size(194, 20);
        this.comboAsevModemType.TabIndex = 2;
        this.comboAsevModemType.SelectedIndexChanged += new System.EventHandler(this.comboAsevModemType_SelectedIndexChanged);
        // 
        // labelControl82
        // 
        this.labelControl82.Location = new System.Drawing.Point(508, 82);
        this.labelControl82.Name = "labelControl82";
        this.labelControl82.Size = new System.Drawing.Size(15, 13);
        this.labelControl82.TabIndex = 10;
        this.labelControl82.Text = "мс.";
        // 
        // labelControl69
        // 
        this.labelControl69.Location = new System.Drawing.Point(171, 82);
        this.labelControl69.Name = "labelControl69";
        this.labelControl69.Size = new System.Drawing.Size(55, 13);
        this.labelControl69.TabIndex = 7;
        this.labelControl69.Text = "звонка(ов)";
        // 
        // labelControl81
        // 
        this.labelControl81.Location = new System.Drawing.Point(321, 82);
        this.labelControl81.Name = "labelControl81";
        this.labelControl81.Size = new System.Drawing.Size(107, 13);
        this.labelControl81.TabIndex = 8;
        this.labelControl81.Text = "Задержка передачи:";
        // 
        // labelControl52
        // 
        this.labelControl52.Location = new System.Drawing.Point(13, 82);
        this.labelControl52.Name = "labelControl52";
        this.labelControl52.Size = new System.Drawing.Size(91, 13);
        this.labelControl52.TabIndex = 5;
        this.labelControl52.Text = "Автоответ через:";
        // 
        // labelControl1
        // 
        this.labelControl1.Location = new System.Drawing.Point(13, 56);
        this.labelControl1.Name = "labelControl1";
        this.labelControl1.Size = new System.Drawing.Size(62, 13);
        this.labelControl1.TabIndex = 1;
        this.labelControl1.Text = "Тип модема:";
        // 
        // checkAsevModem
        // 
        this.checkAsevModem.Location = new System.Drawing.Point(13, 30);
        this.checkAsevModem.Name = "checkAsevModem";
        this.checkAsevModem.Properties.AutoWidth = true;
        this.checkAsevModem.Properties.Caption = "Модем";
        this.checkAsevModem.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgCheckBox1;
        this.checkAsevModem.Properties.RadioGroupIndex = 0;
        this.checkAsevModem.Size = new System.Drawing.Size(53, 17);
        this.checkAsevModem.TabIndex = 0;
        this.checkAsevModem.TabStop = false;
        this.checkAsevModem.CheckedChanged += new System.EventHandler(this.checkAsevCommunication_CheckedChanged);
        // 
        // groupAsevEthernet
        // 
        this.groupAsevEthernet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupAsevEthernet.Controls.Add(this.checkAsevEthernet);
        this.groupAsevEthernet.Controls.Add(this.groupAsevEthernetAdapter);
        this.groupAsevEthernet.Controls.Add(this.groupAsevEthernetAbonents);
        this.groupAsevEthernet.Controls.Add(this.groupAsevEthernetServer);
        this.groupAsevEthernet.Location = new System.Drawing.Point(8, 3);
        this.groupAsevEthernet.Name = "groupAsevEthernet";
        this.groupAsevEthernet.Size = new System.Drawing.Size(592, 356);
        this.groupAsevEthernet.TabIndex = 0;
        this.groupAsevEthernet.Text = "Подключения в сетях ";
        // 
        // checkAsevEthernet
        // 
        this.checkAsevEthernet.Location = new System.Drawing.Point(13, 30);
        this.checkAsevEthernet.Name = "checkAsevEthernet";
        this.checkAsevEthernet.Properties.AutoWidth = true;
        this.checkAsevEthernet.Properties.Caption = "Ethernet";
        this.checkAsevEthernet.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgCheckBox1;
        this.checkAsevEthernet.Properties.RadioGroupIndex = 0;
        this.checkAsevEthernet.Size = new System.Drawing.Size(62, 17);
        this.checkAsevEthernet.TabIndex = 0;
        this.checkAsevEthernet.TabStop = false;
        this.checkAsevEthernet.CheckedChanged += new System.EventHandler(this.checkAsevCommunication_CheckedChanged);
        // 
        // groupAsevEthernetAdapter
        // 
        this.groupAsevEthernetAdapter.Controls.Add(this.textAsevGateIP);
        this.groupAsevEthernetAdapter.Controls.Add(this.labelControl72);
        this.groupAsevEthernetAdapter.Controls.Add(this.spinAsevSelfPort);
        this.groupAsevEthernetAdapter.Controls.Add(this.textAsevSelfMask);
        this.groupAsevEthernetAdapter.Controls.Add(this.labelControl71);
        this.groupAsevEthernetAdapter.Controls.Add(this.textAsevSelfIP);
        this.groupAsevEthernetAdapter.Controls.Add(this.labelControl70);
        this.groupAsevEthernetAdapter.Controls.Add(this.labelControl43);
        this.groupAsevEthernetAdapter.Location = new System.Drawing.Point(13, 53);
        this.groupAsevEthernetAdapter.Name = "groupAsevEthernetAdapter";
        this.groupAsevEthernetAdapter.Size = new System.Drawing.Size(239, 128);
        this.groupAsevEthernetAdapter.TabIndex = 1;
        this.groupAsevEthernetAdapter.Text = "Адаптер";
        // 
        // textAsevGateIP
        // 
        this.textAsevGateIP.Location = new System.Drawing.Point(68, 75);
        this.textAsevGateIP.Name = "textAsevGateIP";
        this.textAsevGateIP.Properties.MaxLength = 15;
        this.textAsevGateIP.Size = new System.Drawing.Size(113, 20);
        this.textAsevGateIP.TabIndex = 5;
        // 
        // labelControl72
        // 
        this.labelControl72.Location = new System.Drawing.Point(13, 78);
        this.labelControl72.Name = "labelControl72";
        this.labelControl72.Size = new System.Drawing.Size(34, 13);
        this.labelControl72.TabIndex = 4;
        this.labelControl72.Text = "Шлюз:";
        // 
        // spinAsevSelfPort
        // 
        this.spinAsevSelfPort.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
        this.spinAsevSelfPort.Location = new System.Drawing.Point(68, 101);
        this.spinAsevSelfPort.Name = "spinAsevSelfPort";
        this.spinAsevSelfPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.spinAsevSelfPort.Properties.IsFloatValue = false;
        this.spinAsevSelfPort.Properties.Mask.EditMask = "d";
        this.spinAsevSelfPort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
        this.spinAsevSelfPort.Size = new System.Drawing.Size(83, 20);
        this.spinAsevSelfPort.TabIndex = 7;
        // 
        // textAsevSelfMask
        // 
        this.textAsevSelfMask.Location = new System.Drawing.Point(68, 49);
        this.textAsevSelfMask.Name = "textAsevSelfMask";
        this.textAsevSelfMask.Properties.MaxLength = 15;
        this.textAsevSelfMask.Size = new System.Drawing.Size(113, 20);
        this.textAsevSelfMask.TabIndex = 3;
        // 
        // labelControl71
        // 
        this.labelControl71.Location = new System.Drawing.Point(13, 52);
        this.labelControl71.Name = "labelControl71";
        this.labelControl71.Size = new System.Drawing.Size(35, 13);
        this.labelControl71.TabIndex = 2;
        this.labelControl71.Text = "Маска:";
        // 
        // textAsevSelfIP
        // 
        this.textAsevSelfIP.Location = new System.Drawing.Point(68, 23);
        this.textAsevSelfIP.Name = "textAsevSelfIP";
        this.textAsevSelfIP.Properties.MaxLength = 15;
        this.textAsevSelfIP.Size = new System.Drawing.Size(113, 20);
        this.textAsevSelfIP.TabIndex = 1;
        // 
        // labelControl70
        // 
        this.labelControl70.Location = new System.Drawing.Point(13, 26);
        this.labelControl70.Name = "labelControl70";
        this.labelControl70.Size = new System.Drawing.Size(48, 13);
        this.labelControl70.TabIndex = 0;
        this.labelControl70.Text = "IP-адрес:";
        // 
        // labelControl43
        // 
        this.labelControl43.Location = new System.Drawing.Point(13, 104);
        this.labelControl43.Name = "labelControl43";
        this.labelControl43.Size = new System.Drawing.Size(29, 13);
        this.labelControl43.TabIndex = 6;
        this.labelControl43.Text = "Порт:";
        // 
        // groupAsevEthernetAbonents
        // 
        this.groupAsevEthernetAbonents.Controls.Add(this.spinAsevAbonentTimeOut);
        this.groupAsevEthernetAbonents.Controls.Add(this.labelControl78);
        this.groupAsevEthernetAbonents.Controls.Add(this.labelControl79);
        this.groupAsevEthernetAbonents.Controls.Add(this.textAsevAbonentIP3);
        this.groupAsevEthernetAbonents.Controls.Add(this.labelControl77);
        this.groupAsevEthernetAbonents.Controls.Add(this.textAsevAbonentIP2);
        this.groupAsevEthernetAbonents.Controls.Add(this.labelControl74);
        this.groupAsevEthernetAbonents.Controls.Add(this.textAsevAbonentIP1);
        this.groupAsevEthernetAbonents.Controls.Add(this.labelControl73);
        this.groupAsevEthernetAbonents.Controls.Add(this.checkAsevAbonentsLimit);
        this.groupAsevEthernetAbonents.Controls.Add(this.checkAsevAbonentsAny);
        this.groupAsevEthernetAbonents.Location = new System.Drawing.Point(13, 187);
        this.groupAsevEthernetAbonents.Name = "groupAsevEthernetAbonents";
        this.groupAsevEthernetAbonents.Size = new System.Drawing.Size(484, 160);
        this.groupAsevEthernetAbonents.TabIndex = 3;
        this.groupAsevEthernetAbonents.Text = "Дополнительные абоненты";
        // 
        // spinAsevAbonentTimeOut
        // 
        this.spinAsevAbonentTimeOut.EditValue = new decimal(new int[] {
            2,
            0,
            0,
            0});
        this.spinAsevAbonentTimeOut.Location = new System.Drawing.Point(223, 132);
        this.spinAsevAbonentTimeOut.Name = "spinAsevAbonentTimeOut";
        this.spinAsevAbonentTimeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.spinAsevAbonentTimeOut.Properties.IsFloatValue = false;
        this.spinAsevAbonentTimeOut.Properties.Mask.EditMask = "d";
        this.spinAsevAbonentTimeOut.Properties.MaxValue = new decimal(new int[] {
            30,
            0,
            0,
            0});
        this.spinAsevAbonentTimeOut.Size = new System.Drawing.Size(76, 20);
        this.spinAsevAbonentTimeOut.TabIndex = 9;
        // 
        // labelControl78
        // 
        this.labelControl78.Location = new System.Drawing.Point(305, 135);
        this.labelControl78.Name = "labelControl78";
        this.labelControl78.Size = new System.Drawing.Size(30, 13);
        this.labelControl78.TabIndex = 10;
        this.labelControl78.Text = "(мин.)";
        // 
        // labelControl79
        // 
        this.labelControl79.Location = new System.Drawing.Point(13, 135);
        this.labelControl79.Name = "labelControl79";
        this.labelControl79.Size = new System.Drawing.Size(203, 13);
        this.labelControl79.TabIndex = 8;
        this.labelControl79.Text = "Длительность сеанса для каждого, до:";
        // 
        // textAsevAbonentIP3
        // 
        this.textAsevAbonentIP3.Location = new System.Drawing.Point(68, 107);
        this.textAsevAbonentIP3.Name = "textAsevAbonentIP3";
        this.textAsevAbonentIP3.Properties.MaxLength = 15;
        this.textAsevAbonentIP3.Size = new System.Drawing.Size(113, 20);
        this.textAsevAbonentIP3.TabIndex = 7;
        // 
        // labelControl77
        // 
        this.labelControl77.Location = new System.Drawing.Point(13, 110);
        this.labelControl77.Name = "labelControl77";
        this.labelControl77.Size = new System.Drawing.Size(48, 13);
        this.labelControl77.TabIndex = 6;
        this.labelControl77.Text = "IP-адрес:";
        // 
        // textAsevAbonentIP2
        // 
        this.textAsevAbonentIP2.Location = new System.Drawing.Point(68, 81);
        this.textAsevAbonentIP2.Name = "textAsevAbonentIP2";
        this.textAsevAbonentIP2.Properties.MaxLength = 15;
        this.textAsevAbonentIP2.Size = new System.Drawing.Size(113, 20);
        this.textAsevAbonentIP2.TabIndex = 5;
        // 
        // labelControl74
        // 
        this.labelControl74.Location = new System.Drawing.Point(13, 84);
        this.labelControl74.Name = "labelControl74";
        this.labelControl74.Size = new System.Drawing.Size(48, 13);
        this.labelControl74.TabIndex = 4;
        this.labelControl74.Text = "IP-адрес:";
        // 
        // textAsevAbonentIP1
        // 
        this.textAsevAbonentIP1.Location = new System.Drawing.Point(68, 55);
        this.textAsevAbonentIP1.Name = "textAsevAbonentIP1";
        this.textAsevAbonentIP1.Properties.MaxLength = 15;
        this.textAsevAbonentIP1.Size = new System.Drawing.Size(113, 20);
        this.textAsevAbonentIP1.TabIndex = 3;
        // 
        // labelControl73
        // 
        this.labelControl73.Location = new System.Drawing.Point(13, 58);
        this.labelControl73.Name = "labelControl73";
        this.labelControl73.Size = new System.Drawing.Size(48, 13);
        this.labelControl73.TabIndex = 2;
        this.labelControl73.Text = "IP-адрес:";
        // 
        // checkAsevAbonentsLimit
        // 
        this.checkAsevAbonentsLimit.Location = new System.Drawing.Point(198, 32);
        this.checkAsevAbonentsLimit.Name = "checkAsevAbonentsLimit";
        this.checkAsevAbonentsLimit.Properties.AutoWidth = true;
        this.checkAsevAbonentsLimit.Properties.Caption = "Разрешены указанные абоненты";
        this.checkAsevAbonentsLimit.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgCheckBox1;
        this.checkAsevAbonentsLimit.Properties.RadioGroupIndex = 1;
        this.checkAsevAbonentsLimit.Size = new System.Drawing.Size(188, 17);
        this.checkAsevAbonentsLimit.TabIndex = 1;
        this.checkAsevAbonentsLimit.TabStop = false;
        this.checkAsevAbonentsLimit.CheckedChanged += new System.EventHandler(this.checkAsevAbonents_CheckedChanged);
        // 
        // checkAsevAbonentsAny
        // 
        this.checkAsevAbonentsAny.Location = new System.Drawing.Point(13, 32);
        this.checkAsevAbonentsAny.Name = "checkAsevAbonentsAny";
        this.checkAsevAbonentsAny.Properties.AutoWidth = true;
        this.checkAsevAbonentsAny.Properties.Caption = "Разрешены любые абоненты";
        this.checkAsevAbonentsAny.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.SvgCheckBox1;
        this.checkAsevAbonentsAny.Properties.RadioGroupIndex = 1;
        this.checkAsevAbonentsAny.Size = new System.Drawing.Size(168, 17);
        this.checkAsevAbonentsAny.TabIndex = 0;
        this.checkAsevAbonentsAny.TabStop = false;
        this.checkAsevAbonentsAny.CheckedChanged += new System.EventHandler(this.checkAsevAbonents_CheckedChanged);
        // 
        // groupAsevEthernetServer
        // 
        this.groupAsevEthernetServer.Controls.Add(this.spinAsevServerPort);
        this.groupAsevEthernetServer.Controls.Add(this.textAsevServerUrl);
        this.groupAsevEthernetServer.Controls.Add(this.labelControl75);
        this.groupAsevEthernetServer.Controls.Add(this.labelControl76);
        this.groupAsevEthernetServer.Location = new System.Drawing.Point(258, 53);
        this.groupAsevEthernetServer.Name = "groupAsevEthernetServer";
        this.groupAsevEthernetServer.Size = new System.Drawing.Size(239, 128);
        this.groupAsevEthernetServer.TabIndex = 2;
        this.groupAsevEthernetServer.Text = "Диспетчер";
        // 
        // spinAsevServerPort
        // 
        this.spinAsevServerPort.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
        this.spinAsevServerPort.Location = new System.Drawing.Point(68, 49);
        this.spinAsevServerPort.Name = "spinAsevServerPort";
        this.spinAsevServerPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.spinAsevServerPort.Properties.IsFloatValue = false;
        this.spinAsevServerPort.Properties.Mask.EditMask = "d";
        this.spinAsevServerPort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
        this.spinAsevServerPort.Size = new System.Drawing.Size(83, 20);
        this.spinAsevServerPort.TabIndex = 3;
        // 
        // textAsevServerUrl
        // 
        this.textAsevServerUrl.Location = new System.Drawing.Point(68, 23);
        this.textAsevServerUrl.Name = "textAsevServerUrl";
        this.textAsevServerUrl.Properties.MaxLength = 15;
        this.textAsevServerUrl.Size = new System.Drawing.Size(113, 20);
        this.textAsevServerUrl.TabIndex = 1;
        // 
        // labelControl75
        // 
        this.labelControl75.Location = new System.Drawing.Point(13, 26);
        this.labelControl75.Name = "labelControl75";
        this.labelControl75.Size = new System.Drawing.Size(48, 13);
        this.labelControl75.TabIndex = 0;
        this.labelControl75.Text = "IP-адрес:";
        // 
        // labelControl76
        // 
        this.labelControl76.Location = new System.Drawing.Point(13, 52);
        this.labelControl76.Name = "labelControl76";
        this.labelControl76.Size = new System.Drawing.Size(29, 13);
        this.labelControl76.TabIndex = 2;
        this.labelControl76.Text = "Порт:";
        // 
        // pageControl
        // 
        this.pageControl.AutoScroll = true;
        this.pageControl.Controls.Add(this.groupControl11);
        this.pageControl.Name = "pageControl";
        this.pageControl.Size = new System.Drawing.Size(608, 499);
        this.pageControl.Text = "События";
        // 
        // groupControl11
        // 
        this.groupControl11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupControl11.Controls.Add(this.labelControl48);
        this.groupControl11.Controls.Add(this.labelControl47);
        this.groupControl11.Controls.Add(this.labelControl49);
        this.groupControl11.Controls.Add(this.labelControl46);
        this.groupControl11.Controls.Add(this.labelControl45);
        this.groupControl11.Controls.Add(this.checkDio4);
        this.groupControl11.Controls.Add(this.checkDio3);
        this.groupControl11.Controls.Add(this.checkDio2);
        this.groupControl11.Controls.Add(this.checkDio1);
        this.groupControl11.Controls.Add(this.checkDopBlock);
        this.groupControl11.Controls.Add(this.gridEquipEvents);
        this.groupControl11.Controls.Add(this.gridAdapterEvents);
        this.groupControl11.Controls.Add(this.checkControl);
        this.groupControl11.Location = new System.Drawing.Point(8, 3);
        this.groupControl11.Name = "groupControl11";
        this.groupControl11.Size = new System.Drawing.Size(592, 485);
        this.groupControl11.TabIndex = 0;
        this.groupControl11.Text = "Настройки контроля событий";
        // 
        // labelControl48
        // 
        this.labelControl48.Location = new System.Drawing.Point(13, 444);
        this.labelControl48.Name = "labelControl48";
        this.labelControl48.Size = new System.Drawing.Size(145, 13);
        this.labelControl48.TabIndex = 7;
        this.labelControl48.Text = "С - можно использовать SMS";
        // 
        // labelControl47
        // 
        this.labelControl47.Location = new System.Drawing.Point(13, 425);
        this.labelControl47.Name = "labelControl47";
        this.labelControl47.Size = new System.Drawing.Size(220, 13);
        this.labelControl47.TabIndex = 6;
        this.labelControl47.Text = "У - сообщение передается при Устранении";
        // 
        // labelControl49
        // 
        this.labelControl49.Location = new System.Drawing.Point(349, 375);
        this.labelControl49.Name = "labelControl49";
        this.labelControl49.Size = new System.Drawing.Size(155, 13);
        this.labelControl49.TabIndex = 8;
        this.labelControl49.Text = "Режимы сигналов для входов:";
        // 
        // labelControl46
        // 
        this.labelControl46.Location = new System.Drawing.Point(13, 406);
        this.labelControl46.Name = "labelControl46";
        this.labelControl46.Size = new System.Drawing.Size(236, 13);
        this.labelControl46.TabIndex = 5;
        this.labelControl46.Text = "В - сообщение передается при Возникновении";
        // 
        // labelControl45
        // 
        this.labelControl45.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
        this.labelControl45.Location = new System.Drawing.Point(13, 375);
        this.labelControl45.Name = "labelControl45";
        this.labelControl45.Size = new System.Drawing.Size(305, 26);
        this.labelControl45.TabIndex = 4;
        this.labelControl45.Text = "Выбор события и логического уровня внешнего сигнала осуществляется двойным щелчко" +
            "м в графе:";
        // 
        // checkDio4
        // 
        this.checkDio4.Location = new System.Drawing.Point(351, 462);
        this.checkDio4.Name = "checkDio4";
        this.checkDio4.Properties.AutoWidth = true;
        this.checkDio4.Properties.Caption = "Активный режим для входа 4";
        this.checkDio4.Size = new System.Drawing.Size(171, 17);
        this.checkDio4.TabIndex = 12;
        // 
        // checkDio3
        // 
        this.checkDio3.Location = new System.Drawing.Point(351, 440);
        this.checkDio3.Name = "checkDio3";
        this.checkDio3.Properties.AutoWidth = true;
        this.checkDio3.Properties.Caption = "Активный режим для входа 3";
        this.checkDio3.Size = new System.Drawing.Size(171, 17);
        this.checkDio3.TabIndex = 11;
        // 
        // checkDio2
        // 
        this.checkDio2.Location = new System.Drawing.Point(351, 417);
        this.checkDio2.Name = "checkDio2";
        this.checkDio2.Properties.AutoWidth = true;
        this.checkDio2.Properties.Caption = "Активный режим для входа 2";
        this.checkDio2.Size = new System.Drawing.Size(171, 17);
        this.checkDio2.TabIndex = 10;
        // 
        // checkDio1
        // 
        this.checkDio1.Location = new System.Drawing.Point(351, 394);
        this.checkDio1.Name = "checkDio1";
        this.checkDio1.Properties.AutoWidth = true;
        this.checkDio1.Properties.Caption = "Активный режим для входа 1";
        this.checkDio1.Size = new System.Drawing.Size(171, 17);
        this.checkDio1.TabIndex = 9;
        // 
        // checkDopBlock
        // 
        this.checkDopBlock.Location = new System.Drawing.Point(13, 194);
        this.checkDopBlock.MenuManager = this.barManager;
        this.checkDopBlock.Name = "checkDopBlock";
        this.checkDopBlock.Properties.AutoWidth = true;
        this.checkDopBlock.Properties.Caption = "Дополнительный сигнал блокирует охранный";
        this.checkDopBlock.Size = new System.Drawing.Size(255, 17);
        this.checkDopBlock.TabIndex = 2;
        this.checkDopBlock.CheckedChanged += new System.EventHandler(this.checkDopBlock_CheckedChanged);
        // 
        // gridEquipEvents
        // 
        this.gridEquipEvents.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.gridEquipEvents.Location = new System.Drawing.Point(13, 217);
        this.gridEquipEvents.MainView = this.gridViewEquipEvents;
        this.gridEquipEvents.Name = "gridEquipEvents";
        this.gridEquipEvents.Size = new System.Drawing.Size(572, 153);
        this.gridEquipEvents.TabIndex = 3;
        this.gridEquipEvents.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewEquipEvents});
        this.gridEquipEvents.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gridEquipEvents_MouseDoubleClick);
        // 
        // gridViewEquipEvents
        // 
        this.gridViewEquipEvents.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colEquipNumber,
            this.colEquipV,
            this.colEquipU,
            this.colEquipS,
            this.colEquipName});
        this.gridViewEquipEvents.GridControl = this.gridEquipEvents;
        this.gridViewEquipEvents.Name = "gridViewEquipEvents";
        this.gridViewEquipEvents.OptionsBehavior.Editable = false;
        this.gridViewEquipEvents.OptionsBehavior.FocusLeaveOnTab = true;
        this.gridViewEquipEvents.OptionsBehavior.ReadOnly = true;
        this.gridViewEquipEvents.OptionsCustomization.AllowColumnMoving = false;
        this.gridViewEquipEvents.OptionsCustomization.AllowGroup = false;
        this.gridViewEquipEvents.OptionsCustomization.AllowQuickHideColumns = false;
        this.gridViewEquipEvents.OptionsCustomization.AllowSort = false;
        this.gridViewEquipEvents.OptionsFind.AllowFindPanel = false;
        this.gridViewEquipEvents.OptionsSelection.EnableAppearanceFocusedCell = false;
        this.gridViewEquipEvents.OptionsView.ColumnAutoWidth = false;
        this.gridViewEquipEvents.OptionsView.ShowGroupPanel = false;
        this.gridViewEquipEvents.OptionsView.ShowIndicator = false;
        // 
        // colEquipNumber
        // 
        this.colEquipNumber.Caption = "Number";
        this.colEquipNumber.FieldName = "Number";
        this.colEquipNumber.Name = "colEquipNumber";
        this.colEquipNumber.Width = 110;
        // 
        // colEquipV
        // 
        this.colEquipV.AppearanceCell.Options.UseTextOptions = true;
        this.colEquipV.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        this.colEquipV.AppearanceHeader.Options.UseTextOptions = true;
        this.colEquipV.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        this.colEquipV.Caption = "В";
        this.colEquipV.FieldName = "V";
        this.colEquipV.Name = "colEquipV";
        this.colEquipV.OptionsColumn.AllowMove = false;
        this.colEquipV.OptionsColumn.AllowSize = false;
        this.colEquipV.Visible = true;
        this.colEquipV.VisibleIndex = 0;
        this.colEquipV.Width = 30;
        // 
        // colEquipU
        // 
        this.colEquipU.AppearanceCell.Options.UseTextOptions = true;
        this.colEquipU.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        this.colEquipU.AppearanceHeader.Options.UseTextOptions = true;
        this.colEquipU.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        this.colEquipU.Caption = "У";
        this.colEquipU.FieldName = "U";
        this.colEquipU.Name = "colEquipU";
        this.colEquipU.OptionsColumn.AllowMove = false;
        this.colEquipU.OptionsColumn.AllowSize = false;
        this.colEquipU.Visible = true;
        this.colEquipU.VisibleIndex = 1;
        this.colEquipU.Width = 30;
        // 
        // colEquipS
        // 
        this.colEquipS.AppearanceCell.Options.UseTextOptions = true;
        this.colEquipS.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        this.colEquipS.AppearanceHeader.Options.UseTextOptions = true;
        this.colEquipS.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        this.colEquipS.Caption = "С";
        this.colEquipS.FieldName = "S";
        this.colEquipS.Name = "colEquipS";
        this.colEquipS.OptionsColumn.AllowMove = false;
        this.colEquipS.OptionsColumn.AllowSize = false;
        this.colEquipS.Visible = true;
        this.colEquipS.VisibleIndex = 2;
        this.colEquipS.Width = 30;
        // 
        // colEquipName
        // 
        this.colEquipName.Caption = "Нештатные ситуации в приборе";
        this.colEquipName.FieldName = "Name";
        this.colEquipName.Name = "colEquipName";
        this.colEquipName.Visible = true;
        this.colEquipName.VisibleIndex = 3;
        this.colEquipName.Width = 420;
        // 
        // gridAdapterEvents
        // 
        this.gridAdapterEvents.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.gridAdapterEvents.Location = new System.Drawing.Point(13, 53);
        this.gridAdapterEvents.MainView = this.gridViewAdapterEvents;
        this.gridAdapterEvents.MenuManager = this.barManager;
        this.gridAdapterEvents.Name = "gridAdapterEvents";
        this.gridAdapterEvents.Size = new System.Drawing.Size(572, 136);
        this.gridAdapterEvents.TabIndex = 1;
        this.gridAdapterEvents.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewAdapterEvents});
        this.gridAdapterEvents.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gridAdapterEvents_MouseDoubleClick);
        // 
        // gridViewAdapterEvents
        // 
        this.gridViewAdapterEvents.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colAdapterNumber,
            this.colAdapterV,
            this.colAdapterU,
            this.colAdapterS,
            this.colAdapterName});
        this.gridViewAdapterEvents.GridControl = this.gridAdapterEvents;
        this.gridViewAdapterEvents.Name = "gridViewAdapterEvents";
        this.gridViewAdapterEvents.OptionsBehavior.Editable = false;
        this.gridViewAdapterEvents.OptionsBehavior.FocusLeaveOnTab = true;
        this.gridViewAdapterEvents.OptionsBehavior.ReadOnly = true;
        this.gridViewAdapterEvents.OptionsCustomization.AllowColumnMoving = false;
        this.gridViewAdapterEvents.OptionsCustomization.AllowGroup = false;
        this.gridViewAdapterEvents.OptionsCustomization.AllowQuickHideColumns = false;
        this.gridViewAdapterEvents.OptionsCustomization.AllowSort = false;
        this.gridViewAdapterEvents.OptionsFind.AllowFindPanel = false;
        this.gridViewAdapterEvents.OptionsSelection.EnableAppearanceFocusedCell = false;
        this.gridViewAdapterEvents.OptionsView.ColumnAutoWidth = false;
        this.gridViewAdapterEvents.OptionsView.ShowGroupPanel = false;
        this.gridViewAdapterEvents.OptionsView.ShowIndicator = false;
        // 
        // colAdapterNumber
        // 
        this.colAdapterNumber.Caption = "Number";
        this.colAdapterNumber.FieldName = "Number";
        this.colAdapterNumber.Name = "colAdapterNumber";
        // 
        // colAdapterV
        // 
        this.colAdapterV.AppearanceCell.Options.UseTextOptions = true;
        this.colAdapterV.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        this.colAdapterV.AppearanceHeader.Options.UseTextOptions = true;
        this.colAdapterV.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        this.colAdapterV.Caption = "В";
        this.colAdapterV.FieldName = "V";
        this.colAdapterV.Name = "colAdapterV";
        this.colAdapterV.OptionsColumn.AllowMove = false;
        this.colAdapterV.OptionsColumn.AllowSize = false;
        this.colAdapterV.Visible = true;
        this.colAdapterV.VisibleIndex = 0;
        this.colAdapterV.Width = 30;
        // 
        // colAdapterU
        // 
        this.colAdapterU.AppearanceCell.Options.UseTextOptions = true;
        this.colAdapterU.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        this.colAdapterU.AppearanceHeader.Options.UseTextOptions = true;
        this.colAdapterU.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        this.colAdapterU.Caption = "У";
        this.colAdapterU.FieldName = "U";
        this.colAdapterU.Name = "colAdapterU";
        this.colAdapterU.OptionsColumn.AllowMove = false;
        this.colAdapterU.OptionsColumn.AllowSize = false;
        this.colAdapterU.Visible = true;
        this.colAdapterU.VisibleIndex = 1;
        this.colAdapterU.Width = 30;
        // 
        // colAdapterS
        // 
        this.colAdapterS.AppearanceCell.Options.UseTextOptions = true;
        this.colAdapterS.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        this.colAdapterS.AppearanceHeader.Options.UseTextOptions = true;
        this.colAdapterS.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        this.colAdapterS.Caption = "С";
        this.colAdapterS.FieldName = "S";
        this.colAdapterS.Name = "colAdapterS";
        this.colAdapterS.OptionsColumn.AllowMove = false;
        this.colAdapterS.OptionsColumn.AllowSize = false;
        this.colAdapterS.Visible = true;
        this.colAdapterS.VisibleIndex = 2;
        this.colAdapterS.Width = 30;
        // 
        // colAdapterName
        // 
        this.colAdapterName.Caption = "Внешние сигналы";
        this.colAdapterName.FieldName = "Name";
        this.colAdapterName.Name = "colAdapterName";
        this.colAdapterName.Visible = true;
        this.colAdapterName.VisibleIndex = 3;
        this.colAdapterName.Width = 420;
        // 
        // checkControl
        // 
        this.checkControl.Location = new System.Drawing.Point(13, 30);
        this.checkControl.MenuManager = this.barManager;
        this.checkControl.Name = "checkControl";
        this.checkControl.Properties.AutoWidth = true;
        this.checkControl.Properties.Caption = "Разрешить автоматические соединения при возникновении событий";
        this.checkControl.Size = new System.Drawing.Size(371, 17);
        this.checkControl.TabIndex = 0;
        // 
        // pageTask
        // 
        this.pageTask.AutoScroll = true;
        this.pageTask.Controls.Add(this.groupTask);
        this.pageTask.Name = "pageTask";
        this.pageTask.Size = new System.Drawing.Size(608, 499);
        this.pageTask.Text = "Расписание";
        // 
        // groupTask
        // 
        this.groupTask.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupTask.Controls.Add(this.groupControl9);
        this.groupTask.Controls.Add(this.groupControl10);
        this.groupTask.Controls.Add(this.checkTask);
        this.groupTask.Controls.Add(this.comboTaskDay);
        this.groupTask.Controls.Add(this.labelControl40);
        this.groupTask.Location = new System.Drawing.Point(8, 3);
        this.groupTask.Name = "groupTask";
        this.groupTask.Size = new System.Drawing.Size(592, 265);
        this.groupTask.TabIndex = 0;
        this.groupTask.Text = "Настройки расписания";
        // 
        // groupControl9
        // 
        this.groupControl9.Controls.Add(this.timeTaskAllowEnd);
        this.groupControl9.Controls.Add(this.labelControl42);
        this.groupControl9.Controls.Add(this.timeTaskAllowStart);
        this.groupControl9.Controls.Add(this.labelControl41);
        this.groupControl9.Location = new System.Drawing.Point(13, 79);
        this.groupControl9.Name = "groupControl9";
        this.groupControl9.Size = new System.Drawing.Size(367, 64);
        this.groupControl9.TabIndex = 3;
        this.groupControl9.Text = "Окно разрешенных соединений";
        // 
        // timeTaskAllowEnd
        // 
        this.timeTaskAllowEnd.EditValue = new System.DateTime(2021, 3, 21, 0, 0, 0, 0);
        this.timeTaskAllowEnd.Location = new System.Drawing.Point(229, 29);
        this.timeTaskAllowEnd.Name = "timeTaskAllowEnd";
        this.timeTaskAllowEnd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.timeTaskAllowEnd.Properties.Mask.EditMask = "t";
        this.timeTaskAllowEnd.Size = new System.Drawing.Size(64, 20);
        this.timeTaskAllowEnd.TabIndex = 3;
        // 
        // labelControl42
        // 
        this.labelControl42.Location = new System.Drawing.Point(154, 32);
        this.labelControl42.Name = "labelControl42";
        this.labelControl42.Size = new System.Drawing.Size(69, 13);
        this.labelControl42.TabIndex = 2;
        this.labelControl42.Text = "Окончание в:";
        // 
        // timeTaskAllowStart
        // 
        this.timeTaskAllowStart.EditValue = new System.DateTime(2021, 3, 21, 0, 0, 0, 0);
        this.timeTaskAllowStart.Location = new System.Drawing.Point(69, 29);
        this.timeTaskAllowStart.MenuManager = this.barManager;
        this.timeTaskAllowStart.Name = "timeTaskAllowStart";
        this.timeTaskAllowStart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.timeTaskAllowStart.Properties.Mask.EditMask = "t";
        this.timeTaskAllowStart.Size = new System.Drawing.Size(64, 20);
        this.timeTaskAllowStart.TabIndex = 1;
        // 
        // labelControl41
        // 
        this.labelControl41.Location = new System.Drawing.Point(13, 32);
        this.labelControl41.Name = "labelControl41";
        this.labelControl41.Size = new System.Drawing.Size(50, 13);
        this.labelControl41.TabIndex = 0;
        this.labelControl41.Text = "Начало в:";
        // 
        // groupControl10
        // 
        this.groupControl10.Controls.Add(this.checkTaskConnectPeriod);
        this.groupControl10.Controls.Add(this.timeTaskConnectPeriod);
        this.groupControl10.Controls.Add(this.checkTaskSingleSuccessConnect);
        this.groupControl10.Controls.Add(this.timeTaskConnectFirst);
        this.groupControl10.Controls.Add(this.labelControl44);
        this.groupControl10.Location = new System.Drawing.Point(13, 149);
        this.groupControl10.Name = "groupControl10";
        this.groupControl10.Size = new System.Drawing.Size(367, 108);
        this.groupControl10.TabIndex = 4;
        this.groupControl10.Text = "Порядок соединений";
        // 
        // checkTaskConnectPeriod
        // 
        this.checkTaskConnectPeriod.Location = new System.Drawing.Point(13, 56);
        this.checkTaskConnectPeriod.MenuManager = this.barManager;
        this.checkTaskConnectPeriod.Name = "checkTaskConnectPeriod";
        this.checkTaskConnectPeriod.Properties.AutoWidth = true;
        this.checkTaskConnectPeriod.Properties.Caption = "Период последующих:";
        this.checkTaskConnectPeriod.Size = new System.Drawing.Size(137, 17);
        this.checkTaskConnectPeriod.TabIndex = 2;
        this.checkTaskConnectPeriod.CheckedChanged += new System.EventHandler(this.checkTaskConnectPeriod_CheckedChanged);
        // 
        // timeTaskConnectPeriod
        // 
        this.timeTaskConnectPeriod.EditValue = new System.DateTime(2021, 3, 21, 0, 0, 0, 0);
        this.timeTaskConnectPeriod.Location = new System.Drawing.Point(156, 55);
        this.timeTaskConnectPeriod.Name = "timeTaskConnectPeriod";
        this.timeTaskConnectPeriod.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.timeTaskConnectPeriod.Properties.Mask.EditMask = "t";
        this.timeTaskConnectPeriod.Size = new System.Drawing.Size(64, 20);
        this.timeTaskConnectPeriod.TabIndex = 3;
        // 
        // checkTaskSingleSuccessConnect
        // 
        this.checkTaskSingleSuccessConnect.Location = new System.Drawing.Point(33, 82);
        this.checkTaskSingleSuccessConnect.Name = "checkTaskSingleSuccessConnect";
        this.checkTaskSingleSuccessConnect.Properties.AutoWidth = true;
        this.checkTaskSingleSuccessConnect.Properties.Caption = "Прекращать периодические соединения после успешного";
        this.checkTaskSingleSuccessConnect.Size = new System.Drawing.Size(317, 17);
        this.checkTaskSingleSuccessConnect.TabIndex = 4;
        // 
        // timeTaskConnectFirst
        // 
        this.timeTaskConnectFirst.EditValue = new System.DateTime(2021, 3, 21, 0, 0, 0, 0);
        this.timeTaskConnectFirst.Location = new System.Drawing.Point(156, 29);
        this.timeTaskConnectFirst.Name = "timeTaskConnectFirst";
        this.timeTaskConnectFirst.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.timeTaskConnectFirst.Properties.Mask.EditMask = "t";
        this.timeTaskConnectFirst.Size = new System.Drawing.Size(64, 20);
        this.timeTaskConnectFirst.TabIndex = 1;
        // 
        // labelControl44
        // 
        this.labelControl44.Location = new System.Drawing.Point(13, 32);
        this.labelControl44.Name = "labelControl44";
        this.labelControl44.Size = new System.Drawing.Size(113, 13);
        this.labelControl44.TabIndex = 0;
        this.labelControl44.Text = "Первое соединение в:";
        // 
        // checkTask
        // 
        this.checkTask.Location = new System.Drawing.Point(13, 30);
        this.checkTask.MenuManager = this.barManager;
        this.checkTask.Name = "checkTask";
        this.checkTask.Properties.AutoWidth = true;
        this.checkTask.Properties.Caption = "Разрешить автоматические соединения по расписанию";
        this.checkTask.Size = new System.Drawing.Size(303, 17);
        this.checkTask.TabIndex = 0;
        // 
        // comboTaskDay
        // 
        this.comboTaskDay.Location = new System.Drawing.Point(112, 53);
        this.comboTaskDay.Name = "comboTaskDay";
        this.comboTaskDay.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
        this.comboTaskDay.Properties.DropDownRows = 16;
        this.comboTaskDay.Size = new System.Drawing.Size(138, 20);
        this.comboTaskDay.TabIndex = 2;
        // 
        // labelControl40
        // 
        this.labelControl40.Location = new System.Drawing.Point(13, 56);
        this.labelControl40.Name = "labelControl40";
        this.labelControl40.Size = new System.Drawing.Size(93, 13);
        this.labelControl40.TabIndex = 1;
        this.labelControl40.Text = "Дата соединений:";
        // 
        // pageCounters
        // 
        this.pageCounters.Controls.Add(this.groupControl15);
        this.pageCounters.Controls.Add(this.groupControl17);
        this.pageCounters.Controls.Add(this.groupControl16);
        this.pageCounters.Controls.Add(this.groupControl14);
        this.pageCounters.Name = "pageCounters";
        this.pageCounters.Size = new System.Drawing.Size(608, 499);
        this.pageCounters.Text = "Счетчики";
        // 
        // groupControl15
        // 
        this.groupControl15.Controls.Add(this.countersComboUnits2);
        this.groupControl15.Controls.Add(this.countersTextStart2);
        this.groupControl15.Controls.Add(this.countersTextWeight2);
        this.groupControl15.Controls.Add(this.countersTextCurrent2);
        this.groupControl15.Controls.Add(this.countersCheckEditReset2);
        this.groupControl15.Controls.Add(this.countersCheckEdit2);
        this.groupControl15.Controls.Add(this.labelControl57);
        this.groupControl15.Controls.Add(this.labelControl58);
        this.groupControl15.Controls.Add(this.labelControl59);
        this.groupControl15.Controls.Add(this.labelControl60);
        this.groupControl15.Location = new System.Drawing.Point(294, 3);
        this.groupControl15.Name = "groupControl15";
        this.groupControl15.Size = new System.Drawing.Size(280, 190);
        this.groupControl15.TabIndex = 1;
        this.groupControl15.Text = "Канал 2";
        // 
        // countersComboUnits2
        // 
        this.countersComboUnits2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
        this.countersComboUnits2.Location = new System.Drawing.Point(129, 134);
        }

        #endregion

    }
}
