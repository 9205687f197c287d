// Stand-in for the community JPGEncoder script (Texture2D to JPEG bytes). Not its code: the pixels are encoded as a
// baseline JFIF JPEG (YCbCr, no subsampling, standard Huffman tables, quality-scaled standard quantization tables)
// by the JpegLibrary package.
using System;
using System.Buffers;
using System.Runtime.CompilerServices;
using JpegLibrary;
using UnityEngine;

public class JPGEncoder
{
	readonly int width, height;
	readonly Color[] pixels; // Unity order: rows bottom-up
	readonly int quality;
	byte[] bytes;
	bool isDone;

	// The pixels are taken now, as the original did; quality 1..100.
	public JPGEncoder(Texture2D texture, float quality)
	{
		width = texture.width;
		height = texture.height;
		pixels = texture.GetPixels();
		this.quality = Math.Max(1, Math.Min(100, (int)Math.Round(quality)));
	}

	public void doEncoding()
	{
		if (width <= 0 || height <= 0 || pixels == null || pixels.Length < width * height)
			throw new InvalidOperationException("JPGEncoder: the texture has no pixels");

		var encoder = new JpegEncoder();
		encoder.SetQuantizationTable(JpegStandardQuantizationTable.ScaleByQuality(JpegStandardQuantizationTable.GetLuminanceTable(JpegElementPrecision.Precision8Bit, 0), quality));
		encoder.SetQuantizationTable(JpegStandardQuantizationTable.ScaleByQuality(JpegStandardQuantizationTable.GetChrominanceTable(JpegElementPrecision.Precision8Bit, 1), quality));
		encoder.SetHuffmanTable(true, 0, JpegStandardHuffmanEncodingTable.GetLuminanceDCTable());
		encoder.SetHuffmanTable(false, 0, JpegStandardHuffmanEncodingTable.GetLuminanceACTable());
		encoder.SetHuffmanTable(true, 1, JpegStandardHuffmanEncodingTable.GetChrominanceDCTable());
		encoder.SetHuffmanTable(false, 1, JpegStandardHuffmanEncodingTable.GetChrominanceACTable());
		encoder.AddComponent(1, 0, 0, 0, 1, 1); // Y
		encoder.AddComponent(2, 1, 1, 1, 1, 1); // Cb
		encoder.AddComponent(3, 1, 1, 1, 1, 1); // Cr
		encoder.SetInputReader(new YCbCrReader(width, height, toYCbCr()));
		var output = new ArrayBufferWriter<byte>();
		encoder.SetOutput(output);
		encoder.Encode();
		bytes = withJfifHeader(output.WrittenSpan.ToArray());
		isDone = true;
	}

	public byte[] GetBytes()
	{
		if (!isDone)
		{
			Debug.LogError("JPGEncoder not complete, cannot get bytes!");
			return null;
		}
		return bytes;
	}

	// Three planes (Y, Cb, Cr), rows top-down.
	byte[] toYCbCr()
	{
		int count = width * height;
		var planes = new byte[count * 3];
		for (int y = 0; y < height; ++y)
		{
			int source = (height - 1 - y) * width;
			for (int x = 0; x < width; ++x)
			{
				Color c = pixels[source + x];
				float r = toByte(c.r), g = toByte(c.g), b = toByte(c.b);
				int i = y * width + x;
				planes[i] = clamp(0.299f * r + 0.587f * g + 0.114f * b);
				planes[count + i] = clamp(128f - 0.168736f * r - 0.331264f * g + 0.5f * b);
				planes[2 * count + i] = clamp(128f + 0.5f * r - 0.418688f * g - 0.081312f * b);
			}
		}
		return planes;
	}

	static float toByte(float v) { return (v < 0f ? 0f : v > 1f ? 1f : v) * 255f; }

	static byte clamp(float v) { return (byte)(v < 0f ? 0 : v > 255f ? 255 : (int)(v + 0.5f)); }

	// JpegLibrary writes no APP0 segment; put the JFIF one (version 1.1, no density, no thumbnail) after SOI.
	static byte[] withJfifHeader(byte[] jpeg)
	{
		byte[] app0 = { 0xFF, 0xE0, 0x00, 0x10, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0x00, 0x01, 0x01, 0x00, 0x00, 0x01, 0x00, 0x01, 0x00, 0x00 };
		if (jpeg.Length > 3 && jpeg[2] == 0xFF && jpeg[3] == 0xE0)
			return jpeg;
		var result = new byte[jpeg.Length + app0.Length];
		Array.Copy(jpeg, 0, result, 0, 2);
		Array.Copy(app0, 0, result, 2, app0.Length);
		Array.Copy(jpeg, 2, result, 2 + app0.Length, jpeg.Length - 2);
		return result;
	}

	// Hands 8x8 blocks of one plane to the encoder; edge pixels repeat past the image's right and bottom sides.
	sealed class YCbCrReader : JpegBlockInputReader
	{
		readonly int width, height;
		readonly byte[] planes;

		public YCbCrReader(int width, int height, byte[] planes)
		{
			this.width = width;
			this.height = height;
			this.planes = planes;
		}

		public override int Width { get { return width; } }
		public override int Height { get { return height; } }

		public override void ReadBlock(ref short blockRef, int componentIndex, int x, int y)
		{
			int plane = componentIndex * width * height;
			for (int row = 0; row < 8; ++row)
			{
				int sy = Math.Min(y + row, height - 1);
				for (int col = 0; col < 8; ++col)
				{
					int sx = Math.Min(x + col, width - 1);
					Unsafe.Add(ref blockRef, row * 8 + col) = planes[plane + sy * width + sx];
				}
			}
		}
	}
}
