// Stand-in for the Unity engine (not rebuilt): textures keep their size and pixels; nothing is drawn, so the screen
// that ReadPixels reads is black. LoadImage takes a PNG's size and keeps its bytes (the pixels are not decoded);
// EncodeToPNG gives those bytes back, or else writes the pixels as a real PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public float mipMapBias { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		Color32[] m_Pixels;
		byte[] m_Png;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		Color32[] Pixels => m_Pixels ?? (m_Pixels = new Color32[width * height]);

		public void SetPixels32(Color32[] colors)
		{
			if (colors.Length != width * height) throw new ArgumentException("Texture2D.SetPixels32: size of data to be filled was larger than the size of data available");
			Array.Copy(colors, Pixels, colors.Length);
			m_Png = null;
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			Color32[] p = Pixels;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (destX + x < width && destY + y < height) p[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
			m_Png = null;
		}

		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		static readonly byte[] s_PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(s_PngSignature)) return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			m_Pixels = null;
			m_Png = (byte[])data.Clone();
			return true;
		}

		public byte[] EncodeToPNG()
		{
			if (m_Png != null) return (byte[])m_Png.Clone();
			Color32[] p = Pixels;
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * 4]; // filter type 0, then RGBA
				for (int y = height - 1; y >= 0; y--) // PNG rows run top down, Unity's bottom up
				{
					for (int x = 0; x < width; x++)
					{
						Color32 c = p[y * width + x];
						row[1 + x * 4] = c.r; row[2 + x * 4] = c.g; row[3 + x * 4] = c.b; row[4 + x * 4] = c.a;
					}
					z.Write(row);
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(s_PngSignature);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, width);
			BigEndian(ihdr, 4, height);
			ihdr[8] = 8; // bits per channel
			ihdr[9] = 6; // RGBA
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}

		// Length, type, data, then the CRC-32 of type and data.
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			BigEndian(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			byte[] tail = new byte[4];
			BigEndian(tail, 0, (int)~Crc(Crc(0xFFFFFFFF, head, 4), data, 0));
			s.Write(head);
			s.Write(data);
			s.Write(tail);
		}

		static uint Crc(uint crc, byte[] bytes, int start)
		{
			for (int i = start; i < bytes.Length; i++)
			{
				crc ^= bytes[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			return crc;
		}
	}

	public struct WebCamDevice
	{
		public string name { get; }
		public bool isFrontFacing { get; }
	}

	// This host has one blank camera device, which never delivers a frame.
	public class WebCamTexture : Texture
	{
		public static WebCamDevice[] devices => new WebCamDevice[1];

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
			this.deviceName = deviceName;
			width = requestedWidth;
			height = requestedHeight;
		}

		public string deviceName { get; set; }
		public bool isPlaying { get; private set; }
		public bool didUpdateThisFrame => false;
		public bool videoVerticallyMirrored => false;
		public int videoRotationAngle => 0;

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
	}
}
