// Stand-in for DevExpress WinForms (not the vendor's code): image collections (bitmaps and SVG) shared by controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DevExpress.Utils.Svg
{
	/// <summary>An SVG picture kept as its source; nothing draws it here.</summary>
	public class SvgImage
	{
		public SvgImage() { }
		public SvgImage(Stream stream)
		{
			using (var ms = new MemoryStream()) { stream.CopyTo(ms); Data = ms.ToArray(); }
		}
		public byte[] Data { get; private set; }
		public static SvgImage FromStream(Stream stream) => new SvgImage(stream);
		public static SvgImage FromFile(string path) { using (var s = File.OpenRead(path)) return new SvgImage(s); }
	}
}

namespace DevExpress.Utils
{
	using DevExpress.Utils.Svg;

	/// <summary>Serialized image list as a form's resources keep it.</summary>
	[Serializable]
	public class ImageCollectionStreamer
	{
		public List<Image> Images { get; } = new List<Image>();
	}

	public class ImageCollectionImagesConverter : TypeConverter { }

	/// <summary>Indexed images with optional keys; indexes named before their image exists get a blank placeholder.</summary>
	public class Images : IEnumerable<Image>
	{
		readonly ImageCollection owner;
		readonly List<Image> list = new List<Image>();
		readonly List<string> keys = new List<string>();
		internal Images(ImageCollection owner) { this.owner = owner; }

		public int Count => list.Count;
		public Image this[int index] => index >= 0 && index < list.Count ? list[index] : null;
		public Image this[string key] { get { int i = keys.IndexOf(key); return i < 0 ? null : list[i]; } }
		public string[] Keys => keys.ToArray();

		public int Add(Image image) => Add(image, null);
		public int Add(Image image, string key) { list.Add(image); keys.Add(key); owner.OnChanged(); return list.Count - 1; }
		public void Insert(int index, Image image, string key)
		{
			index = Math.Max(0, Math.Min(index, list.Count));
			list.Insert(index, image); keys.Insert(index, key); owner.OnChanged();
		}
		public void SetKeyName(int index, string name) { EnsureIndex(index); keys[index] = name; }
		public int IndexOf(string key) => keys.IndexOf(key);
		public int IndexOf(Image image) => list.IndexOf(image);
		public void Clear() { list.Clear(); keys.Clear(); owner.OnChanged(); }

		internal void EnsureIndex(int index)
		{
			while (list.Count <= index)
			{
				list.Add(new Bitmap(Math.Max(1, owner.ImageSize.Width), Math.Max(1, owner.ImageSize.Height)));
				keys.Add(null);
			}
		}

		public IEnumerator<Image> GetEnumerator() => list.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
	}

	/// <summary>A list of images for bars, trees and editors; <see cref="ImageList"/> gives it to standard controls.</summary>
	public class ImageCollection : Component, ISupportInitialize
	{
		ImageList imageList;
		public ImageCollection() { Images = new Images(this); }
		public ImageCollection(IContainer container) : this() { container?.Add(this); }

		public Images Images { get; }
		public Size ImageSize { get; set; } = new Size(16, 16);
		public ImageCollectionStreamer ImageStream
		{
			get { var s = new ImageCollectionStreamer(); s.Images.AddRange(Images); return s; }
			set { if (value != null) foreach (var i in value.Images) Images.Add(i); }
		}
		public static void RegisterAssemblies() { }

