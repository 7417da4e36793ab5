// Stand-ins for PlayFab's PlayFabError and PlayFabErrorCode: what the stand-in backend hands to a
// call's error callback. The numbers are this stand-in's own, except where the game's receipt
// checks compare raw numbers: 1000, 1021 and 1022 are in every one of their "receipt failed" lists,
// 1123 in none.
namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        InvalidParams = 1000,
        AccountNotFound = 1001,
        InvalidReceipt = 1021,
        ReceiptAlreadyUsed = 1022,
        ServiceUnavailable = 1123,
        NotAuthenticated = 1200,
        InvalidSessionTicket = 1201,
        ExpiredAuthToken = 1202,
        LinkedIdentifierAlreadyClaimed = 1300,
        AccountAlreadyLinked = 1301,
        InsufficientFunds = 1302
    }

    public class PlayFabError
    {
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
    }
}
