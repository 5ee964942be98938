using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Entry points of the symbol schemes (mnemonic diagrams). The WinForms viewer and editor are not
	/// in this build (see ObvaTo.Forms.csproj): opening or editing a scheme says so.
	/// </summary>
	public static class SymbolSchemeHelper
	{
		internal const string NotAvailableMessage = "Просмотр и редактор мнемосхем в этой версии программы недоступны.";

		/// <summary>Открытие мнемосхемы (просмотр или редактирование).</summary>
		public static bool OpenSymbolScheme(DbSymbolScheme symbolScheme, DbEquip equip = null, bool isEdit = false)
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(isEdit ? UserRightEnum.EquipmentEdit : UserRightEnum.Equipment_View);
			return ShowNotAvailable(VspFormManager.MainForm);
		}

		/// <summary>Создание мнемосхемы в редакторе.</summary>
		public static bool OpenEditor(Form parent, params object[] objects)
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipmentEdit);
			return ShowNotAvailable(parent);
		}

		private static bool ShowNotAvailable(Form parent)
		{
			XtraMessageBox.Show(parent, NotAvailableMessage, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			return false;
		}
	}

	/// <summary>
	/// Свойства мнемосхемы: наименование и доступность всем пользователям. Объект - DbSymbolScheme.
	/// Результат - Id мнемосхемы.
	/// </summary>
	public class VspFormSymbolSchemeSettings : VspFormDialog
	{
		private DbSymbolScheme symbolScheme;
		private readonly TextEdit textName;
		private readonly CheckEdit checkAvailableForAll;

		public VspFormSymbolSchemeSettings()
		{
			Text = "Свойства мнемосхемы";
			textName = AddField("Наименование:", new TextEdit());
			checkAvailableForAll = AddField(null, new CheckEdit { Text = "Доступна всем пользователям" });
		}

		protected override void OnLoadData()
		{
			Session = VspClient.Default.CreateUnitOfWork(true);
			var obj = Params.Objects.OfType<DbSymbolScheme>().First();
			symbolScheme = Session.GetObjectByKey<DbSymbolScheme>(obj.Id, true);
			textName.Text = symbolScheme.Name;
			checkAvailableForAll.Checked = symbolScheme.AvailableForAll;
			ButOk.Enabled = !symbolScheme.IsSystem || VspGlobal.IsDebug;
		}

		protected override bool OnOk()
		{
			if (StringHelper.IsNullOrWhiteSpace(textName.Text))
				return Warn(textName, "Наименование не может быть пустым.");
			// The name is also kept in the scheme's own description (template).
			var store = FileStore.FromDatabase(symbolScheme);
			var info = SymbolSchemeInfo.Load(store);
			info.Name = textName.Text;
			info.Save(store);
			symbolScheme.Name = textName.Text;
			symbolScheme.AvailableForAll = checkAvailableForAll.Checked;
			Session.CommitChanges();
			Params.Result = symbolScheme.Id;
			return true;
		}
	}
}
