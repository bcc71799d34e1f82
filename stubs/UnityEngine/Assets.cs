// Stands in for UnityEngine's asset classes: TextAsset, Texture, Texture2D (keeps the PNG bytes it is given and
// reads their size), TextureFormat, Material, Shader, Font, AudioClip and AssetBundle (none can be had here, so
// nothing loads from one).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;

		public TextAsset() : this(string.Empty) { }

		public TextAsset(string text)
		{
			m_bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
		}

		internal TextAsset(string assetName, byte[] bytes)
		{
			name = assetName;
			m_bytes = bytes ?? new byte[0];
		}

		public byte[] bytes { get { return m_bytes; } }

		/// <summary>The bytes read as UTF-8, a byte order mark left out.</summary>
		public string text
		{
			get
			{
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}

		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}

	public class Texture2D : Texture
	{
		static readonly byte[] s_pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		int m_width, m_height;
		byte[] m_image; // the PNG bytes last loaded

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width;
			m_height = height;
			this.format = format;
		}

		public override int width { get { return m_width; } }
		public override int height { get { return m_height; } }
		public TextureFormat format { get; private set; }

		/// <summary>Takes PNG bytes: the texture keeps them and takes its size from the IHDR header. Other data is refused.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[12] != 'I' || data[15] != 'R') return false;
			for (int i = 0; i < 8; i++) if (data[i] != s_pngSignature[i]) return false;
			m_image = (byte[])data.Clone();
			m_width = BE32(data, 16);
			m_height = BE32(data, 20);
			return true;
		}

		static int BE32(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }

		/// <summary>The PNG bytes kept; a texture that was given none has none.</summary>
		public byte[] EncodeToPNG()
		{
			return m_image == null ? new byte[0] : (byte[])m_image.Clone();
		}

		/// <summary>Pixels are not decoded here (only an unused theming method asks): every pixel reads white.</summary>
		public Color GetPixel(int x, int y)
		{
			return Color.white;
		}
	}

	public class Material : Object
	{
		// Replaced, never changed in place, so a copy made by Instantiate keeps its own colours.
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

		public Material(Shader shader)
		{
			this.shader = shader;
			if (shader != null) name = shader.name;
		}

		public Material(Material source)
		{
			if (source == null) throw new ArgumentNullException("source");
			shader = source.shader;
			mainTexture = source.mainTexture;
			m_colors = source.m_colors;
			name = source.name;
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }

		/// <summary>The "_Color" property, white until set.</summary>
		public Color color
		{
			get { Color c; return m_colors.TryGetValue("_Color", out c) ? c : Color.white; }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color value)
		{
			Dictionary<string, Color> colors = new Dictionary<string, Color>(m_colors);
			colors[propertyName] = value;
			m_colors = colors;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		Shader(string shaderName) { name = shaderName; }

		/// <summary>The shader of that name; the same object for the same name.</summary>
		public static Shader Find(string name)
		{
			if (name == null) return null;
			lock (s_shaders)
			{
				Shader shader;
				if (!s_shaders.TryGetValue(name, out shader) || shader == null) s_shaders[name] = shader = new Shader(name);
				return shader;
			}
		}
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string fontName) { name = fontName; }
	}

	/// <summary>A sound; none can be had here, so Resources holds none.</summary>
	public class AudioClip : Object
	{
	}

	public class AssetBundle : Object
	{
		internal AssetBundle() { }

		/// <summary>No bundle holds anything here.</summary>
		public Object LoadAsset(string name, Type type) { return null; }

		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
