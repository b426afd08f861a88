// Stand-in for the VK Android plugin and VK itself: answers the wrapper object with VK API JSON for the account in account.json.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace com.example.vksuspiciousactivity
{
    public static class VkTokenActivity
    {
        const string TokenKey = "vk_access_token";
        const string NotLoggedIn = "{\"error\":{\"error_code\":5,\"error_msg\":\"User authorization failed: no access_token passed.\"}}";

        public static bool IsLoggedIn()
        {
            return PlayerPrefs.HasKey(TokenKey);
        }

        public static void Login()
        {
            // Login succeeds at once with a random hex token and no user prompt, while VK's real
            // login asks the user to sign in and grant access.
            string token = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(TokenKey, token);
            PlayerPrefs.Save();
            Answer("LogInResponse", "{\"access_token\":\"" + token + "\",\"user_id\":" + Account("profile").GetProperty("id").GetRawText() + ",\"expires_in\":0}");
        }

        public static void Logout()
        {
            PlayerPrefs.DeleteKey(TokenKey);
            PlayerPrefs.Save();
        }

        public static void GetUserProfile()
        {
            Answer("ProfileResponse", IsLoggedIn() ? "{\"response\":[" + Account("profile").GetRawText() + "]}" : NotLoggedIn);
        }

        public static void RequestUserOrigin()
        {
            Answer("UserOriginResponse", IsLoggedIn() ? "1" : "0");
        }

        public static void JoinGroup(string id)
        {
            // The group id is ignored and joining succeeds whenever logged in, unlike VK, which
            // rejects unknown groups.
            Answer("JoinGroupResponse", IsLoggedIn() ? "{\"response\":1}" : NotLoggedIn);
        }

        public static void InviteFriend(string id)
        {
            if (!IsLoggedIn())
                Answer("InviteFriendResponse", NotLoggedIn);
            else if (!Account("friends").EnumerateArray().Any(f => f.GetProperty("id").GetRawText() == id))
                Answer("InviteFriendResponse", "{\"error\":{\"error_code\":15,\"error_msg\":\"Access denied: user " + id + " is not your friend\"}}");
            else
                Answer("InviteFriendResponse", "{\"response\":1}");
        }

        public static void GetFriendList()
        {
            if (!IsLoggedIn())
            {
                Answer("FriendListResponse", NotLoggedIn);
                Answer("FriendListAppUsersResponse", NotLoggedIn);
                return;
            }
            JsonElement friends = Account("friends");
            Answer("FriendListResponse", "{\"response\":{\"count\":" + friends.GetArrayLength() + ",\"items\":" + friends.GetRawText() + "}}");
            Answer("FriendListAppUsersResponse", "{\"response\":" + Account("app_users").GetRawText() + "}");
        }

        public static void PostAchievement(string text, string imageAndLink)
        {
            if (IsLoggedIn())
                Host.Show("VK wall post: " + text + " " + imageAndLink);
        }

        static JsonElement Account(string part)
        {
            using (JsonDocument account = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "stubs", "vk", "account.json"))))
                return account.RootElement.GetProperty(part).Clone();
        }

        static void Answer(string method, string json)
        {
            GameObject.Find("SuspiciousVKWrapper").SendMessage(method, json);
        }
    }
}
