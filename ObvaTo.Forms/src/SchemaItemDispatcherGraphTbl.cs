/*
	SchemaItem
		SchemaItemLabel
			SchemaItemDispatcherGraphTbl
*/
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Data;
using DevExpress.Xpo;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Columns;
using ObvaTo.Data;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo;

namespace ObvaTo.Forms
{
	public class SchemaItemDispatcherGraphTbl : SchemaItemLabel, ISchemaItemWithValue, ISchemaItemWithAutoSizeCheck
	{
		#region события и делегаты

		public delegate void SelectedItemChangedEventHandler(object sender, ItemChangedEventArgs e);
		#endregion
		public SchemaItemLabelValue FAddMoveItem;
		private bool FPrintingOn = false;

		#region Фиксированные узлы схемы
		internal bool ResizeOn = true;
		internal DataTable Table;
		private DataColumn colTime;
		private DataColumn colTn;
		private DataColumn colT1gr;
		private DataColumn colT2gr;
		private DataColumn colAlg;
		private DataColumn colT1real;
		private DataColumn colT1need;
		private DataColumn colT1delta;
		#endregion

		#region Поля и свойства

		private long FDpzTime = 600;

		private int FBufVal = 1000;
		private bool FAutoSizeCheck = true;
		private bool FAutoWidthColumnCheck = true;
		private int FColumnHeadersHeight = 20;
		private int FRowHeadersHeight = 15;
		internal bool RealArch = true;
		internal bool EditRealArch = true;

		public System.Windows.Forms.TextBox dateTimeText;

		private int FIDTemperatureGraph { get; set; }
		private int FIDDispatcherGraph { get; set; }

		internal string FValueToWrite = string.Empty;
		public int IDTemperatureGraph
		{
			set
			{
				if (FIDTemperatureGraph != value)
				{
					FIDTemperatureGraph = value;
					OnChanged();
				}
			}
			get
			{
				return FIDTemperatureGraph;
			}
		}
		public int IDDispatcherGraph
		{
			set
			{
				if (FIDDispatcherGraph != value)
				{
					FIDDispatcherGraph = value;
					OnChanged();
				}
			}
			get
			{
				return FIDDispatcherGraph;
			}
		}
		public bool AutoSizeCheck
		{
			set
			{
				if (FAutoSizeCheck != value)
				{
					FAutoSizeCheck = value;
					this.OnChanged();
				}
			}
			get
			{
				return FAutoSizeCheck;
			}
		}
		public bool AutoWidthColumnCheck
		{
			set
			{
				if (FAutoWidthColumnCheck != value)
				{
					FAutoWidthColumnCheck = value;
					this.OnChanged();
				}
				if (gridViewTbl != null)
					for (int i = 0; i < gridViewTbl.Columns.Count; i++)
						gridViewTbl.Columns[i].OptionsColumn.AllowSize = !FAutoWidthColumnCheck;
			}
			get
			{
				return FAutoWidthColumnCheck;
			}
		}

		public string ValueToWrite
		{
			set
			{
				FValueToWrite = value;
			}
			get
			{
				return FValueToWrite;
			}
		}

		public int ColumnHeadersHeight
		{
			set
			{
				if (FColumnHeadersHeight != value)
				{
					FColumnHeadersHeight = value;
					OnLocationChanged(null);
				}
			}
			get
			{
				return FColumnHeadersHeight;
			}
		}
		public int RowHeadersHeight
		{
			set
			{
				if (FRowHeadersHeight != value)
				{
					FRowHeadersHeight = value;
					OnLocationChanged(null);
				}
			}
			get
			{
				return FRowHeadersHeight;
			}
		}
		public DateTime RequestTime = DateTime.MinValue;
		internal bool EnUpdate = true;
		#endregion
		enum AlgEnum
		{
			  None
			, Real
			, Need
		}
		public SchemaItemDispatcherGraphTbl()
		{
			InitializeComponent();
			toolTipController = new DevExpress.Utils.ToolTipController();

			if (Table == null)
				Table = new System.Data.DataTable();
			else
			{
				gridControlView.DataSource = null;

				Table.Dispose();
				Table = new System.Data.DataTable();

				gridViewTbl.Columns.Clear();
			}
			colTime = Table.AddColumn("Time", "Время", typeof(DateTime), true, false);
			colTn = Table.AddColumn("Tn", "tн опред, °С", typeof(double), true, false);
			colT1gr = Table.AddColumn("T1gr", "t1 задан, °С", typeof(double), true, false);
			colT2gr = Table.AddColumn("T2gr", "t2 задан, °С", typeof(double), true, false);
			colAlg = Table.AddColumn("Alg", "Факт/Прогноз", typeof(AlgEnum), true, false);
			colT1real = Table.AddColumn("T1real", "t1 факт, °С", typeof(double), true, false);
			colT1need = Table.AddColumn("T1nead", "t1 рекоменд, °С", typeof(double), true, false);
			colT1delta = Table.AddColumn("T1delta", "Отклонение, °С", typeof(double), true, false);
			gridControlView.DataSource = Table;

			for (int i = 0; i < 8; i++)
			{
				gridViewTbl.Columns[i].Tag = null;
				gridViewTbl.Columns[i].OptionsColumn.AllowEdit = false;
				gridViewTbl.Columns[i].OptionsColumn.AllowIncrementalSearch = false;
				gridViewTbl.Columns[i].OptionsFilter.AllowAutoFilter = false;
				gridViewTbl.Columns[i].OptionsFilter.AllowFilter = false;
				gridViewTbl.Columns[i].Width = 75;
				if (gridViewTbl.Columns[i].FieldName == colTime.ColumnName)
				{
					gridViewTbl.Columns[i].DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
					gridViewTbl.Columns[i].DisplayFormat.FormatString = "HH:mm:ss";
				}
				else if (gridViewTbl.Columns[i].FieldName == colAlg.ColumnName)
				{
					gridViewTbl.Columns[i].Visible = false;
				}
				else
				{
					gridViewTbl.Columns[i].OptionsColumn.AllowSize = true;
					gridViewTbl.Columns[i].DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
					gridViewTbl.Columns[i].DisplayFormat.FormatString = "0.##";
				}
			}
				ElemTextBox.Text = "Таблица подсказок диспетчеру";
				ElemTextBox.ForeColor = StyleNormal.ForeColor;
				ElemTextBox.BackColor = StyleNormal.BackColor;
				ElemTextBox.Visible = false;
				this.BackColor = ElemTextBox.BackColor;
				this.ForeColor = ElemTextBox.ForeColor;
				gridControlView.Left = 0;
				gridControlView.Top = dateTimeText.Bottom + 1;
				gridControlView.Width = this.Width;
				gridControlView.Height = this.Height - gridControlView.Top;
				gridViewTbl.ColumnPanelRowHeight = FColumnHeadersHeight;
					gridControlView.ForeColor = ElemTextBox.ForeColor;
				gridViewTbl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
				misarenPrintHelper.CreateMenu(bar1, null);
				misarenPrintHelper.BeforeCreatDocument += PrintHelper_BeforeCreatDocument;
				misarenPrintHelper.AfterCreatDocument += PrintHelper_AfterCreatDocument;
			SetText();
		}

