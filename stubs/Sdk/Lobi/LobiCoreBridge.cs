// Stand-in for Kayac.Lobi.SDK.LobiCoreBridge, the Lobi SDK's account state: signed in once a
// sign-up has been answered (see LobiService).
namespace Kayac.Lobi.SDK
{
    public static class LobiCoreBridge
    {
        public static bool IsSignedIn()
        {
            return LobiService.IsSignedIn;
        }
    }
}
