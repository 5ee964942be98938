/*
 * Upload and query models checked by ASP.NET Core model validation; FileEx adds the uploaded form
 * file to File's metadata.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Microsoft.AspNetCore.Http;

namespace ObvaTo.Services.WebService.Models.File
{
    [Obfuscation]
    public class Chunk
    {
        public int Id { get; set; }

        public string Type { get; set; }
    }

    [Obfuscation]
    public class File
    {
        /// <summary>
        /// Nullable so Required rejects a missing id instead of letting it default to zero.
        /// </summary>
        [Required]
        public int? Id { get; set; }

        [Required]
        [RegularExpression("^DbEquip|DbNode|DbMeasureScheme$")]
        public string Type { get; set; }

        [Required]
        public string FileName { get; set; }

        [Required]
        public double? LastModified { get; set; }
    }

    [Obfuscation]
    public class FileDupsQuery
    {
        [Required]
        public int? Id { get; set; }

        [Required]
        [RegularExpression("^DbEquip|DbNode|DbMeasureScheme$")]
        public string Type { get; set; }

        [Required]
        public string[] Names { get; set; }
    }

    [Obfuscation]
    public class FileEx : File
    {
        [Required]
        public IFormFile File { get; set; }
    }
}