		private void SetText()
		{
			misarenPrintHelper.ExportFileName = "Табличные данные из мнемосхемы";
		}
		public void SetText(string text)
		{
			misarenPrintHelper.ExportFileName = "Табличные данные из мнемосхемы - " + text;
		}

		#region Обработка событий

		private void ChildElement_Resize(object sender, EventArgs e)
		{
			if (!ResizeOn) return;
			if (EditMode == false) return;
			ResizeOn = false;
		}
		public override void DoAutoSizeChilds()
		{
			try
			{
				ElemTextBox.Left = 0;
				ElemTextBox.Top = dateTimeText.Bottom;
				ElemTextBox.Width = this.Width;
				ElemTextBox.Visible = false;
				this.BackColor = ElemTextBox.BackColor;
				this.ForeColor = ElemTextBox.ForeColor;
				if (FUzelSchema != null)
				{
					if (FUzelSchema.SymbolSchema.TypeArch == TypeParam.Real)
					{
						dateTimeText.Visible = true;
						gridControlView.Top = dateTimeText.Bottom;
					}
					gridControlView.Left = 0;
					gridControlView.Width = this.Width;
					gridControlView.Height = Height - gridControlView.Top;
					gridViewTbl.ColumnPanelRowHeight = FColumnHeadersHeight;
					gridControlView.ForeColor = ElemTextBox.ForeColor;
				}
				
				gridViewTbl.AppearancePrint.HeaderPanel.Options.UseFont = true;
				gridViewTbl.AppearancePrint.FooterPanel.Options.UseFont = true;
				gridViewTbl.AppearancePrint.HeaderPanel.Options.UseBackColor = true;
				gridViewTbl.AppearancePrint.FooterPanel.Options.UseBackColor = true;
				gridViewTbl.AppearancePrint.HeaderPanel.Options.UseForeColor = true;
				gridViewTbl.AppearancePrint.FooterPanel.Options.UseForeColor = true;
				gridViewTbl.AppearancePrint.HeaderPanel.BackColor = Color.White;
				gridViewTbl.AppearancePrint.HeaderPanel.BackColor2 = Color.White;
				gridViewTbl.AppearancePrint.FooterPanel.BackColor = Color.White;
				gridViewTbl.AppearancePrint.FooterPanel.BackColor2 = Color.White;
				gridViewTbl.AppearancePrint.HeaderPanel.ForeColor = Color.Black;
				gridViewTbl.AppearancePrint.FooterPanel.ForeColor = Color.Black;
				gridViewTbl.AppearancePrint.HeaderPanel.Font = StyleNormal.Font;
				gridViewTbl.AppearancePrint.FooterPanel.Font = StyleNormal.Font;
				gridViewTbl.AppearancePrint.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
				gridViewTbl.AppearancePrint.FooterPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
				gridViewTbl.AppearancePrint.HeaderPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
				gridViewTbl.AppearancePrint.FooterPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
				gridViewTbl.AppearancePrint.GroupFooter.BackColor = Color.White;
				gridViewTbl.AppearancePrint.GroupFooter.BackColor2 = Color.White;
				gridViewTbl.AppearancePrint.GroupFooter.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
				gridViewTbl.AppearancePrint.GroupFooter.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
				gridViewTbl.AppearancePrint.GroupRow.BackColor = Color.White;
				gridViewTbl.AppearancePrint.GroupRow.BackColor2 = Color.White;
				gridViewTbl.AppearancePrint.GroupRow.ForeColor = Color.Black;
				gridViewTbl.AppearancePrint.GroupRow.Font = StyleNormal.Font;
				gridViewTbl.AppearancePrint.GroupRow.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
				gridViewTbl.AppearancePrint.GroupRow.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
				gridViewTbl.Appearance.HeaderPanel.Options.UseFont = true;
				gridViewTbl.Appearance.FooterPanel.Options.UseFont = true;
				gridViewTbl.Appearance.HeaderPanel.Options.UseBackColor = true;
				gridViewTbl.Appearance.FooterPanel.Options.UseBackColor = true;
				gridViewTbl.Appearance.HeaderPanel.Options.UseBorderColor = true;
				gridViewTbl.Appearance.FooterPanel.Options.UseBorderColor = true;
				gridViewTbl.Appearance.HeaderPanel.Options.UseForeColor = true;
				gridViewTbl.Appearance.FooterPanel.Options.UseForeColor = true;
				gridViewTbl.Appearance.HeaderPanel.BackColor = gridControlView.BackColor;
				gridViewTbl.Appearance.HeaderPanel.BackColor2 = gridControlView.BackColor;
				gridViewTbl.Appearance.HeaderPanel.BorderColor = gridControlView.BackColor;
				gridViewTbl.Appearance.FooterPanel.BackColor = gridControlView.BackColor;
				gridViewTbl.Appearance.FooterPanel.BackColor2 = gridControlView.BackColor;
				gridViewTbl.Appearance.FooterPanel.BorderColor = gridControlView.BackColor;
				gridViewTbl.Appearance.HeaderPanel.ForeColor = Color.Black;
				gridViewTbl.Appearance.FooterPanel.ForeColor = Color.Black;
				gridViewTbl.Appearance.HeaderPanel.Font = StyleNormal.Font;
				gridViewTbl.Appearance.FooterPanel.Font = StyleNormal.Font;
				gridViewTbl.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
				gridViewTbl.Appearance.FooterPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
				gridViewTbl.Appearance.HeaderPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
				gridViewTbl.Appearance.FooterPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
				gridViewTbl.Appearance.GroupFooter.Options.UseFont = true;
				gridViewTbl.Appearance.GroupFooter.Options.UseBackColor = true;
				gridViewTbl.Appearance.GroupFooter.BackColor = StyleNormal.BackColor;
				gridViewTbl.Appearance.GroupFooter.BackColor2 = StyleNormal.BackColor;
				gridViewTbl.Appearance.GroupFooter.BorderColor = Color.Black;
				gridViewTbl.Appearance.GroupFooter.ForeColor = Color.Black;
				gridViewTbl.Appearance.GroupFooter.Font = StyleNormal.Font;
				gridViewTbl.Appearance.GroupFooter.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
				gridViewTbl.Appearance.GroupFooter.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
				gridViewTbl.Appearance.GroupRow.BackColor = StyleNormal.BackColor;
				gridViewTbl.Appearance.GroupRow.BackColor2 = StyleNormal.BackColor;
				gridViewTbl.Appearance.GroupRow.ForeColor = Color.Black;
				gridViewTbl.Appearance.GroupRow.Font = StyleNormal.Font;
				gridViewTbl.Appearance.GroupRow.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
				gridViewTbl.Appearance.GroupRow.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

				EditTblCaption();

				gridControlView.Width = this.Width;
				gridControlView.Height = Height - gridControlView.Top;
			}
			catch
			{

			}
		}
		public void UpdateText()
		{
			GetText();
		}
		public override string GetText()
		{
			dateTimeText.Left = 0;
			dateTimeText.Width = this.Width;
			ElemTextBox.Left = 0;
			ElemTextBox.Top = dateTimeText.Bottom + 1;
			ElemTextBox.Width = this.Width;

			EditTblCaption();
			UpdateTable();
			return base.DefaultText;
		}
		private void EditTblCaption()
		{
			gridViewTbl.ViewCaption = @"Таблица подсказок диспетчеру за " + DateTime.Now.ToShortDateString();
			gridViewTbl.ViewCaptionHeight = (int)Math.Floor(1.2 * StyleNormal.Font.Height);
			gridViewTbl.Appearance.ViewCaption.Options.UseForeColor = true;
			gridViewTbl.Appearance.ViewCaption.Options.UseFont = true;
			gridViewTbl.Appearance.ViewCaption.ForeColor = Color.Black;
			gridViewTbl.Appearance.ViewCaption.Font = ElemTextBox.Font;
			switch (TextAlign)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					gridViewTbl.Appearance.ViewCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
					gridViewTbl.Appearance.ViewCaption.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
					break;
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					gridViewTbl.Appearance.ViewCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
					gridViewTbl.Appearance.ViewCaption.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					gridViewTbl.Appearance.ViewCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
					gridViewTbl.Appearance.ViewCaption.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
					break;
			}
		}
		public void ReloadColumns()
		{
		}
		private void UpdateTable()
		{
			try
			{
				DateTime now_time = DateTime.Now;
				DateTime time = new DateTime(now_time.Year, now_time.Month, now_time.Day, 0, 0, 0);
				dateTimeText.Left = 0;
				dateTimeText.Width = this.Width;
				ElemTextBox.Left = 0;
				ElemTextBox.Top = dateTimeText.Bottom + 1;
				ElemTextBox.Width = this.Width;
				ItemType = SchemaItemType.ParamDispatcherGraphTbl;
				StyleNormal.ForeColor = Color.Black;
				Table.BeginLoadData();
				Table.Rows.Clear();
				if ((this.EquipIdAsoi > 0) && (IDDispatcherGraph > 0) && (IDTemperatureGraph > 0) && (IDParam > 0))
				{
					ObvaTo.Data.VspDataSession<UnitOfWork, UnitOfWork> sessionBag = VspClient.Default.CreateSessionBag(true);
					using (sessionBag)
					{
						DbEquip equip = sessionBag.SessionSpDef.GetObjectByKey<DbEquip>(this.EquipIdAsoi);
						DbTemperatureOutside dispatcherGraphDb = sessionBag.SessionSpDef.GetObjectByKey<DbTemperatureOutside>(this.IDDispatcherGraph);
						DbTemperatureGraph temperatureGraphDb = sessionBag.SessionSpDef.GetObjectByKey<DbTemperatureGraph>(this.IDTemperatureGraph);

						if ((equip != null) && (dispatcherGraphDb != null) && (temperatureGraphDb!=null))
						{
                            var pollDataOnViewCurrentArchive = PollDataCurrentStatistic.LoadCurrentRows(sessionBag.SessionSpData, equip, PollDataTypeEnum.Supply, this.IDParam, time, now_time, true).Select(c => new PollDataViewCurrentValueToColumn(c, null)).ToArray();
							TemperatureGraph temperatureGraph = TemperatureGraph.FromDb(temperatureGraphDb);
							DispatcherGraph dispatcherGraph = DispatcherGraph.FromDb(dispatcherGraphDb, time, time.AddDays(1));

							DataRow row;
							for (int i = 0; i < 24; i++)
							{
								var graphTime = time.AddHours(i);
								double? valTnv = dispatcherGraph.GetValueByTime(graphTime)?.Tnv;
								double? valt1 = null, valt2 = null, valReal = null;
								AlgEnum alg = AlgEnum.None;
								if (valTnv.HasValue)
								{
									valt1 = temperatureGraph.GetValueByTnv(valTnv.Value)?.T1;
									valt2 = temperatureGraph.GetValueByTnv(valTnv.Value)?.T2;
								}
                                if (pollDataOnViewCurrentArchive!=null)
                                {
                                    var valueIn15 = pollDataOnViewCurrentArchive.Where(c => c.CurrentValueRow.Key.PollTimeUtc >= graphTime.ToUniversalTime() && c.CurrentValueRow.Key.PollTimeUtc < graphTime.ToUniversalTime().AddHours(1)).FirstOrDefault();
									if (valueIn15 != null)
										valReal = valueIn15.CurrentValueRow.Value.StringToDouble();
                                }
								if (valTnv.HasValue && valt1.HasValue && valt2.HasValue)
								{
									if (graphTime.Hour < now_time.Hour)
										alg = valReal.HasValue ? AlgEnum.Real : AlgEnum.None;
									else if (graphTime.Hour == now_time.Hour)
										alg = valReal.HasValue ? AlgEnum.Real : AlgEnum.Need;
									else
										alg = AlgEnum.Need;
								}
								row = this.Table.NewRow();
								row.SetValue(colTime, graphTime);
								row.SetValue(colTn, valTnv);
								row.SetValue(colT1gr, valt1);
								row.SetValue(colT2gr, valt2);
								row.SetValue(colT1real, valReal);
								row.SetValue(colAlg, alg);
								this.Table.Rows.Add(row);
							}

							if (!Table.Rows.Cast<DataRow>().Any(it => it.Field<AlgEnum>(colAlg) == AlgEnum.None))
							{
								double k1 = 0;
								if (Table.Rows.Cast<DataRow>().Any(it => it.Field<AlgEnum>(colAlg) == AlgEnum.Need))
								{
									var sumGr = Table.Rows.Cast<DataRow>().Select(it => it.Field<double>(colT1gr)).Sum();
									var sumReal = Table.Rows.Cast<DataRow>().Where(it => it.Field<AlgEnum>(colAlg) == AlgEnum.Real).Select(it => it.Field<double>(colT1real)).Sum();
									var sumNedGr = Table.Rows.Cast<DataRow>().Where(it => it.Field<AlgEnum>(colAlg) == AlgEnum.Need).Select(it => it.Field<double>(colT1gr)).Sum();
									if (sumNedGr != 0)
										k1 = (sumGr - sumReal) / sumNedGr;
								}

								foreach (DataRow it in Table.Rows)
								{
									double valNeed;
									if(it.Field<AlgEnum>(colAlg) == AlgEnum.Real)
	                                {
										valNeed = it.Field<double>(colT1real);
	                                }
									else
	                                {
										valNeed = it.Field<double>(colT1gr) * k1;
										var tempMin = temperatureGraphDb.T1min;
										if(valNeed < tempMin && tempMin!=default)
	                                    {
											valNeed = tempMin.Value;
	                                    }
									}
									var valDelta = valNeed - it.Field<double>(colT1gr);
									it.SetValue(colT1need, valNeed);
									it.SetValue(colT1delta, valDelta);
								}
							}
							row = this.Table.NewRow();
							row.SetValue(colT1gr, Table.Rows.Cast<DataRow>().Select(it => it.Field<double?>(colT1gr)).Average());
							row.SetValue(colT2gr, Table.Rows.Cast<DataRow>().Select(it => it.Field<double?>(colT2gr)).Average());
							row.SetValue(colT1real, Table.Rows.Cast<DataRow>().Select(it => it.Field<double?>(colT1real)).Average());
							row.SetValue(colT1need, Table.Rows.Cast<DataRow>().Select(it => it.Field<double?>(colT1need)).Average());
							double? avgTn = Table.Rows.Cast<DataRow>().Select(it => it.Field<double?>(colTn)).Average();
							Table.Rows.Add(row);
							dateTimeText.Visible = true;
							dateTimeText.Text = String.Format("Средняя прогнозируемая температура, °C: {0:0.##}  Текущее время: {1}", avgTn, now_time);
						}
					}
				}
				Table.EndLoadData();
				gridControlView.Visible = true;
				gridControlView.OnAfterLoadData();
				if (EditMode)
					barEnabled(false);
				else
					barEnabled(true);
				DoAutoSizeChilds();
				BorderCursor();
				if (AutoWidthColumnCheck)
					gridViewTbl.BestFitColumns();
			}
			catch (Exception err)
			{
#if DEBUG
				MessageBox.Show("Ошибка загрузки таблицы: " + err.Message, "Ошибка");
#endif
			}
		}
		private void UpdateTableOld()
		{
			try
			{
				DateTime now_time = DateTime.Now;
				DateTime time = new DateTime(now_time.Year, now_time.Month, now_time.Day, 0, 0, 0);
				DateTime time1 = new DateTime(now_time.Year, now_time.Month, now_time.Day, 23, 59, 59);
				dateTimeText.Left = 0;
				dateTimeText.Width = this.Width;
				ElemTextBox.Left = 0;
				ElemTextBox.Top = dateTimeText.Bottom + 1;
				ElemTextBox.Width = this.Width;
				ItemType = SchemaItemType.ParamDispatcherGraphTbl;
				StyleNormal.ForeColor = Color.Black;
				int nonEmptyHours = 0;
				Table.BeginLoadData();
				Table.Rows.Clear();
				if ((this.EquipIdAsoi > 0) && (IDDispatcherGraph > 0) && (IDTemperatureGraph > 0) && (IDParam > 0))
				{
					ObvaTo.Data.VspDataSession<UnitOfWork, UnitOfWork> sessionBag = VspClient.Default.CreateSessionBag(true);
					using (sessionBag)
					{
						DbEquip equip = sessionBag.SessionSpDef.GetObjectByKey<DbEquip>(this.EquipIdAsoi);
						DbTemperatureOutside dispatcherGraphDb = sessionBag.SessionSpDef.GetObjectByKey<DbTemperatureOutside>(this.IDDispatcherGraph);
						DbTemperatureGraph temperatureGraphDb = sessionBag.SessionSpDef.GetObjectByKey<DbTemperatureGraph>(this.IDTemperatureGraph);

						if ((equip != null) && (dispatcherGraphDb != null) && (temperatureGraphDb!=null))
						{
							var pollDataOnViewCurrentArchive = PollDataCurrentStatistic.LoadCurrentRows(sessionBag.SessionSpData, equip, PollDataTypeEnum.Supply, this.IDParam, time, time1, true).Select(c => new PollDataViewCurrentValueToColumn(c, null)).ToArray();

							TemperatureGraph temperatureGraph = TemperatureGraph.FromDb(temperatureGraphDb);
							DispatcherGraph dispatcherGraph = DispatcherGraph.FromDb(dispatcherGraphDb, time, time.AddDays(1));

							DataRow row;
							double sumT1 = 0.0;
							double sumT2 = 0.0;
							double sumTnv = 0.0;
							double sumT1f = 0.0;
							double sumT1i = 0.0;
							double sumT1plan = 0.0;
							for (int i = 0; i < 24; i++)
							{
								row = this.Table.NewRow();
								var graphTime = time.AddHours(i);
								row[colTime] = graphTime;
								double valt1 = 0.0, valt2 = 0.0;
								double? valTnv = 0.0;
								valTnv = dispatcherGraph.GetValueByTime(graphTime)?.Tnv;
								if (valTnv.HasValue)
								{
									sumT1 += valt1 = temperatureGraph.GetValueByTnv(valTnv.Value).T1;
									sumT2 += valt2 = temperatureGraph.GetValueByTnv(valTnv.Value).T2;
									sumTnv += valTnv.Value;
								}
								PollDataViewCurrentValueToColumn valueIn15 = null;
								if(pollDataOnViewCurrentArchive!=null)
								{
									valueIn15 = pollDataOnViewCurrentArchive.Where(c => c.CurrentValueRow.Key.PollTimeUtc >= graphTime.ToUniversalTime() && c.CurrentValueRow.Key.PollTimeUtc <= graphTime.ToUniversalTime().AddHours(1)).FirstOrDefault();
								}
								row[colTn] = valTnv;
								row[colT1gr] = valt1;
								row[colT2gr] = valt2;
								
								
								if (valueIn15!=null)
								{
									var valut1 = valueIn15.CurrentValueRow.Value.StringToDouble();
									if (valut1.HasValue)
                                    {
										valut1 = valut1.Value;
										row[colT1real]= valut1.Value;
										row[colT1need] = valut1.Value;
										row[colT1delta] = valut1.Value - valt1;
										sumT1f += valut1.Value;
										sumT1i += valut1.Value;
										nonEmptyHours += 1;
									}
								}
                                else
                                {
									sumT1plan += valt1;
								}
								this.Table.Rows.Add(row);
							}

							double k = (sumT1 - sumT1f) / sumT1plan;
							double val;
							double val1 = 0.0;
							for (int i = nonEmptyHours; i < 24; i++)
							{
								val = (double)this.Table.Rows[i][colT1gr] * k;
								this.Table.Rows[i][colT1need] = val;
								this.Table.Rows[i][colT1delta] = val - (double)this.Table.Rows[i][colT1gr];
								val1 += (double)this.Table.Rows[i][colT1gr] * k;
							}
							
							row = this.Table.NewRow();
							val = sumT1 / 24;
							row[colT1gr] = val;
							val = sumT2 / 24;
							row[colT2gr] = val;
							if (nonEmptyHours > 0)
							{
								val = sumT1f / nonEmptyHours;				
								row[colT1real] = val;
							}
							else
								row[colT1real] = System.DBNull.Value;
							val = (sumT1i + val1) / 24;
							row[colT1need] = val;
							Table.Rows.Add(row);
							dateTimeText.Visible = true;
							val = sumTnv / 24;
							dateTimeText.Text = "Средняя прогнозируемая температура, °C: " + String.Format("{0:0.##}", val) + "  Текущее время: " + now_time.ToString();
						}
					}
				}
				Table.EndLoadData();
				gridControlView.Visible = true;
				gridControlView.OnAfterLoadData();
				if (EditMode)
					barEnabled(false);
				else
					barEnabled(true);
				DoAutoSizeChilds();
				BorderCursor();
				if (AutoWidthColumnCheck)
					gridViewTbl.BestFitColumns();
			}
			catch (Exception err)
			{
#if DEBUG
				MessageBox.Show("Ошибка загрузки таблицы 24 часа: " + err.Message + err.StackTrace, "Ошибка");
#endif
			}
		}
		protected override void OnItemEditModeChanged()
		{
			UpdateTable();
		}
		// Запрет и разрешение используемых кнопок бара

