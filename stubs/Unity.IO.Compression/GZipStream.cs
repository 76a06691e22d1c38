// Stands in for Unity.IO.Compression: its GZipStream, handing on to System.IO.Compression.
using System;
using System.IO;

namespace Unity.IO.Compression
{
    /// <summary>
    /// The mode is the game's own Unity.IO.Compression.CompressionMode, taken by name (Compress or
    /// Decompress), since that enum ships with the game.
    /// </summary>
    public class GZipStream : Stream
    {
        private readonly System.IO.Compression.GZipStream _inner;

        /// <summary>
        /// Any enum type is accepted here, where the library takes only its own CompressionMode; a
        /// name other than the two below throws ArgumentException.
        /// </summary>
        public GZipStream(Stream stream, Enum mode)
        {
            _inner = new System.IO.Compression.GZipStream(stream, ToSystemMode(mode), false);
        }

        private static System.IO.Compression.CompressionMode ToSystemMode(Enum mode)
        {
            switch (mode == null ? null : mode.ToString())
            {
                case "Compress":
                    return System.IO.Compression.CompressionMode.Compress;
                case "Decompress":
                    return System.IO.Compression.CompressionMode.Decompress;
                default:
                    throw new ArgumentException("Unknown compression mode: " + mode, "mode");
            }
        }

        public override bool CanRead { get { return _inner.CanRead; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return _inner.CanWrite; } }
        public override long Length { get { throw new NotSupportedException(); } }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count) { return _inner.Read(buffer, offset, count); }
        public override void Write(byte[] buffer, int offset, int count) { _inner.Write(buffer, offset, count); }
        public override void Flush() { _inner.Flush(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
