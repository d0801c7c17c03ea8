/*
 * Maps numeric API error codes to names, with explicit values grouped by range: 10–21 for request
 * headers and authorization, 50 for client deprecation, 100–122 for the user account, 400–406 for
 * receipt upload, and 999 for custom errors.
 */
namespace ClickSnap.Shared.Api.Exceptions
{
    public enum ApiErrorCodes
    {
        /// <summary>
        /// Gaps such as 12 or 119 have no name, but casting such an integer still yields an enum
        /// value, just an unnamed one.
        /// </summary>
        ErrorUserHeaderInvalid = 10,
        ErrorUserHeaderNotSupplied = 11,
        ErrorClientNotAuthenticated = 13,
        ErrorClientNotAuthorised = 14,
        ErrorUserSignatureExpired = 15,
        ErrorAuthSignatureExpired = 16,
        ErrorNoSuchClient = 17,
        ErrorAuthSignatureInvalid = 18,
        ErrorIdentifierHeaderInvalid = 19,
        ErrorMethodRequiresLoggedInUser = 20,
        ErrorUserNotOptedIn = 21,
        ErrorClientDeprecated = 50,
        ArgumentError = 100,
        InvalidRefreshToken = 101,
        Brandfest = 102,
        /// <summary>
        /// This member and IncorrectConfirmationTokenSent share the value 110, so comparing against
        /// either one matches both, and converting 110 to text may give either name.
        /// </summary>
        ErrorUserInvalidSession = 110,
        // The last code of the session block that signs the user out (ArgumentError..this one).
        IncorrectConfirmationTokenSent = 110,
        ErrorUserInvalidCredentials = 111,
        ErrorUserBlocked = 112,
        ErrorUserInvalidEmail = 113,
        ErrorUserEmailExists = 114,
        ErrorUsernameExists = 115,
        ErrorInvalidDob = 116,
        ErrorInvalidGender = 117,
        ErrorInvalidPostcode = 118,
        ErrorRegisterFailure = 120,
        ErrorWelcomeEmailFailure = 121,
        ErrorCobrandUser = 122,
        ErrorReceiptUploadFailed = 400,
        ReceiptImageFormatUnsupported = 401,
        ErrorReceiptAlreadyExists = 402,
        ErrorReceiptPartUploadFailed = 406,
        ErrorCustom = 999
    }
}
