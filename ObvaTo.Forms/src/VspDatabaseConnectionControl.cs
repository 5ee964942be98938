/*
 * Lets the user pick a database provider and edit its connection settings, with one typed
 * connection control per provider inside a scrolling panel and only the selected one shown. Each
 * typed control is created once and stored both in TypedControls and as the value of its combo
 * item, so the combo selection decides which control is active. LoadData picks a control and shows
 * it. ValidateData checks that a provider is chosen and passes the check on to the typed control,
 * and SaveData returns that control's configuration. IsDataLoaded stays false during LoadData so
 * that combo changes made in code are not handled as user picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public partial class VspDatabaseConnectionControl : VspUserControl
    {
        /// <summary>
        /// Order matters: the combo lists providers in this order, and LoadData falls back to the
        /// first entry when nothing else matches.
        /// </summary>
        private List<VspBaseTypedConnectionControl> TypedControls = new List<VspBaseTypedConnectionControl>()
        {
            new VspFirebirdTypedConnectionControl(),
            new VspMssqlTypedConnectionControl(),
            new VspPostrgeSqlTypedConnectionControl(),
        };

        public VspDatabaseConnectionControl()
        {
            InitializeComponent();

            // Each control is added hidden and docked to fill the scrolling panel, so they all
            // overlap and visibility alone decides which one the user sees.
            foreach (var typedControl in TypedControls)
            {
                comboProviders.Properties.Items.Add(
                    new DevExpress.XtraEditors.Controls.ImageComboBoxItem(VspDataHelper.GetProviderDescription(typedControl.Provider), typedControl)
                );

                typedControl.Visible = false;
                typedControl.Appearance.BackColor = System.Drawing.Color.Transparent;
                typedControl.Appearance.Options.UseBackColor = true;
                typedControl.Dock = DockStyle.Fill;
                scrollableControl.Controls.Add(typedControl);
            }
        }

        public void LoadData(DataSourceConfiguration dataSource)
        {
            IsDataLoaded = false;

            VspBaseTypedConnectionControl typedControl = null;

            if (dataSource != null)
            {
                // The provider of the given configuration wins; with dataSource null or an
                // unlisted provider, the search moves on to installed instances.
                typedControl = TypedControls.FirstOrDefault(it => it.Provider == dataSource.Provider);
            }

            // Next come the default ExistInstalledInstance check, then a check with exceptLocalDB:
            // false, then plain list order; for example, dataSource null and nothing installed
            // gives the Firebird control.
            if (typedControl == null)
            {
                typedControl = TypedControls.FirstOrDefault(it => it.ExistInstalledInstance());
            }
             
            if (typedControl == null)
            {
                typedControl = TypedControls.FirstOrDefault(it => it.ExistInstalledInstance(exceptLocalDB: false));
            }

            if (typedControl == null)
            {
                typedControl = TypedControls.First();
            }

            UpdateTypedControl(typedControl, dataSource);


            IsDataLoaded = true;
        }

        public bool ExistInstalledInstance()
        {
            return TypedControls.Any(it => it.ExistInstalledInstance(exceptLocalDB: false));
        }

        private void UpdateTypedControl(VspBaseTypedConnectionControl typedControl, DataSourceConfiguration dataSource)
        {
            // Selects the combo item whose value is this control; for a null control no item
            // matches, so the selection becomes null and every typed control is hidden.
            comboProviders.SelectedItem = comboProviders.Properties.Items.FirstOrDefault(it => it.Value == typedControl);

            TypedControls.Where(it => it != typedControl).ForEach(it => it.Visible = false);

            if (typedControl != null)
            {
                typedControl.LoadData(dataSource);

                typedControl.Visible = true;
            }
        }

        private VspBaseTypedConnectionControl GetTypedConnectionControl()
        {
            return (comboProviders.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem)?.Value as VspBaseTypedConnectionControl;
        }

        private void comboProviders_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (IsDataLoaded)
            {
                // A user pick loads the new control with no configuration, so it starts from
                // whatever its LoadData does on null.
                UpdateTypedControl(GetTypedConnectionControl(), null);
            }
        }

        public bool ValidateData()
        {
            var typedControl = GetTypedConnectionControl();

            if (typedControl == null)
            {
                comboProviders.Focus();
                XtraMessageBox.Show(
                    this,
                    "Требуется указать провайдера.",
                    VspFormManager.AppCaptionName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information
                );
                return false;
            }

            if (!typedControl.ValidateData())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// With force, validation and its message box are skipped; the result is null when
        /// validation fails or no provider is selected.
        /// </summary>
        public DataSourceConfiguration SaveData(bool force = false)
        {
            if (!force)
            {
                if (!ValidateData())
                {
                    return null;
                }
            }

            return GetTypedConnectionControl()?.SaveData();
        }
    }
}
