/*
 * Shows sets in a grid inside a form. On load it checks the DeviceSets right, applies any getting
 * mode and filter passed in Params, loads the grid, and follows rights changes so the form closes
 * once access is denied. When the grid raises ItemGet, the chosen set ids go to Params.Result and
 * the form closes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;


namespace ObvaTo.Forms
{
	public partial class VspFormSets : VspForm
	{
		public VspFormSets()
		{
			InitializeComponent();
		}

		protected override void OnLoadData()
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.DeviceSets);

			// Params

			foreach (var param in Params.Objects)
			{
				// When Params holds several values of one kind, the last one applied wins.
				if (param is VspDataControlGettingModeEnum)
				{
					var mode = (VspDataControlGettingModeEnum)param;
					gridSets.GettingMode = mode;
				}
				else if (param is XpBaseObjectFilter)
				{
					gridSets.Filter = (XpBaseObjectFilter)param;
				}
			}

			// Загрузка

			gridSets.LoadData();

			// Доступ к функциям

			OnUserRightsChanged();
			SubscribeToUserRightsChanged();
		}

		protected override void OnUserRightsChanged()
		{
			if (VspClient.Default.UserRights.Deny(UserRightEnum.DeviceSets))
			{
				Close();
			}
		}

		private void gridSets_ItemGet(object sender, VspDataControlItemGetEventArgs e)
		{
			if (e.EditValue != null)
			{
				var idList = new List<int>();

				if (e.EditValue is DbSet)
				{
					idList.Add(((DbSet)e.EditValue).Id);
				}
				else if (e.EditValue is object[])
				{
					foreach (var item in (object[])e.EditValue)
					{
						if (item is DbSet)
						{
							idList.Add(((DbSet)item).Id);
						}
					}
				}

				// If no DbSet was found, Result is left unchanged and the form stays open.
				if (idList.Count > 0)
				{
					Params.Result = idList.ToArray();
					Close();
				}
			}
		}
	}
}
