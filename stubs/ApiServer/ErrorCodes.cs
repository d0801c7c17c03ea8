// Stand-in for the app's API server (listens on 127.0.0.1 only): the error codes it answers
// with, the same numbers as the app's ApiErrorCodes.
namespace ClickSnap.Stubs.Api
{
    public static class ErrorCodes
    {
        public const int UserHeaderInvalid = 10;
        public const int ClientNotAuthenticated = 13;
        public const int UserSignatureExpired = 15;
        public const int AuthSignatureExpired = 16;
        public const int NoSuchClient = 17;
        public const int AuthSignatureInvalid = 18;
        public const int MethodRequiresLoggedInUser = 20;
        public const int ClientDeprecated = 50;
        public const int UserInvalidSession = 110;
        public const int UserInvalidCredentials = 111;
        public const int UserInvalidEmail = 113;
        public const int UserEmailExists = 114;
        public const int RegisterFailure = 120;
        public const int ReceiptUploadFailed = 400;
        public const int ReceiptAlreadyExists = 402;
        public const int ReceiptPartUploadFailed = 406;
        public const int Custom = 999;
    }
}
