/*
 * Lays out the settings tab pages and their editors with value limits, and wires up the change
 * handlers.
 */
namespace ObvaTo.Adapters.Setup
{
    partial class FormMain
    {
        /// <summary>
        /// Spin editors here accept whole numbers only, up to MaxValue; for example, ports are
        /// capped at 65535.
        /// </summary>
        private void InitializeComponentPart2()
        {
            barDockControlRight.Manager = barManager;
            barDockControlRight.Size = new System.Drawing.Size(0, 527);
            // 
            // svgImages
            // 
            this.svgImages.Add("Exit", "ObvaTo.Forms.Resources.Common.Exit.svg", "ObvaTo.Forms");
            this.svgImages.Add("Info", "ObvaTo.Forms.Resources.Common.Info.svg", "ObvaTo.Forms");
            this.svgImages.Add("Help", "ObvaTo.Forms.Resources.Common.Help.svg", "ObvaTo.Forms");
            this.svgImages.Add("FolderOpen", "ObvaTo.Forms.Resources.Common.FolderOpen.svg", "ObvaTo.Forms");
            this.svgImages.Add("Save", "ObvaTo.Forms.Resources.Common.Save.svg", "ObvaTo.Forms");
            this.svgImages.Add("Clear", "ObvaTo.Forms.Resources.Common.Clear.svg", "ObvaTo.Forms");
            this.svgImages.Add("DataRead", "ObvaTo.Forms.Resources.Common.DataRead.svg", "ObvaTo.Forms");
            this.svgImages.Add("DataWrite", "ObvaTo.Forms.Resources.Common.DataWrite.svg", "ObvaTo.Forms");
            // 
            // barButtonItem9
            // 
            this.barButtonItem9.Caption = "Справка по настройке АССВ-030 версии 2.0";
            this.barButtonItem9.Id = 19;
            this.barButtonItem9.Name = "barButtonItem9";
            // 
            // pages
            // 
            this.pages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pages.Location = new System.Drawing.Point(0, 47);
            this.pages.Name = "pages";
            this.pages.SelectedTabPage = this.pageConnectionAssv;
            this.pages.Size = new System.Drawing.Size(616, 527);
            this.pages.TabIndex = 4;
            this.pages.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.pageAdapter,
            this.pageConnectionAssv,
            this.pageConnectionAsev,
            this.pageControl,
            this.pageTask,
            this.pageCounters,
            this.pageDop});
            // 
            // pageConnectionAssv
            // 
            this.pageConnectionAssv.AutoScroll = true;
            this.pageConnectionAssv.Controls.Add(this.groupControl7);
            this.pageConnectionAssv.Controls.Add(this.groupControl6);
            this.pageConnectionAssv.Controls.Add(this.groupControl5);
            this.pageConnectionAssv.Controls.Add(this.groupControl3);
            this.pageConnectionAssv.Name = "pageConnectionAssv";
            this.pageConnectionAssv.Size = new System.Drawing.Size(608, 499);
            this.pageConnectionAssv.Text = "Подключение АССВ";
            // 
            // groupControl7
            // 
            this.groupControl7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl7.Controls.Add(this.spinAbonentTimeOut);
            this.groupControl7.Controls.Add(this.spinAbonentPort3);
            this.groupControl7.Controls.Add(this.spinAbonentPort2);
            this.groupControl7.Controls.Add(this.spinAbonentPort1);
            this.groupControl7.Controls.Add(this.labelControl39);
            this.groupControl7.Controls.Add(this.labelControl38);
            this.groupControl7.Controls.Add(this.labelControl37);
            this.groupControl7.Controls.Add(this.labelControl34);
            this.groupControl7.Controls.Add(this.labelControl21);
            this.groupControl7.Controls.Add(this.textAbonentIP3);
            this.groupControl7.Controls.Add(this.labelControl36);
            this.groupControl7.Controls.Add(this.textAbonentIP2);
            this.groupControl7.Controls.Add(this.labelControl33);
            this.groupControl7.Controls.Add(this.labelControl35);
            this.groupControl7.Controls.Add(this.textAbonentIP1);
            this.groupControl7.Controls.Add(this.labelControl31);
            this.groupControl7.Controls.Add(this.textAbonentPhone3);
            this.groupControl7.Controls.Add(this.labelControl32);
            this.groupControl7.Controls.Add(this.textAbonentPhone2);
            this.groupControl7.Controls.Add(this.labelControl22);
            this.groupControl7.Controls.Add(this.textAbonentPhone1);
            this.groupControl7.Location = new System.Drawing.Point(8, 336);
            this.groupControl7.Name = "groupControl7";
            this.groupControl7.Size = new System.Drawing.Size(592, 135);
            this.groupControl7.TabIndex = 3;
            this.groupControl7.Text = "Дополнительные абоненты";
            // 
            // spinAbonentTimeOut
            // 
            this.spinAbonentTimeOut.EditValue = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.spinAbonentTimeOut.Location = new System.Drawing.Point(222, 105);
            this.spinAbonentTimeOut.Name = "spinAbonentTimeOut";
            this.spinAbonentTimeOut.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinAbonentTimeOut.Properties.IsFloatValue = false;
            this.spinAbonentTimeOut.Properties.Mask.EditMask = "d";
            this.spinAbonentTimeOut.Properties.MaxValue = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.spinAbonentTimeOut.Size = new System.Drawing.Size(76, 20);
            this.spinAbonentTimeOut.TabIndex = 19;
            // 
            // spinAbonentPort3
            // 
            this.spinAbonentPort3.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinAbonentPort3.Location = new System.Drawing.Point(481, 79);
            this.spinAbonentPort3.Name = "spinAbonentPort3";
            this.spinAbonentPort3.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinAbonentPort3.Properties.IsFloatValue = false;
            this.spinAbonentPort3.Properties.Mask.EditMask = "d";
            this.spinAbonentPort3.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.spinAbonentPort3.Size = new System.Drawing.Size(76, 20);
            this.spinAbonentPort3.TabIndex = 17;
            // 
            // spinAbonentPort2
            // 
            this.spinAbonentPort2.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinAbonentPort2.Location = new System.Drawing.Point(481, 53);
            this.spinAbonentPort2.Name = "spinAbonentPort2";
            this.spinAbonentPort2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinAbonentPort2.Properties.IsFloatValue = false;
            this.spinAbonentPort2.Properties.Mask.EditMask = "d";
            this.spinAbonentPort2.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.spinAbonentPort2.Size = new System.Drawing.Size(76, 20);
            this.spinAbonentPort2.TabIndex = 11;
            // 
            // spinAbonentPort1
            // 
            this.spinAbonentPort1.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinAbonentPort1.Location = new System.Drawing.Point(481, 27);
            this.spinAbonentPort1.Name = "spinAbonentPort1";
            this.spinAbonentPort1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinAbonentPort1.Properties.IsFloatValue = false;
            this.spinAbonentPort1.Properties.Mask.EditMask = "d";
            this.spinAbonentPort1.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.spinAbonentPort1.Size = new System.Drawing.Size(76, 20);
            this.spinAbonentPort1.TabIndex = 5;
            // 
            // labelControl39
            // 
            this.labelControl39.Location = new System.Drawing.Point(304, 108);
            this.labelControl39.Name = "labelControl39";
            this.labelControl39.Size = new System.Drawing.Size(30, 13);
            this.labelControl39.TabIndex = 20;
            this.labelControl39.Text = "(мин.)";
            // 
            // labelControl38
            // 
            this.labelControl38.Location = new System.Drawing.Point(13, 108);
            this.labelControl38.Name = "labelControl38";
            this.labelControl38.Size = new System.Drawing.Size(203, 13);
            this.labelControl38.TabIndex = 18;
            this.labelControl38.Text = "Длительность сеанса для каждого, до:";
            // 
            // labelControl37
            // 
            this.labelControl37.Location = new System.Drawing.Point(13, 82);
            this.labelControl37.Name = "labelControl37";
            this.labelControl37.Size = new System.Drawing.Size(107, 13);
            this.labelControl37.TabIndex = 12;
            this.labelControl37.Text = "Абонент 3, телефон:";
            // 
            // labelControl34
            // 
            this.labelControl34.Location = new System.Drawing.Point(13, 56);
            this.labelControl34.Name = "labelControl34";
            this.labelControl34.Size = new System.Drawing.Size(107, 13);
            this.labelControl34.TabIndex = 6;
            this.labelControl34.Text = "Абонент 2, телефон:";
            // 
            // labelControl21
            // 
            this.labelControl21.Location = new System.Drawing.Point(13, 30);
            this.labelControl21.Name = "labelControl21";
            this.labelControl21.Size = new System.Drawing.Size(107, 13);
            this.labelControl21.TabIndex = 0;
            this.labelControl21.Text = "Абонент 1, телефон:";
            // 
            // textAbonentIP3
            // 
            this.textAbonentIP3.Location = new System.Drawing.Point(328, 79);
            this.textAbonentIP3.Name = "textAbonentIP3";
            this.textAbonentIP3.Properties.MaxLength = 15;
            this.textAbonentIP3.Size = new System.Drawing.Size(113, 20);
            this.textAbonentIP3.TabIndex = 15;
            // 
            // labelControl36
            // 
            this.labelControl36.Location = new System.Drawing.Point(447, 82);
            this.labelControl36.Name = "labelControl36";
            this.labelControl36.Size = new System.Drawing.Size(28, 13);
            this.labelControl36.TabIndex = 16;
            this.labelControl36.Text = "порт:";
            // 
            // textAbonentIP2
            // 
            this.textAbonentIP2.Location = new System.Drawing.Point(328, 53);
            this.textAbonentIP2.Name = "textAbonentIP2";
            this.textAbonentIP2.Properties.MaxLength = 15;
            this.textAbonentIP2.Size = new System.Drawing.Size(113, 20);
            this.textAbonentIP2.TabIndex = 9;
            // 
            // labelControl33
            // 
            this.labelControl33.Location = new System.Drawing.Point(447, 56);
            this.labelControl33.Name = "labelControl33";
            this.labelControl33.Size = new System.Drawing.Size(28, 13);
            this.labelControl33.TabIndex = 10;
            this.labelControl33.Text = "порт:";
            // 
            // labelControl35
            // 
            this.labelControl35.Location = new System.Drawing.Point(274, 82);
            this.labelControl35.Name = "labelControl35";
            this.labelControl35.Size = new System.Drawing.Size(48, 13);
            this.labelControl35.TabIndex = 14;
            this.labelControl35.Text = "IP-адрес:";
            // 
            // textAbonentIP1
            // 
            this.textAbonentIP1.Location = new System.Drawing.Point(328, 27);
            this.textAbonentIP1.Name = "textAbonentIP1";
            this.textAbonentIP1.Properties.MaxLength = 15;
            this.textAbonentIP1.Size = new System.Drawing.Size(113, 20);
            this.textAbonentIP1.TabIndex = 3;
            // 
            // labelControl31
            // 
            this.labelControl31.Location = new System.Drawing.Point(274, 56);
            this.labelControl31.Name = "labelControl31";
            this.labelControl31.Size = new System.Drawing.Size(48, 13);
            this.labelControl31.TabIndex = 8;
            this.labelControl31.Text = "IP-адрес:";
            // 
            // textAbonentPhone3
            // 
            this.textAbonentPhone3.Location = new System.Drawing.Point(144, 78);
            this.textAbonentPhone3.Name = "textAbonentPhone3";
            this.textAbonentPhone3.Properties.MaxLength = 13;
            this.textAbonentPhone3.Size = new System.Drawing.Size(122, 20);
            this.textAbonentPhone3.TabIndex = 13;
            // 
            // labelControl32
            // 
            this.labelControl32.Location = new System.Drawing.Point(447, 30);
            this.labelControl32.Name = "labelControl32";
            this.labelControl32.Size = new System.Drawing.Size(28, 13);
            this.labelControl32.TabIndex = 4;
            this.labelControl32.Text = "порт:";
            // 
            // textAbonentPhone2
            // 
            this.textAbonentPhone2.Location = new System.Drawing.Point(144, 52);
            this.textAbonentPhone2.Name = "textAbonentPhone2";
            this.textAbonentPhone2.Properties.MaxLength = 13;
            this.textAbonentPhone2.Size = new System.Drawing.Size(122, 20);
            this.textAbonentPhone2.TabIndex = 7;
            // 
            // labelControl22
            // 
            this.labelControl22.Location = new System.Drawing.Point(274, 30);
            this.labelControl22.Name = "labelControl22";
            this.labelControl22.Size = new System.Drawing.Size(48, 13);
            this.labelControl22.TabIndex = 2;
            this.labelControl22.Text = "IP-адрес:";
            // 
            // textAbonentPhone1
            // 
            this.textAbonentPhone1.Location = new System.Drawing.Point(144, 26);
            this.textAbonentPhone1.Name = "textAbonentPhone1";
            this.textAbonentPhone1.Properties.MaxLength = 13;
            this.textAbonentPhone1.Size = new System.Drawing.Size(122, 20);
            this.textAbonentPhone1.TabIndex = 1;
            // 
            // groupControl6
            // 
            this.groupControl6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl6.Controls.Add(this.textPin2);
            this.groupControl6.Controls.Add(this.labelControl29);
            this.groupControl6.Controls.Add(this.textSMSCenter2);
            this.groupControl6.Controls.Add(this.textPin1);
            this.groupControl6.Controls.Add(this.labelControl30);
            this.groupControl6.Controls.Add(this.textSMSCenter1);
            this.groupControl6.Controls.Add(this.labelControl17);
            this.groupControl6.Controls.Add(this.labelControl24);
            this.groupControl6.Location = new System.Drawing.Point(8, 248);
            this.groupControl6.Name = "groupControl6";
            this.groupControl6.Size = new System.Drawing.Size(592, 82);
            this.groupControl6.TabIndex = 2;
            this.groupControl6.Text = "SIM-карты и SMS параметры";
            // 
            // textPin2
            // 
            this.textPin2.Location = new System.Drawing.Point(435, 27);
            this.textPin2.Name = "textPin2";
            this.textPin2.Properties.MaxLength = 6;
            this.textPin2.Size = new System.Drawing.Size(122, 20);
            this.textPin2.TabIndex = 5;
            // 
            // labelControl29
            // 
            this.labelControl29.Location = new System.Drawing.Point(13, 56);
            this.labelControl29.Name = "labelControl29";
            this.labelControl29.Size = new System.Drawing.Size(58, 13);
            this.labelControl29.TabIndex = 2;
            this.labelControl29.Text = "SMS-центр:";
            // 
            // textSMSCenter2
            // 
            this.textSMSCenter2.Location = new System.Drawing.Point(435, 53);
            this.textSMSCenter2.Name = "textSMSCenter2";
            this.textSMSCenter2.Properties.MaxLength = 13;
            this.textSMSCenter2.Size = new System.Drawing.Size(122, 20);
            this.textSMSCenter2.TabIndex = 7;
            // 
            // textPin1
            // 
            this.textPin1.Location = new System.Drawing.Point(144, 27);
            this.textPin1.Name = "textPin1";
            this.textPin1.Properties.MaxLength = 6;
            this.textPin1.Size = new System.Drawing.Size(122, 20);
            this.textPin1.TabIndex = 1;
            // 
            // labelControl30
            // 
            this.labelControl30.Location = new System.Drawing.Point(308, 56);
            this.labelControl30.Name = "labelControl30";
            this.labelControl30.Size = new System.Drawing.Size(58, 13);
            this.labelControl30.TabIndex = 6;
            this.labelControl30.Text = "SMS-центр:";
            // 
            // textSMSCenter1
            // 
            this.textSMSCenter1.Location = new System.Drawing.Point(144, 53);
            this.textSMSCenter1.Name = "textSMSCenter1";
            this.textSMSCenter1.Properties.MaxLength = 13;
            this.textSMSCenter1.Size = new System.Drawing.Size(122, 20);
            this.textSMSCenter1.TabIndex = 3;
            // 
            // labelControl17
            // 
            this.labelControl17.Location = new System.Drawing.Point(308, 30);
            this.labelControl17.Name = "labelControl17";
            this.labelControl17.Size = new System.Drawing.Size(101, 13);
            this.labelControl17.TabIndex = 4;
            this.labelControl17.Text = "PIN-код SIM-карты:";
            // 
            // labelControl24
            // 
            this.labelControl24.Location = new System.Drawing.Point(13, 30);
            this.labelControl24.Name = "labelControl24";
            this.labelControl24.Size = new System.Drawing.Size(101, 13);
            this.labelControl24.TabIndex = 0;
            this.labelControl24.Text = "PIN-код SIM-карты:";
            // 
            // groupControl5
            // 
            this.groupControl5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl5.Controls.Add(this.comboAPN2);
            this.groupControl5.Controls.Add(this.textGPRSPassword2);
            this.groupControl5.Controls.Add(this.comboAPN1);
            this.groupControl5.Controls.Add(this.labelControl28);
            this.groupControl5.Controls.Add(this.textGPRSPassword1);
            this.groupControl5.Controls.Add(this.textGPRSUser2);
            this.groupControl5.Controls.Add(this.labelControl23);
            this.groupControl5.Controls.Add(this.labelControl27);
            this.groupControl5.Controls.Add(this.textGPRSUser1);
            this.groupControl5.Controls.Add(this.textGPRSAPN2);
            this.groupControl5.Controls.Add(this.labelControl20);
            this.groupControl5.Controls.Add(this.labelControl26);
            this.groupControl5.Controls.Add(this.textGPRSAPN1);
            this.groupControl5.Controls.Add(this.labelControl16);
            this.groupControl5.Location = new System.Drawing.Point(8, 116);
            this.groupControl5.Name = "groupControl5";
            this.groupControl5.Size = new System.Drawing.Size(592, 126);
            this.groupControl5.TabIndex = 1;
            this.groupControl5.Text = "GPRS параметры";
            // 
            // comboAPN2
            // 
            this.comboAPN2.Location = new System.Drawing.Point(435, 22);
            this.comboAPN2.Name = "comboAPN2";
            this.comboAPN2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboAPN2.Size = new System.Drawing.Size(122, 20);
            this.comboAPN2.TabIndex = 7;
            this.comboAPN2.SelectedIndexChanged += new System.EventHandler(this.comboAPN_SelectedIndexChanged);
            // 
            // textGPRSPassword2
            // 
            this.textGPRSPassword2.Location = new System.Drawing.Point(435, 100);
            this.textGPRSPassword2.Name = "textGPRSPassword2";
            this.textGPRSPassword2.Size = new System.Drawing.Size(122, 20);
            this.textGPRSPassword2.TabIndex = 13;
            // 
            // comboAPN1
            // 
            this.comboAPN1.Location = new System.Drawing.Point(144, 22);
            this.comboAPN1.Name = "comboAPN1";
            this.comboAPN1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboAPN1.Size = new System.Drawing.Size(122, 20);
            this.comboAPN1.TabIndex = 0;
            this.comboAPN1.SelectedIndexChanged += new System.EventHandler(this.comboAPN_SelectedIndexChanged);
            // 
            // labelControl28
            // 
            this.labelControl28.Location = new System.Drawing.Point(308, 104);
            this.labelControl28.Name = "labelControl28";
            this.labelControl28.Size = new System.Drawing.Size(41, 13);
            this.labelControl28.TabIndex = 12;
            this.labelControl28.Text = "Пароль:";
            // 
            // textGPRSPassword1
            // 
            this.textGPRSPassword1.Location = new System.Drawing.Point(144, 100);
            this.textGPRSPassword1.Name = "textGPRSPassword1";
            this.textGPRSPassword1.Size = new System.Drawing.Size(122, 20);
            this.textGPRSPassword1.TabIndex = 6;
            // 
            // textGPRSUser2
            // 
            this.textGPRSUser2.Location = new System.Drawing.Point(435, 74);
            this.textGPRSUser2.Name = "textGPRSUser2";
            this.textGPRSUser2.Size = new System.Drawing.Size(122, 20);
            this.textGPRSUser2.TabIndex = 11;
            // 
            // labelControl23
            // 
            this.labelControl23.Location = new System.Drawing.Point(13, 104);
            this.labelControl23.Name = "labelControl23";
            this.labelControl23.Size = new System.Drawing.Size(41, 13);
            this.labelControl23.TabIndex = 5;
            this.labelControl23.Text = "Пароль:";
            // 
            // labelControl27
            // 
            this.labelControl27.Location = new System.Drawing.Point(308, 78);
            this.labelControl27.Name = "labelControl27";
            this.labelControl27.Size = new System.Drawing.Size(97, 13);
            this.labelControl27.TabIndex = 10;
            this.labelControl27.Text = "Имя пользователя:";
            // 
            // textGPRSUser1
            // 
            this.textGPRSUser1.Location = new System.Drawing.Point(144, 74);
            this.textGPRSUser1.Name = "textGPRSUser1";
            this.textGPRSUser1.Size = new System.Drawing.Size(122, 20);
            this.textGPRSUser1.TabIndex = 4;
            // 
            // textGPRSAPN2
            // 
            this.textGPRSAPN2.Location = new System.Drawing.Point(435, 48);
            this.textGPRSAPN2.Name = "textGPRSAPN2";
            this.textGPRSAPN2.Size = new System.Drawing.Size(122, 20);
            this.textGPRSAPN2.TabIndex = 9;
            // 
            // labelControl20
            // 
            this.labelControl20.Location = new System.Drawing.Point(13, 78);
            this.labelControl20.Name = "labelControl20";
            this.labelControl20.Size = new System.Drawing.Size(97, 13);
            this.labelControl20.TabIndex = 3;
            this.labelControl20.Text = "Имя пользователя:";
            // 
            // labelControl26
            // 
            this.labelControl26.Location = new System.Drawing.Point(308, 52);
            this.labelControl26.Name = "labelControl26";
            this.labelControl26.Size = new System.Drawing.Size(24, 13);
            this.labelControl26.TabIndex = 8;
            this.labelControl26.Text = "APN:";
            // 
            // textGPRSAPN1
            // 
            this.textGPRSAPN1.Location = new System.Drawing.Point(144, 48);
            this.textGPRSAPN1.Name = "textGPRSAPN1";
            this.textGPRSAPN1.Size = new System.Drawing.Size(122, 20);
            this.textGPRSAPN1.TabIndex = 2;
            // 
            // labelControl16
            // 
            this.labelControl16.Location = new System.Drawing.Point(13, 52);
            this.labelControl16.Name = "labelControl16";
            this.labelControl16.Size = new System.Drawing.Size(24, 13);
            this.labelControl16.TabIndex = 1;
            this.labelControl16.Text = "APN:";
            // 
            // groupControl3
            // 
            this.groupControl3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl3.Controls.Add(this.checkEnergySaving);
            this.groupControl3.Controls.Add(this.checkRoaming);
            this.groupControl3.Controls.Add(this.checkAllowSim2);
            this.groupControl3.Controls.Add(this.spinServerPort);
            this.groupControl3.Controls.Add(this.comboCommunication);
            this.groupControl3.Controls.Add(this.textServerUrl);
            this.groupControl3.Controls.Add(this.textServerPhone);
            this.groupControl3.Controls.Add(this.labelControl25);
            this.groupControl3.Controls.Add(this.labelControl15);
            this.groupControl3.Controls.Add(this.labelControl18);
            this.groupControl3.Controls.Add(this.labelControl19);
            this.groupControl3.Location = new System.Drawing.Point(8, 3);
            this.groupControl3.Name = "groupControl3";
            this.groupControl3.Size = new System.Drawing.Size(592, 107);
            this.groupControl3.TabIndex = 0;
            this.groupControl3.Text = "Подключения в сетях ";
            // 
            // checkEnergySaving
            // 
            this.checkEnergySaving.Location = new System.Drawing.Point(297, 79);
            this.checkEnergySaving.Name = "checkEnergySaving";
            this.checkEnergySaving.Properties.AutoWidth = true;
            this.checkEnergySaving.Properties.Caption = "Энергосберегающий режим";
            this.checkEnergySaving.Size = new System.Drawing.Size(161, 17);
            this.checkEnergySaving.TabIndex = 10;
            this.checkEnergySaving.CheckedChanged += new System.EventHandler(this.checkEnergySaving_CheckedChanged);
            // 
            // checkRoaming
            // 
            this.checkRoaming.Location = new System.Drawing.Point(10, 79);
            this.checkRoaming.Name = "checkRoaming";
            this.checkRoaming.Properties.AutoWidth = true;
            this.checkRoaming.Properties.Caption = "Разрешить роуминг";
            this.checkRoaming.Size = new System.Drawing.Size(119, 17);
            this.checkRoaming.TabIndex = 8;
            // 
            // checkAllowSim2
            // 
            this.checkAllowSim2.Location = new System.Drawing.Point(152, 79);
            this.checkAllowSim2.MenuManager = this.barManager;
            this.checkAllowSim2.Name = "checkAllowSim2";
            this.checkAllowSim2.Properties.AutoWidth = true;
            this.checkAllowSim2.Properties.Caption = "Разрешить SIM2";
            this.checkAllowSim2.Size = new System.Drawing.Size(102, 17);
            this.checkAllowSim2.TabIndex = 9;
            this.checkAllowSim2.CheckedChanged += new System.EventHandler(this.checkAllowSim2_CheckedChanged);
            // 
            // spinServerPort
            // 
            this.spinServerPort.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinServerPort.Location = new System.Drawing.Point(424, 54);
            this.spinServerPort.Name = "spinServerPort";
            this.spinServerPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinServerPort.Properties.IsFloatValue = false;
            this.spinServerPort.Properties.Mask.EditMask = "d";
            this.spinServerPort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.spinServerPort.Size = new System.Drawing.Size(100, 20);
            this.spinServerPort.TabIndex = 7;
            // 
            // comboCommunication
            // 
            this.comboCommunication.Location = new System.Drawing.Point(152, 27);
            this.comboCommunication.Name = "comboCommunication";
            this.comboCommunication.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboCommunication.Size = new System.Drawing.Size(100, 20);
            this.comboCommunication.TabIndex = 1;
            this.comboCommunication.EditValueChanged += new System.EventHandler(this.comboCommunication_EditValueChanged);
            // 
            // textServerUrl
            // 
            this.textServerUrl.Location = new System.Drawing.Point(152, 53);
            this.textServerUrl.Name = "textServerUrl";
            this.textServerUrl.Size = new System.Drawing.Size(100, 20);
            this.textServerUrl.TabIndex = 5;
            // 
            // textServerPhone
            // 
            this.textServerPhone.Location = new System.Drawing.Point(424, 29);
            this.textServerPhone.Name = "textServerPhone";
            this.textServerPhone.Properties.MaxLength = 13;
            this.textServerPhone.Size = new System.Drawing.Size(111, 20);
            this.textServerPhone.TabIndex = 3;
            // 
            // labelControl25
            // 
            this.labelControl25.Location = new System.Drawing.Point(297, 30);
            this.labelControl25.Name = "labelControl25";
            this.labelControl25.Size = new System.Drawing.Size(111, 13);
            this.labelControl25.TabIndex = 2;
            this.labelControl25.Text = "Телефон диспетчера:";
            // 
            // labelControl15
            // 
            this.labelControl15.Location = new System.Drawing.Point(297, 57);
            this.labelControl15.Name = "labelControl15";
            this.labelControl15.Size = new System.Drawing.Size(114, 13);
            this.labelControl15.TabIndex = 6;
            this.labelControl15.Text = "TCP-порт диспетчера:";
            // 
            // labelControl18
            // 
            this.labelControl18.Location = new System.Drawing.Point(13, 56);
            this.labelControl18.Name = "labelControl18";
            this.labelControl18.Size = new System.Drawing.Size(120, 13);
            this.labelControl18.TabIndex = 4;
            this.labelControl18.Text = "IP или URL диспетчера:";
            // 
            // labelControl19
            // 
            this.labelControl19.Location = new System.Drawing.Point(13, 30);
            this.labelControl19.Name = "labelControl19";
            this.labelControl19.Size = new System.Drawing.Size(133, 13);
            this.labelControl19.TabIndex = 0;
            this.labelControl19.Text = "Услуга передачи данных:";
            // 
            // pageAdapter
            // 
            this.pageAdapter.AutoScroll = true;
            this.pageAdapter.Controls.Add(this.groupControl1);
            this.pageAdapter.Controls.Add(this.groupControl2);
            this.pageAdapter.Controls.Add(this.groupAdapterInfo);
            this.pageAdapter.Name = "pageAdapter";
            this.pageAdapter.Size = new System.Drawing.Size(608, 499);
            this.pageAdapter.Text = "Адаптер";
            // 
            // groupControl1
            // 
            this.groupControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl1.Controls.Add(this.spinRequestPeriod);
            this.groupControl1.Controls.Add(this.spinRetryCount);
            this.groupControl1.Controls.Add(this.comboEquips);
            this.groupControl1.Controls.Add(this.comboEquipProtocol);
            this.groupControl1.Controls.Add(this.labelControl13);
            this.groupControl1.Controls.Add(this.comboSpeeds);
            this.groupControl1.Controls.Add(this.textEquipPassword);
            this.groupControl1.Controls.Add(this.textEquipBusAddress);
            this.groupControl1.Controls.Add(this.labelControl12);
            this.groupControl1.Controls.Add(this.labelControl14);
            this.groupControl1.Controls.Add(this.labelControl7);
            this.groupControl1.Controls.Add(this.labelControl10);
            this.groupControl1.Controls.Add(this.labelControl8);
            this.groupControl1.Controls.Add(this.labelControl9);
            this.groupControl1.Location = new System.Drawing.Point(8, 229);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(592, 149);
            this.groupControl1.TabIndex = 2;
            this.groupControl1.Text = "Подключение к прибору";
            // 
            // spinRequestPeriod
            // 
            this.spinRequestPeriod.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinRequestPeriod.Location = new System.Drawing.Point(448, 55);
            this.spinRequestPeriod.Name = "spinRequestPeriod";
            this.spinRequestPeriod.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinRequestPeriod.Properties.IsFloatValue = false;
            this.spinRequestPeriod.Properties.Mask.EditMask = "d";
            this.spinRequestPeriod.Properties.MaxValue = new decimal(new int[] {
            240,
            0,
            0,
            0});
            this.spinRequestPeriod.Size = new System.Drawing.Size(74, 20);
            this.spinRequestPeriod.TabIndex = 7;
            // 
            // spinRetryCount
            // 
            this.spinRetryCount.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinRetryCount.Location = new System.Drawing.Point(448, 29);
            this.spinRetryCount.MenuManager = this.barManager;
            this.spinRetryCount.Name = "spinRetryCount";
            this.spinRetryCount.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinRetryCount.Properties.IsFloatValue = false;
            this.spinRetryCount.Properties.Mask.EditMask = "d";
            this.spinRetryCount.Properties.MaxValue = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spinRetryCount.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spinRetryCount.Size = new System.Drawing.Size(74, 20);
            this.spinRetryCount.TabIndex = 3;
            // 
            // comboEquips
            // 
            this.comboEquips.Location = new System.Drawing.Point(116, 29);
            this.comboEquips.MenuManager = this.barManager;
            this.comboEquips.Name = "comboEquips";
            this.comboEquips.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboEquips.Properties.DropDownRows = 10;
            this.comboEquips.Properties.NullText = "";
            this.comboEquips.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            this.comboEquips.Size = new System.Drawing.Size(164, 20);
            this.comboEquips.TabIndex = 1;
            this.comboEquips.EditValueChanged += new System.EventHandler(this.comboEquips_EditValueChanged);
            // 
            // comboEquipProtocol
            // 
            this.comboEquipProtocol.Location = new System.Drawing.Point(116, 107);
            this.comboEquipProtocol.Name = "comboEquipProtocol";
            this.comboEquipProtocol.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboEquipProtocol.Size = new System.Drawing.Size(100, 20);
            this.comboEquipProtocol.TabIndex = 13;
            // 
            // labelControl13
            // 
            this.labelControl13.Location = new System.Drawing.Point(13, 110);
            this.labelControl13.Name = "labelControl13";
            this.labelControl13.Size = new System.Drawing.Size(53, 13);
            this.labelControl13.TabIndex = 12;
            this.labelControl13.Text = "Протокол:";
            // 
            // comboSpeeds
            // 
            this.comboSpeeds.Location = new System.Drawing.Point(116, 55);
            this.comboSpeeds.Name = "comboSpeeds";
            this.comboSpeeds.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboSpeeds.Size = new System.Drawing.Size(100, 20);
            this.comboSpeeds.TabIndex = 5;
            // 
            // textEquipPassword
            // 
            this.textEquipPassword.Location = new System.Drawing.Point(448, 81);
            this.textEquipPassword.Name = "textEquipPassword";
            this.textEquipPassword.Size = new System.Drawing.Size(124, 20);
            this.textEquipPassword.TabIndex = 11;
            // 
            // textEquipBusAddress
            // 
            this.textEquipBusAddress.Location = new System.Drawing.Point(116, 81);
            this.textEquipBusAddress.Name = "textEquipBusAddress";
            this.textEquipBusAddress.Size = new System.Drawing.Size(100, 20);
            this.textEquipBusAddress.TabIndex = 9;
            // 
            // labelControl12
            // 
            this.labelControl12.Location = new System.Drawing.Point(300, 58);
            this.labelControl12.Name = "labelControl12";
            this.labelControl12.Size = new System.Drawing.Size(135, 13);
            this.labelControl12.TabIndex = 6;
            this.labelControl12.Text = "Период опроса состояния:";
            // 
            // labelControl14
            // 
            this.labelControl14.Location = new System.Drawing.Point(300, 84);
            this.labelControl14.Name = "labelControl14";
            this.labelControl14.Size = new System.Drawing.Size(41, 13);
            this.labelControl14.TabIndex = 10;
            this.labelControl14.Text = "Пароль:";
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(300, 32);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(83, 13);
            this.labelControl7.TabIndex = 2;
            this.labelControl7.Text = "Число запросов:";
            // 
            // labelControl10
            // 
            this.labelControl10.Location = new System.Drawing.Point(13, 84);
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.Size = new System.Drawing.Size(80, 13);
            this.labelControl10.TabIndex = 8;
            this.labelControl10.Text = "Сетевой адрес:";
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(13, 58);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(91, 13);
            this.labelControl8.TabIndex = 4;
            this.labelControl8.Text = "Скорость обмена:";
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(13, 32);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(67, 13);
            this.labelControl9.TabIndex = 0;
            this.labelControl9.Text = "Тип прибора:";
            // 
            // groupControl2
            // 
            this.groupControl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl2.Controls.Add(this.comboAdapterMode);
            this.groupControl2.Controls.Add(this.textAdapterPassword);
            this.groupControl2.Controls.Add(this.labelControl6);
            this.groupControl2.Controls.Add(this.textAdapterId);
            this.groupControl2.Controls.Add(this.labelControl5);
            this.groupControl2.Controls.Add(this.comboInterface);
            this.groupControl2.Controls.Add(this.labelControl3);
            this.groupControl2.Controls.Add(this.labelControl11);
            this.groupControl2.Location = new System.Drawing.Point(8, 123);
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new System.Drawing.Size(592, 100);
            this.groupControl2.TabIndex = 1;
            this.groupControl2.Text = "Доступ к адаптеру";
            // 
            // comboAdapterMode
            // 
            this.comboAdapterMode.Location = new System.Drawing.Point(472, 29);
            this.comboAdapterMode.MenuManager = this.barManager;
            this.comboAdapterMode.Name = "comboAdapterMode";
            this.comboAdapterMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboAdapterMode.Size = new System.Drawing.Size(100, 20);
            this.comboAdapterMode.TabIndex = 3;
            this.comboAdapterMode.SelectedIndexChanged += new System.EventHandler(this.comboAdapterMode_SelectedIndexChanged);
            // 
            // textAdapterPassword
            // 
            this.textAdapterPassword.Location = new System.Drawing.Point(267, 57);
            this.textAdapterPassword.Name = "textAdapterPassword";
            this.textAdapterPassword.Size = new System.Drawing.Size(100, 20);
            this.textAdapterPassword.TabIndex = 5;
            // 
            // labelControl6
            // 
            this.labelControl6.Location = new System.Drawing.Point(389, 33);
            this.labelControl6.Name = "labelControl6";
            this.labelControl6.Size = new System.Drawing.Size(77, 13);
            this.labelControl6.TabIndex = 2;
            this.labelControl6.Text = "Режим работы:";
            // 
            // textAdapterId
            // 
            this.textAdapterId.Location = new System.Drawing.Point(267, 29);
            this.textAdapterId.MenuManager = this.barManager;
            this.textAdapterId.Name = "textAdapterId";
            this.textAdapterId.Properties.MaxLength = 8;
            this.textAdapterId.Size = new System.Drawing.Size(100, 20);
            this.textAdapterId.TabIndex = 1;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(13, 60);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(245, 13);
            this.labelControl5.TabIndex = 4;
            this.labelControl5.Text = "Пароль дистанционной настройки (6 символов):";
            // 
            // comboInterface
            // 
            this.comboInterface.Location = new System.Drawing.Point(472, 57);
            this.comboInterface.Name = "comboInterface";
            this.comboInterface.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboInterface.Size = new System.Drawing.Size(100, 20);
            this.comboInterface.TabIndex = 7;
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(13, 32);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(200, 13);
            this.labelControl3.TabIndex = 0;
            this.labelControl3.Text = "Идентификатор адаптера (до 8 цифр):";
            // 
            // labelControl11
            // 
            this.labelControl11.Location = new System.Drawing.Point(389, 60);
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.Size = new System.Drawing.Size(60, 13);
            this.labelControl11.TabIndex = 6;
            this.labelControl11.Text = "Интерфейс:";
            // 
            // groupAdapterInfo
            // 
            this.groupAdapterInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupAdapterInfo.Controls.Add(this.labelControl51);
            this.groupAdapterInfo.Controls.Add(this.butErrorReset);
            this.groupAdapterInfo.Controls.Add(this.labelControl2);
            this.groupAdapterInfo.Controls.Add(this.labelControl4);
            this.groupAdapterInfo.Controls.Add(this.labelKernelVersion);
            this.groupAdapterInfo.Location = new System.Drawing.Point(8, 3);
            this.groupAdapterInfo.Name = "groupAdapterInfo";
            this.groupAdapterInfo.Size = new System.Drawing.Size(592, 114);
            this.groupAdapterInfo.TabIndex = 0;
            this.groupAdapterInfo.Text = "Сведения";
            // 
            // labelControl51
            // 
            this.labelControl51.Location = new System.Drawing.Point(13, 56);
            this.labelControl51.Name = "labelControl51";
            this.labelControl51.Size = new System.Drawing.Size(79, 13);
            this.labelControl51.TabIndex = 2;
            this.labelControl51.Text = "Версия модуля:";
            // 
            // butErrorReset
            // 
            this.butErrorReset.Location = new System.Drawing.Point(13, 80);
            this.butErrorReset.Name = "butErrorReset";
            this.butErrorReset.Size = new System.Drawing.Size(75, 23);
            this.butErrorReset.TabIndex = 3;
            this.butErrorReset.Text = "Сброс";
            this.butErrorReset.Click += new System.EventHandler(this.butErrorReset_Click);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(106, 84);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(70, 13);
            this.labelControl2.TabIndex = 4;
            this.labelControl2.Text = "Диагностика:";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(300, 34);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(91, 13);
            this.labelControl4.TabIndex = 1;
            this.labelControl4.Text = "Версия драйвера:";
            // 
            // labelKernelVersion
            // 
            this.labelKernelVersion.Location = new System.Drawing.Point(13, 30);
            this.labelKernelVersion.Name = "labelKernelVersion";
            this.labelKernelVersion.Size = new System.Drawing.Size(67, 13);
            this.labelKernelVersion.TabIndex = 0;
            this.labelKernelVersion.Text = "Версия ядра:";
            // 
            // pageConnectionAsev
            // 
            this.pageConnectionAsev.AutoScroll = true;
            this.pageConnectionAsev.Controls.Add(this.groupAsevModem);
            this.pageConnectionAsev.Controls.Add(this.groupAsevEthernet);
            this.pageConnectionAsev.Name = "pageConnectionAsev";
            this.pageConnectionAsev.Size = new System.Drawing.Size(608, 499);
            this.pageConnectionAsev.Text = "Подключение АСЕВ";
            // 
            // groupAsevModem
            // 
            this.groupAsevModem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupAsevModem.Controls.Add(this.comboAsevModemSpeeds);
            this.groupAsevModem.Controls.Add(this.labelControl80);
            this.groupAsevModem.Controls.Add(this.spinAsevTransmitDelay);
            this.groupAsevModem.Controls.Add(this.spinAsevAutoAnswer);
            this.groupAsevModem.Controls.Add(this.comboAsevModemType);
            this.groupAsevModem.Controls.Add(this.labelControl82);
            this.groupAsevModem.Controls.Add(this.labelControl69);
        }
    }
}
