/*
 * Builds small BLP1 files in memory with Files.Blp and checks what BlpTexture decodes from them: a
 * paletted image at each alpha depth, an image with JPEG content, and a stream of another format
 * that must be refused. Decode opens the stream, returns the first mipmap's bytes and hands the
 * texture back so a test can read its size or dispose it.
 */
using System.IO;
using BitMiracle.LibJpeg.Classic;
using CrystalMpq.DataFormats;
using Xunit;

/// <summary>The BLP1 decoder that SaveBlpAsPng reads through.</summary>
public class BlpTests {
	static byte[] Decode(byte[] file, out BlpTexture texture) {
		texture = new BlpTexture(new MemoryStream(file), true);
		return texture.FirstMipmap.ToArray();
	}

	/// <summary>
	/// The alpha bytes follow the eight index bytes. With 1 bit, bits are read from the lowest up,
	/// so 0b10100101 gives 255, 0, 255, 0, 0, 255, 0, 255. With 4 bits, the low nibble comes first
	/// and is scaled by 17, so 0x3F gives 255 then 51. With 0 bits every pixel is 255.
	/// </summary>
	[Theory]
	[InlineData(0, new byte[0], new byte[] { 255, 255, 255, 255, 255, 255, 255, 255 })]
	[InlineData(1, new byte[] { 0b10100101 }, new byte[] { 255, 0, 255, 0, 0, 255, 0, 255 })]
	[InlineData(4, new byte[] { 0x3F, 0x0A, 0xC0, 0x21 }, new byte[] { 255, 51, 170, 0, 0, 204, 17, 34 })]
	[InlineData(8, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 })]
	public void PaletteGivesArgbWithEachAlphaDepth(int alphaBits, byte[] alpha, byte[] expectedAlpha) {
		var palette = new byte[] { 10, 20, 30, 99, 40, 50, 60, 99 }; // B, G, R, A
		var indices = new byte[] { 0, 1, 1, 0, 0, 0, 1, 1 };
		var mipmap = new byte[8 + alpha.Length];
		indices.CopyTo(mipmap, 0);
		alpha.CopyTo(mipmap, 8);
		var pixels = Decode(Files.Blp(4, 2, alphaBits, palette, null, mipmap), out var texture);

		Assert.Equal(4, texture.Width);
		Assert.Equal(2, texture.Height);
		Assert.Equal(32, pixels.Length);
		for (var i = 0; i < 8; i++) {
			// Each pixel comes out as alpha, then R, G, B, so palette entry 0 (B 10, G 20, R 30)
			// reads 30, 20, 10. The palette's own 99 never shows, because alpha comes from the
			// alpha bytes.
			var colour = indices[i] == 0 ? new byte[] { 30, 20, 10 } : new byte[] { 60, 50, 40 };
			Assert.Equal(new[] { expectedAlpha[i], colour[0], colour[1], colour[2] }, pixels[(i * 4)..(i * 4 + 4)]);
		}
		texture.Dispose();
	}

	[Fact]
	public void JpegContentGivesItsFourComponentsAsBgra() {
		var jpeg = new MemoryStream();
		var compress = new jpeg_compress_struct();
		compress.jpeg_stdio_dest(jpeg);
		compress.Image_width = 8;
		compress.Image_height = 8;
		compress.Input_components = 4;
		compress.In_color_space = J_COLOR_SPACE.JCS_CMYK;
		compress.jpeg_set_defaults();
		compress.jpeg_set_quality(100, true);
		compress.jpeg_start_compress(true);
		var row = new byte[32];
		for (var x = 0; x < 8; x++) new byte[] { 40, 80, 160, 200 }.CopyTo(row, x * 4); // B, G, R, A
		for (var y = 0; y < 8; y++) compress.jpeg_write_scanlines(new[] { row }, 1);
		compress.jpeg_finish_compress();
		var bytes = jpeg.ToArray();

		// The first 20 bytes are the shared header, the rest is the mipmap.
		var pixels = Decode(Files.Blp(8, 8, 8, null, bytes[..20], bytes[20..]), out _);

		// 256 is 8 by 8 pixels of four bytes each.
		Assert.Equal(256, pixels.Length);
		var expected = new[] { 200, 160, 80, 40 }; // A, R, G, B
		for (var i = 0; i < pixels.Length; i++)
			Assert.InRange(pixels[i], expected[i % 4] - 3, expected[i % 4] + 3);
	}

	[Fact]
	public void AStreamThatIsNotBlp1IsRejected() {
		// These eight bytes do not open a BLP1 file, and the constructor refuses them with a
		// message naming BLP1.
		var error = Assert.Throws<InvalidDataException>(() => new BlpTexture(new MemoryStream(new byte[] { 66, 76, 80, 50, 0, 0, 0, 0 }), true));
		Assert.Contains("BLP1", error.Message);
	}
}
