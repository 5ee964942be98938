using System.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Анализ соблюдения режима теплопотребления одной точки учета: окно анализа списка точек для этой точки.
	/// </summary>
	public class VspFormAnalysisRegimeConsumption : VspFormAnalysisRegimeConsumptions
	{
		protected override void OnLoadData()
		{
			var measureScheme = Params.Objects.OfType<DbMeasureScheme>().FirstOrDefault();
			if (measureScheme != null)
				Params.Objects = Params.Objects.Concat(new object[] { new VspSelectedData(measureScheme) }).ToArray();
			base.OnLoadData();
		}
	}
}
