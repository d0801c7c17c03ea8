/*
 * Names the menu entries and pages the app can navigate to.
 */
namespace ClickSnap.Main.Models
{
    public enum MenuItemType
    {
        Deals,
        Account,
        ReceiptUpload,
        Help,
        Settings,
        SignIn,
        SignOut,
        Test
    }
}
