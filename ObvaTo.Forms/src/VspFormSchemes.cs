/*
 * Shows the connection-schemes grid only while the user may manage schemes: loading checks that
 * right before filling the grid and then watches for rights changes, and any change that denies
 * the right closes the form.
 */
using ObvaTo.Services.Clients;
using ObvaTo.Data;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
	public partial class VspFormSchemes : VspForm
	{
		public VspFormSchemes()
		{
			InitializeComponent();
		}

		protected override void OnLoadData()
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(
				UserRightEnum.AllowManageSchemes);

			gridSchemes.LoadData();
			SubscribeToUserRightsChanged();
		}

		protected override void OnUserRightsChanged()
		{
			if(VspClient.Default.UserRights.Deny(UserRightEnum.AllowManageSchemes))
				Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
