/*
 * Carries a report request made of Items ids, Measures given as integer arrays, and a Report id.
 * It is bound through PassportParamsBinder rather than the default binder, and serialized in
 * camelCase.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using ObvaTo.Services.WebService.Binders;

namespace ObvaTo.Services.WebService.Models.Report
{
    [ModelBinder(typeof(PassportParamsBinder))]
    [JsonObject(MemberSerialization.OptOut, NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    [System.Reflection.Obfuscation(Exclude = false)]
    public class PassportParams
    {
        public Int32[] Items { get; set; }

        public IEnumerable<Int32[]> Measures { get; set; }

        public Int32 Report { get; set; }
    }
}
