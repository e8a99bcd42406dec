// Stand-in for Kayac.Lobi.SDK.LobiRankingAPIBridge, the Lobi SDK's ranking requests. Scores are
// kept per ranking id (best per user, see LobiService); answers come on a later frame.
//   SendRanking    -> {"status_code":0}
//   GetRankingList -> {"status_code":0,"result":{"rankings":[{"id":ID,"order":{"score":S,"rank":R}}, ...]}}
//                     one entry per ranking in which the player has a score, with the player's
//                     best S and rank R = 1 + number of users with a better best; no answer
//                     while the player has no score.
// Without an account both answer {"status_code":101}.
using System.Collections.Generic;

namespace Kayac.Lobi.SDK
{
    public static class LobiRankingAPIBridge
    {
        /// <summary>Whose scores a ranking list is made of.</summary>
        public enum RankingRange
        {
            All,
        }

        public static void SendRanking(string gameObjectName, string callbackMethodName, string rankingId, long score)
        {
            LobiService.Reply(gameObjectName, callbackMethodName, () =>
            {
                if (!LobiService.IsSignedIn)
                {
                    return Status(LobiService.StatusRefused);
                }
                LobiService.Submit(rankingId, LobiService.Uid, score);
                return Status(0);
            });
        }

        public static void GetRankingList(string gameObjectName, string callbackMethodName, RankingRange range)
        {
            LobiService.Reply(gameObjectName, callbackMethodName, () =>
            {
                if (!LobiService.IsSignedIn)
                {
                    return Status(LobiService.StatusRefused);
                }
                var rankings = new List<object>();
                foreach (object id in LobiService.RankingIds())
                {
                    long score, rank;
                    if (LobiService.TryGetOrder((string)id, LobiService.Uid, out score, out rank))
                    {
                        rankings.Add(new Dictionary<string, object>
                        {
                            { "id", id },
                            { "order", new Dictionary<string, object> { { "score", score }, { "rank", rank } } },
                        });
                    }
                }
                if (rankings.Count == 0)
                {
                    UnityEngine.Debug.Log("Lobi: the player has no score yet; no ranking list to answer");
                    return null;
                }
                Dictionary<string, object> answer = Status(0);
                answer["result"] = new Dictionary<string, object> { { "rankings", rankings } };
                return answer;
            });
        }

        static Dictionary<string, object> Status(int code)
        {
            return new Dictionary<string, object> { { "status_code", code } };
        }
    }
}
