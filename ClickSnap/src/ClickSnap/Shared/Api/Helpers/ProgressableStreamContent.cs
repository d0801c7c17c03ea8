/*
 * Wraps a stream as application/octet-stream HTTP content that copies itself to the target stream
 * in fixed-size chunks. After each chunk is written, its byte count goes to a ProgressProvider,
 * which turns the running total into upload percentages. The declared length is taken directly
 * from the source stream.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace ClickSnap.Shared.Api.Helpers
{
    public class ProgressableStreamContent : HttpContent
    {
        public const int DefaultBufferSize = 4096;

        protected Stream content;
        protected int bufferSize;
        protected bool contentConsumed;
        protected ProgressProvider progress;

        public ProgressableStreamContent(Stream content, ProgressProvider progress, int bufferSize = DefaultBufferSize)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }
            if (bufferSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(bufferSize));
            }

            this.content = content;
            this.bufferSize = bufferSize;
            this.progress = progress;

            Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            // Seekable sources are sent from their start, wherever the caller left the position.
            if (content.CanSeek)
                content.Position = 0;

            var buffer = new byte[bufferSize];
            // The source stream is disposed when copying ends, whether it ends normally or by an
            // exception.
            using (content)
            {
                int size;
                while (true)
                {
                    size = await content.ReadAsync(buffer, 0, buffer.Length);
                    // A read of zero bytes marks the end of the stream.
                    if (size <= 0) break;

                    await stream.WriteAsync(buffer, 0, size);

                    // Progress is reported after the write, so it counts only bytes already passed
                    // to the target stream.
                    progress.Report(size);

                }
            }

        }

        protected override bool TryComputeLength(out long length)
        {
            // The source stream must support Length, and a known length lets HttpClient send a
            // Content-Length header.
            length = content.Length;
            return true;
        }
    }
}
