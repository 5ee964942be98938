/*
 * Query parameters for symbol schemas: an optional purpose group, a name, an object name and
 * PageInfo. BindProperties with SupportsGet lets ASP.NET Core bind these properties on GET
 * requests too, and JSON uses camelCase.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Models.SymbolSchemas
{
    [BindProperties(SupportsGet = true)]
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    [System.Reflection.Obfuscation(Exclude = false)]
    public class SymbolSchemaParams
    {
        /// <summary>
        /// Категория мнемосхемы описывающая предназначение схемы в г.ц.
        /// </summary>
        public SetTypeEnum? PurposeGroup { get; set; }

        public String Name { get; set; }

        public String ObjectName { get; set; }

        public PageInfo PageInfo { get; set; }

    }
}
