/*
 * Fills a fixed list of five status-message strings once, in the static constructor, and exposes
 * it through a ReadOnlyCollection wrapper that callers cannot modify.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObvaTo.Data {
	public static class SpdHelper {
		private static List<string> swValues = new List<string>();

		public static ReadOnlyCollection<string> SwValues { get; private set; }

		static SpdHelper() {
			swValues.Add("Время восстановлено");
			swValues.Add("Срабатывания внешнего сигнала");
			swValues.Add("Срабатывания дополнительного сигнала");
			swValues.Add("Ошибка связи с сервером");
			swValues.Add("Батарея разряжена");

			SwValues = new ReadOnlyCollection<string>(swValues);
		}
	}
}
