/*
 * Data shapes for address entries: Address holds a named address element and House the parts of a
 * house number, both with nullable Id and AddressId, an AddressTypeEnum type and a Hidden flag.
 */
using System.Reflection;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Models.Address
{
    [Obfuscation(Exclude = false, Feature = "-rename")]
    public class Address
    {
        public int? Id { get; set; }

        public int? AddressId { get; set; }

        public AddressTypeEnum Type { get; set; }

        public string Name { get; set; }

        public bool Hidden { get; set; }
    }

    [Obfuscation(Exclude = false, Feature = "-rename")]
    public class House
    {
        public int? Id { get; set; }

        public int? AddressId { get; set; }

        public AddressTypeEnum Type { get; set; }

        /// <summary>
        /// Number, Building, Construction and Letter are kept as separate strings rather than one
        /// combined label.
        /// </summary>
        public string Number { get; set; }

        public string Building { get; set; }

        public string Construction { get; set; }

        public string Letter { get; set; }

        public string Note { get; set; }

        public bool Hidden { get; set; }
    }
}
