/*
 * Unpacks a framed stream into a MemoryStream rewound to position 0. Decrypt reads two flags, then
 * a length-prefixed header masked by a 4-byte repeating key, and takes an AES IV and key from the
 * unmasked header; everything after that is the body. The flags send the body through an AES
 * decrypting CryptoStream, through t.a, through both in that order, or through a plain copy by
 * CopyStream.
 */
using System.IO;
using System.Security.Cryptography;

namespace ApiServices
{
    internal class StreamDecryptor
    {

        public static MemoryStream Decrypt(Stream input)
        {
            var binaryReader = new BinaryReader(input);
            var aesAlg = Aes.Create();

            // Two flag bytes come first: whether the body is AES-encrypted and whether it is
            // passed to t.a.
            var isEncrypted = binaryReader.ReadBoolean();
            var isCompressed = binaryReader.ReadBoolean();

            var headersSize = binaryReader.ReadUInt16();
            var encodedHeaderBytes = new byte[headersSize];
            binaryReader.Read(encodedHeaderBytes, 0, headersSize);

            var streamKey = new byte[4];
            binaryReader.Read(streamKey, 0, 4);

            // Unmasks the header in place by XOR with the 4-byte key repeated; for example, header
            // byte 5 uses streamKey[1].
            for (var index = 0; index < headersSize; index++)
            {
                encodedHeaderBytes[index] = (byte)(encodedHeaderBytes[index] ^ streamKey[index % 4]);
            }

            var headerReader = new BinaryReader(new MemoryStream(encodedHeaderBytes, false));
            // The header's leading string and boolean are read only to skip past them.
            headerReader.ReadString();
            headerReader.ReadBoolean();
            var ivLength = headerReader.ReadByte();
            var iv = new byte[ivLength];
            headerReader.Read(iv, 0, ivLength);
            // The IV and key are set even for unencrypted streams, and Aes rejects lengths it does
            // not support, so every header must carry valid ones.
            aesAlg.IV = iv;
            var aesKeyLength = headerReader.ReadByte();
            var aesKey = new byte[aesKeyLength];
            headerReader.Read(aesKey, 0, aesKeyLength);

            aesAlg.Key = aesKey;
            var memoryStream = new MemoryStream();

            if (isEncrypted)
            {
                using (var cryptoStream = new CryptoStream(input, aesAlg.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    if (isCompressed)
                    {
                        t.a(cryptoStream, memoryStream);
                    }
                    else
                    {
                        CopyStream(cryptoStream, memoryStream);
                    }
                }
            }
            else if (isCompressed)
            {
                t.a(input, memoryStream);
            }
            else
            {
                CopyStream(input, memoryStream);
            }
            // Rewinds so the caller reads the result from the start.
            memoryStream.Position = 0L;
            return memoryStream;
        }

        private static void CopyStream(Stream inputStream, Stream outputStream)
        {
            var buffer = new byte[4096];
            // Copies in 4096-byte chunks until Read returns 0 at the end of the stream.
            while (true)
            {
                int bytesRead = inputStream.Read(buffer, 0, buffer.Length);
                if (bytesRead <= 0)
                {
                    break;
                }
                outputStream.Write(buffer, 0, bytesRead);
            }
        }
    }
}
