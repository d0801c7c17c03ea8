// Stand-in for Android.OS.Bundle: the saved state handed to an activity's OnCreate. The launcher
// starts activities afresh, so it hands none (null), as Android does on a first start.
namespace Android.OS
{
    public class Bundle
    {
    }
}
