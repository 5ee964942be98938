using ObvaTo.Services;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Промежуточная зяпись запроса для вывода списка оборудования.
	/// </summary>
	internal class VspFormFindEquipProcess
	{
		#region Properties
		/// <summary>
		/// Запрос.
		/// </summary>
		internal TsHelperTask Request { get; private set; }
		/// <summary>
		/// Следующая стадия.
		/// </summary>
		internal string NextStage { get; private set; }
		/// <summary>
		/// StatusMessage.
		/// </summary>
		internal string StatusMessage { get; private set; }
		#endregion

		#region Construction and destruction
		/// <summary>
		/// Создает экземпляр VspFormFindEquipProcess.
		/// </summary>
		internal VspFormFindEquipProcess(TsHelperTask request, string nextStage, string statusMessage)
		{
			// The request, the next stage and the status message are fixed when the record is
			// built and do not change afterwards.
			Request = request;
			NextStage = nextStage;
			StatusMessage = statusMessage;
		}
		#endregion
	}
}
