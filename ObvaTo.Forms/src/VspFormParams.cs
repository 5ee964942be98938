using System.Windows.Forms;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Параметры запуска формы: кто открыл, как показать, зачем, переданные объекты и результат.
	/// </summary>
	public class VspFormParams
	{
		public Form PreviousForm { get; private set; }
		public VspFormShowTypeEnum ShowType { get; private set; }
		public VspFormReasonTypeEnum ReasonType { get; private set; }
		public object[] Objects { get; internal set; }
		/// <summary>Результат работы формы (возвращается VspFormManager.OpenForm).</summary>
		public object Result { get; set; }

		public VspFormParams() : this(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Default)
		{
		}

		public VspFormParams(Form previousForm, VspFormShowTypeEnum showType, VspFormReasonTypeEnum reasonType, params object[] objects)
		{
			PreviousForm = previousForm;
			ShowType = showType;
			ReasonType = reasonType;
			Objects = objects ?? new object[0];
		}
	}

	/// <summary>
	/// Ошибка, пойманная менеджером форм.
	/// </summary>
	public class VspFormErrorEventArgs : System.EventArgs
	{
		public System.Exception Error { get; private set; }

		public VspFormErrorEventArgs(System.Exception error)
		{
			Error = error;
		}
	}

	/// <summary>
	/// Результат формы, закрытой без действия.
	/// </summary>
	public enum VspFormReasonResultEnum
	{
		None
	}
}
