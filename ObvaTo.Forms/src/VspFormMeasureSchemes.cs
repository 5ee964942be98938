/*
 * Hosts a single grid for picking items and passes it the caller's settings. On load, it scans the
 * form's parameter objects and applies each to the grid by type: a getting mode, a FormParams
 * bundle of settings, or an object filter. It then loads the grid's data. When the grid raises
 * ItemGet with chosen objects, the selection is saved into Params.Result and the form closes.
 */
using ObvaTo.Data;
using ObvaTo.Services;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;


namespace ObvaTo.Forms
{
    /// <summary>
    /// Форма для выбора точек учета
    /// </summary>
    public class VspFormMeasureSchemes : VspForm
    {
        private IContainer components;
        private VspObjectMeasureSchemesControl grid;

        public VspFormMeasureSchemes()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Загрузка данных
        /// </summary>
        protected override void OnLoadData()
        {
            // Null entries are skipped and each object is matched by its type, so a later object
            // of the same type overwrites what an earlier one set. Objects of any other type are
            // ignored.
            foreach (var obj in Params.Objects.Where(obj => obj != null))
                if (obj is VspDataControlGettingModeEnum)
                {
                    var mode = (VspDataControlGettingModeEnum)obj;
                    grid.GettingMode = mode;
                }
                else if (obj is FormParams)
                {
                    var prms = obj as FormParams;
                    // A null Text falls back to the default title, while every grid setting is
                    // copied as is, nulls included.
                    Text = prms.Text ?? "Выбор точек учета";
                    grid.SelectedData = prms.SelectedData;
                    grid.SkipData = prms.SkipData;
                    grid.FilterData = prms.FilterData;
                    grid.AllowMeasureSchemeGroups = prms.AllowMeasureSchemeGroups;
                    grid.AllowBalanceGroups = prms.AllowBalanceGroups;
                    grid.BalanceSubGroupDefault = prms.BalanceSubGroupDefault;
                    grid.AllowNodeSubGroups = prms.AllowNodeSubGroups;
                    grid.AllowCheckedFilter = prms.AllowCheckedFilter;
                }
                else if (obj is ObjectFilter)
                    grid.Filter = (ObjectFilter)obj;

            // Loading comes after the loop so that the grid builds its data with every mode,
            // filter and selection setting already applied.
            grid.LoadData();
            SubscribeToUserRightsChanged();
        }


        /// <summary>
        /// Подходит ли форма для указанных параметров
        /// </summary>
        /// <param name="otherFormParams"></param>
        /// <returns></returns>
        protected override bool OnIsSuch(VspFormParams otherFormParams)
        {
            //Диалоговый режим - ищем объекты
            if (otherFormParams.ShowType == VspFormShowTypeEnum.Dialog)
                return false;
            //Если другой параметр - работаем со своим
            else
                return true;
        }


        /// <summary>
        /// Изменились права пользователя
        /// </summary>
        protected override void OnUserRightsChanged()
        {
        }



        /// <summary>
        /// Выбранные объекты
        /// </summary>
        private void grid_ItemGet(object sender, VspDataControlItemGetEventArgs e)
        {
            //Если выбрали точки учета
            if (e.Objects?.Length > 0)
            {
                //Сохраняем выбранные данные
                var seldata = grid.SaveDataTo(e.Objects);
                // If saving yields no objects, the form stays open and Params.Result is left
                // untouched.
                if (seldata.Objects.Count > 0)
                {
                    // Result is assigned before Close, so it is already set when the form closes.
                    Params.Result = seldata;
                    Close();
                }
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }


        /// <summary>
        /// Besides layout, this subscribes grid_ItemGet to the grid's ItemGet event, which is the
        /// only path in this form that sets Params.Result and closes the window.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            grid = new VspObjectMeasureSchemesControl();
            SuspendLayout();
            // 
            // grid
            // 
            grid.Dock = DockStyle.Fill;
            grid.Location = new System.Drawing.Point(0, 0);
            grid.Name = "grid";
            grid.SecondImagesTree = null;
            grid.Size = new System.Drawing.Size(553, 283);
            grid.TabIndex = 0;
            grid.ItemGet += new EventHandler<VspDataControlItemGetEventArgs>(grid_ItemGet);
            // 
            // VspFormMeasureSchemes
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(553, 283);
            Controls.Add(grid);
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            Name = "VspFormMeasureSchemes";
            ResumeLayout(false);
        }


        /// <summary>
        /// Параметры формы
        /// </summary>
        public class FormParams
        {
            public string Text { get; set; }

            public VspSelectedData SelectedData { get; set; }

            public VspSelectedData SkipData { get; set; }

            public VspSelectedData FilterData { get; set; }

            public bool AllowMeasureSchemeGroups { get; set; }

            public SelectBalanceGroupEnum AllowBalanceGroups { get; set; }

            public BalanceSubGroupEnum BalanceSubGroupDefault { get; set; }

            public bool AllowNodeSubGroups { get; set; }

            /// <summary>
            /// This defaults to true, unlike the other flags, which start as false unless the
            /// caller sets them.
            /// </summary>
            public bool AllowCheckedFilter { get; set; } = true;
        }
    }
}
