/*
 * Message name keys, each string equal to its field's name. Sharing these fields lets the code
 * that sends a message and the code that listens for it match on the same value without retyping
 * literals.
 */
using ClickSnap.SignInJoin.ViewModels;


namespace ClickSnap.Shared.Common
{
    public struct MessageNames
    {
        public static readonly string IsBusyStart = "IsBusyStart";
        
        public static readonly string IsBusyEnd = "IsBusyEnd";
        
        public static readonly string UserLoggedIn = "UserLoggedIn";
        
        public static readonly string UserLoggedOut = "UserLoggedOut";
        
        public static readonly string UserJoined = "UserJoined";        
        
        public static readonly string ShowMenuView = "ShowMenuView";

        public static readonly string ReceiptUpload = "ReceiptUpload";

        public static readonly string UserGaveConsents = "UserGaveConsents";
    }
}
