/*
 * Holds YouTube upload defaults and account tokens as plain properties, which the constructor
 * fills through DefaultValue.
 */
namespace RECentral.REGISTRY
{
    public class CREG_YOUTUBE_PROFILE
    {
        public string strTitle { get; set; }
        public string strDescription { get; set; }
        public string strTags { get; set; }
        public int nCategory { get; set; }
        public int nPrivacy { get; set; }

        public string strAccessToken { get; set; }
        public string strScreenName { get; set; }
        public string strRefreshToken { get; set; }

        public CREG_YOUTUBE_PROFILE()
        {
            DefaultValue();
        }

        ~CREG_YOUTUBE_PROFILE()
        {
        }

        public void DefaultValue()
        {
            strTitle = "";
            strDescription = "";
            strTags = "";
            // The category starts at 1 while privacy starts at 0; the other strings assigned here
            // start empty.
            nCategory = 1;
            nPrivacy = 0;
            strAccessToken = "";
            strScreenName = "";
        }

    }
}
