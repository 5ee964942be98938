/*
 * Reads a picture label from an XML node: after the base label fields it takes rotation, the
 * default-text flag and an image stored as hex text, which it decodes into bytes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using DevExpress.Xpo;

namespace ObvaTo.Data.SymbolSchema.Items
{
	public class SimplePict : Label
	{
		public int RotatePict { get; set; }
		public bool UseDefaultText { get; set; }
		/// <summary>
		/// Если картинка существует тут будет бинарный массив, иначе null
		/// </summary>
		public byte[] ImagePict { get; set; }

		public SimplePict()
		{
		}		

		public override void Build(XmlNode node)
		{
			base.Build(node);
			if (node.SelectSingleNode("./RotatePict/text()") != null) RotatePict = int.Parse(node.SelectSingleNode("./RotatePict/text()").Value);
			if (node.SelectSingleNode("./UseDefaultText/text()") != null) UseDefaultText = bool.Parse(node.SelectSingleNode("./UseDefaultText/text()").Value);
			if (node.SelectSingleNode("./ImagePict/text()") != null)
			{
				var tmp = node.SelectSingleNode("./ImagePict/text()").Value;
				// The stream's buffer comes from the text itself, which is twice the decoded size,
				// so overwriting it from position 0 always fits: "FF01" gives a 4-byte buffer and
				// two writes.
				using var mem = new MemoryStream(Encoding.Default.GetBytes(tmp));
				// Blank text leaves ImagePict at null.
				if (!StringHelper.IsNullOrWhiteSpace(tmp))
				{
					var i = 0;
					mem.Position = 0;
					while (i < tmp.Length)
					{
						mem.WriteByte(Convert.ToByte(int.Parse(tmp.Substring(i, 2), System.Globalization.NumberStyles.HexNumber)));
						i += 2;
					}
					// Cut to the decoded length, 2 for "FF01", dropping the leftover text bytes.
					mem.SetLength(mem.Position);
					ImagePict = mem.ToArray();
				}
			}
		}

	}
}
