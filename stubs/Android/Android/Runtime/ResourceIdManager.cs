// Stand-in for Android.Runtime.ResourceIdManager: on Android it copies the resource ids of the
// app's libraries into their Resource classes; here the ids in the code are already final.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