		private void barEnabled(Boolean enabled)
		{
			misarenPrintHelper.Enabled = enabled;

		}

		private void SchemaTbl_Resize(object sender, EventArgs e)
		{
			if (FUzelSchema == null)
				return;
			BackColor = ElemTextBox.BackColor;
			ForeColor = ElemTextBox.ForeColor;
			gridViewTbl.ColumnPanelRowHeight = FColumnHeadersHeight;
			gridViewTbl.RowHeight = FRowHeadersHeight;
			gridControlView.Left = 0;
			if (FUzelSchema != null)
			{
				if (FUzelSchema.SymbolSchema.TypeArch == TypeParam.Real)
				{
					gridControlView.Top = dateTimeText.Bottom + 1;
					gridControlView.Height = Height - gridControlView.Top;
					barEnabled(true);
					dateTimeText.Visible = true;
				}
				else
				{
					gridControlView.Height = Height - gridControlView.Top;
					barEnabled(false);
					dateTimeText.Visible = false;
				}
			}
			if (EditMode == true)
			{
				barEnabled(false);
			}
			gridControlView.Width = this.Width;
			gridControlView.Height = Height - gridControlView.Top;
		}

		// Общий визуальный стиль - для каждой ячейки, 
		// с корректировкой по формату
		protected virtual void gridViewTbl_RowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
		{
			e.Appearance.Options.UseFont = true;
			e.Appearance.Options.UseBackColor = true;
			e.Appearance.Options.UseForeColor = true;
			if (e.Column.VisibleIndex == 0)
			{
				e.Column.ToolTip = "Дата и время";
				e.Appearance.Font = StyleNormal.Font;
				e.Appearance.ForeColor = StyleNormal.ForeColor;
			}
			if (e.CellValue == null) return;
			SchemaItemLabelValue valueItem = null;
			if ((valueItem = (SchemaItemLabelValue)e.Column.Tag) == null) return;
			e.Appearance.ForeColor = valueItem.StyleNormal.ForeColor;
			e.Appearance.BackColor = valueItem.StyleNormal.BackColor;
			e.Appearance.Font = valueItem.StyleNormal.Font;

			switch (valueItem.TextAlign)
			{
				case ContentAlignment.TopLeft:
				case ContentAlignment.MiddleLeft:
				case ContentAlignment.BottomLeft:
					e.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
					e.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
					break;
				case ContentAlignment.TopCenter:
				case ContentAlignment.MiddleCenter:
				case ContentAlignment.BottomCenter:
					e.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
					e.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
					break;
				case ContentAlignment.TopRight:
				case ContentAlignment.MiddleRight:
				case ContentAlignment.BottomRight:
					e.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
					e.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
					break;
			}
			if (!StringHelper.IsNullOrWhiteSpace(valueItem.FullEquipName))
			{
				e.Column.ToolTip = valueItem.FullEquipName + ". " + valueItem.ToolTip;
				return;
			}
			e.Column.ToolTip = valueItem.ToolTip;
		}

