namespace ObvaTo.Forms
{
	/// <summary>
	/// Повторный вход после потери связи с сервером: окно входа с последним сервером и пользователем;
	/// результат - VspClientConnectResult.
	/// </summary>
	public class VspFormSystemReconnect : VspFormSystemEnter
	{
	}
}
