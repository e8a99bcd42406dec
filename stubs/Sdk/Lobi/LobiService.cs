// Stand-in for the Lobi service behind the Lobi SDK bridges (Kayac.Lobi.SDK): the player's account
// and the rankings, which the real service keeps on the device and on its server. Here both are
// kept in PlayerPrefs so that they last across starts, as the game expects (RankingAccessor asks
// for the rank at the title of a later start without signing up again). Replies go to the game on
// a later frame through GameObject.Find(name).SendMessage(method, json), as the SDK's native side
// does.
//
// PlayerPrefs keys: "Lobi.Account.Uid", "Lobi.Account.Name"; "Lobi.Rankings" (JSON list of ranking
// ids); "Lobi.Ranking.<id>" (JSON object: user id -> best score).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Kayac.Lobi.SDK
{
    internal static class LobiService
    {
        /// <summary>The status code of a request that the service refuses (no account).</summary>
        internal const int StatusRefused = 101;

        const string KeyUid = "Lobi.Account.Uid";
        const string KeyName = "Lobi.Account.Name";
        const string KeyRankingIds = "Lobi.Rankings";
        const string KeyRankingPrefix = "Lobi.Ranking.";

        internal static bool IsSignedIn
        {
            get { return PlayerPrefs.HasKey(KeyUid); }
        }

        internal static string Uid
        {
            get { return PlayerPrefs.GetString(KeyUid); }
        }

        internal static string UserName
        {
            get { return PlayerPrefs.GetString(KeyName); }
        }

        /// <summary>Creates an account named after baseName and signs it in.</summary>
        internal static void SignUp(string baseName)
        {
            PlayerPrefs.SetString(KeyUid, Guid.NewGuid().ToString("N"));
            PlayerPrefs.SetString(KeyName, baseName);
        }

        /// <summary>Keeps the score when it beats the user's best in that ranking.</summary>
        internal static void Submit(string rankingId, string uid, long score)
        {
            Dictionary<string, object> bests = ReadBests(rankingId);
            object best;
            if (bests.TryGetValue(uid, out best) && System.Convert.ToInt64(best) >= score)
            {
                return;
            }
            bests[uid] = score;
            PlayerPrefs.SetString(KeyRankingPrefix + rankingId, MiniJSON.Json.Serialize(bests));

            List<object> ids = RankingIds();
            if (!ids.Contains(rankingId))
            {
                ids.Add(rankingId);
                PlayerPrefs.SetString(KeyRankingIds, MiniJSON.Json.Serialize(ids));
            }
        }

        /// <summary>The ids of every ranking that holds a score, in the order they got their first one.</summary>
        internal static List<object> RankingIds()
        {
            var ids = PlayerPrefs.HasKey(KeyRankingIds)
                ? MiniJSON.Json.Deserialize(PlayerPrefs.GetString(KeyRankingIds)) as List<object>
                : null;
            return ids ?? new List<object>();
        }

        /// <summary>The user's best score and rank (1 + number of users with a better best), or
        /// false when the user has no score in that ranking.</summary>
        internal static bool TryGetOrder(string rankingId, string uid, out long score, out long rank)
        {
            Dictionary<string, object> bests = ReadBests(rankingId);
            score = 0;
            rank = 0;
            object mine;
            if (!bests.TryGetValue(uid, out mine))
            {
                return false;
            }
            score = System.Convert.ToInt64(mine);
            rank = 1;
            foreach (object other in bests.Values)
            {
                if (System.Convert.ToInt64(other) > score)
                {
                    rank++;
                }
            }
            return true;
        }

        static Dictionary<string, object> ReadBests(string rankingId)
        {
            string key = KeyRankingPrefix + rankingId;
            var bests = PlayerPrefs.HasKey(key)
                ? MiniJSON.Json.Deserialize(PlayerPrefs.GetString(key)) as Dictionary<string, object>
                : null;
            return bests ?? new Dictionary<string, object>();
        }

        /// <summary>Handles a request on the next frame, as the native SDK does: runs the service's
        /// side (answer) and delivers its JSON (none when it answers null) to the named object's method; a reply whose object
        /// is gone is logged and dropped.</summary>
        internal static void Reply(string objectName, string methodName, Func<object> answer)
        {
            Scheduler.Later(() =>
            {
                object reply = answer();
                if (reply == null)
                {
                    return;
                }
                string json = MiniJSON.Json.Serialize(reply);
                GameObject receiver = GameObject.Find(objectName);
                if (receiver == null)
                {
                    Debug.Log("Lobi: no object named " + objectName + " for the reply " + json);
                    return;
                }
                receiver.SendMessage(methodName, json);
            });
        }
    }
}