		private void gridViewTbl_GroupLevelStyle(object sender, DevExpress.XtraGrid.Views.Grid.GroupLevelStyleEventArgs e)
		{
			e.LevelAppearance.Options.UseFont = true;
			e.LevelAppearance.Options.UseBackColor = true;
			e.LevelAppearance.Options.UseForeColor = true;
			e.LevelAppearance.Font = StyleNormal.Font;
			e.LevelAppearance.ForeColor = StyleNormal.ForeColor;
			if (!FPrintingOn)
				e.LevelAppearance.BackColor = StyleNormal.BackColor;
		}
		protected virtual void gridViewTbl_RowCellClick(object sender, DevExpress.XtraGrid.Views.Grid.RowCellClickEventArgs e)
		{
			SchemaItemLabelValue valueItem = null;
			if (e.CellValue == null) return;
			if ((e.Column.VisibleIndex == 0) && (e.Column.Tag == null))
			{
				RequestTime = (e.CellValue is DateTime) ? (DateTime)e.CellValue : DateTime.MinValue;
				FUzelSchema.Item_MouseClick(this, e);
			}
			if ((valueItem = (SchemaItemLabelValue)e.Column.Tag) != null)
			{
				valueItem.Value = valueItem.GetUnFormatedValue(SchemaItemStatus.Edit, valueItem.Format, e.CellValue.ToString());
				FUzelSchema.Item_MouseClick(valueItem, e);
			}
		}

