/*
 * Model binder that checks whether the "report" request value parses as an integer and adds a
 * model error when it does not; on success it only records the raw value in model state.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace ObvaTo.Services.WebService.Binders
{
	public class PassportParamsBinder : IModelBinder
	{
		public Task BindModelAsync(ModelBindingContext bindingContext)
		{
			var modelName = "report";

			var valueProviderResult = bindingContext.ValueProvider.GetValue(modelName);

			if (valueProviderResult == ValueProviderResult.None)
			{
				return Task.CompletedTask;
			}

			if (!int.TryParse(valueProviderResult.FirstValue, out int reportID))
			{
				bindingContext.ModelState.TryAddModelError(modelName, "report id must be an integer.");

				return Task.CompletedTask;
			}

			// No binding result is set on the context here, so only model state receives the
			// value.
			bindingContext.ModelState.SetModelValue(modelName, valueProviderResult);

			return Task.CompletedTask;
		}
	}
}
