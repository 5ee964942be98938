// Stand-in for the MimeMapping library (not the vendor's code): MimeUtility.GetMimeMapping hands on to ASP.NET Core's FileExtensionContentTypeProvider.
using Microsoft.AspNetCore.StaticFiles;

namespace MimeMapping
{
	public static class MimeUtility
	{
		static readonly FileExtensionContentTypeProvider Provider = new FileExtensionContentTypeProvider();

		/// <summary>MIME type by the file name's extension.</summary>
		public static string GetMimeMapping(string file)
		{
			return file != null && Provider.TryGetContentType(file, out string contentType) ? contentType : "application/octet-stream";
		}
	}
}
