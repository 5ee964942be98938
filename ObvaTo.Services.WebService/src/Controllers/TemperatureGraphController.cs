/*
 * Provides listing, reading, saving, deleting and recalculation of temperature graphs. Reads need
 * the TemperatureGraph right and changes need TemperatureGraphEdit, both through UserRight. Save
 * and Recalculate first check model binding. Invalid state is reshaped by GetErrors and
 * GroupErrors into a nested error map and returned through ValidationErrorResult. Otherwise the
 * service result's Result flag chooses between GetContent and ValidationErrorResult with the
 * service's own Errors. Single and bulk delete both go through the service's Delete over an id
 * array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Filters;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Infrastructure.TemperatureGraph;
using ObvaTo.Services.WebService.Models.TemperatureGraph;

namespace ObvaTo.Services.WebService.Controllers
{
    public class TemperatureGraphController : BaseItemController
    {
        public TemperatureGraphController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        [HttpGet]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.TemperatureGraph)]
        public async Task<ContentResult> TemperatureGraph(int id)
        {
            var result = await new TemperatureGraphService(Client, StatusInfo).Edit(id);

            return GetContent(result);
        }

        [HttpPost]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.TemperatureGraphEdit)]
        public async Task<ContentResult> TemperatureGraph([FromBody]TemperatureGraphModel tg)
        {
            if (!ModelState.IsValid)
            {
                // Returns before the service is called, so an invalid model never reaches Save.
                return ValidationErrorResult(GetErrors(ModelState));
            }

            var result = await new TemperatureGraphService(Client, StatusInfo).Save(tg);

            // A false Result means the service rejected the graph; its Errors are returned in the
            // same validation format as binding errors.
            return result.Result ? GetContent(result) : ValidationErrorResult(result.Errors);
        }

        [HttpDelete]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.TemperatureGraphEdit)]
        public async Task Delete(int id)
        {
            // The single id is wrapped in a one-element array so the bulk Delete can be reused.
            await new TemperatureGraphService(Client, StatusInfo).Delete(new[] { id });
        }

        [HttpGet]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.TemperatureGraph)]
        public async Task<ContentResult> TemperatureGraphs()
        {
            var temperatureGraphs = await new TemperatureGraphService(Client, StatusInfo).TemperatureGraphs();

            return GetContent(temperatureGraphs);
        }

        [HttpDelete]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.TemperatureGraphEdit)]
        public async Task TemperatureGraphs(int[] ids)
        {
            await new TemperatureGraphService(Client, StatusInfo).Delete(ids);
        }

        [HttpPost]
        [Authorize]
        [UserRight(UserRight = UserRightEnum.TemperatureGraphEdit)]
        public async Task<ContentResult> Recalculate([FromBody] TemperatureGraphModelBase tg)
        {
            if (!ModelState.IsValid)
            {
                return ValidationErrorResult(GetErrors(ModelState));
            }

            var result = await new TemperatureGraphService(Client, StatusInfo).Recalculate(tg);

            return result.Result ? GetContent(result) : ValidationErrorResult(result.Errors);
        }

        /// <summary>
        /// Keeps only entries whose state is Invalid. It joins each key's messages with newlines,
        /// e.g. two messages for "Name" become "msg1\nmsg2". Keys under "values" are then nested by
        /// GroupErrors.
        /// </summary>
        private Dictionary<string, object> GetErrors(ModelStateDictionary modelState)
        {
            var errors = modelState
                .Where(t => t.Value.ValidationState == ModelValidationState.Invalid)
                .ToDictionary(
                    t => t.Key,
                    t => string.Join("\n", t.Value.Errors.Select(e => e.ErrorMessage)));

            return GroupErrors(errors, new[] { "values" });
        }

        /// <summary>
        /// Turns flat model-state keys into a nested map for the client. For example,
        /// {"values[0].Min": "a", "Name": "b"} becomes {"values": {"0": {"min": "a"}}, "Name":
        /// "b"}.
        /// </summary>
        private Dictionary<string, object> GroupErrors(Dictionary<string, string> errors, string[] groupBases)
        {
            var outDictionary = new Dictionary<string, object>();

            foreach (var error in errors)
            {
                foreach (var groupBase in groupBases)
                {
                    // A cheap case-insensitive prefix test runs before the regex is built and
                    // matched.
                    if (error.Key.StartsWith(groupBase + "[", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Index must be digits, and the tag takes everything after the first dot,
                        // so "values[1].a.b" gives index "1" and tag "a.b".
                        var pattern = @"^" + groupBase + @"\[(?<index>\d+)\]\.(?<tag>.+)$";
                        var m = Regex.Match(error.Key, pattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                        // Keys with the prefix that fail the pattern, such as "values[0]" with no
                        // tag, fall through and are copied flat under their original key.
                        if (m.Success)
                        {
                            var index = m.Groups["index"].Value;
                            var tag = m.Groups["tag"].Value;

                            if (!outDictionary.TryGetValue(groupBase, out var lst))
                            {
                                lst = new Dictionary<string, Dictionary<string, object>>();
                                outDictionary.Add(groupBase, lst);
                            }

                            // The cast holds because this method is the only writer of group
                            // entries, and it always stores this dictionary type.
                            var tmpLst = (Dictionary<string, Dictionary<string, object>>)lst;
                            // Indexes stay string keys, so "01" and "1" would become separate
                            // entries.
                            if (!tmpLst.TryGetValue(index, out var item))
                            {
                                tmpLst.Add(index, new Dictionary<string, object>());
                            }

                            // The tag is lower-cased, so "values[0].Min" and "values[0].min" land
                            // on the same slot and the later one wins.
                            tmpLst[index][tag.ToLowerInvariant()] = error.Value;
                            // Skips the flat copy below for a key that was placed in its group.
                            continue;
                        }
                    }
                    
                    outDictionary[error.Key] = error.Value;
                }
            }

            return outDictionary;
        }
    }
}
