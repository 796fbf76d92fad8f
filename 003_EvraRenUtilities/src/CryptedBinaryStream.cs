/*
 * Wraps a file in an AES CryptoStream that encrypts writes when createNew is true, creating or
 * truncating the file, and otherwise decrypts reads from a file that must already exist. The key
 * comes from fixed constants, so every instance derives the same key and can read what another
 * instance wrote.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace EvraRen.Utilities
{
    public sealed class CryptedBinaryStream : IDisposable
    {
        private const string SymmetricPassword = "<symmetric-password>";

        private static readonly byte[] CryptoSalt =
        {
            0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00
        };

        private readonly SymmetricAlgorithm _algorithm;
        private readonly Stream _fileStream;

        public CryptedBinaryStream(string filePath, bool createNew = false)
        {
            _fileStream = new FileStream(filePath, createNew ? FileMode.Create : FileMode.Open);

            using (var key = new Rfc2898DeriveBytes(SymmetricPassword, CryptoSalt))
            {
                // iv and key have the same value as mAlgorithm.BlockSize(128bit) == mAlgorithm.KeySize(128bit).

                var key128Bit = key.GetBytes(16);

                _algorithm = new AesCryptoServiceProvider { Key = key128Bit, IV = key128Bit };

                // The direction follows createNew, so a writing instance cannot be read from and a
                // reading instance cannot be written to.
                CryptedStream = new CryptoStream(_fileStream, createNew ? _algorithm.CreateEncryptor() : _algorithm.CreateDecryptor(), createNew ? CryptoStreamMode.Write : CryptoStreamMode.Read);
            }
        }

        public Stream CryptedStream { get; }

        public void Dispose()
        {
            // The CryptoStream is disposed first so that, in write mode, its final padded block
            // reaches the file while the file is still open.
            CryptedStream.Dispose();
            _algorithm.Dispose();
            _fileStream.Dispose();
        }
    }
}
