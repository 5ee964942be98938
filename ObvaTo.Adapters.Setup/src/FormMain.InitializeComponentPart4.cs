using DevExpress.XtraBars.Alerter;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using ObvaTo;
using ObvaTo.Adapters.Setup;
using ObvaTo.Data;
using ObvaTo.Drivers;
using ObvaTo.Forms;
using ObvaTo.Services;

namespace ObvaTo.Adapters.Setup
{
    public partial class FormMain : VspForm
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponentPart4()
        {         
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            // 
            // countersComboUnits2
            // 
            this.countersComboUnits2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.countersComboUnits2.Location = new System.Drawing.Point(129, 134);
            this.countersComboUnits2.Name = "countersComboUnits2";
            this.countersComboUnits2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            this.countersComboUnits2.Properties.Sorted = true;
            this.countersComboUnits2.Size = new System.Drawing.Size(144, 20);
            this.countersComboUnits2.TabIndex = 8;
            // 
            // countersTextStart2
            // 
            this.countersTextStart2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countersTextStart2.Location = new System.Drawing.Point(129, 108);
            this.countersTextStart2.Name = "countersTextStart2";
            this.countersTextStart2.Size = new System.Drawing.Size(144, 20);
            this.countersTextStart2.TabIndex = 6;
            // 
            // countersTextWeight2
            // 
            this.countersTextWeight2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countersTextWeight2.Location = new System.Drawing.Point(129, 82);
            this.countersTextWeight2.Name = "countersTextWeight2";
            this.countersTextWeight2.Size = new System.Drawing.Size(144, 20);
            this.countersTextWeight2.TabIndex = 4;
            // 
            // countersTextCurrent2
            // 
            this.countersTextCurrent2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countersTextCurrent2.Location = new System.Drawing.Point(129, 56);
            this.countersTextCurrent2.Name = "countersTextCurrent2";
            this.countersTextCurrent2.Properties.ReadOnly = true;
            this.countersTextCurrent2.Size = new System.Drawing.Size(144, 20);
            this.countersTextCurrent2.TabIndex = 2;
            // 
            // countersCheckEditReset2
            // 
            this.countersCheckEditReset2.Location = new System.Drawing.Point(13, 162);
            this.countersCheckEditReset2.Name = "countersCheckEditReset2";
            this.countersCheckEditReset2.Properties.AutoWidth = true;
            this.countersCheckEditReset2.Properties.Caption = "Сброс накопленного значения";
            this.countersCheckEditReset2.Size = new System.Drawing.Size(174, 17);
            this.countersCheckEditReset2.TabIndex = 9;
            this.countersCheckEditReset2.CheckedChanged += new System.EventHandler(this.countersCheckEdit_CheckedChanged);
            // 
            // countersCheckEdit2
            // 
            this.countersCheckEdit2.Location = new System.Drawing.Point(13, 30);
            this.countersCheckEdit2.Name = "countersCheckEdit2";
            this.countersCheckEdit2.Properties.AutoWidth = true;
            this.countersCheckEdit2.Properties.Caption = "Включен";
            this.countersCheckEdit2.Size = new System.Drawing.Size(65, 17);
            this.countersCheckEdit2.TabIndex = 0;
            this.countersCheckEdit2.CheckedChanged += new System.EventHandler(this.countersCheckEdit_CheckedChanged);
            // 
            // labelControl57
            // 
            this.labelControl57.Location = new System.Drawing.Point(13, 137);
            this.labelControl57.Name = "labelControl57";
            this.labelControl57.Size = new System.Drawing.Size(103, 13);
            this.labelControl57.TabIndex = 7;
            this.labelControl57.Text = "Единица измерения:";
            // 
            // labelControl58
            // 
            this.labelControl58.Location = new System.Drawing.Point(13, 111);
            this.labelControl58.Name = "labelControl58";
            this.labelControl58.Size = new System.Drawing.Size(109, 13);
            this.labelControl58.TabIndex = 5;
            this.labelControl58.Text = "Начальное значение:";
            // 
            // labelControl59
            // 
            this.labelControl59.Location = new System.Drawing.Point(13, 85);
            this.labelControl59.Name = "labelControl59";
            this.labelControl59.Size = new System.Drawing.Size(71, 13);
            this.labelControl59.TabIndex = 3;
            this.labelControl59.Text = "Вес импульса:";
            // 
            // labelControl60
            // 
            this.labelControl60.Location = new System.Drawing.Point(13, 59);
            this.labelControl60.Name = "labelControl60";
            this.labelControl60.Size = new System.Drawing.Size(73, 13);
            this.labelControl60.TabIndex = 1;
            this.labelControl60.Text = "Тек.значение:";
            // 
            // groupControl17
            // 
            this.groupControl17.Controls.Add(this.countersComboUnits4);
            this.groupControl17.Controls.Add(this.countersTextStart4);
            this.groupControl17.Controls.Add(this.countersTextWeight4);
            this.groupControl17.Controls.Add(this.countersTextCurrent4);
            this.groupControl17.Controls.Add(this.countersCheckEditReset4);
            this.groupControl17.Controls.Add(this.countersCheckEdit4);
            this.groupControl17.Controls.Add(this.labelControl65);
            this.groupControl17.Controls.Add(this.labelControl66);
            this.groupControl17.Controls.Add(this.labelControl67);
            this.groupControl17.Controls.Add(this.labelControl68);
            this.groupControl17.Location = new System.Drawing.Point(294, 199);
            this.groupControl17.Name = "groupControl17";
            this.groupControl17.Size = new System.Drawing.Size(280, 190);
            this.groupControl17.TabIndex = 3;
            this.groupControl17.Text = "Канал 4";
            // 
            // countersComboUnits4
            // 
            this.countersComboUnits4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countersComboUnits4.Location = new System.Drawing.Point(129, 134);
            this.countersComboUnits4.Name = "countersComboUnits4";
            this.countersComboUnits4.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            this.countersComboUnits4.Properties.Sorted = true;
            this.countersComboUnits4.Size = new System.Drawing.Size(144, 20);
            this.countersComboUnits4.TabIndex = 8;
            // 
            // countersTextStart4
            // 
            this.countersTextStart4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countersTextStart4.Location = new System.Drawing.Point(129, 108);
            this.countersTextStart4.Name = "countersTextStart4";
            this.countersTextStart4.Size = new System.Drawing.Size(144, 20);
            this.countersTextStart4.TabIndex = 6;
            // 
            // countersTextWeight4
            // 
            this.countersTextWeight4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countersTextWeight4.Location = new System.Drawing.Point(129, 82);
            this.countersTextWeight4.Name = "countersTextWeight4";
            this.countersTextWeight4.Size = new System.Drawing.Size(144, 20);
            this.countersTextWeight4.TabIndex = 4;
            // 
            // countersTextCurrent4
            // 
            this.countersTextCurrent4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countersTextCurrent4.Location = new System.Drawing.Point(129, 56);
            this.countersTextCurrent4.Name = "countersTextCurrent4";
            this.countersTextCurrent4.Properties.ReadOnly = true;
            this.countersTextCurrent4.Size = new System.Drawing.Size(144, 20);
            this.countersTextCurrent4.TabIndex = 2;
            // 
            // countersCheckEditReset4
            // 
            this.countersCheckEditReset4.Location = new System.Drawing.Point(13, 162);
            this.countersCheckEditReset4.Name = "countersCheckEditReset4";
            this.countersCheckEditReset4.Properties.AutoWidth = true;
            this.countersCheckEditReset4.Properties.Caption = "Сброс накопленного значения";
            this.countersCheckEditReset4.Size = new System.Drawing.Size(174, 17);
            this.countersCheckEditReset4.TabIndex = 9;
            this.countersCheckEditReset4.CheckedChanged += new System.EventHandler(this.countersCheckEdit_CheckedChanged);
            // 
            // countersCheckEdit4
            // 
            this.countersCheckEdit4.Location = new System.Drawing.Point(13, 30);
            this.countersCheckEdit4.Name = "countersCheckEdit4";
            this.countersCheckEdit4.Properties.AutoWidth = true;
            this.countersCheckEdit4.Properties.Caption = "Включен";
            this.countersCheckEdit4.Size = new System.Drawing.Size(65, 17);
            this.countersCheckEdit4.TabIndex = 0;
            this.countersCheckEdit4.CheckedChanged += new System.EventHandler(this.countersCheckEdit_CheckedChanged);
            // 
            // labelControl65
            // 
            this.labelControl65.Location = new System.Drawing.Point(13, 137);
            this.labelControl65.Name = "labelControl65";
            this.labelControl65.Size = new System.Drawing.Size(103, 13);
            this.labelControl65.TabIndex = 7;
            this.labelControl65.Text = "Единица измерения:";
            // 
            // labelControl66
            // 
            this.labelControl66.Location = new System.Drawing.Point(13, 111);
            this.labelControl66.Name = "labelControl66";
            this.labelControl66.Size = new System.Drawing.Size(109, 13);
            this.labelControl66.TabIndex = 5;
            this.labelControl66.Text = "Начальное значение:";
            // 
            // labelControl67
            // 
            this.labelControl67.Location = new System.Drawing.Point(13, 85);
            this.labelControl67.Name = "labelControl67";
            this.labelControl67.Size = new System.Drawing.Size(71, 13);
            this.labelControl67.TabIndex = 3;
            this.labelControl67.Text = "Вес импульса:";
            // 
            // labelControl68
            // 
            this.labelControl68.Location = new System.Drawing.Point(13, 59);
            this.labelControl68.Name = "labelControl68";
            this.labelControl68.Size = new System.Drawing.Size(73, 13);
            this.labelControl68.TabIndex = 1;
            this.labelControl68.Text = "Тек.значение:";
            // 
            // groupControl16
            // 
            this.groupControl16.Controls.Add(this.countersComboUnits3);
            this.groupControl16.Controls.Add(this.countersTextStart3);
            this.groupControl16.Controls.Add(this.countersTextWeight3);
            this.groupControl16.Controls.Add(this.countersTextCurrent3);
            this.groupControl16.Controls.Add(this.countersCheckEditReset3);
            this.groupControl16.Controls.Add(this.countersCheckEdit3);
            this.groupControl16.Controls.Add(this.labelControl61);
            this.groupControl16.Controls.Add(this.labelControl62);
            this.groupControl16.Controls.Add(this.labelControl63);
            this.groupControl16.Controls.Add(this.labelControl64);
            this.groupControl16.Location = new System.Drawing.Point(8, 199);
            this.groupControl16.Name = "groupControl16";
            this.groupControl16.Size = new System.Drawing.Size(280, 190);
            this.groupControl16.TabIndex = 2;
            this.groupControl16.Text = "Канал 3";
            // 
            // countersComboUnits3
            // 
            this.countersComboUnits3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countersComboUnits3.Location = new System.Drawing.Point(129, 134);
            this.countersComboUnits3.Name = "countersComboUnits3";
            this.countersComboUnits3.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            this.countersComboUnits3.Properties.Sorted = true;
            this.countersComboUnits3.Size = new System.Drawing.Size(144, 20);
            this.countersComboUnits3.TabIndex = 8;
            // 
            // countersTextStart3
            // 
            this.countersTextStart3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countersTextStart3.Location = new System.Drawing.Point(129, 108);
            this.countersTextStart3.Name = "countersTextStart3";
            this.countersTextStart3.Size = new System.Drawing.Size(144, 20);
            this.countersTextStart3.TabIndex = 6;
            // 
            // countersTextWeight3
            // 
            this.countersTextWeight3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countersTextWeight3.Location = new System.Drawing.Point(129, 82);
            this.countersTextWeight3.Name = "countersTextWeight3";
            this.countersTextWeight3.Size = new System.Drawing.Size(144, 20);
            this.countersTextWeight3.TabIndex = 4;
            // 
            // countersTextCurrent3
            // 
            this.countersTextCurrent3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countersTextCurrent3.Location = new System.Drawing.Point(129, 56);
            this.countersTextCurrent3.Name = "countersTextCurrent3";
            this.countersTextCurrent3.Properties.ReadOnly = true;
            this.countersTextCurrent3.Size = new System.Drawing.Size(144, 20);
            this.countersTextCurrent3.TabIndex = 2;
            // 
            // countersCheckEditReset3
            // 
            this.countersCheckEditReset3.Location = new System.Drawing.Point(13, 162);
            this.countersCheckEditReset3.Name = "countersCheckEditReset3";
            this.countersCheckEditReset3.Properties.AutoWidth = true;
            this.countersCheckEditReset3.Properties.Caption = "Сброс накопленного значения";
            this.countersCheckEditReset3.Size = new System.Drawing.Size(174, 17);
            this.countersCheckEditReset3.TabIndex = 9;
            this.countersCheckEditReset3.CheckedChanged += new System.EventHandler(this.countersCheckEdit_CheckedChanged);
            // 
            // countersCheckEdit3
            // 
            this.countersCheckEdit3.Location = new System.Drawing.Point(13, 30);
            this.countersCheckEdit3.Name = "countersCheckEdit3";
            this.countersCheckEdit3.Properties.AutoWidth = true;
            this.countersCheckEdit3.Properties.Caption = "Включен";
            this.countersCheckEdit3.Size = new System.Drawing.Size(65, 17);
            this.countersCheckEdit3.TabIndex = 0;
            this.countersCheckEdit3.CheckedChanged += new System.EventHandler(this.countersCheckEdit_CheckedChanged);
            // 
            // labelControl61
            // 
            this.labelControl61.Location = new System.Drawing.Point(13, 137);
            this.labelControl61.Name = "labelControl61";
            this.labelControl61.Size = new System.Drawing.Size(103, 13);
            this.labelControl61.TabIndex = 7;
            this.labelControl61.Text = "Единица измерения:";
            // 
            // labelControl62
            // 
            this.labelControl62.Location = new System.Drawing.Point(13, 111);
            this.labelControl62.Name = "labelControl62";
            this.labelControl62.Size = new System.Drawing.Size(109, 13);
            this.labelControl62.TabIndex = 5;
            this.labelControl62.Text = "Начальное значение:";
            // 
            // labelControl63
            // 
            this.labelControl63.Location = new System.Drawing.Point(13, 85);
            this.labelControl63.Name = "labelControl63";
            this.labelControl63.Size = new System.Drawing.Size(71, 13);
            this.labelControl63.TabIndex = 3;
            this.labelControl63.Text = "Вес импульса:";
            // 
            // labelControl64
            // 
            this.labelControl64.Location = new System.Drawing.Point(13, 59);
            this.labelControl64.Name = "labelControl64";
            this.labelControl64.Size = new System.Drawing.Size(73, 13);
            this.labelControl64.TabIndex = 1;
            this.labelControl64.Text = "Тек.значение:";
            // 
            // groupControl14
            // 
            this.groupControl14.Controls.Add(this.countersComboUnits1);
            this.groupControl14.Controls.Add(this.countersTextStart1);
            this.groupControl14.Controls.Add(this.countersTextWeight1);
            this.groupControl14.Controls.Add(this.countersTextCurrent1);
            this.groupControl14.Controls.Add(this.countersCheckEditReset1);
            this.groupControl14.Controls.Add(this.countersCheckEdit1);
            this.groupControl14.Controls.Add(this.labelControl56);
            this.groupControl14.Controls.Add(this.labelControl55);
            this.groupControl14.Controls.Add(this.labelControl54);
            this.groupControl14.Controls.Add(this.labelControl53);
            this.groupControl14.Location = new System.Drawing.Point(8, 3);
            this.groupControl14.Name = "groupControl14";
            this.groupControl14.Size = new System.Drawing.Size(280, 190);
            this.groupControl14.TabIndex = 0;
            this.groupControl14.Text = "Канал 1";
            // 
            // countersComboUnits1
            // 
            this.countersComboUnits1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countersComboUnits1.Location = new System.Drawing.Point(129, 134);
            this.countersComboUnits1.MenuManager = this.barManager;
            this.countersComboUnits1.Name = "countersComboUnits1";
            this.countersComboUnits1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            this.countersComboUnits1.Properties.Sorted = true;
            this.countersComboUnits1.Size = new System.Drawing.Size(144, 20);
            this.countersComboUnits1.TabIndex = 8;
            // 
            // countersTextStart1
            // 
            this.countersTextStart1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countersTextStart1.Location = new System.Drawing.Point(129, 108);
            this.countersTextStart1.Name = "countersTextStart1";
            this.countersTextStart1.Size = new System.Drawing.Size(144, 20);
            this.countersTextStart1.TabIndex = 6;
            // 
            // countersTextWeight1
            // 
            this.countersTextWeight1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countersTextWeight1.Location = new System.Drawing.Point(129, 82);
            this.countersTextWeight1.Name = "countersTextWeight1";
            this.countersTextWeight1.Size = new System.Drawing.Size(144, 20);
            this.countersTextWeight1.TabIndex = 4;
            // 
            // countersTextCurrent1
            // 
            this.countersTextCurrent1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.countersTextCurrent1.Location = new System.Drawing.Point(129, 56);
            this.countersTextCurrent1.MenuManager = this.barManager;
            this.countersTextCurrent1.Name = "countersTextCurrent1";
            this.countersTextCurrent1.Properties.ReadOnly = true;
            this.countersTextCurrent1.Size = new System.Drawing.Size(144, 20);
            this.countersTextCurrent1.TabIndex = 2;
            // 
            // countersCheckEditReset1
            // 
            this.countersCheckEditReset1.Location = new System.Drawing.Point(13, 162);
            this.countersCheckEditReset1.Name = "countersCheckEditReset1";
            this.countersCheckEditReset1.Properties.AutoWidth = true;
            this.countersCheckEditReset1.Properties.Caption = "Сброс накопленного значения";
            this.countersCheckEditReset1.Size = new System.Drawing.Size(174, 17);
            this.countersCheckEditReset1.TabIndex = 9;
            this.countersCheckEditReset1.CheckedChanged += new System.EventHandler(this.countersCheckEdit_CheckedChanged);
            // 
            // countersCheckEdit1
            // 
            this.countersCheckEdit1.Location = new System.Drawing.Point(13, 30);
            this.countersCheckEdit1.MenuManager = this.barManager;
            this.countersCheckEdit1.Name = "countersCheckEdit1";
            this.countersCheckEdit1.Properties.AutoWidth = true;
            this.countersCheckEdit1.Properties.Caption = "Включен";
            this.countersCheckEdit1.Size = new System.Drawing.Size(65, 17);
            this.countersCheckEdit1.TabIndex = 0;
            this.countersCheckEdit1.CheckedChanged += new System.EventHandler(this.countersCheckEdit_CheckedChanged);
            // 
            // labelControl56
            // 
            this.labelControl56.Location = new System.Drawing.Point(13, 137);
            this.labelControl56.Name = "labelControl56";
            this.labelControl56.Size = new System.Drawing.Size(103, 13);
            this.labelControl56.TabIndex = 7;
            this.labelControl56.Text = "Единица измерения:";
            // 
            // labelControl55
            // 
            this.labelControl55.Location = new System.Drawing.Point(13, 111);
            this.labelControl55.Name = "labelControl55";
            this.labelControl55.Size = new System.Drawing.Size(109, 13);
            this.labelControl55.TabIndex = 5;
            this.labelControl55.Text = "Начальное значение:";
            // 
            // labelControl54
            // 
            this.labelControl54.Location = new System.Drawing.Point(13, 85);
            this.labelControl54.Name = "labelControl54";
            this.labelControl54.Size = new System.Drawing.Size(71, 13);
            this.labelControl54.TabIndex = 3;
            this.labelControl54.Text = "Вес импульса:";
            // 
            // labelControl53
            // 
            this.labelControl53.Location = new System.Drawing.Point(13, 59);
            this.labelControl53.Name = "labelControl53";
            this.labelControl53.Size = new System.Drawing.Size(73, 13);
            this.labelControl53.TabIndex = 1;
            this.labelControl53.Text = "Тек.значение:";
            // 
            // pageDop
            // 
            this.pageDop.AutoScroll = true;
            this.pageDop.Controls.Add(this.groupControl13);
            this.pageDop.Controls.Add(this.groupControl12);
            this.pageDop.Name = "pageDop";
            this.pageDop.Size = new System.Drawing.Size(608, 499);
            this.pageDop.Text = "Дополнительно";
            // 
            // groupControl13
            // 
            this.groupControl13.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl13.Controls.Add(this.simpleButton3);
            this.groupControl13.Controls.Add(this.gridLog);
            this.groupControl13.Location = new System.Drawing.Point(8, 141);
            this.groupControl13.Name = "groupControl13";
            this.groupControl13.Size = new System.Drawing.Size(592, 355);
            this.groupControl13.TabIndex = 1;
            this.groupControl13.Text = "Журнал ошибок";
            // 
            // simpleButton3
            // 
            this.simpleButton3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.simpleButton3.ImageOptions.ImageIndex = 4;
            this.simpleButton3.ImageOptions.ImageList = this.svgImages;
            this.simpleButton3.Location = new System.Drawing.Point(7, 324);
            this.simpleButton3.Name = "simpleButton3";
            this.simpleButton3.Size = new System.Drawing.Size(187, 23);
            this.simpleButton3.TabIndex = 1;
            this.simpleButton3.Text = "Сохранить журнал в файл...";
            this.simpleButton3.Click += new System.EventHandler(this.simpleButton3_Click);
            // 
            // gridLog
            // 
            this.gridLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gridLog.Location = new System.Drawing.Point(7, 22);
            this.gridLog.MainView = this.gridViewLog;
            this.gridLog.MenuManager = this.barManager;
            this.gridLog.Name = "gridLog";
            this.gridLog.Size = new System.Drawing.Size(578, 296);
            this.gridLog.TabIndex = 0;
            this.gridLog.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewLog});
            // 
            // gridViewLog
            // 
            this.gridViewLog.Columns.AddRange(new GridColumn[] {
            this.colLogNumber,
            this.colLogPosition,
            this.colLogError,
            this.colLogComment});
            this.gridViewLog.GridControl = this.gridLog;
            this.gridViewLog.Name = "gridViewLog";
            this.gridViewLog.OptionsBehavior.Editable = false;
            this.gridViewLog.OptionsBehavior.FocusLeaveOnTab = true;
            this.gridViewLog.OptionsBehavior.ReadOnly = true;
            this.gridViewLog.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewLog.OptionsCustomization.AllowGroup = false;
            this.gridViewLog.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridViewLog.OptionsCustomization.AllowSort = false;
            this.gridViewLog.OptionsFind.AllowFindPanel = false;
            this.gridViewLog.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewLog.OptionsView.ColumnAutoWidth = false;
            this.gridViewLog.OptionsView.ShowGroupPanel = false;
            this.gridViewLog.OptionsView.ShowIndicator = false;
            // 
            // colLogNumber
            // 
            this.colLogNumber.Caption = "Number";
            this.colLogNumber.FieldName = "Number";
            this.colLogNumber.Name = "colLogNumber";
            // 
            // colLogPosition
            // 
            this.colLogPosition.AppearanceCell.Options.UseTextOptions = true;
            this.colLogPosition.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colLogPosition.AppearanceHeader.Options.UseTextOptions = true;
            this.colLogPosition.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colLogPosition.Caption = "-->";
            this.colLogPosition.FieldName = "Indicator";
            this.colLogPosition.Name = "colLogPosition";
            this.colLogPosition.OptionsColumn.AllowMove = false;
            this.colLogPosition.OptionsColumn.AllowSize = false;
            this.colLogPosition.Visible = true;
            this.colLogPosition.VisibleIndex = 0;
            this.colLogPosition.Width = 30;
            // 
            // colLogError
            // 
            this.colLogError.AppearanceHeader.Options.UseTextOptions = true;
            this.colLogError.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colLogError.Caption = "Ошибка";
            this.colLogError.FieldName = "Text";
            this.colLogError.Name = "colLogError";
            this.colLogError.OptionsColumn.AllowMove = false;
            this.colLogError.OptionsColumn.AllowSize = false;
            this.colLogError.Visible = true;
            this.colLogError.VisibleIndex = 1;
            this.colLogError.Width = 380;
            // 
            // colLogComment
            // 
            this.colLogComment.AppearanceHeader.Options.UseTextOptions = true;
            this.colLogComment.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colLogComment.Caption = "Уточнение";
            this.colLogComment.FieldName = "Text2";
            this.colLogComment.Name = "colLogComment";
            this.colLogComment.OptionsColumn.AllowMove = false;
            this.colLogComment.OptionsColumn.AllowSize = false;
            this.colLogComment.Visible = true;
            this.colLogComment.VisibleIndex = 2;
            this.colLogComment.Width = 140;
            // 
            // groupControl12
            // 
            this.groupControl12.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl12.Controls.Add(this.panelControl1);
            this.groupControl12.Controls.Add(this.panelAsevMac);
            this.groupControl12.Controls.Add(this.butRemoteRestart);
            this.groupControl12.Controls.Add(this.checkDailyReboot);
            this.groupControl12.Controls.Add(this.labelDopPause);
            this.groupControl12.Controls.Add(this.spinPause);
            this.groupControl12.Location = new System.Drawing.Point(8, 3);
            this.groupControl12.Name = "groupControl12";
            this.groupControl12.Size = new System.Drawing.Size(592, 132);
            this.groupControl12.TabIndex = 0;
            this.groupControl12.Text = "Дополнительные настройки";
            // 
            // panelControl1
            // 
            this.panelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelControl1.Controls.Add(this.checkPause);
            this.panelControl1.Controls.Add(this.checkSync);
            this.panelControl1.Location = new System.Drawing.Point(13, 54);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(219, 72);
            this.panelControl1.TabIndex = 5;
            // 
            // checkPause
            // 
            this.checkPause.Location = new System.Drawing.Point(8, 5);
            this.checkPause.Name = "checkPause";
            this.checkPause.Properties.AutoWidth = true;
            this.checkPause.Properties.Caption = "Пауза при приеме";
            this.checkPause.Size = new System.Drawing.Size(110, 17);
            this.checkPause.TabIndex = 0;
            // 
            // checkSync
            // 
            this.checkSync.Location = new System.Drawing.Point(8, 28);
            this.checkSync.Name = "checkSync";
            this.checkSync.Properties.AutoWidth = true;
            this.checkSync.Properties.Caption = "Синхронизация";
            this.checkSync.Size = new System.Drawing.Size(98, 17);
            this.checkSync.TabIndex = 1;
            // 
            // panelAsevMac
            // 
            this.panelAsevMac.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.panelAsevMac.Controls.Add(this.butAsevWriteMac);
            this.panelAsevMac.Controls.Add(this.textAsevMacF1);
            this.panelAsevMac.Controls.Add(this.textAsevMacF2);
            this.panelAsevMac.Controls.Add(this.checkAsevLogTcpErrors);
            this.panelAsevMac.Controls.Add(this.textAsevMacC2);
            this.panelAsevMac.Controls.Add(this.textAsevMacC1);
            this.panelAsevMac.Controls.Add(this.labelControl84);
            this.panelAsevMac.Controls.Add(this.labelControl83);
            this.panelAsevMac.Location = new System.Drawing.Point(238, 54);
            this.panelAsevMac.Name = "panelAsevMac";
            this.panelAsevMac.Size = new System.Drawing.Size(346, 72);
            this.panelAsevMac.TabIndex = 6;
            // 
            // butAsevWriteMac
            // 
            this.butAsevWriteMac.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.butAsevWriteMac.Enabled = false;
            this.butAsevWriteMac.Location = new System.Drawing.Point(262, 2);
            this.butAsevWriteMac.Name = "butAsevWriteMac";
            this.butAsevWriteMac.Size = new System.Drawing.Size(81, 23);
            this.butAsevWriteMac.TabIndex = 3;
            this.butAsevWriteMac.Text = "Записать";
            this.butAsevWriteMac.Click += new System.EventHandler(this.butAsevWriteMac_Click);
            // 
            // textAsevMacF1
            // 
            this.textAsevMacF1.Location = new System.Drawing.Point(113, 25);
            this.textAsevMacF1.Name = "textAsevMacF1";
            this.textAsevMacF1.Properties.ReadOnly = true;
            this.textAsevMacF1.Size = new System.Drawing.Size(26, 20);
            this.textAsevMacF1.TabIndex = 5;
            // 
            // textAsevMacF2
            // 
            this.textAsevMacF2.Location = new System.Drawing.Point(141, 25);
            this.textAsevMacF2.Name = "textAsevMacF2";
            this.textAsevMacF2.Properties.ReadOnly = true;
            this.textAsevMacF2.Size = new System.Drawing.Size(119, 20);
            this.textAsevMacF2.TabIndex = 6;
            // 
            // checkAsevLogTcpErrors
            // 
            this.checkAsevLogTcpErrors.Location = new System.Drawing.Point(13, 47);
            this.checkAsevLogTcpErrors.Name = "checkAsevLogTcpErrors";
            this.checkAsevLogTcpErrors.Properties.AutoWidth = true;
            this.checkAsevLogTcpErrors.Properties.Caption = "Фиксировать ошибки TCP/IP";
            this.checkAsevLogTcpErrors.Size = new System.Drawing.Size(164, 17);
            this.checkAsevLogTcpErrors.TabIndex = 7;
            // 
            // textAsevMacC2
            // 
            this.textAsevMacC2.Location = new System.Drawing.Point(141, 3);
            this.textAsevMacC2.Name = "textAsevMacC2";
            this.textAsevMacC2.Properties.Mask.EditMask = "[0-9A-F]+";
            this.textAsevMacC2.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.textAsevMacC2.Properties.MaxLength = 10;
            this.textAsevMacC2.Size = new System.Drawing.Size(119, 20);
            this.textAsevMacC2.TabIndex = 2;
            // 
            // textAsevMacC1
            // 
            this.textAsevMacC1.Location = new System.Drawing.Point(113, 3);
            this.textAsevMacC1.MenuManager = this.barManager;
            this.textAsevMacC1.Name = "textAsevMacC1";
            this.textAsevMacC1.Properties.ReadOnly = true;
            this.textAsevMacC1.Size = new System.Drawing.Size(26, 20);
            this.textAsevMacC1.TabIndex = 1;
            // 
            // labelControl84
            // 
            this.labelControl84.Location = new System.Drawing.Point(13, 28);
            this.labelControl84.Name = "labelControl84";
            this.labelControl84.Size = new System.Drawing.Size(87, 13);
            this.labelControl84.TabIndex = 4;
            this.labelControl84.Text = "Заводской (hex):";
            // 
            // labelControl83
            // 
            this.labelControl83.Location = new System.Drawing.Point(13, 6);
            this.labelControl83.Name = "labelControl83";
            this.labelControl83.Size = new System.Drawing.Size(89, 13);
            this.labelControl83.TabIndex = 0;
            this.labelControl83.Text = "MAC-адрес (hex):";
            // 
            // butRemoteRestart
            // 
            this.butRemoteRestart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.butRemoteRestart.Enabled = false;
            this.butRemoteRestart.Location = new System.Drawing.Point(491, 27);
            this.butRemoteRestart.Name = "butRemoteRestart";
            this.butRemoteRestart.Size = new System.Drawing.Size(94, 23);
            this.butRemoteRestart.TabIndex = 4;
            this.butRemoteRestart.Text = "Перезапуск";
            this.butRemoteRestart.Click += new System.EventHandler(this.butRemoteRestart_Click);
            // 
            // checkDailyReboot
            // 
            this.checkDailyReboot.Location = new System.Drawing.Point(144, 31);
            this.checkDailyReboot.Name = "checkDailyReboot";
            this.checkDailyReboot.Properties.AutoWidth = true;
            this.checkDailyReboot.Properties.Caption = "Автоматический ежесуточный перезапуск адаптера в 23:30";
            this.checkDailyReboot.Size = new System.Drawing.Size(329, 17);
            this.checkDailyReboot.TabIndex = 2;
            // 
            // labelDopPause
            // 
            this.labelDopPause.Location = new System.Drawing.Point(13, 33);
            this.labelDopPause.Name = "labelDopPause";
            this.labelDopPause.Size = new System.Drawing.Size(34, 13);
            this.labelDopPause.TabIndex = 0;
            this.labelDopPause.Text = "Пауза:";
            // 
            // spinPause
            // 
            this.spinPause.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spinPause.Location = new System.Drawing.Point(53, 30);
            this.spinPause.MenuManager = this.barManager;
            this.spinPause.Name = "spinPause";
            this.spinPause.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            this.spinPause.Properties.IsFloatValue = false;
            this.spinPause.Properties.MaskSettings.Set("mask", "d");
            this.spinPause.Properties.MaxValue = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.spinPause.Size = new System.Drawing.Size(70, 20);
            this.spinPause.TabIndex = 1;
            // 
            // workerSerialPorts
            // 
            this.workerSerialPorts.Priority = System.Threading.ThreadPriority.Normal;
            this.workerSerialPorts.ThreadName = null;
            this.workerSerialPorts.Work += new ObvaTo.VspThread.VspThreadWorkHandler(this.workerSerialPorts_Work);
            this.workerSerialPorts.ProgressChanged += new ObvaTo.VspThread.VspThreadProgressChangedHandler(this.workerSerialPorts_ProgressChanged);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(616, 594);
            this.Controls.Add(this.pages);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("FormMain.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.Name = "FormMain";
            this.Text = "Сириус СП. Настройка АССВ, АСЕВ";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemSerialPorts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemAdapterTypes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.svgImages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pages)).EndInit();
            this.pages.ResumeLayout(false);
            this.pageConnectionAssv.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl7)).EndInit();
            this.groupControl7.ResumeLayout(false);
            this.groupControl7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinAbonentTimeOut.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinAbonentPort3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinAbonentPort2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spinAbonentPort1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textAbonentIP3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textAbonentIP2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textAbonentIP1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textAbonentPhone3.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
