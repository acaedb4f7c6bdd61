using System;
using System.IO;
using System.Security.Cryptography;

namespace Sync.JALTALOR.Utils
{
    /// <summary>
    /// A new temporary file written through the given algorithm's encryptor. The file is read back
    /// with a decryptor of the same key and IV once CloseStream has written the last block; Dispose
    /// deletes it.
    /// </summary>
    public class EncryptedFileStreamWriterProvider : IDisposable
    {
        private FileStream _fileStream;
        private CryptoStream _cryptoStream;

        public EncryptedFileStreamWriterProvider(SymmetricAlgorithm algorithm)
        {
            File = Path.GetTempFileName();
            _fileStream = new FileStream(File, FileMode.Create);
            _cryptoStream = new CryptoStream(_fileStream, algorithm.CreateEncryptor(), CryptoStreamMode.Write);
        }

        /// <summary>
        /// The path of the temporary file.
        /// </summary>
        public string File { get; }

        /// <summary>
        /// The stream to write the plain content into.
        /// </summary>
        public Stream Stream => _cryptoStream;

        /// <summary>
        /// Writes the final block and closes the file; the stream cannot be written afterwards.
        /// </summary>
        public void CloseStream()
        {
            _cryptoStream?.Dispose();
            _cryptoStream = null;
            _fileStream?.Dispose();
            _fileStream = null;
        }

        public void Dispose()
        {
            CloseStream();
            try { System.IO.File.Delete(File); } catch { }
        }
    }
}
