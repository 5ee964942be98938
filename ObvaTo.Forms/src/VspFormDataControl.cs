using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Окно со списком-элементом данных (VspDataControl) на всю площадь. Объекты запуска передаются
	/// элементу; режим выбора (VspDataControlGettingModeEnum среди объектов) делает окно выбором:
	/// результат - ключи выбранных объектов (int[]).
	/// </summary>
	public class VspFormDataControl : VspForm
	{
		protected VspDataControl DataControl { get; private set; }

		public VspFormDataControl(VspDataControl dataControl, string text)
		{
			DataControl = dataControl;
			dataControl.Name = "dataControl";
			dataControl.Dock = DockStyle.Fill;
			dataControl.ItemGet += DataControl_ItemGet;
			Controls.Add(dataControl);
			Text = text;
			ClientSize = new Size(800, 500);
		}

		protected override void OnLoadData()
		{
			foreach (var mode in Params.Objects.OfType<VspDataControlGettingModeEnum>())
				DataControl.GettingMode = mode;
			DataControl.LoadData(Params.Objects.Where(obj => !(obj is VspDataControlGettingModeEnum)).ToArray());
		}

		private void DataControl_ItemGet(object sender, VspDataControlItemGetEventArgs e)
		{
			OnItemGet(e);
		}

		protected virtual void OnItemGet(VspDataControlItemGetEventArgs e)
		{
			var ids = (e.Objects ?? new object[0]).OfType<IXPSimpleObject>().Select(obj => (int)obj.Session.GetKeyValue(obj)).ToArray();
			if (ids.Length > 0)
			{
				Params.Result = ids;
				Close();
			}
		}
	}

	/// <summary>Журнал сообщений по переданным объектам.</summary>
	public class VspFormSystemMessage : VspFormDataControl
	{
		public VspFormSystemMessage() : base(new VspDataControlSystemMessageGrid(), "Журнал сообщений")
		{
		}
	}

	/// <summary>Уведомления пользователя по переданным объектам.</summary>
	public class VspFormSystemMessageUser : VspFormDataControl
	{
		public VspFormSystemMessageUser() : base(new VspDataControlSystemMessageUserGrid(), "Уведомления")
		{
		}
	}

	/// <summary>Состояние (последние сообщения) переданных объектов.</summary>
	public class VspFormSystemMessageStatus : VspFormDataControl
	{
		public VspFormSystemMessageStatus() : base(new VspDataControlSystemMessageStatusGrid(), "Состояние")
		{
		}
	}

	/// <summary>Территории (наружная температура и диспетчерские графики); в режиме выбора - выбор территории.</summary>
	public class VspFormTerritories : VspFormDataControl
	{
		public VspFormTerritories() : base(new VspControlTerritories(), "Территории")
		{
		}
	}
}
