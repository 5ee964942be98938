/*
 * Edits one equipment type in a dialog. OnLoadData opens its own unit of work, loads the type
 * named by the parameters or creates a new one, and copies its name, checking interval and four
 * sensor flags into the editors. OnOk checks that the name is not blank, writes the editors back,
 * commits the unit of work and returns the type's Id as the form result. OnOk relies on OnLoadData
 * having set Session and equipType first.
 */
using System.Linq;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Тип оборудования (датчика): наименование, межповерочный интервал и признаки датчика.
	/// Результат - Id сохраненного типа.
	/// </summary>
	public class VspFormEquipType : VspFormDialog
	{
		private DbEquipType equipType;
		private readonly TextEdit textName;
		private readonly SpinEdit spinCheckingInterval;
		private readonly CheckEdit checkTemperature, checkPressure, checkExpenseVolume, checkExpenseWeight;

		public VspFormEquipType()
		{
			Text = "Тип оборудования";
			textName = AddField("Наименование:", new TextEdit());
			spinCheckingInterval = AddField("Межповерочный интервал (лет):", new SpinEdit());
			// Whole numbers only, so the int cast in OnOk loses nothing; the upper bound is 100.
			spinCheckingInterval.Properties.IsFloatValue = false;
			spinCheckingInterval.Properties.MaxValue = 100;
			checkTemperature = AddField(null, new CheckEdit { Text = "Датчик температуры" });
			checkPressure = AddField(null, new CheckEdit { Text = "Датчик давления" });
			checkExpenseVolume = AddField(null, new CheckEdit { Text = "Датчик объемного расхода" });
			checkExpenseWeight = AddField(null, new CheckEdit { Text = "Датчик массового расхода" });
			ClientSize = new System.Drawing.Size(440, 210);
		}

		protected override void OnLoadData()
		{
			Session = VspClient.Default.CreateUnitOfWork(true);
			var obj = Params.Objects.OfType<DbEquipType>().FirstOrDefault();
			// A new type is made when the reason is New or no type was passed; otherwise the
			// passed type is loaded again by Id into this form's unit of work, so OnOk commits it
			// there.
			equipType = Params.ReasonType == VspFormReasonTypeEnum.New || obj == null ? new DbEquipType(Session) : Session.GetObjectByKey<DbEquipType>(obj.Id, true);
			// Limits input to the mapped size of the Name column, so saved text fits the field.
			textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbEquipType.FindMember(nameof(DbEquipType.Name)).MappingFieldSize;
			textName.Text = equipType.Name;
			spinCheckingInterval.Value = equipType.CheckingInterval;
			checkTemperature.Checked = equipType.IsTemperatureSensor;
			checkPressure.Checked = equipType.IsPressureSensor;
			checkExpenseVolume.Checked = equipType.IsExpenseVolumeSensor;
			checkExpenseWeight.Checked = equipType.IsExpenseWeightSensor;
			// Системные типы меняются только в отладочной сборке.
			ButOk.Enabled = !equipType.IsSystem || VspGlobal.IsDebug;
		}

		protected override bool OnOk()
		{
			if (StringHelper.IsNullOrWhiteSpace(textName.Text))
				return Warn(textName, "Наименование не может быть пустым.");
			equipType.Name = textName.Text;
			equipType.CheckingInterval = (int)spinCheckingInterval.Value;
			equipType.IsTemperatureSensor = checkTemperature.Checked;
			equipType.IsPressureSensor = checkPressure.Checked;
			equipType.IsExpenseVolumeSensor = checkExpenseVolume.Checked;
			equipType.IsExpenseWeightSensor = checkExpenseWeight.Checked;
			// Commits before Id is read, so a newly created type carries its stored key.
			Session.CommitChanges();
			Params.Result = equipType.Id;
			return true;
		}
	}
}
