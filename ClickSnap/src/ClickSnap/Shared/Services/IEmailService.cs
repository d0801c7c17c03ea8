/*
 * Contract for opening an email with body text and a file given as a stream.
 */
using System.IO;

namespace ClickSnap.Shared.Services
{
    public interface IEmailService
    {
        void OpenEmail(string body, Stream file);
    }
}
