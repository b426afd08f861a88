// Stand-in for the PlayFab game server client: logins succeed, receipt validation always refuses.
using System;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public enum PlayFabErrorCode
    {
        InvalidReceipt
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
    }

    public static class PlayFabClientAPI
    {
        /// <summary>
        /// Callbacks here run before the call returns, and the request and customData are never
        /// read; PlayFab's own calls answer later, after a web request.
        /// </summary>
        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData)
        {
            resultCallback(new LoginResult());
        }

        public static void LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData)
        {
            resultCallback(new LoginResult());
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData)
        {
            errorCallback(Refusal());
        }

        public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request, Action<ValidateIOSReceiptResult> resultCallback, Action<PlayFabError> errorCallback, object customData)
        {
            errorCallback(Refusal());
        }

        static PlayFabError Refusal()
        {
            return new PlayFabError { Error = PlayFabErrorCode.InvalidReceipt, ErrorMessage = "Receipt is not valid" };
        }
    }
}
