/*
 * Selects which camera to use: Rear, which is the default value 0, or Front.
 */
namespace ClickSnap.Shared.Views
{
    public enum CameraDevice
    {
        Rear,
        Front
    }
}
