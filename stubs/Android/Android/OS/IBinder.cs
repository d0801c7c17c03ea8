// Stand-in for Android.OS.IBinder: what a bound service hands its clients. Services here are
// only started, never bound, so nothing implements it.
namespace Android.OS
{
    public interface IBinder
    {
    }
}
