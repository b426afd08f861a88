// Stand-in for the PlayFab game server client: the requests and results of the calls the game makes.
namespace PlayFab.ClientModels
{
    public class LoginWithAndroidDeviceIDRequest
    {
        public string TitleId;
        public string AndroidDevice;
        public bool CreateAccount;
        public string AndroidDeviceId;
        public string OS;
    }

    public class LoginWithIOSDeviceIDRequest
    {
        public bool CreateAccount;
        public string TitleId;
        public string DeviceId;
    }

    public class ValidateGooglePlayPurchaseRequest
    {
        public string CurrencyCode;
        public uint PurchasePrice;
        public string ReceiptJson;
        public string Signature;
    }

    public class ValidateIOSReceiptRequest
    {
        public string CurrencyCode;
        public int PurchasePrice;
        public string ReceiptData;
    }

    /// <summary>
    /// Empty in this stub; PlayFab's LoginResult carries the player's PlayFabId and SessionTicket.
    /// </summary>
    public class LoginResult
    {
    }

    public class ValidateGooglePlayPurchaseResult
    {
    }

    public class ValidateIOSReceiptResult
    {
    }
}
