/*
 * Opens the symbol scheme editor after a rights check, and provides a dialog that edits a stored
 * scheme's name and its availability to all users. OnLoadData reloads the chosen scheme into the
 * dialog's own unit of work. OnOk writes the name into the scheme's stored description and onto
 * the database object, commits, and returns the scheme Id as the result.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	public static partial class SymbolSchemeHelper
	{
		/// <summary>Создание мнемосхемы в редакторе: назначение (SetTypeEnum) с моделью прибора (DbEquipType),
		/// прибором (DbEquip) или выбранными приборами (VspSelectedData).</summary>
		public static bool OpenEditor(Form parent, params object[] objects)
		{
			// Throws when the user lacks EquipmentEdit, so the editor is not opened; otherwise the
			// method returns true.
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EquipmentEdit);
			VspFormManager.OpenForm<VspFormSymbolSchemeEditor>(VspFormManager.MainForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, objects);
			return true;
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
			// Takes the first DbSymbolScheme passed in and fetches it again by Id into this
			// dialog's session, so CommitChanges saves it there.
			var selectedScheme = Params.Objects.OfType<DbSymbolScheme>().First();
			symbolScheme = Session.GetObjectByKey<DbSymbolScheme>(selectedScheme.Id, true);
			textName.Text = symbolScheme.Name;
			checkAvailableForAll.Checked = symbolScheme.AvailableForAll;
			// System schemes can only be changed in debug mode.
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
			// The description is saved through the store before the database commit; Params.Result
			// is set only after CommitChanges returns.
			info.Save(store);
			symbolScheme.Name = textName.Text;
			symbolScheme.AvailableForAll = checkAvailableForAll.Checked;
			Session.CommitChanges();
			Params.Result = symbolScheme.Id;
			return true;
		}
	}
}
