/*
 * Holds Twitter account data and OAuth tokens as plain properties. The constructor calls
 * DefaultValue, so no property starts out null. DefaultValue sets all seven strings to empty and
 * can be called again to clear a stored profile.
 */
namespace RECentral.REGISTRY
{
    public class CREG_TWITTER_PROFILE
    {
        public string strDescription { get; set; }
        public string strScreenName { get; set; }
        public string strUserId { get; set; }

        public string strOauthToken { get; set; }
        public string strOauthVerifier { get; set; }
        public string strAccessToken { get; set; }
        public string strAccessTokenSecret { get; set; }

        public CREG_TWITTER_PROFILE()
        {
            DefaultValue();
        }

        ~CREG_TWITTER_PROFILE()
        {
        }

        public void DefaultValue()
        {
            strDescription = "";
            strScreenName = "";
            strUserId = "";
            strOauthToken = "";
            strOauthVerifier = "";
            strAccessToken = "";
            strAccessTokenSecret = "";
        }

    }
}
