// Plain stand-in for Unity's asset and render types (UnityEngine): Texture, Material, TextAsset, renderers, particles.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Textures keep raw PNG bytes, not pixels, and particle systems emit nothing: Tick clears the
	/// playing flag once duration has passed, which Unity skips for a looping system.
	/// </summary>
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		byte[] m_Png;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>
		/// Takes only PNG data, reads just its size, and never decodes pixels; Unity also loads
		/// JPG.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			m_Png = data;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}

		public byte[] EncodeToPNG() => m_Png ?? (m_Png = BlankPng(Math.Max(width, 1), Math.Max(height, 1)));

		// A transparent RGBA PNG of that size.
		static byte[] BlankPng(int w, int h)
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true)) z.Write(new byte[(w * 4 + 1) * h]);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w, (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, 6, 0, 0, 0 });
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			data.CopyTo(body, 4);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
			}
			crc = ~crc;
			int n = data.Length;
			s.Write(new[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n });
			s.Write(body);
			s.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;

		public Material() { }
		public Material(Material source) { CopyPropertiesFromMaterial(source); name = source.name; }

		// Copies the colour, texture and (so the skin shows) the name of the source.
		public void CopyPropertiesFromMaterial(Material mat)
		{
			if (mat == null) throw new ArgumentNullException(nameof(mat));
			color = mat.color; mainTexture = mat.mainTexture; name = mat.name;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
		public TextAsset(string text) { this.text = text; }
		public override string ToString() => text;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		/// <summary>
		/// Hands out the shared material itself, whereas Unity's getter first gives the renderer
		/// its own copy.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform rootBone;
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;
		float m_End;
		public bool isPlaying { get; private set; }

		public void Play(bool withChildren = true)
		{
			foreach (var p in Systems(withChildren)) { p.isPlaying = true; p.m_End = Time.time + p.duration; }
		}

		public void Stop(bool withChildren = true)
		{
			foreach (var p in Systems(withChildren)) p.isPlaying = false;
		}

		ParticleSystem[] Systems(bool withChildren) => withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

		internal void Tick()
		{
			if (isPlaying && Time.time + 1e-4f >= m_End) isPlaying = false;
		}
	}
}
