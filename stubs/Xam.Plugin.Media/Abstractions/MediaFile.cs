// Stand-in for the Xam.Plugin.Media package (not served by NuGet here), written from the app's calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace Plugin.Media.Abstractions
{
    /// <summary>A photo file; each GetStream opens it anew, and Dispose closes those streams.</summary>
    public sealed class MediaFile : IDisposable
    {
        private readonly List<Stream> streams = new List<Stream>();
        private bool disposed;

        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(MediaFile));
            }
            var stream = File.OpenRead(Path);
            streams.Add(stream);
            return stream;
        }

        public void Dispose()
        {
            disposed = true;
            streams.ForEach(s => s.Dispose());
            streams.Clear();
        }
    }
}