		private void gridViewTbl_MouseDown(object sender, MouseEventArgs e)
		{
			SchemaItemLabelValue valueItem = null;
			ResizeOn = false;
			var newArgs = new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, e.X + 10, e.Y + 10, e.Delta);
			if (sender is GridView)
			{
				GridHitInfo hitInfo = gridViewTbl.CalcHitInfo(new Point(e.X, e.Y));
				if (hitInfo != null)
				{
					if (hitInfo.InColumn || hitInfo.InColumnPanel)
					{
						if (hitInfo.Column != null)
						{
							if (hitInfo.Column.Tag != null)
							{
								if (hitInfo.Column.Tag is SchemaItemLabelValue)
								{
									valueItem = (SchemaItemLabelValue)hitInfo.Column.Tag;
									valueItem.SchemaItem_MouseClick(valueItem, newArgs);
									FUzelSchema.Item_MouseDown(valueItem, e);
									ResizeOn = true;
									return;
								}
							}
							else return;
						}
						else return;
					}
				}
				SchemaItem_MouseClick(valueItem, newArgs);
				this.OnMouseDown(e);
				ResizeOn = true;
			}
			else if (sender is DevExpress.XtraBars.BarDockControl)
			{
				this.OnMouseDown(e);
			}
		}

		private void gridViewTbl_MouseUp(object sender, MouseEventArgs e)
		{
			SchemaItemLabelValue valueItem = null;
			ResizeOn = false;
			if (sender is GridView)
			{
				GridHitInfo hitInfo = gridViewTbl.CalcHitInfo(new Point(e.X, e.Y));
				if (hitInfo != null)
				{
					if (hitInfo.InColumn || hitInfo.InColumnPanel)
					{
						if (hitInfo.Column != null)
						{
							if (hitInfo.Column.Tag != null)
							{
								if (hitInfo.Column.Tag is SchemaItemLabelValue)
								{
									valueItem = (SchemaItemLabelValue)hitInfo.Column.Tag;
									FUzelSchema.Item_MouseUp(valueItem, e);
									ResizeOn = true;
									return;
								}
							}
							else return;
						}
						else return;
					}
				}
				this.OnMouseUp(e);
				ResizeOn = true;
			}
			else if (sender is DevExpress.XtraBars.BarDockControl)
			{
				this.OnMouseUp(e);
			}
		}

		private void gridViewTbl_MouseMove(object sender, MouseEventArgs e)
		{
			if (sender is GridView)
			{
				GridHitInfo hitInfo = gridViewTbl.CalcHitInfo(new Point(e.X, e.Y));
				if (hitInfo != null)
				{
					if (hitInfo.InColumnPanel || hitInfo.InColumn)
					{
						FUzelSchema.ToolTip.Hide(FUzelSchema);
						return;
					}
				}
				this.OnMouseMove(e);
				return;
			}
			else if (sender is DevExpress.XtraBars.BarDockControl)
			{
				this.OnMouseMove(e);
			}
		}
		private void ChildElement_KeyDown(object sender, KeyEventArgs e)
		{
			this.OnKeyDown(e);
		}

		private void ChildElement_KeyUp(object sender, KeyEventArgs e)
		{
			this.OnKeyUp(e);
		}

		private void ChildElement_DoubleClick(object sender, EventArgs e)
		{
			ResizeOn = false;
			Selected = false;
			SchemaItemLabelValue valueItem = null;
			if (e is System.Windows.Forms.MouseEventArgs)
			{
				Point location = ((System.Windows.Forms.MouseEventArgs)e).Location;
				GridHitInfo hitInfo = gridViewTbl.CalcHitInfo(location);
				if (hitInfo != null)
				{
					if (hitInfo.Column != null)
					{
						if (hitInfo.InColumn || hitInfo.InColumnPanel)
						{
							if (hitInfo.Column.Tag != null)
							{
								if (hitInfo.Column.Tag is SchemaItemLabelValue)
								{
									valueItem = (SchemaItemLabelValue)hitInfo.Column.Tag;
									if (((System.Windows.Forms.MouseEventArgs)e).Button == System.Windows.Forms.MouseButtons.Left)
										FUzelSchema.Item_DoubleClick(valueItem, (System.Windows.Forms.MouseEventArgs)e);
									ResizeOn = true;
									return;
								}
							}
						}
					}
				}
				this.OnDoubleClick(e);
				ResizeOn = true;
			}
		}
		private void gridViewTbl_ColumnWidthChanged(object sender, DevExpress.XtraGrid.Views.Base.ColumnEventArgs e)
		{
			SchemaItemLabelValue valueItem = null;
			if (FAutoWidthColumnCheck) return;
			if ((valueItem = (SchemaItemLabelValue)e.Column.Tag) != null) valueItem.Width = e.Column.Width;
		}

		private void gridViewTbl_ColumnPositionChanged(object sender, EventArgs e)
		{
		}
		private void PrintHelper_AfterCreatDocument(object sender, EventArgs e)
		{
			gridViewTbl.ViewCaption = @"Таблица подсказок диспетчеру за " + DateTime.Now.ToShortDateString();
			FPrintingOn = false;
		}

		private void PrintHelper_BeforeCreatDocument(object sender, EventArgs e)
		{
			gridViewTbl.ViewCaption = FUzelSchema.SymbolSchema.NameSchema;
			FPrintingOn = true;
		}

		private void gridViewTbl_CustomDrawColumnHeader(object sender, DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs e)
		{
			if ((e.Column != null) && (e.Column.Tag != null) && (e.Column.Tag.GetType().IsSubclassOf(typeof(SchemaItem))))
			{
				e.Painter.DrawObject(e.Info);
				if (((SchemaItem)e.Column.Tag).Selected)
				{

					Pen pen = new Pen(System.Drawing.SystemColors.ActiveCaption, 3);
					Rectangle rectangle = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width - (int)pen.Width + 1, e.Bounds.Height - (int)pen.Width + 1);
					e.Cache.DrawRectangle(pen, rectangle);
				}
				e.Handled = true;
			}
		}

		private void gridViewTbl_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
		{

			if (FUzelSchema.SymbolSchema.SumValue)
			{
			}
		}
		#endregion



		#region Windows Form Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Компоненты
		internal DevExpress.XtraGrid.Views.Grid.GridView gridView;
		internal VspGridControl gridControlView;
		internal GridView gridViewTbl;
		private VspPrintHelper misarenPrintHelper;
		public VspPrintHelper PrintHelper;
		#endregion
		public DevExpress.Utils.ToolTipController toolTipController;
		private DevExpress.XtraBars.BarManager barManager1;
		private DevExpress.XtraBars.Bar bar1;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.Utils.ImageCollection imageCollection1;
		private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
		/** 
		 * Required method for Designer support - do not modify 
		 * the contents of this method with the code editor.
		 */
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchemaItemDispatcherGraphTbl));
			gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
			gridControlView = new VspGridControl();
			gridViewTbl = new DevExpress.XtraGrid.Views.Grid.GridView();
			PrintHelper = new VspPrintHelper(components);
			dateTimeText = new System.Windows.Forms.TextBox();
			barManager1 = new DevExpress.XtraBars.BarManager(components);
			bar1 = new DevExpress.XtraBars.Bar();
			barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(components);
			imageCollection1 = new DevExpress.Utils.ImageCollection(components);
			barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			misarenPrintHelper = new VspPrintHelper(components);
			((System.ComponentModel.ISupportInitialize)popupMenu).BeginInit();
			((System.ComponentModel.ISupportInitialize)gridView).BeginInit();
			((System.ComponentModel.ISupportInitialize)gridControlView).BeginInit();
			((System.ComponentModel.ISupportInitialize)gridViewTbl).BeginInit();
			((System.ComponentModel.ISupportInitialize)barManager1).BeginInit();
			((System.ComponentModel.ISupportInitialize)barAndDockingController1).BeginInit();
			((System.ComponentModel.ISupportInitialize)imageCollection1).BeginInit();
			SuspendLayout();
			// 
			// ElemTextBox
			// 
			ElemTextBox.Location = new System.Drawing.Point(700, 445);
			ElemTextBox.Margin = new System.Windows.Forms.Padding(12, 0, 12, 0);
			// 
			// gridView
			// 
			gridView.DetailHeight = 646;
			gridView.FixedLineWidth = 4;
			gridView.GridControl = gridControlView;
			gridView.Name = "gridView";
			gridView.OptionsFilter.AllowColumnMRUFilterList = false;
			gridView.OptionsFilter.AllowFilterEditor = false;
			gridView.OptionsFilter.AllowMRUFilterList = false;
			gridView.OptionsFind.AllowFindPanel = false;
			// 
			// gridControlView
			// 
			gridControlView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			gridControlView.EmbeddedNavigator.AccessibleName = "";
			gridControlView.EmbeddedNavigator.Appearance.BackColor = System.Drawing.Color.White;
			gridControlView.EmbeddedNavigator.Appearance.BackColor2 = System.Drawing.Color.White;
			gridControlView.EmbeddedNavigator.Appearance.BorderColor = System.Drawing.Color.White;
			gridControlView.EmbeddedNavigator.Appearance.ForeColor = System.Drawing.Color.White;
			gridControlView.EmbeddedNavigator.Appearance.Options.UseBackColor = true;
			gridControlView.EmbeddedNavigator.Appearance.Options.UseBorderColor = true;
			gridControlView.EmbeddedNavigator.Appearance.Options.UseForeColor = true;
			gridControlView.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
			gridControlView.EmbeddedNavigator.Text = " ";
			gridControlView.Location = new System.Drawing.Point(0, 116);
			gridControlView.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			gridControlView.LookAndFeel.UseDefaultLookAndFeel = false;
			gridControlView.LookAndFeel.UseWindowsXPTheme = true;
			gridControlView.MainView = gridViewTbl;
			gridControlView.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
			gridControlView.Name = "gridControlView";
			gridControlView.Size = new System.Drawing.Size(1390, 709);
			gridControlView.TabIndex = 0;
			gridControlView.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridViewTbl, gridView });
			gridControlView.LocationChanged += ChildElement_Resize;
			gridControlView.SizeChanged += ChildElement_Resize;
			gridControlView.DoubleClick += ChildElement_DoubleClick;
			gridControlView.KeyDown += ChildElement_KeyDown;
			gridControlView.KeyUp += ChildElement_KeyUp;
			// 
			// gridViewTbl
			// 
			gridViewTbl.Appearance.Empty.BackColor = System.Drawing.Color.Silver;
			gridViewTbl.Appearance.Empty.Options.UseBackColor = true;
			gridViewTbl.Appearance.FooterPanel.BackColor2 = System.Drawing.Color.FromArgb(224, 224, 224);
			gridViewTbl.Appearance.FooterPanel.BorderColor = System.Drawing.Color.Black;
			gridViewTbl.Appearance.FooterPanel.Options.UseBackColor = true;
			gridViewTbl.Appearance.FooterPanel.Options.UseBorderColor = true;
			gridViewTbl.Appearance.FooterPanel.Options.UseFont = true;
			gridViewTbl.Appearance.FooterPanel.Options.UseForeColor = true;
			gridViewTbl.Appearance.FooterPanel.Options.UseTextOptions = true;
			gridViewTbl.Appearance.FooterPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			gridViewTbl.Appearance.FooterPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			gridViewTbl.Appearance.HeaderPanel.BorderColor = System.Drawing.Color.Black;
			gridViewTbl.Appearance.HeaderPanel.Options.UseBorderColor = true;
			gridViewTbl.Appearance.HeaderPanel.Options.UseTextOptions = true;
			gridViewTbl.Appearance.HeaderPanel.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			gridViewTbl.Appearance.HeaderPanel.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			gridViewTbl.Appearance.HeaderPanel.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			gridViewTbl.Appearance.Row.BackColor = System.Drawing.Color.Silver;
			gridViewTbl.Appearance.Row.Options.UseBackColor = true;
			gridViewTbl.Appearance.ViewCaption.Options.UseTextOptions = true;
			gridViewTbl.Appearance.ViewCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			gridViewTbl.Appearance.ViewCaption.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			gridViewTbl.AppearancePrint.EvenRow.Options.UseBackColor = true;
			gridViewTbl.AppearancePrint.EvenRow.Options.UseBorderColor = true;
			gridViewTbl.AppearancePrint.EvenRow.Options.UseFont = true;
			gridViewTbl.AppearancePrint.OddRow.Options.UseBackColor = true;
			gridViewTbl.AppearancePrint.OddRow.Options.UseBorderColor = true;
			gridViewTbl.AppearancePrint.OddRow.Options.UseFont = true;
			gridViewTbl.DetailHeight = 646;
			gridViewTbl.FixedLineWidth = 6;
			gridViewTbl.GridControl = gridControlView;
			gridViewTbl.Name = "gridViewTbl";
			gridViewTbl.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
			gridViewTbl.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
			gridViewTbl.OptionsCustomization.AllowFilter = false;
			gridViewTbl.OptionsCustomization.AllowGroup = false;
			gridViewTbl.OptionsCustomization.AllowQuickHideColumns = false;
			gridViewTbl.OptionsCustomization.AllowSort = false;
			gridViewTbl.OptionsFilter.AllowColumnMRUFilterList = false;
			gridViewTbl.OptionsFilter.AllowFilterEditor = false;
			gridViewTbl.OptionsFilter.AllowMRUFilterList = false;
			gridViewTbl.OptionsFind.AllowFindPanel = false;
			gridViewTbl.OptionsFind.HighlightFindResults = false;
			gridViewTbl.OptionsFind.ShowCloseButton = false;
			gridViewTbl.OptionsMenu.EnableColumnMenu = false;
			gridViewTbl.OptionsMenu.EnableFooterMenu = false;
			gridViewTbl.OptionsMenu.EnableGroupPanelMenu = false;
			gridViewTbl.OptionsMenu.ShowAutoFilterRowItem = false;
			gridViewTbl.OptionsMenu.ShowDateTimeGroupIntervalItems = false;
			gridViewTbl.OptionsMenu.ShowGroupSortSummaryItems = false;
			gridViewTbl.OptionsPrint.AutoWidth = false;
			gridViewTbl.OptionsSelection.MultiSelect = true;
			gridViewTbl.OptionsView.ColumnAutoWidth = false;
			gridViewTbl.OptionsView.GroupFooterShowMode = DevExpress.XtraGrid.Views.Grid.GroupFooterShowMode.VisibleIfExpanded;
			gridViewTbl.OptionsView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
			gridViewTbl.OptionsView.ShowDetailButtons = false;
			gridViewTbl.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
			gridViewTbl.OptionsView.ShowFooter = true;
			gridViewTbl.OptionsView.ShowGroupExpandCollapseButtons = false;
			gridViewTbl.OptionsView.ShowGroupPanel = false;
			gridViewTbl.OptionsView.ShowIndicator = false;
			gridViewTbl.OptionsView.ShowViewCaption = true;
			gridViewTbl.ViewCaption = " ";
			gridViewTbl.RowCellClick += gridViewTbl_RowCellClick;
			gridViewTbl.CustomDrawColumnHeader += gridViewTbl_CustomDrawColumnHeader;
			gridViewTbl.GroupLevelStyle += gridViewTbl_GroupLevelStyle;
			gridViewTbl.RowCellStyle += gridViewTbl_RowCellStyle;
			gridViewTbl.ColumnWidthChanged += gridViewTbl_ColumnWidthChanged;
			gridViewTbl.ColumnPositionChanged += gridViewTbl_ColumnPositionChanged;
			gridViewTbl.CustomColumnDisplayText += gridViewTbl_CustomColumnDisplayText;
			gridViewTbl.MouseDown += gridViewTbl_MouseDown;
			gridViewTbl.MouseUp += gridViewTbl_MouseUp;
			gridViewTbl.MouseMove += gridViewTbl_MouseMove;
			// 
			// PrintHelper
			// 
			PrintHelper.AutoFitToPagesWidth = 1;
			PrintHelper.Bottom = 9.91D;
			PrintHelper.Component = gridControlView;
			PrintHelper.Enabled = true;
			PrintHelper.ExportFileName = null;
			PrintHelper.FontFooter = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			PrintHelper.FontHeader = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
			PrintHelper.Landscape = true;
			PrintHelper.Left = 20.07D;
			PrintHelper.PaperKind = System.Drawing.Printing.PaperKind.A4;
			PrintHelper.ReportFooter = null;
			PrintHelper.ReportHeader = null;
			PrintHelper.Right = 9.91D;
			PrintHelper.ScaleFactor = 100F;
			PrintHelper.Top = 9.91D;
			PrintHelper.BeforeCreatDocument += PrintHelper_BeforeCreatDocument;
			PrintHelper.AfterCreatDocument += PrintHelper_AfterCreatDocument;
			// 
			// dateTimeText
			// 
			dateTimeText.Location = new System.Drawing.Point(0, 68);
			dateTimeText.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
			dateTimeText.MaxLength = 50;
			dateTimeText.Name = "dateTimeText";
			dateTimeText.ReadOnly = true;
			dateTimeText.Size = new System.Drawing.Size(292, 20);
			dateTimeText.TabIndex = 44;
			// 
			// barManager1
			// 
			barManager1.AllowCustomization = false;
			barManager1.AllowItemAnimatedHighlighting = false;
			barManager1.AllowMoveBarOnToolbar = false;
			barManager1.AllowQuickCustomization = false;
			barManager1.AllowShowToolbarsPopup = false;
			barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] { bar1 });
			barManager1.Controller = barAndDockingController1;
			barManager1.Form = this;
			barManager1.Images = imageCollection1;
			barManager1.MaxItemId = 7;
			// 
			// bar1
			// 
			bar1.BarName = "Tools";
			bar1.DockCol = 0;
			bar1.DockRow = 0;
			bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			bar1.OptionsBar.DrawBorder = false;
			bar1.OptionsBar.DrawDragBorder = false;
			bar1.Text = "Tools";
			// 
			// barAndDockingController1
			// 
			barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
			// 
			// imageCollection1
			// 
			imageCollection1.ImageStream = (DevExpress.Utils.ImageCollectionStreamer)resources.GetObject("imageCollection1.ImageStream");
			imageCollection1.Images.SetKeyName(0, "ButExpandAll.Image.png");
			imageCollection1.Images.SetKeyName(1, "ButCollapseAll.Image.png");
			imageCollection1.Images.SetKeyName(2, "toolStripButtonDefault.Image.png");
			imageCollection1.Images.SetKeyName(3, "toolStripButtonSmall.Image.png");
			imageCollection1.Images.SetKeyName(4, "toolStripButtonLarge.Image.png");
			imageCollection1.Images.SetKeyName(5, "ButPrev.Image.png");
			imageCollection1.Images.SetKeyName(6, "ButNext.Image.png");
			// 
			// barDockControlTop
			// 
			barDockControlTop.CausesValidation = false;
			barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
			barDockControlTop.Location = new System.Drawing.Point(0, 22);
			barDockControlTop.Manager = barManager1;
			barDockControlTop.Size = new System.Drawing.Size(1401, 0);
			// 
			// barDockControlBottom
			// 
			barDockControlBottom.CausesValidation = false;
			barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			barDockControlBottom.Location = new System.Drawing.Point(0, 903);
			barDockControlBottom.Manager = barManager1;
			barDockControlBottom.Size = new System.Drawing.Size(1401, 0);
			// 
			// barDockControlLeft
			// 
			barDockControlLeft.CausesValidation = false;
			barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			barDockControlLeft.Location = new System.Drawing.Point(0, 22);
			barDockControlLeft.Manager = barManager1;
			barDockControlLeft.Size = new System.Drawing.Size(0, 881);
			// 
			// barDockControlRight
			// 
			barDockControlRight.CausesValidation = false;
			barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			barDockControlRight.Location = new System.Drawing.Point(1401, 22);
			barDockControlRight.Manager = barManager1;
			barDockControlRight.Size = new System.Drawing.Size(0, 881);
			// 
			// misarenPrintHelper
			// 
			misarenPrintHelper.AutoFitToPagesWidth = 1;
			misarenPrintHelper.Bottom = 9.91D;
			misarenPrintHelper.Component = gridControlView;
			misarenPrintHelper.Enabled = true;
			misarenPrintHelper.ExportFileName = "Document";
			misarenPrintHelper.FontFooter = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			misarenPrintHelper.FontHeader = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
			misarenPrintHelper.Landscape = true;
			misarenPrintHelper.Left = 20.07D;
			misarenPrintHelper.PaperKind = System.Drawing.Printing.PaperKind.A4;
			misarenPrintHelper.ReportFooter = null;
			misarenPrintHelper.ReportHeader = null;
			misarenPrintHelper.Right = 9.91D;
			misarenPrintHelper.ScaleFactor = 100F;
			misarenPrintHelper.Top = 9.91D;
			// 
			// SchemaItemDispatcherGraphTbl
			// 
			Appearance.BackColor = System.Drawing.Color.FromArgb(192, 192, 192);
			Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
			Appearance.ForeColor = System.Drawing.Color.FromArgb(128, 128, 128);
			Appearance.Options.UseBackColor = true;
			Appearance.Options.UseFont = true;
			Appearance.Options.UseForeColor = true;
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			Controls.Add(dateTimeText);
			Controls.Add(gridControlView);
			Controls.Add(barDockControlLeft);
			Controls.Add(barDockControlRight);
			Controls.Add(barDockControlBottom);
			Controls.Add(barDockControlTop);
			LookAndFeel.UseDefaultLookAndFeel = false;
			LookAndFeel.UseWindowsXPTheme = true;
			Margin = new System.Windows.Forms.Padding(15, 17, 15, 17);
			Name = "SchemaItemDispatcherGraphTbl";
			Size = new System.Drawing.Size(1401, 903);
			LocationChanged += SchemaTbl_Resize;
			SizeChanged += SchemaTbl_Resize;
			Controls.SetChildIndex(barDockControlTop, 0);
			Controls.SetChildIndex(barDockControlBottom, 0);
			Controls.SetChildIndex(barDockControlRight, 0);
			Controls.SetChildIndex(barDockControlLeft, 0);
			Controls.SetChildIndex(gridControlView, 0);
			Controls.SetChildIndex(dateTimeText, 0);
			Controls.SetChildIndex(ElemTextBox, 0);
			((System.ComponentModel.ISupportInitialize)popupMenu).EndInit();
			((System.ComponentModel.ISupportInitialize)gridView).EndInit();
			((System.ComponentModel.ISupportInitialize)gridControlView).EndInit();
			((System.ComponentModel.ISupportInitialize)gridViewTbl).EndInit();
			((System.ComponentModel.ISupportInitialize)barManager1).EndInit();
			((System.ComponentModel.ISupportInitialize)barAndDockingController1).EndInit();
			((System.ComponentModel.ISupportInitialize)imageCollection1).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion
	}

}
