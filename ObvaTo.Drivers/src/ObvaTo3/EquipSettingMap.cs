/*
 * Stores equipment unit settings as strings under keys "UnitCode" plus the number; for example,
 * number 3 uses key "UnitCode3". The getters read those keys and return fallbacks when a key is
 * missing.
 */
using ObvaTo.Data;

namespace ObvaTo.Drivers.ObvaTo3
{
	/// <summary>
	/// Параметры оборудования. Соответствует карте параметров заказа СПОДР.
	/// </summary>
	class EquipSettingMap : StringMap
	{
		//-----------------------------------------------------------------------
		internal bool TryGetSetting(int number, ref int value)
		{
			string key = "UnitCode";
			key += number.ToString();
			string strValue;
			int iValue;
			if (base.TryGetValue(key, out strValue) && int.TryParse(strValue, out iValue))
			{
				value = iValue;
				return true;
			}
			return false;
		}
		//-----------------------------------------------------------------------
		internal bool TryGetSetting(int number, ref string value)
		{
			string key = "UnitCode";
			key += number.ToString();
			string strValue;
			if (base.TryGetValue(key, out strValue))
			{
				value = strValue;
				return true;
			}
			return false;
		}
		//-----------------------------------------------------------------------
		internal int GetSetting(int number)
		{
			int retValue = -1;
			if (TryGetSetting(number, ref retValue))
			{
				return retValue;
			}
			return -1;
		}
		//-----------------------------------------------------------------------
		internal string GetSettingValue(int number)
		{
			string retValue = "";
			TryGetSetting(number, ref retValue);
			return retValue;
		}
		//-----------------------------------------------------------------------
		internal void SetSetting(int number, int value)
		{
			string key = "UnitCode";
			key += number.ToString();
			base[key] = value.ToString();
		}
		//-----------------------------------------------------------------------
	}
}
