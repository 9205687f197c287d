/*
 * Collects bytes one at a time into an in-memory stream and returns them as one array, and
 * snapshots a texture's size and pixels for lookup by coordinate; BitString only holds a value and
 * a length.
 */
using UnityEngine;
using System.IO;

public class ByteArray
{
    private MemoryStream stream;
    private BinaryWriter writer;

	//---------------------------------
	
	public ByteArray()
	{
		stream = new MemoryStream();
		writer = new BinaryWriter(stream);
	}
	
	//---------------------------------
	
	public void writeByte(byte value)
	{
		writer.Write(value);
	}
	
	public byte[] GetAllBytes() 
	{
        byte[] bytes = new byte[stream.Length];
    	// Rewinds first, because writing leaves the position at the end and Read would copy
    	// nothing.
    	stream.Position = 0;
        stream.Read(bytes, 0, bytes.Length);
		
		return bytes;
	}

}


class BitString
{
	public int val = 0;
	public int len = 0;
}

public class BitmapData
{
	public int height;
	public int width;
	private Color[] pixels;
	public BitmapData(Texture2D texture)
	{
		this.height = texture.height;
		this.width = texture.width;
		this.pixels = texture.GetPixels();	
	}
	
	public Color getPixelColor(int x, int y) 
	{
		// Clamps each coordinate into range, so on a 4-wide texture x = 7 reads column 3.
		if (x >= this.width) x = this.width-1;
		if (y >= this.height) y = this.height-1;
		if (x < 0) x = 0;
		if (y < 0) y = 0;
        
		return pixels[y * this.width + x];
	}
}
