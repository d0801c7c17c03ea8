/*
 * Carries a receipt upload as an unstarted async delegate, for passing between components via
 * messaging.
 */
using System;
using System.Threading.Tasks;

namespace ClickSnap
{
    public class ReceiptUploadMessage
    {
        public Func<Task> ReceiptUploadTask { get; private set; }

        public ReceiptUploadMessage(Func<Task> task) =>
            ReceiptUploadTask = task;
    }
}
