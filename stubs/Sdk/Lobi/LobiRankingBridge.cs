// Stand-in for Kayac.Lobi.SDK.LobiRankingBridge, the Lobi SDK's ranking view. No view is drawn
// here: it logs what the view would show (the player's best and rank in each ranking).
using UnityEngine;

namespace Kayac.Lobi.SDK
{
    public static class LobiRankingBridge
    {
        public static void PresentRanking()
        {
            if (!LobiService.IsSignedIn)
            {
                Debug.Log("Lobi: ranking view (no account; it would ask to sign up)");
                return;
            }
            string shown = string.Empty;
            foreach (object id in LobiService.RankingIds())
            {
                long score, rank;
                if (LobiService.TryGetOrder((string)id, LobiService.Uid, out score, out rank))
                {
                    shown += " [" + id + ": " + LobiService.UserName + " score " + score + ", rank " + rank + "]";
                }
            }
            Debug.Log("Lobi: ranking view" + (shown.Length > 0 ? shown : " (no scores yet)"));
        }
    }
}
