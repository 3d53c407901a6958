/*
 * Parses a binary MDX model from a stream into a CModel, filling its texture and geoset lists.
 * Load walks the top-level chunks by tag and size, hands material and geoset chunks to
 * ReadMaterial and ReadGeoset, and skips the rest by jumping to each chunk's end. Links to
 * textures and materials are read as indices and kept aside during the walk, then swapped for the
 * objects once the stream is exhausted. Materials are reachable only through the geosets that use
 * them; the model itself holds no material list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using xgm.guru.w3_to_unity.Model;

namespace xgm.guru.w3_to_unity.ModelFormats
{
    /// <summary>
    /// Reads a version 800 MDX file: textures, materials and geosets. Every other chunk is skipped
    /// by its size.
    /// </summary>
    public class CMdx
    {
        public void Load(string name, Stream stream, CModel model)
        {
            var reader = new BinaryReader(stream);
            // The four-byte file tag is checked before any chunk; a stream shorter than four bytes
            // yields a shorter tag and fails here as well.
            if (ReadTag(reader) != "MDLX")
            {
                throw new InvalidDataException("'" + name + "' is not an MDX model");
            }

            // Kept until the walk ends: materials in file order, each geoset's material index in
            // geoset order, and each layer's texture index keyed by the layer object.
            var materials = new List<CMaterial>();
            var materialIds = new List<int>();
            var textureIds = new Dictionary<CMaterialLayer, int>();
            // A chunk header is a 4-byte tag plus a 4-byte size, so the loop stops once fewer than
            // 8 bytes remain, and any such trailing bytes are ignored.
            while (stream.Position + 8 <= stream.Length)
            {
                var tag = ReadTag(reader);
                var size = reader.ReadUInt32();
                // The size excludes the header; for example, a header read at offsets 100 to 108
                // with size 40 gives end 148, where the next chunk starts.
                var end = stream.Position + size;
                switch (tag)
                {
                    case "TEXS":
                        // Each texture entry takes 268 bytes: a 4-byte id, a 260-byte name field
                        // and 4 bytes of flags.
                        while (stream.Position < end)
                        {
                            reader.ReadUInt32(); // replaceableId
                            // The name field is padded with NUL bytes, and everything from the
                            // first NUL on is dropped.
                            var fileName = Encoding.ASCII.GetString(reader.ReadBytes(260)).Split('\0')[0];
                            reader.ReadUInt32(); // flags
                            model.Textures.Add(new CTexture { FileName = fileName });
                        }
                        break;
                    case "MTLS":
                        while (stream.Position < end)
                        {
                            materials.Add(ReadMaterial(reader, textureIds));
                        }
                        break;
                    case "GEOS":
                        while (stream.Position < end)
                        {
                            var geoset = ReadGeoset(reader, out var materialId);
                            // ObjectId equals the geoset's index in model.Geosets, and materialIds
                            // grows in step, so index i pairs a geoset with its material index at
                            // the end.
                            geoset.ObjectId = model.Geosets.Count;
                            model.Geosets.Add(geoset);
                            materialIds.Add(materialId);
                        }
                        break;
                }
                // Seeking to end skips unknown chunks and any bytes a known chunk's reader left
                // unread, so the next header is always read from the chunk boundary.
                stream.Position = end;
            }

            foreach (var pair in textureIds)
            {
                // An index outside model.Textures throws ArgumentOutOfRangeException here.
                pair.Key.Texture.Object = model.Textures[pair.Value];
            }
            for (var i = 0; i < model.Geosets.Count; i++)
            {
                // Likewise, a material index outside the materials list throws; a model with
                // geosets but no MTLS chunk fails here.
                model.Geosets[i].Material.Object = materials[materialIds[i]];
            }
        }

        static string ReadTag(BinaryReader reader)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }

        static CMaterial ReadMaterial(BinaryReader reader, Dictionary<CMaterialLayer, int> textureIds)
        {
            var start = reader.BaseStream.Position;
            // This size counts its own 4 bytes, which is why end is measured from start, taken
            // before the size is read.
            var end = start + reader.ReadUInt32();
            reader.ReadInt32(); // priorityPlane
            reader.ReadUInt32(); // flags
            // The LAYS tag is read but not checked; the layer count follows it.
            ReadTag(reader); // LAYS
            var layerCount = reader.ReadUInt32();
            var material = new CMaterial();
            for (var i = 0; i < layerCount; i++)
            {
                // Each layer also begins with a size that includes itself, so layerEnd skips the
                // layer fields not read here.
                var layerEnd = reader.BaseStream.Position + reader.ReadUInt32();
                reader.ReadUInt32(); // filterMode
                reader.ReadUInt32(); // shadingFlags
                var layer = new CMaterialLayer();
                textureIds[layer] = reader.ReadInt32();
                material.Layers.Add(layer);
                reader.BaseStream.Position = layerEnd;
            }
            reader.BaseStream.Position = end;
            return material;
        }

        static CGeoset ReadGeoset(BinaryReader reader, out int materialId)
        {
            var end = reader.BaseStream.Position + reader.ReadUInt32();
            var geoset = new CGeoset();
            // The sections are read in the order the format fixes, each through ReadSection, whose
            // count decides how many items are consumed; the ones not needed are read and dropped.
            var positions = ReadSection(reader, r => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()));
            var normals = ReadSection(reader, r => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()));
            ReadSection(reader, r => r.ReadUInt32()); // PTYP
            ReadSection(reader, r => r.ReadUInt32()); // PCNT
            // Indices are 16-bit, so a face can refer only to the first 65536 vertices.
            var indices = ReadSection(reader, r => (int)r.ReadUInt16());
            ReadSection(reader, r => r.ReadByte()); // GNDX
            ReadSection(reader, r => r.ReadUInt32()); // MTGC
            ReadSection(reader, r => r.ReadUInt32()); // MATS
            materialId = reader.ReadInt32();
            reader.BaseStream.Position += 8 + 28; // selectionGroup, selectionFlags, extent
            var sequenceExtents = reader.ReadUInt32();
            // Each sequence extent is 28 bytes; for example, 3 extents skip 84 bytes.
            reader.BaseStream.Position += 28 * sequenceExtents;
            ReadTag(reader); // UVAS
            var uvSets = reader.ReadUInt32();
            // Only the first UV set is read; with no UV sets, every vertex gets (0, 0).
            var uvs = uvSets > 0 ? ReadSection(reader, r => new Vector2(r.ReadSingle(), r.ReadSingle())) : new List<Vector2>();

            // The position count sets the vertex count; a missing normal or UV becomes zero.
            for (var i = 0; i < positions.Count; i++)
            {
                geoset.Vertices.Add(new CGeosetVertex
                {
                    ObjectId = i,
                    Position = positions[i],
                    Normal = i < normals.Count ? normals[i] : Vector3.zero,
                    TexturePosition = i < uvs.Count ? uvs[i] : new Vector2()
                });
            }
            // Indices are taken three at a time as triangles, and one or two leftover indices are
            // dropped, so 7 indices make 2 faces; an index beyond the vertex list throws.
            for (var i = 0; i + 2 < indices.Count; i += 3)
            {
                geoset.Faces.Add(new CGeosetFace
                {
                    Vertex1 = geoset.Vertices[indices[i]],
                    Vertex2 = geoset.Vertices[indices[i + 1]],
                    Vertex3 = geoset.Vertices[indices[i + 2]]
                });
            }
            // Seeking to the geoset's end skips any further UV sets and whatever else follows
            // them.
            reader.BaseStream.Position = end;
            return geoset;
        }

        /// <summary>
        /// A tag, a count and that many items.
        /// </summary>
        static List<T> ReadSection<T>(BinaryReader reader, Func<BinaryReader, T> read)
        {
            // The tag is not checked, so the sections must come in the order ReadGeoset expects.
            ReadTag(reader);
            var count = reader.ReadUInt32();
            var items = new List<T>();
            for (var i = 0; i < count; i++)
            {
                items.Add(read(reader));
            }
            return items;
        }
    }
}