		public void AddImage(Image image) => Images.Add(image);
		public void AddImage(Image image, string key) => Images.Add(image, key);
		public void InsertImage(Image image, string key, Type resourceType, int index)
		{
			if (index < Images.Count) { Images.EnsureIndex(index); Images.Insert(index, image, key); }
			else { Images.EnsureIndex(index - 1); Images.Add(image, key); }
		}
		public void InsertGalleryImage(string name, string galleryPath, Image image, int index) => InsertImage(image, name, (Type)null, index);
		public void InsertImage(Image image, string key, Type resourceType, int index, string resourceName) => InsertImage(image, key, resourceType, index);
		public void InsertImage(Image image, string key, string resourceName, int index) => InsertImage(image ?? LoadResourceImage(resourceName), key, (Type)null, index);
		public void InsertImage(int imageIndexHint, string key, string resourceName, int index) => InsertImage(LoadResourceImage(resourceName), key, (Type)null, index);
		/// <summary>Resources are looked up in every loaded assembly, so nothing needs registering.</summary>
		public void RegisterAssemblies(string[] assemblyNames) { }
		/// <summary>Inserts an image kept as an embedded resource of a loaded assembly.</summary>
		public void InsertImage(string resourceName, string key, int index) => InsertImage(LoadResourceImage(resourceName), key, (Type)null, index);
		internal static Image LoadResourceImage(string resourceName)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm.IsDynamic) continue;
				try
				{
					using (var s = asm.GetManifestResourceStream(resourceName))
						if (s != null) return new Bitmap(Image.FromStream(s));
				}
				catch (ArgumentException) { }
				catch (NotSupportedException) { }
			}
			return null;
		}

		/// <summary>The images as a standard image list (rebuilt after changes).</summary>
		public ImageList ImageList
		{
			get
			{
				if (imageList == null)
				{
					imageList = new ImageList { ImageSize = ImageSize, ColorDepth = ColorDepth.Depth32Bit };
					int n = 0;
					foreach (var img in Images)
						imageList.Images.Add(Images.Keys[n++] ?? ("#" + n), img ?? new Bitmap(ImageSize.Width, ImageSize.Height));
				}
				return imageList;
			}
		}
		internal void OnChanged() { imageList = null; }

		/// <summary>Standard image list for whatever image source a control was given.</summary>
		public static ImageList ToImageList(object images) =>
			images as ImageList ?? (images as ImageCollection)?.ImageList ?? (images as SvgImageCollection)?.ImageList;

		public static Image GetImage(object images, int index)
		{
			if (index < 0) return null;
			if (images is ImageCollection ic) return ic.Images[index];
			if (images is ImageList il) return index < il.Images.Count ? il.Images[index] : null;
			return null;
		}

		public void BeginInit() { }
		public void EndInit() { }
	}

	/// <summary>Named SVG images (kept, not drawn).</summary>
	public class SvgImageCollection : Component, ISupportInitialize
	{
		readonly List<KeyValuePair<string, SvgImage>> items = new List<KeyValuePair<string, SvgImage>>();
		public SvgImageCollection() { }
		public SvgImageCollection(IContainer container) { container?.Add(this); }

		public Size ImageSize { get; set; } = new Size(16, 16);
		public int Count => items.Count;
		public SvgImage this[int index] => index >= 0 && index < items.Count ? items[index].Value : null;
		public SvgImage this[string name] => items.Find(p => p.Key == name).Value;

		public void Add(string name, SvgImage image) => items.Add(new KeyValuePair<string, SvgImage>(name, image));
		public void Add(SvgImage image) => Add(null, image);
		/// <summary>Loads the image from an embedded resource beside the given type.</summary>
		public void Add(string name, string resourceName, Type resourceType)
		{
			SvgImage image = null;
			using (var s = resourceType?.Assembly.GetManifestResourceStream(resourceName))
				if (s != null) image = new SvgImage(s);
			Add(name, image);
		}
		/// <summary>Loads the image from an embedded resource of the named assembly.</summary>
		public void Add(string name, string resourceName, string assemblyName)
		{
			SvgImage image = null;
			try
			{
				var asm = System.Reflection.Assembly.Load(assemblyName);
				using (var s = asm.GetManifestResourceStream(resourceName))
					if (s != null) image = new SvgImage(s);
			}
			catch (IOException) { }
			Add(name, image);
		}

		/// <summary>Blank placeholders of the collection's size, since SVG is not drawn here.</summary>
		public ImageList ImageList
		{
			get
			{
				var list = new ImageList { ImageSize = ImageSize };
				foreach (var p in items) list.Images.Add(new Bitmap(ImageSize.Width, ImageSize.Height));
				return list;
			}
		}

		public void BeginInit() { }
		public void EndInit() { }
	}
}
