/*
 * The constructor opens the file at once, so Stream can be read right after construction;
 * ReInitializeStream closes both streams and builds a fresh file stream and decryptor, so reading
 * starts again at the first block; and after Dispose, Stream returns null.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Sync.JALTALOR.Services.Services;

namespace Sync.JALTALOR.Utils
{
    /// <summary>
    /// Serves the decrypted content of a file written through the given algorithm's encryptor.
    /// ReInitializeStream reopens the file from its start; the file itself is left to the caller.
    /// </summary>
    public class EncryptedFileStreamReaderProvider : IReadableStreamProvider, IDisposable
    {
        private readonly SymmetricAlgorithm _algorithm;
        private readonly string _path;
        private FileStream _fileStream;
        private CryptoStream _cryptoStream;

        public EncryptedFileStreamReaderProvider(SymmetricAlgorithm algorithm, string path, bool isContentInGzip)
        {
            _algorithm = algorithm;
            _path = path;
            IsContentInGzip = isContentInGzip;
            Open();
        }

        public bool IsContentInGzip { get; }

        public Stream Stream => _cryptoStream;

        public Task ReInitializeStream()
        {
            Close();
            Open();
            return Task.CompletedTask;
        }

        private void Open()
        {
            _fileStream = new FileStream(_path, FileMode.Open, FileAccess.Read);
            // The Key and IV are read from the algorithm at every open, so a reopen decrypts with
            // whatever values the algorithm holds at that moment.
            _cryptoStream = new CryptoStream(_fileStream, _algorithm.CreateDecryptor(_algorithm.Key, _algorithm.IV), CryptoStreamMode.Read);
        }

        private void Close()
        {
            _cryptoStream?.Dispose();
            // Setting the fields to null lets Close run again, as when Dispose follows a reopen or
            // Dispose is called twice, without touching streams that are already disposed.
            _cryptoStream = null;
            _fileStream?.Dispose();
            _fileStream = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
