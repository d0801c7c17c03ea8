using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace ClickSnap.Droid.Shared.Services
{

   [Service()]
public   class BackgroundService : Service
    {

      CancellationTokenSource cts;

      public override IBinder OnBind(Intent intent)
      {
         return null;
      }

      /// <summary>
      /// A static slot that callers fill before starting the service; each run clears it unless a
      /// new task was set meanwhile, so a start without a new task does nothing.
      /// </summary>
      public static Func<Task> ReceiptUploadTask;

      public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
      {

         cts = new CancellationTokenSource();
         var uploadTask = ReceiptUploadTask;

         // The token only stops the task if it is cancelled before the task begins; the upload
         // delegate itself is never given it.
         Task.Run(async () =>
         {
            try
            {
               if (uploadTask != null)

                  await uploadTask();
            }
            catch (System.OperationCanceledException)
            {

            }
            finally
            {
               Interlocked.CompareExchange(ref ReceiptUploadTask, null, uploadTask);
            }
         }, cts.Token);

         // Sticky asks Android to restart the service after it is killed, with a null intent.
         return StartCommandResult.Sticky;
      }
      public override void OnDestroy()
      {

         // Handle when your app stops

         if (cts != null)
         {
            cts.Token.ThrowIfCancellationRequested();
            cts.Cancel();
         }

         base.OnDestroy();

      }

   }
}
