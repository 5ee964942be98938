/*
 * Provides a date-edit-based editor that paints archive poll coverage as a colored bar instead of
 * showing a date. VspPollDataInfoData holds a table statistic and works out the view interval from
 * optional bounds. The repository item stores one such data object and hands it to each view info
 * it creates. The painter's DrawContent chooses the repository data when UseRepositoryValue is
 * set, otherwise the view info's data, and otherwise falls back to normal date drawing. Intervals
 * are colored through GetPeriodType and a brush table, and GetToolTip lists the newest intervals
 * with icons and a legend.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms.Properties;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Компонент пользовательского интерфейса для отображения данных вида VspPollDataInfo.
    /// </summary>
    [ToolboxItem(true)]
    public class VspPollDataInfoEdit : DateEdit
    {
        /// <summary>
        /// Calling the repository item's registration here ties the editor name to its view info
        /// and painter before the first instance of this editor is created.
        /// </summary>
        static VspPollDataInfoEdit()
        {
            VspPollDataInfoEditRepositoryItem.Register();
        }

        /// <summary>
        /// Возвращает имя типа редактора.
        /// </summary>
        public override string EditorTypeName
        {
            // Must equal VspPollDataInfoEditRepositoryItem.CustomEditName, because the registry
            // entry added by Register is keyed by that string.
            get { return "VspPollDataInfoEdit"; }
        }

        /// <summary>
        /// Репозиторий, соответствующий редактору.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new VspPollDataInfoEditRepositoryItem Properties
        {
            // The as-cast gives null if the underlying Properties object is not a
            // VspPollDataInfoEditRepositoryItem.
            get { return base.Properties as VspPollDataInfoEditRepositoryItem; }
        }

        /// <summary>
        /// Возвращает true, если редактор требует DialogKey(Keys...).
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool IsNeededKey(KeyEventArgs e)
        {
            // Returning true for every key makes the editor ask to handle all keys itself instead
            // of leaving any of them to the containing form as dialog keys.
            return true;
        }
    }

    /// <summary>
    /// Данные о опросах по значениям, за указанный интервал.
    /// </summary>
    internal class VspPollDataInfoData : IComparable
    {
        /// <summary>
        /// Статистика по таблице с архивными данными
        /// </summary>
        internal IArchiveTableStatistic TableStatistic { get; set; }

        /// <summary>
        /// Интервал просмотра на элементе управления
        /// </summary>
        internal ArchiveTimeStampInterval ViewInteval { get; set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="tableStatistic">Статистика по таблице с архивными данными</param>
        /// <param name="timeStart">Левая граница интервала просмотра</param>
        /// <param name="timeEnd">Правая граница интервала просмотра</param>
        internal VspPollDataInfoData(IArchiveTableStatistic tableStatistic, DateTime? timeStart, DateTime? timeEnd)
        {
            // ViewInteval is assigned in every branch below once there is at least one interval,
            // and stays null when the interval list is empty. DrawPollDataContent relies on that
            // null to draw only the background.
            TableStatistic = tableStatistic ?? throw new ArgumentNullException(nameof(tableStatistic));
            if (tableStatistic != null && tableStatistic.Intervals.Count > 0)
            {
                // With no bounds given, the view spans from the earliest interval start to the
                // latest interval end.
                if (timeStart == null && timeEnd == null)
                {
                    ViewInteval = new ArchiveTimeStampInterval(
                        tableStatistic.Intervals.Min(c => c.TimeStart),
                        tableStatistic.Intervals.Max(c => c.TimeEnd));
                }
                else
                {
                    if (timeStart != null && timeEnd != null)
                    {
                        // User DateTime values are converted with the Span of the first interval's
                        // start, so both view bounds use the same step as the statistic.
                        var tsStart = new ArchiveTimeStamp(tableStatistic.Intervals[0].TimeStart.Span, timeStart.Value);
                        var tsEnd = new ArchiveTimeStamp(tableStatistic.Intervals[0].TimeStart.Span, timeEnd.Value);
                        // When start is after end, the given end is dropped and replaced by the
                        // later of start and the last interval end. For example, with intervals
                        // ending at 10:00, start 12:00 and end 09:00, the view becomes 12:00 to
                        // 12:00.
                        ViewInteval = tsStart <= tsEnd ?
                            new ArchiveTimeStampInterval(tsStart, tsEnd) :
                            new ArchiveTimeStampInterval(tsStart, ArchiveTimeStamp.Max(tsStart,
                                tableStatistic.Intervals.Max(c => c.TimeEnd)));
                    }
                    else if (timeStart != null)
                    {
                        // Only a start is given: the end is the latest interval end, or the start
                        // itself if that is later, so the end never precedes the start.
                        var tsStart = new ArchiveTimeStamp(tableStatistic.Intervals[0].TimeStart.Span, timeStart.Value);
                        ViewInteval = new ArchiveTimeStampInterval(tsStart, ArchiveTimeStamp.Max(tsStart,
                            tableStatistic.Intervals.Max(c => c.TimeEnd)));
                    }
                    else if (timeEnd != null)
                    {
                        // Only an end is given: the start is the earliest interval start, or the
                        // end itself if that is earlier.
                        var tsEnd = new ArchiveTimeStamp(tableStatistic.Intervals[0].TimeStart.Span, timeEnd.Value);
                        ViewInteval = new ArchiveTimeStampInterval(ArchiveTimeStamp.Min(tsEnd,
                            tableStatistic.Intervals.Min(c => c.TimeStart)), tsEnd);
                    }
                }
            }
        }

        /// <summary>
        /// Возвращает текстовое представление.
        /// </summary>
        /// <returns>Текстовое представление</returns>
        public override string ToString() => TableStatistic.ToString();

        /// <summary>
        /// Any argument that is not a VspPollDataInfoData, null included, compares as equal and
        /// returns 0.
        /// </summary>
        public int CompareTo(object obj) =>
            obj is VspPollDataInfoData other ? CompareInternal(this, other) : 0;

        /// <summary>
        /// Null sorts before non-null. Otherwise items are ordered by their last existing
        /// timestamp, and Nullable.Compare puts a statistic without such a timestamp before one
        /// that has it.
        /// </summary>
        public static int CompareInternal(VspPollDataInfoData obj1, VspPollDataInfoData obj2)
        {
            if (obj1 is null && obj2 is null) return 0;
            if (obj1 is null && obj2 != null) return -1;
            if (obj1 != null && obj2 is null) return 1;
            return Nullable.Compare(obj1.TableStatistic.GetLastExistTimeStamp(), obj2.TableStatistic.GetLastExistTimeStamp());
        }
    }

    /// <summary>
    /// Пользовательский репозиторный элемент для редактора VspPollDataInfoEdit.
    /// </summary>
    [UserRepositoryItem("Register")]
    public class VspPollDataInfoEditRepositoryItem : RepositoryItemDateEdit
    {
        /// <summary>
        /// Имя репозиторного элемента редактора VspPollDataInfoEdit.
        /// </summary>
        public const string CustomEditName = "VspPollDataInfoEdit";

        /// <summary>
        /// Возвращает имя репозиторного элемента редактора VspPollDataInfoEdit.
        /// </summary>
        public override string EditorTypeName
        {
            get { return CustomEditName; }
        }

        /// <summary>
        /// Данные для отображения.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal VspPollDataInfoData PollDataInfo { get; set; }

        /// <summary>
        /// Данные из репозиторного элемента отображаются не зависимо от данных из редактора.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool UseRepositoryValue { get; set; }

        /// <summary>
        /// Runs registration when the repository type is first touched, for example when it is
        /// created on its own without the editor.
        /// </summary>
        static VspPollDataInfoEditRepositoryItem()
        {
            Register();
        }

        /// <summary>
        /// Показывает, что вы зарегистрировали репозиторный элемент редактора
        /// и указали класс просмотра и класс раскраски для этого репозиторного элемента.
        /// </summary>
        public static void Register()
        {
            // Binds CustomEditName to the editor, repository item, custom view info and a new
            // painter, so DevExpress builds these classes when this editor name is requested.
            EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(CustomEditName,
                typeof(VspPollDataInfoEdit), typeof(VspPollDataInfoEditRepositoryItem),
                typeof(VspPollDataInfoViewInfo), new VspPollDataInfoEditPainter(), true));
        }

        /// <summary>
        /// Создает новый ViewInfo для элемента отображения.
        /// </summary>
        /// <returns>Новый ViewInfo для элемента отображения</returns>
        public override BaseEditViewInfo CreateViewInfo()
        {
            // The current PollDataInfo reference is handed over at creation and kept by the view
            // info. DrawContent reads the repository property directly only when
            // UseRepositoryValue is set.
            return new VspPollDataInfoViewInfo(this, PollDataInfo);
        }
    }

    /// <summary>
    /// Раскрасчик редактора VspPollDataInfoEdit.
    /// </summary>
    internal class VspPollDataInfoEditPainter : ButtonEditPainter
    {
        /// <summary>
        /// Число выводимых элементов во всплывающей подсказке
        /// </summary>
        internal const int MaxToolTipItems = 11;

        /// <summary>
        /// Данные собраны
        /// </summary>
        internal const string MessExist = @"- сбор данных выполнен";
        /// <summary>
        /// Данные отсутствуют
        /// </summary>
        internal const string MessNoNaturalData = @"- сбор данных не выполнялся";
        /// <summary>
        /// Данные пусты
        /// </summary>
        internal const string MessNoEquipData = @"- данные отсутствовали в приборе во время сбора";
        /// <summary>
        /// Табличная часть не создана
        /// </summary>
        internal const string MessNoPresentData = @"- информация за период отсутствует";

        /// <summary>
        /// Не определен тип интервала
        /// </summary>
        private static readonly SolidBrush BrushNotExist = null;
        
        /// <summary>
        /// Таблицы с архивными данными присутствуют
        /// </summary>
        private static readonly SolidBrush BrushExist = new SolidBrush(Color.FromArgb(128, 70, 190, 26));
        
        /// <summary>
        /// Значения не актуальны
        /// </summary>
        private static readonly SolidBrush BrushNoNaturalData = new SolidBrush(Color.FromArgb(128, 150, 54, 235));
        
        /// <summary>
        /// Таблицы пусты
        /// </summary>
        private static readonly SolidBrush BrushNoEquipData = new SolidBrush(Color.FromArgb(128, 255, 224, 0));
        
        /// <summary>
        /// Таблицы с архивными данными отсутствуют
        /// </summary>
        private static readonly SolidBrush BrushNoPresentData = new SolidBrush(Color.FromArgb(128, 208, 208, 208));
        
        /// <summary>
        /// Тип периода времени и кисть
        /// </summary>
        private static readonly Dictionary<VspPollDataInfoPeriodEnum, SolidBrush> types =
            new Dictionary<VspPollDataInfoPeriodEnum, SolidBrush>
            {
                [VspPollDataInfoPeriodEnum.Unknown] = BrushNotExist,
                [VspPollDataInfoPeriodEnum.NotExist] = BrushNotExist,
                [VspPollDataInfoPeriodEnum.Exist] = BrushExist,
                [VspPollDataInfoPeriodEnum.NoNaturalData] = BrushNoNaturalData,
                [VspPollDataInfoPeriodEnum.NoEquipData] = BrushNoEquipData,
                [VspPollDataInfoPeriodEnum.NoPresentData] = BrushNoPresentData
            };
        
        /// <summary>
        /// Формат строки для рисования до середины по вертикали и по горизонтали
        /// </summary>
        private static readonly StringFormat StringFormatCC = new StringFormat() {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center
        };

        /// <summary>
        /// Раскрашивание содержимого редактора VspPollDataInfoEdit.
        /// </summary>
        /// <param name="info">Раскрашиваемый редактор</param>
        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            // Only the custom view info carries poll data; any other view info goes straight to
            // the standard drawing at the end.
            if (info.ViewInfo is VspPollDataInfoViewInfo ci)
            {
                // UseRepositoryValue takes priority over the view info's data. If the repository's
                // PollDataInfo is null here, DrawPollDataContent fills the background and stops,
                // and no date is drawn.
                if (((VspPollDataInfoEditRepositoryItem)ci.Item).UseRepositoryValue)
                {
                    DrawPollDataContent(((VspPollDataInfoEditRepositoryItem)ci.Item).PollDataInfo, info.Cache,
                        info.Bounds, System.Drawing.Color.Black, info.ViewInfo.PaintAppearance.Font,
                        info.ViewInfo.PaintAppearance.ForeColor, info.ViewInfo.PaintAppearance.BackColor);
                    return;
                }
                // Otherwise the histogram is drawn from the data captured by the view info, if it
                // has any.
                if (ci.PollDataInfo != null)
                {
                    DrawPollDataContent(ci.PollDataInfo, info.Cache, info.Bounds, System.Drawing.Color.Black,
                        info.ViewInfo.PaintAppearance.Font, info.ViewInfo.PaintAppearance.ForeColor,
                        info.ViewInfo.PaintAppearance.BackColor);
                    return;
                }
            }
            // Without poll data the control paints like an ordinary date editor.
            base.DrawContent(info);
        }

        /// <summary>
        /// Указывает тип интервала.
        /// </summary>
        /// <param name="period">Проверяемый интервал</param>
        /// <returns>Тип интервала</returns>
        public static VspPollDataInfoPeriodEnum GetPeriodType(ArchiveTimeStampIntervalEx period)
        {
            // Есть усеченные значения - не все данные собирались
            if (period.RowsProperty.HasFlag(DbBaseArchivePropertyEnum.DataIsNotNatural))
                return VspPollDataInfoPeriodEnum.NoNaturalData;
            
            // Есть пустые таблицы - данные не собирались, но таблица создана
            if (period.RowsProperty.HasFlag(DbBaseArchivePropertyEnum.TableNullOrEmpty))
                return VspPollDataInfoPeriodEnum.NoEquipData;
            
            // В прибор данные за интервал отсутствуют, но интервал входит в интервал записи
            if (period.RowsProperty.HasFlag(DbBaseArchivePropertyEnum.TableIsNotExist))
                return VspPollDataInfoPeriodEnum.NoPresentData;

            // Все данные на месте
            if (period.RowsExist)
                return VspPollDataInfoPeriodEnum.Exist;

            // Flags are checked in a fixed priority order. An interval with both DataIsNotNatural
            // and TableNullOrEmpty reports NoNaturalData. NotExist is returned only when none of
            // the three flags is set and RowsExist is false.
            return VspPollDataInfoPeriodEnum.NotExist;
        }

        /// <summary>
        /// Unknown and NotExist map to the null BrushNotExist, so callers get null for those types
        /// and must check it before filling.
        /// </summary>
        public static SolidBrush GetBrush(ArchiveTimeStampIntervalEx period) => 
            types[GetPeriodType(period)];

        /// <summary>
        /// Отрисовка контента для редактора VspPollDataInfoEdit.
        /// </summary>
        /// <param name="data">Отображаемые данные</param>
        /// <param name="gr">Графический контейнер</param>
        /// <param name="histRect">Прямоугольник для рисования</param>
        /// <param name="lineColor">Цвет линий</param>
        /// <param name="font">Шрифт</param>
        /// <param name="foreColor">Цвет шрифта</param>
        /// <param name="backColor">Цвет фона</param>
        public static void DrawPollDataContent(VspPollDataInfoData data, GraphicsCache gr, RectangleF histRect, Color lineColor, Font font, Color foreColor, Color backColor)
        {
            // The background is filled first so that interval fills and the gray gaps are drawn
            // over it.
            gr.FillRectangle(backColor, histRect);

            // Null data or an empty statistic, which leaves ViewInteval null, results in a
            // background-only bar.
            if (data?.ViewInteval == null)
                return;

            // The bar is split into one slot per step of the view interval. For example, a width
            // of 200 px and a rowCount of 50 give dx = 4 px per step.
            int rowCount = ArchiveTimeStamp.GetIntervalRowCount(data.ViewInteval.TimeStart, data.ViewInteval.TimeEnd);
            var dx = histRect.Width / rowCount;

            // ts1 ends up as the clipped start of the first intersecting interval in enumeration
            // order. ts2 ends up as one step past the clipped end of the last intersecting
            // interval.
            ArchiveTimeStamp? ts1 = null, ts2 = null;
            foreach (var gInterval in data.TableStatistic.Intervals)
            {
                if (data.ViewInteval.IsIntersect(gInterval))
                {
                    // Interval bounds are clipped to the view, so nothing is drawn outside the
                    // bar.
                    ArchiveTimeStamp? curBegin = ArchiveTimeStamp.Max(data.ViewInteval.TimeStart, gInterval.TimeStart);
                    ts1 = ts1 ?? curBegin;
                    // Adding 1 makes the end exclusive, so a one-step interval still gets width
                    // dx. For example, with a begin at view start + 3 and a clipped end at + 5,
                    // ts2 is + 6, and the fill starts at Left + 3·dx with a width of 3·dx.
                    ts2 = ArchiveTimeStamp.Min(data.ViewInteval.TimeEnd, gInterval.TimeEnd) + 1;
                    // A null brush (Unknown or NotExist) skips the fill, so the background shows
                    // through for that interval.
                    if (GetBrush(gInterval) is Brush brush)
                    {
                        gr.FillRectangle(brush, histRect.Left + dx * ArchiveTimeStamp.GetDifferenceAbs(data.ViewInteval.TimeStart, curBegin.Value), 
                            histRect.Top, dx * ArchiveTimeStamp.GetDifferenceAbs(curBegin.Value, ts2.Value), histRect.Height);
                    }
                }
            }
            // When no interval intersects the view, the whole bar is painted with the
            // no-present-data gray.
            if (ts1 == null)
            {
                gr.FillRectangle(BrushNoPresentData, histRect.Left, histRect.Top, histRect.Width, histRect.Height);
            }
            else
            {
                // Gray fill for the part of the view before the first covered step.
                if (data.ViewInteval.TimeStart < ts1.Value)
                    gr.FillRectangle(BrushNoPresentData, histRect.Left, histRect.Top, 
                        dx * ArchiveTimeStamp.GetDifferenceAbs(data.ViewInteval.TimeStart, ts1.Value), 
                        histRect.Height);
                // Gray fill from ts2 to the exclusive view end (TimeEnd + 1), which covers the
                // part after the last covered interval.
                if (ts2.Value < data.ViewInteval.TimeEnd + 1)
                    gr.FillRectangle(BrushNoPresentData, histRect.Left + dx * ArchiveTimeStamp.GetDifferenceAbs(data.ViewInteval.TimeStart, ts2.Value), 
                        histRect.Top, 
                        dx * ArchiveTimeStamp.GetDifferenceAbs(ts2.Value, data.ViewInteval.TimeEnd + 1), 
                        histRect.Height);
            }
            // The last existing timestamp is drawn last, centered over the bar, and only when the
            // statistic has one.
            if (data.TableStatistic.GetLastExistTimeStamp() is ArchiveTimeStamp last)
                gr.DrawString(last.ToString(), font, foreColor, histRect, StringFormatCC);
        }

        /// <summary>
        /// Returns null when there is no data or no intervals, so no tooltip is shown.
        /// </summary>
        internal static SuperToolTip GetToolTip(VspPollDataInfoData data)
        {
            SuperToolTip item = null;
            if (data?.TableStatistic?.Intervals.Count > 0)
            {
                item = new SuperToolTip();
                // Takes the intervals that start at or before the view end, newest first, up to
                // MaxToolTipItems + 1 (12). The extra item shows whether more exist than can be
                // listed.
                var gaps = data.TableStatistic.Intervals.Where(c => c.TimeStart <= data.ViewInteval.TimeEnd)
                    .OrderByDescending(c => c.TimeStart)
                    .Take(MaxToolTipItems + 1).ToArray();
                // The overall range header appears when the list is incomplete. For example, 20
                // intervals all before the view end give 12 gaps, so the header is shown; 5 such
                // intervals give 5 gaps, equal to the count, so it is not.
                if (gaps.Length != data.TableStatistic.Intervals.Count || MaxToolTipItems < gaps.Length)
                {
                    item.Items.Add($@"Всего: {data.TableStatistic.Intervals.Select(c => c.TimeStart).Min()} - {data.TableStatistic.Intervals.Select(c => c.TimeEnd).Max()}");
                    // A separator is added only when interval rows follow the header.
                    if (0 < gaps.Length)
                        item.Items.AddSeparator();
                }
                if (0 < gaps.Length)
                {
                    bool? prevInInterval = null;
                    // A leading "..." marks intervals that start after the view end and were
                    // filtered out above.
                    if (data.TableStatistic.Intervals.Any(c => c.TimeStart > data.ViewInteval.TimeEnd))
                        item.Items.Add(@"...");
                    for (int i = 0; i < gaps.Length; i++)
                    {
                        if (i < MaxToolTipItems)
                        {
                            // prevInInterval starts as null, so the first row never gets a
                            // separator. A separator is added only when the list moves from
                            // intervals inside the view to ones outside it.
                            if (prevInInterval != data.ViewInteval.IsIntersect(gaps[i]))
                            {
                                if (prevInInterval == true)
                                    item.Items.AddSeparator();
                                prevInInterval = data.ViewInteval.IsIntersect(gaps[i]);
                            }
                            var gap = item.Items.Add($"{gaps[i]}");
                            // The icon follows GetPeriodType; Unknown and NotExist fall through to
                            // the no-present-data icon.
                            switch (GetPeriodType(gaps[i]))
                            {
                                case VspPollDataInfoPeriodEnum.Exist:
                                    gap.ImageOptions.Image = Resources.PollDataViewInfo_Exist_16x16;
                                    break;
                                case VspPollDataInfoPeriodEnum.NoNaturalData:
                                    gap.ImageOptions.Image = Resources.PollDataViewInfo_NoNaturalData_16x16;
                                    break;
                                case VspPollDataInfoPeriodEnum.NoEquipData:
                                    gap.ImageOptions.Image = Resources.PollDataViewInfo_NoEquipData_16x16;
                                    break;
                                case VspPollDataInfoPeriodEnum.NoPresentData:
                                default:
                                    gap.ImageOptions.Image = Resources.PollDataViewInfo_NoPresentData_16x16;
                                    break;
                            }
                        }
                        else
                        {
                            // The 12th gap is replaced by "..." to show that older intervals
                            // exist, and the loop stops.
                            item.Items.Add(@"...");
                            break;
                        }
                    }
                    // A legend explaining the four icons is appended whenever at least one
                    // interval row was listed.
                    item.Items.AddSeparator();
                    var legendItem = item.Items.Add(MessExist);
                    legendItem.ImageOptions.Image = Resources.PollDataViewInfo_Exist_16x16;
                    legendItem = item.Items.Add(MessNoNaturalData);
                    legendItem.ImageOptions.Image = Resources.PollDataViewInfo_NoNaturalData_16x16;
                    legendItem = item.Items.Add(MessNoEquipData);
                    legendItem.ImageOptions.Image = Resources.PollDataViewInfo_NoEquipData_16x16;
                    legendItem = item.Items.Add(MessNoPresentData);
                    legendItem.ImageOptions.Image = Resources.PollDataViewInfo_NoPresentData_16x16;
                }
            }
            return item;
        }
    }

    /// <summary>
    /// Информация о привязке представлений репозитория VspPollDataInfoEdit к соответствующим данным.
    /// </summary>
    internal class VspPollDataInfoViewInfo : DateEditViewInfo
    {
        /// <summary>
        /// Данные для отображения.
        /// </summary>
        internal VspPollDataInfoData PollDataInfo { get; set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="item">Элемент репозитория управления</param>
        /// <param name="data">Данные для отображения</param>
        internal VspPollDataInfoViewInfo(RepositoryItem item, VspPollDataInfoData data) : base(item)
        {
            // Keeps only the reference; changes to the passed object show up in later paints.
            PollDataInfo = data;
        }
    }
}
