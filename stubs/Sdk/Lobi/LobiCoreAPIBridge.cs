// Stand-in for Kayac.Lobi.SDK.LobiCoreAPIBridge, the Lobi SDK's account requests. Sign-up creates
// an account named after the base name and signs it in; the answer comes on a later frame.
using System.Collections.Generic;

namespace Kayac.Lobi.SDK
{
    public static class LobiCoreAPIBridge
    {
        public static void SignupWithBaseName(string gameObjectName, string callbackMethodName, string baseName)
        {
            LobiService.Reply(gameObjectName, callbackMethodName, () =>
            {
                if (!LobiService.IsSignedIn)
                {
                    LobiService.SignUp(baseName);
                }
                return new Dictionary<string, object>
                {
                    { "status_code", 0 },
                    { "result", new Dictionary<string, object>
                        {
                            { "user", new Dictionary<string, object>
                                {
                                    { "uid", LobiService.Uid },
                                    { "name", LobiService.UserName },
                                }
                            },
                        }
                    },
                };
            });
        }
    }
}
