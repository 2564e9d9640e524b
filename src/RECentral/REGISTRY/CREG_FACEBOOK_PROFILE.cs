/*
 * Holds Facebook profile settings as plain properties. The constructor calls DefaultValue, which
 * sets every string to empty and nPrivacy to 0. Callers can call DefaultValue again to reset the
 * profile.
 */
namespace RECentral.REGISTRY
{
    public class CREG_FACEBOOK_PROFILE
    {

        public string strDescription { get; set; }
        public int nPrivacy { get; set; }

        public string strAccessToken { get; set; }
        public string strScreenName { get; set; }

        public CREG_FACEBOOK_PROFILE()
        {
            DefaultValue();
        }

        ~CREG_FACEBOOK_PROFILE()
        {
        }

        public void DefaultValue()
        {
            strDescription = "";
            nPrivacy = 0;
            strAccessToken = "";
            strScreenName = "";
        }

    }
}
