// Stand-in for the Facebook SDK for Unity's entry point (Facebook.FB). Init, Login and Graph
// requests answer on a later frame, like the SDK. Login signs in unless FB.RefuseLogin is set
// (for a test of the refused-login path); API("me/photos", POST, ...) posts the form's photo and
// message (the post is logged with its id) and answers {"id":"<post id>"} in Text; a request
// without login, without a photo (or an empty one) or to another path answers an empty Text with an
// Error. A world reset (Scheduler.WorldReset) ends the login and the init.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
    public static class FB
    {
        /// <summary>Set by a test to make the next logins be refused (the user cancels).</summary>
        public static bool RefuseLogin;

        static long _lastPostId = 100000000000000;

        static FB()
        {
            Scheduler.WorldReset += () => IsInitialized = IsLoggedIn = RefuseLogin = false;
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            Scheduler.Later(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null)
                {
                    onInitComplete();
                }
            });
        }

        public static void Login(string scope, FacebookDelegate callback)
        {
            Scheduler.Later(() =>
            {
                FBResult result;
                if (!IsInitialized)
                {
                    result = new FBResult(string.Empty, "FB.Init has not completed");
                }
                else if (RefuseLogin)
                {
                    IsLoggedIn = false;
                    result = new FBResult(string.Empty, "login cancelled by the user");
                }
                else
                {
                    IsLoggedIn = true;
                    result = new FBResult(MiniJSON.Json.Serialize(new Dictionary<string, object>
                    {
                        { "is_logged_in", true },
                        { "granted_scope", scope },
                    }), null);
                }
                Debug.Log("Facebook: login " + (IsLoggedIn ? "granted (" + scope + ")" : "refused"));
                if (callback != null)
                {
                    callback(result);
                }
            });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData)
        {
            Scheduler.Later(() =>
            {
                FBResult result;
                if (!IsLoggedIn)
                {
                    result = new FBResult(string.Empty, "not logged in");
                }
                else if (query != "me/photos" || method != HttpMethod.POST)
                {
                    result = new FBResult(string.Empty, "unsupported Graph request " + method + " " + query);
                }
                else if (formData == null || formData.binaryData.Count == 0 || System.Linq.Enumerable.Any(formData.binaryData.Values, p => p.data.Length == 0))
                {
                    result = new FBResult(string.Empty, "no photo in the request");
                }
                else
                {
                    string postId = (++_lastPostId).ToString();
                    string photo = string.Empty;
                    foreach (var part in formData.binaryData)
                    {
                        photo += " " + part.Value.fileName + " (" + part.Value.data.Length + " bytes)";
                    }
                    string message;
                    formData.fields.TryGetValue("message", out message);
                    Debug.Log("Facebook: posted to me/photos, post id " + postId + ", photo" + photo + ", message \"" + message + "\"");
                    result = new FBResult(MiniJSON.Json.Serialize(new Dictionary<string, object> { { "id", postId } }), null);
                }
                if (result.Error != null)
                {
                    Debug.Log("Facebook: " + method + " " + query + " failed: " + result.Error);
                }
                if (callback != null)
                {
                    callback(result);
                }
            });
        }
    }
}
