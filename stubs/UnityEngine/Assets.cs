// Stands in for UnityEngine's asset classes: TextAsset, Texture, Texture2D (keeps the PNG or JPEG bytes it is given,
// reads their size, decodes PNG pixels for GetPixel, encodes PNG), TextureFormat, Material, Shader, Font, AudioClip
// and AssetBundle (none can be had here, so nothing loads from one).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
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
		int m_width, m_height;
		byte[] m_image;      // the PNG or JPEG bytes last loaded
		byte[] m_rgba;       // decoded pixels, top row first, 4 bytes each; null when not decodable
		bool m_decoded;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			if (width < 0 || height < 0) throw new ArgumentException("Texture size can't be negative");
			m_width = width;
			m_height = height;
			this.format = format;
		}

		public override int width { get { return m_width; } }
		public override int height { get { return m_height; } }
		public TextureFormat format { get; private set; }

		/// <summary>Takes PNG or JPEG bytes: the texture keeps them and takes their size. Other data is refused.</summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageCodec.ReadSize(data, out w, out h)) return false;
			m_image = (byte[])data.Clone();
			m_width = w;
			m_height = h;
			m_rgba = null;
			m_decoded = false;
			return true;
		}

		/// <summary>The PNG bytes kept; otherwise (no image, or a JPEG) a PNG drawn from the texture's pixels.</summary>
		public byte[] EncodeToPNG()
		{
			if (m_image != null && ImageCodec.IsPng(m_image)) return (byte[])m_image.Clone();
			byte[] rgba = new byte[m_width * m_height * 4];
			for (int y = 0; y < m_height; y++)
				for (int x = 0; x < m_width; x++)
				{
					Color c = GetPixel(x, m_height - 1 - y);
					int i = (y * m_width + x) * 4;
					rgba[i] = ToByte(c.r); rgba[i + 1] = ToByte(c.g); rgba[i + 2] = ToByte(c.b); rgba[i + 3] = ToByte(c.a);
				}
			return ImageCodec.EncodePng(m_width, m_height, rgba);
		}

		/// <summary>The pixel at (x, y), y counted from the bottom as in Unity, coordinates clamped. A texture
		/// whose pixels are unknown (blank, or a JPEG) is white.</summary>
		public Color GetPixel(int x, int y)
		{
			if (!m_decoded)
			{
				m_decoded = true;
				if (m_image != null && ImageCodec.IsPng(m_image)) m_rgba = ImageCodec.DecodePng(m_image);
			}
			if (m_rgba == null || m_width == 0 || m_height == 0) return Color.white;
			x = Math.Clamp(x, 0, m_width - 1);
			y = Math.Clamp(y, 0, m_height - 1);
			int i = ((m_height - 1 - y) * m_width + x) * 4;
			return new Color(m_rgba[i] / 255f, m_rgba[i + 1] / 255f, m_rgba[i + 2] / 255f, m_rgba[i + 3] / 255f);
		}

		static byte ToByte(float v) { return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f); }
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

	public class AudioClip : Object
	{
		AudioClip() { }

		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }

		/// <summary>Length in seconds.</summary>
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			if (lengthSamples < 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("Invalid AudioClip parameters");
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	public class AssetBundle : Object
	{
		internal AssetBundle() { }

		/// <summary>No bundle holds anything here.</summary>
		public Object LoadAsset(string name, Type type) { return null; }

		public void Unload(bool unloadAllLoadedObjects) { }
	}

	/// <summary>PNG and JPEG headers, and a small PNG reader and writer.</summary>
	static class ImageCodec
	{
		static readonly byte[] s_pngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		public static bool IsPng(byte[] d)
		{
			if (d == null || d.Length < 24) return false;
			for (int i = 0; i < 8; i++) if (d[i] != s_pngSignature[i]) return false;
			return d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R';
		}

		static int BE32(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }

		/// <summary>Size from a PNG IHDR or a JPEG start-of-frame; false for anything else.</summary>
		public static bool ReadSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (IsPng(d))
			{
				w = BE32(d, 16);
				h = BE32(d, 20);
				return w > 0 && h > 0;
			}
			if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
			int p = 2;
			while (p + 4 <= d.Length)
			{
				if (d[p] != 0xFF) return false;
				byte marker = d[p + 1];
				if (marker == 0xFF) { p++; continue; }
				if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { p += 2; continue; }
				int len = (d[p + 2] << 8) | d[p + 3];
				bool frame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
				if (frame && p + 9 <= d.Length)
				{
					h = (d[p + 5] << 8) | d[p + 6];
					w = (d[p + 7] << 8) | d[p + 8];
					return w > 0 && h > 0;
				}
				if (marker == 0xDA || marker == 0xD9 || len < 2) return false;
				p += 2 + len;
			}
			return false;
		}

		/// <summary>RGBA pixels, top row first, of a non-interlaced PNG; null when it can't be read.</summary>
		public static byte[] DecodePng(byte[] d)
		{
			try
			{
				int w = BE32(d, 16), h = BE32(d, 20), depth = d[24], type = d[25], interlace = d[28];
				int channels = type == 0 ? 1 : type == 2 ? 3 : type == 3 ? 1 : type == 4 ? 2 : type == 6 ? 4 : 0;
				if (channels == 0 || interlace != 0) return null;
				byte[] palette = null, alpha = null;
				MemoryStream idat = new MemoryStream();
				for (int p = 8; p + 8 <= d.Length;)
				{
					int len = BE32(d, p);
					string kind = Encoding.ASCII.GetString(d, p + 4, 4);
					if (kind == "IDAT") idat.Write(d, p + 8, len);
					else if (kind == "PLTE") palette = Slice(d, p + 8, len);
					else if (kind == "tRNS") alpha = Slice(d, p + 8, len);
					else if (kind == "IEND") break;
					p += 12 + len;
				}
				idat.Position = 0;
				MemoryStream raw = new MemoryStream();
				using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
				byte[] data = raw.ToArray();

				int bits = channels * depth, stride = (w * bits + 7) / 8, bpp = Math.Max(1, bits / 8);
				byte[] prev = new byte[stride], cur = new byte[stride];
				byte[] rgba = new byte[w * h * 4];
				int max = (1 << Math.Min(depth, 8)) - 1;
				for (int y = 0; y < h; y++)
				{
					int row = y * (stride + 1);
					byte filter = data[row];
					for (int i = 0; i < stride; i++)
					{
						int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0, x = data[row + 1 + i];
						switch (filter)
						{
							case 1: x += a; break;
							case 2: x += b; break;
							case 3: x += (a + b) / 2; break;
							case 4:
								int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
								x += pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
								break;
						}
						cur[i] = (byte)x;
					}
					for (int px = 0; px < w; px++)
					{
						int o = (y * w + px) * 4;
						int s0 = Sample(cur, px * channels, depth);
						if (type == 3)
						{
							rgba[o] = palette[s0 * 3]; rgba[o + 1] = palette[s0 * 3 + 1]; rgba[o + 2] = palette[s0 * 3 + 2];
							rgba[o + 3] = alpha != null && s0 < alpha.Length ? alpha[s0] : (byte)255;
							continue;
						}
						byte r = Scale(s0, max), g = r, bl = r, al = 255;
						if (type == 2 || type == 6) { g = Scale(Sample(cur, px * channels + 1, depth), max); bl = Scale(Sample(cur, px * channels + 2, depth), max); }
						if (type == 4) al = Scale(Sample(cur, px * channels + 1, depth), max);
						if (type == 6) al = Scale(Sample(cur, px * channels + 3, depth), max);
						rgba[o] = r; rgba[o + 1] = g; rgba[o + 2] = bl; rgba[o + 3] = al;
					}
					byte[] t = prev; prev = cur; cur = t;
				}
				return rgba;
			}
			catch (Exception) { return null; }
		}

		// The n-th sample of a row; a 16-bit sample gives its high byte.
		static int Sample(byte[] row, int n, int depth)
		{
			if (depth == 8) return row[n];
			if (depth == 16) return row[n * 2];
			int bit = n * depth;
			return (row[bit / 8] >> (8 - depth - bit % 8)) & ((1 << depth) - 1);
		}

		static byte Scale(int v, int max) { return (byte)(max == 255 ? v : v * 255 / max); }

		static byte[] Slice(byte[] d, int start, int len) { byte[] r = new byte[len]; Array.Copy(d, start, r, 0, len); return r; }

		public static byte[] EncodePng(int w, int h, byte[] rgba)
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = 0; y < h; y++)
				{
					z.WriteByte(0);
					z.Write(rgba, y * w * 4, w * 4);
				}
			MemoryStream png = new MemoryStream();
			png.Write(s_pngSignature, 0, 8);
			byte[] ihdr = new byte[13];
			WriteBE32(ihdr, 0, w); WriteBE32(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteBE32(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }

		static void Chunk(Stream s, string kind, byte[] data)
		{
			byte[] head = new byte[8];
			WriteBE32(head, 0, data.Length);
			Encoding.ASCII.GetBytes(kind, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = Crc(Crc(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
			byte[] tail = new byte[4];
			WriteBE32(tail, 0, (int)crc);
			s.Write(tail, 0, 4);
		}

		static uint[] s_crcTable;

		static uint Crc(uint crc, byte[] d, int start, int len)
		{
			if (s_crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				s_crcTable = table;
			}
			for (int i = start; i < start + len; i++) crc = s_crcTable[(crc ^ d[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}
	}
}
