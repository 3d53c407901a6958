// Replacement for CrystalMpq.DataFormats' BLP reader, a library that no registry here serves:
// a small BLP1 decoder (palette and JPEG content) with only the members that src/ calls. JPEG
// content is decoded by BitMiracle.LibJpeg.NET.
using System;
using System.IO;
using BitMiracle.LibJpeg.Classic;

namespace CrystalMpq.DataFormats {
	public sealed class BlpTexture : IDisposable {
		public int Width { get; private set; }
		public int Height { get; private set; }

		/// <summary>The first mipmap's pixels as ARGB32 bytes, rows from the top.</summary>
		public MemoryStream FirstMipmap { get; private set; }

		public BlpTexture(Stream stream, bool loadMipmaps) {
			var reader = new BinaryReader(stream);
			var magic = reader.ReadBytes(4);
			if (magic.Length < 4 || magic[0] != 'B' || magic[1] != 'L' || magic[2] != 'P' || magic[3] != '1')
				throw new InvalidDataException("The stream is not a BLP1 texture.");
			var content = reader.ReadUInt32();
			var alphaBits = reader.ReadUInt32();
			Width = reader.ReadInt32();
			Height = reader.ReadInt32();
			reader.ReadUInt32(); // extra
			reader.ReadUInt32(); // hasMipmaps
			var offsets = new uint[16];
			var sizes = new uint[16];
			for (var i = 0; i < 16; i++) offsets[i] = reader.ReadUInt32();
			for (var i = 0; i < 16; i++) sizes[i] = reader.ReadUInt32();

			byte[] pixels;
			if (content == 0) {
				var jpegHeader = reader.ReadBytes(reader.ReadInt32());
				stream.Position = offsets[0];
				var jpeg = new MemoryStream();
				jpeg.Write(jpegHeader, 0, jpegHeader.Length);
				var body = reader.ReadBytes((int)sizes[0]);
				jpeg.Write(body, 0, body.Length);
				jpeg.Position = 0;
				pixels = DecodeJpeg(jpeg);
			} else {
				var palette = reader.ReadBytes(256 * 4);
				stream.Position = offsets[0];
				pixels = DecodePalette(palette, reader.ReadBytes((int)sizes[0]), (int)alphaBits);
			}
			FirstMipmap = new MemoryStream(pixels);
		}

		byte[] DecodePalette(byte[] palette, byte[] data, int alphaBits) {
			var count = Width * Height;
			var pixels = new byte[count * 4];
			for (var i = 0; i < count; i++) {
				var colour = data[i] * 4; // B, G, R, A
				var alpha = 255;
				if (alphaBits == 8)
					alpha = data[count + i];
				else if (alphaBits == 4)
					alpha = (data[count + i / 2] >> (i % 2 * 4) & 0xF) * 17;
				else if (alphaBits == 1)
					alpha = (data[count + i / 8] >> (i % 8) & 1) * 255;
				pixels[i * 4] = (byte)alpha;
				pixels[i * 4 + 1] = palette[colour + 2];
				pixels[i * 4 + 2] = palette[colour + 1];
				pixels[i * 4 + 3] = palette[colour];
			}
			return pixels;
		}

		/// <summary>Four components with no colour transform: B, G, R and A.</summary>
		byte[] DecodeJpeg(Stream jpeg) {
			var decompress = new jpeg_decompress_struct();
			decompress.jpeg_stdio_src(jpeg);
			decompress.jpeg_read_header(true);
			decompress.Jpeg_color_space = J_COLOR_SPACE.JCS_CMYK;
			decompress.Out_color_space = J_COLOR_SPACE.JCS_CMYK;
			decompress.jpeg_start_decompress();
			var pixels = new byte[Width * Height * 4];
			var row = new[] { new byte[decompress.Output_width * decompress.Output_components] };
			for (var y = 0; y < Height; y++) {
				decompress.jpeg_read_scanlines(row, 1);
				for (var x = 0; x < Width; x++) {
					var p = (y * Width + x) * 4;
					pixels[p] = row[0][x * 4 + 3];
					pixels[p + 1] = row[0][x * 4 + 2];
					pixels[p + 2] = row[0][x * 4 + 1];
					pixels[p + 3] = row[0][x * 4];
				}
			}
			decompress.jpeg_finish_decompress();
			return pixels;
		}

		public void Dispose() {
			FirstMipmap.Dispose();
		}
	}
}
