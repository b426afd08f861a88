/*
 * Connects the game to VK through a Java class reached with AndroidJavaClass. Each request starts
 * a coroutine that clears its response field, calls a static Java method, and yields every frame
 * until the matching public string method, such as LogInResponse or ProfileResponse, stores a
 * reply. The coroutine then parses the reply and passes the result to a callback. Each kind of
 * request has one shared field, so two overlapping requests of the same kind wake on the same
 * reply. The Java class is created only outside the editor, and Logout is the only call that
 * checks for that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Facebook.MiniJSON;
using UnityEngine;

public class SuspiciousVKWrapper : MonoBehaviour
{
    /// <summary>
    /// Values match the integers received by UserOriginResponse.
    /// </summary>
    public enum UserOrigin
    {
        Vk = 1,
        Foreign = 0,
        Unknown = -1
    }

    public AndroidJavaClass tokenActivityClass;
    public static SuspiciousVKWrapper instance;

    /// <summary>
    /// Set by CheckUserOriginCo and cleared by UserOriginResponse; the coroutine polls this flag
    /// instead of a response string.
    /// </summary>
    bool waitingForUserOrigin;

    string loginResponse;
    string joinGroupResponse;
    string friendListResponse;
    string friendListAppUsersResponse;
    string inviteFriendResponse;
    string profileResponse;

    UserOrigin userOrigin = UserOrigin.Unknown;

    public string link = "https://vk.com/appYOUR_VK_APP_ID";

    public void GetProfileInfo(Action<VKProfileInfo> callback)
    {
        StartCoroutine(GetProfileInfoCo(callback));
    }

    /// <summary>
    /// A missing key gives an empty string instead of a KeyNotFoundException, so absent profile
    /// fields stay empty.
    /// </summary>
    string GetSafeKey(Dictionary<string, object> dict, string key)
    {
        if (dict.ContainsKey(key))
            return dict[key].ToString();
        else
            return "";
    }

    /// <summary>
    /// Sets defaults, waits for ProfileResponse, then reads the first entry of the response array.
    /// A sex value of "1" gives Female, "2" gives Male, and anything else, including a missing
    /// value, gives Unknown.
    /// </summary>
    public IEnumerator GetProfileInfoCo(Action<VKProfileInfo> callback)
    {
        VKProfileInfo profile = new VKProfileInfo();
        profile.country = "";
        profile.age = 0;
        profile.firstName = "";
        profile.lastName = "";

        profileResponse = null;
        tokenActivityClass.CallStatic("GetUserProfile");

        Debug.Log("Getprofile response wait " + profileResponse);
        while (profileResponse == null)
            yield return null;


        Debug.Log("VKSDK(C#) GetProfileInfo " + profileResponse);
        Dictionary<string, object> dict = Json.Deserialize(profileResponse) as Dictionary<string, object>;
        Dictionary<string, object> resp = dict.ContainsKey("response") ? (dict["response"] as List<object>)[0] as Dictionary<string, object> : new Dictionary<string, object>();
        profile.vkId = GetSafeKey(resp, "id");
        profile.firstName = GetSafeKey(resp, "first_name");
        profile.lastName = GetSafeKey(resp, "last_name");
        string gender = GetSafeKey(resp, "sex");
        switch (gender)
        {
            case "1":
                profile.gender = VKProfileInfo.Gender.Female;
                break;
            case "2":
                profile.gender = VKProfileInfo.Gender.Male;
                break;
            default:
                profile.gender = VKProfileInfo.Gender.Unknown;
                break;
        }

        // The country comes from its title field and stays empty when the value is not an object
        // or has no title.
        if (profileResponse.Contains("country"))
        {
            Dictionary<string, object> country = resp["country"] as Dictionary<string, object>;
            if (country != null && country.ContainsKey("title"))
            {
                profile.country = country["title"] as string;
            }
        }


        try
        {
            // bdate is read as day.month.year, and only the third part is used, so age is the
            // current year minus it regardless of month and day. A date without a year, such as
            // "12.5", makes the parse throw, and age stays 0.
            if (profileResponse.Contains("bdate"))
            {

                string year = resp["bdate"].ToString().Split('.').ElementAtOrDefault(2);
                profile.age = DateTime.Now.Year - int.Parse(year);
            }
        }
        catch (Exception) { }

        Debug.Log("VKSDK(C#) Parsed GetProfileInfo " + profile.firstName + " " + profile.lastName + " " + profile.country +
                  " " + profile.age);
        callback(profile);
    }

    /// <summary>
    /// The first instance found in the scene becomes the static instance. The JNI thread is
    /// attached before the Java class is created.
    /// </summary>
    public void Awake()
    {
        if (instance == null)
            instance = FindObjectOfType<SuspiciousVKWrapper>();

        DontDestroyOnLoad(gameObject);

        if (!Application.isEditor)
        {
            AndroidJNI.AttachCurrentThread();
            tokenActivityClass = new AndroidJavaClass("com.example.vksuspiciousactivity.VkTokenActivity");
        }
    }

    public void GetUserProfile()
    {
        tokenActivityClass.CallStatic("GetUserProfile");
    }


    /// <summary>
    /// On error or timeout, a profile request is scheduled four seconds later through Invoke by
    /// method name, so renaming GetUserProfile stops it without warning. The reply is stored either
    /// way so that LogInCo stops waiting.
    /// </summary>
    public void LogInResponse(string response)
    {
        if (response.StartsWith("error") || response.StartsWith("timeout"))
        {
            this.Invoke("GetUserProfile", 4);
        }
        loginResponse = response;
    }

    public void FriendListResponse(string response)
    {
        friendListResponse = response;
    }

    public void FriendListAppUsersResponse(string response)
    {
        friendListAppUsersResponse = response;
    }

    public void JoinGroupResponse(string response)
    {
        joinGroupResponse = response;
    }

    public void InviteFriendResponse(string response)
    {
        inviteFriendResponse = response;
    }

    /// <summary>
    /// The text is converted to an int and cast, so "1", "0" and "-1" give Vk, Foreign and Unknown.
    /// The flag is cleared only after the conversion.
    /// </summary>
    public void UserOriginResponse(string origin)
    {
        Debug.Log("VKSDK(C#) SetUserOrigin " + origin);
        userOrigin = (UserOrigin) Convert.ToInt32(origin);
        waitingForUserOrigin = false;
    }

    public void ProfileResponse(string response)
    {
        Debug.Log("Get profile response =" + response);
        profileResponse = response;
    }

    public bool isLoggedIn()
    {
        return tokenActivityClass.CallStatic<bool>("IsLoggedIn");
    }

    public void CheckUserOrigin(Action<UserOrigin> callback)
    {
      StartCoroutine(CheckUserOriginCo(callback));
    }

    private IEnumerator CheckUserOriginCo(Action<UserOrigin> callback)
    {
        waitingForUserOrigin = true;
        tokenActivityClass.CallStatic("RequestUserOrigin");

        while (waitingForUserOrigin)
            yield return null;

        callback.Invoke(userOrigin);
    }


    public void LogIn(Action<bool> callback)
    {
        StartCoroutine(LogInCo(callback));
    }

    public void Logout()
    {
        if (!Application.isEditor)
            tokenActivityClass.CallStatic("Logout");
    }

    /// <summary>
    /// Skips the Java login when IsLoggedIn is true. Otherwise success means the reply contains
    /// neither "error" nor "timeout".
    /// </summary>
    public IEnumerator LogInCo(Action<bool> callback)
    {
        if (!isLoggedIn())
        {
            loginResponse = null;
            // login if not logged in
            tokenActivityClass.CallStatic("Login");
            while (loginResponse == null)
                yield return null;

            Debug.Log("LogIn response: " + loginResponse);

            callback(!loginResponse.Contains("error") && !loginResponse.Contains("timeout"));
        }
        else
        {

            Debug.Log("VKSDK(C#) User already logged IN");
            callback(true);
        }
    }

    /// <summary>
    /// Exercises the origin check, group join and achievement post, then invites the first friend
    /// the friend list returns.
    /// </summary>
    void TestFunc()
    {
        CheckUserOrigin(
            (orig) => { Debug.Log("VKSDK(C#) Returned user origin = " + orig); }
        );

        JoinGroup("YOUR_VK_GROUP_ID", (res) => { Debug.Log("VKSDK(C#) JOIN GROUP responded " + res); });
        var data = GlobalStat.upgradesData;
        AchievementDescription achievement = data.achievements["gold_100k"];
        PostAchievement(achievement);

        GetFriendList(friends =>
        { Debug.Log("Inviting friend " + friends[0].id); InviteFriendToGame(friends[0],
                res => { Debug.Log("VKSDK(C#) InviteFriendToGame result " + res); });});
    }

    public void JoinGroup(string groupId, Action<bool> callback)
    {
        StartCoroutine(JoinGroupCo(groupId, callback));
    }

    IEnumerator JoinGroupCo(string groupId, Action<bool> callback)
    {
        joinGroupResponse = null;
        tokenActivityClass.CallStatic("JoinGroup", new object[] { groupId });
        // wait for join group result
        while (joinGroupResponse == null)
            yield return null;

        // Uses the same rule as login: any reply without "timeout" or "error" counts as joined.
        if (joinGroupResponse.Contains("timeout") || joinGroupResponse.Contains("error"))
        {
            callback(false);
        }
        else
        {
            callback(true);
        }
    }

    /// <summary>
    /// Sends two strings: the localized share template filled with the localized achievement name,
    /// and the localized image value followed by a comma and link.
    /// </summary>
    public void PostAchievement(AchievementDescription a)
    {
        tokenActivityClass.CallStatic("PostAchievement",
            new object[]
            {
                string.Format(LocalizationManager.GetString("achievement_fb_share_template"),
                    LocalizationManager.GetString(a.nameStringId)),LocalizationManager.GetString(a.urlVkImage) +  "," + link
            });
    }

    public void InviteFriendToGame(FriendInfo friend, Action<bool> callback)
    {
        StartCoroutine(InviteFriendToGameCo(friend, callback));
    }

    /// <summary>
    /// Friends already in GlobalStat.inst.invitedVkIDs are refused without a Java call. A
    /// successful invite adds the id, so later invites and friend lists skip that friend.
    /// </summary>
    IEnumerator InviteFriendToGameCo(FriendInfo friend, Action<bool> callback)
    {
        bool alreadyInvited = GlobalStat.inst.invitedVkIDs.Any(ID => ID == friend.id);
        if (!alreadyInvited)
        {
            inviteFriendResponse = null;
            tokenActivityClass.CallStatic("InviteFriend", new object[] {friend.id});
            // wait for invite result
            while (inviteFriendResponse == null)
                yield return null;
            if (inviteFriendResponse.Contains("timeout") || inviteFriendResponse.Contains("error"))
            {
                Debug.LogError(inviteFriendResponse);
                callback.Invoke(false);
            }
            else
            {
                GlobalStat.inst.invitedVkIDs.Add(friend.id);
                callback.Invoke(true);
            }
        }
        else
        {
            Debug.Log("Friend " + friend.id + " is already invited;");
            callback.Invoke(false);
        }
    }


    public void GetFriendList(Action<List<FriendInfo>> callback)
    {
        StartCoroutine(GetFriendListCo(callback));
    }

    /// <summary>
    /// Both response fields must be set before parsing, and one more frame is yielded after that.
    /// </summary>
    IEnumerator GetFriendListCo(Action<List<FriendInfo>> callback)
    {
        List<FriendInfo> newFriends = new List<FriendInfo>();
        friendListResponse = null;
        friendListAppUsersResponse = null;
        tokenActivityClass.CallStatic("GetFriendList");
        // wait for friend list result
        while (friendListResponse == null || friendListAppUsersResponse == null)
            yield return null;
        yield return null;
        Debug.Log("VKSDK(C#) FRIEND LIST responded " + friendListResponse);
        Debug.Log("VKSDK(C#) FRIEND LIST app users " + friendListAppUsersResponse);
        // The friends reply holds user objects under response.items, while the app-users reply
        // holds a list of ids under response.
        Dictionary<string, object> dict = Json.Deserialize(friendListResponse) as Dictionary<string, object>;
        Dictionary<string, object> resp = dict["response"] as Dictionary<string, object>;
        List<object> users = resp["items"] as List<object>;

        Dictionary<string, object> appUsersDict = Json.Deserialize(friendListAppUsersResponse) as Dictionary<string, object>;

        List<object> appUserIds = appUsersDict["response"] as List<object>;
        List<string> appUsers = new List<string>();
        foreach (object appUser in appUserIds)
        {
            appUsers.Add(appUser.ToString());
        }

        // Keeps friends who neither use the app nor were invited. With friends 1, 2 and 3, app
        // users [2] and invited [3], only friend 1 is returned.
        foreach (object user in users)
        {
            FriendInfo friend = new FriendInfo();
            Dictionary<string, object> userDict = user as Dictionary<string, object>;

            bool notNew = appUsers.Any(ID => ID == userDict["id"].ToString());
            bool alreadyInvited = GlobalStat.inst.invitedVkIDs.Any(ID => ID == userDict["id"].ToString());
            if (!notNew && !alreadyInvited)
            {
                // The name is first and last name joined by a space, and photoId takes photo_100.
                friend.id = userDict["id"].ToString();
                friend.name = userDict["first_name"].ToString() + " " + userDict["last_name"].ToString();
                friend.photoId = userDict["photo_100"].ToString();
                newFriends.Add(friend);
            }
        }

        foreach (FriendInfo friend in newFriends)
        {
            Debug.Log("VKSDK(C#) can invite: " + friend.id);
        }

        callback(newFriends);
    }
}
