/*
 * Hashes text to lowercase hex and encrypts or decrypts bytes with AES-CBC under a key and IV
 * derived when the type loads. It also turns supported values into tagged bytes and back. Write
 * puts a one-byte Tag before each value's payload. Read switches on that tag and returns the same
 * boxed type, recursing into string arrays and dictionary values. DeserializeFromBytes rejects
 * trailing bytes, and ReadLength checks every length prefix before anything is allocated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Dordevel.Crypto
{
    /// <summary>
    /// Hashing, symmetric encryption and the binary form of saved values for SavePrefs. Values keep
    /// their exact boxed type through a round trip, since SavePrefs' getters cast back to it.
    /// </summary>
    public static class Crypto
    {
        // Changing the key makes every encrypted value already saved unreadable.
        static readonly byte[] key = System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes("Dordevel.SavePrefs.Key"));
        /// <summary>
        /// Derived the same way on every run, so Decrypt reads only bytes that Encrypt made with
        /// this same key and IV.
        /// </summary>
        static readonly byte[] iv = MD5.HashData(Encoding.UTF8.GetBytes("Dordevel.SavePrefs.IV"));

        /// <summary>
        /// Each tag is stored in saved data by its byte value (Null 0, Int 1 and so on). Existing
        /// members must keep their order, and new ones go at the end.
        /// </summary>
        enum Tag : byte
        {
            Null, Int, Long, Float, Double, Bool, String, Bytes, Ints, Strings, Dictionary
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the text. The result is always 64 lowercase hex characters.
        /// </summary>
        public static string SHA256(string text)
        {
            return ConvertToHex(System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(text)));
        }

        public static byte[] Encrypt(byte[] data)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                // The default PKCS7 padding always adds bytes, rounding up to the next 16-byte
                // block: 20 bytes become 32, and 16 bytes also become 32.
                return aes.EncryptCbc(data, iv);
            }
        }

        public static byte[] Decrypt(byte[] data)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                // Throws CryptographicException when the padding doesn't check out, as with data
                // that is corrupted or was made with another key.
                return aes.DecryptCbc(data, iv);
            }
        }

        public static string ConvertToHex(byte[] data)
        {
            // Convert.ToHexString gives uppercase; lowering it makes { 0xAB, 0x01 } "ab01", so
            // hashes compare equal to stored lowercase text.
            return Convert.ToHexString(data).ToLowerInvariant();
        }

        public static byte[] ConvertFromHex(string hex)
        {
            // Accepts either case; throws FormatException on an odd length or a non-hex character.
            return Convert.FromHexString(hex);
        }

        /// <summary>
        /// SHA-1 of the key the game was signed with; an unsigned build hashes an empty key.
        /// </summary>
        public static string GetFingerprint()
        {
            byte[] publicKey = typeof(Crypto).Assembly.GetName().GetPublicKey() ?? new byte[0];
            return ConvertToHex(SHA1.HashData(publicKey));
        }

        public static byte[] SerializeToBytes<T>(T value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8))
                {
                    Write(writer, value);
                }
                // Disposing the writer above flushes it first; ToArray still works on the
                // MemoryStream after it is closed.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The final cast unboxes, so T must match the saved type exactly: an int saved and read as
        /// long throws InvalidCastException.
        /// </summary>
        public static T DeserializeFromBytes<T>(byte[] bytes)
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes), Encoding.UTF8))
            {
                object value = Read(reader);
                // The value must use up every byte, so a buffer with data after the value fails
                // instead of being partly read.
                if (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    throw new InvalidDataException("Trailing bytes after the value");
                }
                return (T)value;
            }
        }

        /// <summary>
        /// Supports null, int, long, float, double, bool, string, byte[], int[], string[] and
        /// Dictionary&lt;string, object&gt; whose values are themselves supported; any other type,
        /// such as short or List, throws NotSupportedException. BinaryWriter is little-endian, so 5
        /// becomes 01 05 00 00 00.
        /// </summary>
        static void Write(BinaryWriter writer, object value)
        {
            switch (value)
            {
                case null: writer.Write((byte)Tag.Null); break;
                case int i: writer.Write((byte)Tag.Int); writer.Write(i); break;
                case long l: writer.Write((byte)Tag.Long); writer.Write(l); break;
                case float f: writer.Write((byte)Tag.Float); writer.Write(f); break;
                case double d: writer.Write((byte)Tag.Double); writer.Write(d); break;
                case bool b: writer.Write((byte)Tag.Bool); writer.Write(b); break;
                // BinaryWriter writes a 7-bit-encoded length and then UTF-8 bytes, so "hi" becomes
                // 06 02 68 69.
                case string s: writer.Write((byte)Tag.String); writer.Write(s); break;
                case byte[] bytes:
                    writer.Write((byte)Tag.Bytes);
                    // Arrays carry a four-byte count before their items; byte arrays follow as raw
                    // bytes.
                    writer.Write(bytes.Length);
                    writer.Write(bytes);
                    break;
                case int[] ints:
                    writer.Write((byte)Tag.Ints);
                    writer.Write(ints.Length);
                    foreach (int item in ints) writer.Write(item);
                    break;
                case string[] strings:
                    writer.Write((byte)Tag.Strings);
                    writer.Write(strings.Length);
                    // Each element goes through Write, so it carries its own tag and a null
                    // element comes back as null.
                    foreach (string item in strings) Write(writer, item);
                    break;
                case Dictionary<string, object> dictionary:
                    writer.Write((byte)Tag.Dictionary);
                    writer.Write(dictionary.Count);
                    foreach (KeyValuePair<string, object> pair in dictionary)
                    {
                        // Keys are plain strings with no tag; only the values are tagged, so a
                        // value may be another dictionary.
                        writer.Write(pair.Key);
                        Write(writer, pair.Value);
                    }
                    break;
                default:
                    throw new NotSupportedException("Cannot serialize " + value.GetType());
            }
        }

        static object Read(BinaryReader reader)
        {
            // A byte outside the enum reaches the default case; a stream that ends here throws
            // EndOfStreamException.
            Tag tag = (Tag)reader.ReadByte();
            switch (tag)
            {
                case Tag.Null: return null;
                case Tag.Int: return reader.ReadInt32();
                case Tag.Long: return reader.ReadInt64();
                case Tag.Float: return reader.ReadSingle();
                case Tag.Double: return reader.ReadDouble();
                case Tag.Bool: return reader.ReadBoolean();
                case Tag.String: return reader.ReadString();
                case Tag.Bytes: return reader.ReadBytes(ReadLength(reader));
                case Tag.Ints:
                    int[] ints = new int[ReadLength(reader)];
                    for (int i = 0; i < ints.Length; i++) ints[i] = reader.ReadInt32();
                    return ints;
                case Tag.Strings:
                    string[] strings = new string[ReadLength(reader)];
                    // An element saved with a tag other than String or Null makes this cast throw
                    // InvalidCastException.
                    for (int i = 0; i < strings.Length; i++) strings[i] = (string)Read(reader);
                    return strings;
                case Tag.Dictionary:
                    int count = ReadLength(reader);
                    Dictionary<string, object> dictionary = new Dictionary<string, object>(count);
                    for (int i = 0; i < count; i++)
                    {
                        string entryKey = reader.ReadString();
                        // The indexer is used instead of Add, so when a key repeats, the later
                        // value wins and no exception is thrown.
                        dictionary[entryKey] = Read(reader);
                    }
                    return dictionary;
                default:
                    throw new InvalidDataException("Unknown value tag " + tag);
            }
        }

        /// <summary>
        /// Every element takes at least one byte, so a count larger than the bytes left can't be
        /// real: with 10 bytes left, a count of 1,000,000 throws here before the array is
        /// allocated. A negative count is also rejected.
        /// </summary>
        static int ReadLength(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            if (length < 0 || length > reader.BaseStream.Length - reader.BaseStream.Position)
            {
                throw new InvalidDataException("Bad length " + length);
            }
            return length;
        }
    }
}
