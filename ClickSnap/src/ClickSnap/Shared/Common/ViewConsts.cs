/*
 * One writable static integer, set from ResourceData by index.
 */
using ApiServices;
using Xamarin.Forms;

namespace ClickSnap.Shared.Common
{
    public struct ViewConsts
    {
        public static int DEAL_CELL_LOAD_IMAGE_DELAY_MS = ResourceData.GetInt(58);
    }
}
