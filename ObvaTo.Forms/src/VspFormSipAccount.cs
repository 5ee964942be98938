using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Учетная запись SIP в списке учетных записей узла: правит обертку (для New - новую);
	/// результат - эта обертка, сохраняет ее владелец списка.
	/// </summary>
	public class VspFormSipAccount : VspFormDialog
	{
		private WrapSipAccount sipAccount;
		private List<WrapSipAccount> sipAccounts;
		private readonly TextEdit textName, textRegistrar, textProxy, textStun, textDomain, textUserName, textAuthenticationName, textPassword;
		private readonly SpinEdit spinExpires;

		public VspFormSipAccount()
		{
			Text = "Учетная запись SIP";
			textName = AddField("Наименование:", new TextEdit());
			textRegistrar = AddField("Сервер регистрации:", new TextEdit());
			textProxy = AddField("Прокси-сервер:", new TextEdit());
			textStun = AddField("STUN-сервер:", new TextEdit());
			textDomain = AddField("Домен:", new TextEdit());
			textUserName = AddField("Пользователь:", new TextEdit());
			textAuthenticationName = AddField("Имя для аутентификации:", new TextEdit());
			textPassword = AddField("Пароль:", new TextEdit());
			textPassword.Properties.PasswordChar = '*';
			spinExpires = AddField("Период регистрации (сек.):", new SpinEdit());
			spinExpires.Properties.IsFloatValue = false;
			spinExpires.Properties.MinValue = 60;
			spinExpires.Properties.MaxValue = 86400;
			ClientSize = new System.Drawing.Size(460, 320);
		}

		protected override void OnLoadData()
		{
			foreach (var obj in Params.Objects.Where(obj => obj != null))
			{
				if (obj is WrapSipAccount wrap)
					sipAccount = wrap;
				else if (obj is List<WrapSipAccount> list)
					sipAccounts = list;
			}
			if (Params.ReasonType == VspFormReasonTypeEnum.New || sipAccount == null)
			{
				sipAccount = new WrapSipAccount(null);
				sipAccount.Data.Name = "Безымянная";
			}
			var data = sipAccount.Data;
			textName.Text = data.Name;
			textRegistrar.Text = data.RegistrarServer;
			textProxy.Text = data.ProxyServer;
			textStun.Text = data.StunServer;
			textDomain.Text = data.Domain;
			textUserName.Text = data.UserName;
			textAuthenticationName.Text = data.AuthenticationName;
			textPassword.Text = data.Password;
			spinExpires.Value = data.Expires;
		}

		protected override bool OnOk()
		{
			if (StringHelper.IsNullOrWhiteSpace(textName.Text))
				return Warn(textName, "Наименование не может быть пустым.");
			if (sipAccounts != null && sipAccounts.Any(it => !it.IsRemoved && it != sipAccount && it.Data.Name.EqualCompareICTrimEnd(textName.Text)))
				return Warn(textName, "Наименование должно быть уникальным.");
			if (StringHelper.IsNullOrWhiteSpace(textRegistrar.Text))
				return Warn(textRegistrar, "Сервер регистрации не может быть пустым.");
			var data = sipAccount.Data;
			data.Name = textName.Text;
			data.RegistrarServer = textRegistrar.Text;
			data.ProxyServer = textProxy.Text;
			data.StunServer = textStun.Text;
			data.Domain = textDomain.Text;
			data.UserName = textUserName.Text;
			data.AuthenticationName = textAuthenticationName.Text;
			data.Password = textPassword.Text;
			data.Expires = (int)spinExpires.Value;
			Params.Result = sipAccount;
			return true;
		}
	}
}
