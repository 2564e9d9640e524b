/*
 * Persists per-site upload settings and sign-in values for three video and social sites in the
 * current user's registry, through RegistryAdapter calls keyed by a relative path for each site.
 * Each Get method builds a fresh profile object. For each value it either copies the stored value
 * in, or, when the read yields null, writes the object's initial value back so the entry is
 * seeded. SaveUploadProfile writes only the editable fields of whichever profile type it is given.
 * RemoveRegUploadOauth deletes one site's sign-in values in a fixed order and stops at the first
 * delete that reports false. A shared instance is exposed through Signton.
 */
using System;
using Microsoft.Win32;
using System.ComponentModel;

namespace RECentral.REGISTRY
{
    /// <summary>
    /// Holds no state besides the path strings. Every call goes to the registry, so two calls can
    /// see different values if something else writes in between.
    /// </summary>
    public class CRegistryUploadFileProfile
    {
        /// <summary>
        /// Selects the site in RemoveRegUploadOauth; a value outside these three matches no case
        /// there and yields false.
        /// </summary>
        public enum UPLOADWEB
        {
            [Description("Youtube")]
            YOUTUBE,
            [Description("Facebook")]
            FACEBOOK,
            [Description("Twitter")]
            TWITTER
        }

        protected RegistryKey s_category = Registry.CurrentUser;
        protected string s_path = @"SOFTWARE\DorteRo\RECentralV2\UploadFileProfile";
        /// <summary>
        /// Each of these three paths is the first argument to every read, write and delete for its
        /// site. Changing one moves all of that site's values at once, and the Get methods would
        /// then seed fresh defaults instead of finding the values stored under the old path.
        /// </summary>
        protected string s_pathYoutubeProfile = @"\UploadFileProfile\Youtube";
        protected string s_pathFacebookProfile = @"\UploadFileProfile\Facebook";
        protected string s_pathTwitterProfile = @"\UploadFileProfile\Twitter";

        /// <summary>
        /// Built once during type initialization, before the first access to Signton.
        /// </summary>
        private static CRegistryUploadFileProfile m_profile = new CRegistryUploadFileProfile();
        /// <summary>
        /// Returns that single static instance. The public constructor below still lets callers
        /// create their own, and those behave the same because all data lives in the registry.
        /// </summary>
        public static CRegistryUploadFileProfile Signton
        {
            get { return m_profile; }
        }
        public CRegistryUploadFileProfile()
        {

        }

        /// <summary>
        /// Reads eight values in a fixed order. Any read that comes back null makes the method
        /// write the new profile's initial value for that field instead. So the first call on an
        /// empty key both returns defaults and stores them, and later calls read those stored
        /// copies back. Because reading can write, this is not a pure query.
        /// </summary>
        public CREG_YOUTUBE_PROFILE GetYoutubeProfile()
        {
            CREG_YOUTUBE_PROFILE profile = new CREG_YOUTUBE_PROFILE();

            // Title
            object tagTitle = RegistryAdapter.Read<string>(s_pathYoutubeProfile, "Title");
            // Only null triggers seeding; any non-null result, whatever its content, replaces the
            // profile's initial value.
            if (tagTitle != null)
            {
                profile.strTitle = (string)tagTitle;
            }
            else
            {
                // Seeding stores whatever the freshly constructed profile holds, so what a first
                // run writes depends on how CREG_YOUTUBE_PROFILE initializes this field.
                RegistryAdapter.Write(s_pathYoutubeProfile, "Title", profile.strTitle);
            }

            // Description
            object tagDescription = RegistryAdapter.Read<string>(s_pathYoutubeProfile, "Description");
            if (tagDescription != null)
            {
                profile.strDescription = (string)tagDescription;
            }
            else
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "Description", profile.strDescription);
            }

            // Tags
            object tagTags = RegistryAdapter.Read<string>(s_pathYoutubeProfile, "Tags");
            if (tagTags != null)
            {
                profile.strTags = (string)tagTags;
            }
            else
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "Tags", profile.strTags);
            }

            // Category
            object tagCategory = RegistryAdapter.Read<int?>(s_pathYoutubeProfile, "Category");
            // Numbers are read as int? so a missing value can come back as null. A present value
            // is unboxed to int below; for example, a stored 22 sets nCategory to 22.
            if (tagCategory != null)
            {
                profile.nCategory = (int)tagCategory;
            }
            else
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "Category", profile.nCategory);
            }

            // Privacy
            object tagPrivacy = RegistryAdapter.Read<int?>(s_pathYoutubeProfile, "Privacy");
            if (tagPrivacy != null)
            {
                profile.nPrivacy = (int)tagPrivacy;
            }
            else
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "Privacy", profile.nPrivacy);
            }
            // AccessToken
            object tagAccessToken = RegistryAdapter.Read<string>(s_pathYoutubeProfile, "AccessToken");
            if (tagAccessToken != null)
            {
                profile.strAccessToken = (string)tagAccessToken;
            }
            else
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "AccessToken", profile.strAccessToken);
            }
            // RefreshToken
            object tagRefreshToken = RegistryAdapter.Read<string>(s_pathYoutubeProfile, "RefreshToken");
            if (tagRefreshToken != null)
            {
                profile.strRefreshToken = (string)tagRefreshToken;
            }
            else
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "RefreshToken", profile.strRefreshToken);
            }
            // ScreenName
            object tagScreenName = RegistryAdapter.Read<string>(s_pathYoutubeProfile, "ScreenName");
            if (tagScreenName != null)
            {
                profile.strScreenName = (string)tagScreenName;
            }
            else
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "ScreenName", profile.strScreenName);
            }
            return profile;
        }

        /// <summary>
        /// Same read-or-seed pattern as the Youtube method, over four values: Description, Privacy,
        /// AccessToken and ScreenName.
        /// </summary>
        public CREG_FACEBOOK_PROFILE GetFacebookProfile()
        {
            CREG_FACEBOOK_PROFILE profile = new CREG_FACEBOOK_PROFILE();

            // Description
            object tagDescription = RegistryAdapter.Read<string>(s_pathFacebookProfile, "Description");
            if (tagDescription != null)
            {
                profile.strDescription = (string)tagDescription;
            }
            else
            {
                RegistryAdapter.Write(s_pathFacebookProfile, "Description", profile.strDescription);
            }

            // Privacy
            object tagPrivacy = RegistryAdapter.Read<int?>(s_pathFacebookProfile, "Privacy");
            if (tagPrivacy != null)
            {
                profile.nPrivacy = (int)tagPrivacy;
            }
            else
            {
                RegistryAdapter.Write(s_pathFacebookProfile, "Privacy", profile.nPrivacy);
            }

            // AccessToken
            object tagAccessToken = RegistryAdapter.Read<string>(s_pathFacebookProfile, "AccessToken");
            if (tagAccessToken != null)
            {
                profile.strAccessToken = (string)tagAccessToken;
            }
            else
            {
                RegistryAdapter.Write(s_pathFacebookProfile, "AccessToken", profile.strAccessToken);
            }
            // ScreenName
            object tagScreenName = RegistryAdapter.Read<string>(s_pathFacebookProfile, "ScreenName");
            if (tagScreenName != null)
            {
                profile.strScreenName = (string)tagScreenName;
            }
            else
            {
                RegistryAdapter.Write(s_pathFacebookProfile, "ScreenName", profile.strScreenName);
            }
            return profile;
        }

        /// <summary>
        /// Same read-or-seed pattern over seven values, all read as strings, so no numeric unboxing
        /// happens here.
        /// </summary>
        public CREG_TWITTER_PROFILE GetTwitterProfile()
        {
            CREG_TWITTER_PROFILE profile = new CREG_TWITTER_PROFILE();

            // Description
            object tagDescription = RegistryAdapter.Read<string>(s_pathTwitterProfile, "Description");
            if (tagDescription != null)
            {
                profile.strDescription = (string)tagDescription;
            }
            else
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "Description", profile.strDescription);
            }

            // AccessToken
            object tagAccessToken = RegistryAdapter.Read<string>(s_pathTwitterProfile, "AccessToken");
            if (tagAccessToken != null)
            {
                profile.strAccessToken = (string)tagAccessToken;
            }
            else
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "AccessToken", profile.strAccessToken);
            }
            // AccessTokenSecret
            object tagAccessTokenSecret = RegistryAdapter.Read<string>(s_pathTwitterProfile, "AccessTokenSecret");
            if (tagAccessTokenSecret != null)
            {
                profile.strAccessTokenSecret = (string)tagAccessTokenSecret;
            }
            else
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "AccessTokenSecret", profile.strAccessTokenSecret);
            }
            // OauthToken
            object tagOauthToken = RegistryAdapter.Read<string>(s_pathTwitterProfile, "OauthToken");
            if (tagOauthToken != null)
            {
                profile.strOauthToken = (string)tagOauthToken;
            }
            else
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "OauthToken", profile.strOauthToken);
            }
            // OauthVerifier
            object tagOauthVerifier = RegistryAdapter.Read<string>(s_pathTwitterProfile, "OauthVerifier");
            if (tagOauthVerifier != null)
            {
                profile.strOauthVerifier = (string)tagOauthVerifier;
            }
            else
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "OauthVerifier", profile.strOauthVerifier);
            }
            // UserId
            object tagUserId = RegistryAdapter.Read<string>(s_pathTwitterProfile, "UserId");
            if (tagUserId != null)
            {
                profile.strUserId = (string)tagUserId;
            }
            else
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "UserId", profile.strUserId);
            }
            // ScreenName
            object tagScreenName = RegistryAdapter.Read<string>(s_pathTwitterProfile, "ScreenName");
            if (tagScreenName != null)
            {
                profile.strScreenName = (string)tagScreenName;
            }
            else
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "ScreenName", profile.strScreenName);
            }
            return profile;
        }

        /// <summary>
        /// Takes dynamic so one method serves all three profile types. The is checks pick the
        /// branch, and the member accesses inside are bound at run time. Sign-in values are never
        /// written here, only fields a user edits, so saving cannot overwrite stored tokens. An
        /// object of any other type, or null, matches no branch, and the call returns without
        /// writing.
        /// </summary>
        public void SaveUploadProfile(dynamic _iProfile)
        {
            if (_iProfile is CREG_YOUTUBE_PROFILE)
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "Title", _iProfile.strTitle);
                RegistryAdapter.Write(s_pathYoutubeProfile, "Description", _iProfile.strDescription);
                RegistryAdapter.Write(s_pathYoutubeProfile, "Tags", _iProfile.strTags);
                RegistryAdapter.Write(s_pathYoutubeProfile, "Category", _iProfile.nCategory);
                RegistryAdapter.Write(s_pathYoutubeProfile, "Privacy", _iProfile.nPrivacy);
            }
            else if (_iProfile is CREG_FACEBOOK_PROFILE)
            {
                // Description and Privacy are the only Facebook values saved; AccessToken and
                // ScreenName keep what is stored.
                RegistryAdapter.Write(s_pathFacebookProfile, "Description", _iProfile.strDescription);
                RegistryAdapter.Write(s_pathFacebookProfile, "Privacy", _iProfile.nPrivacy);
            }
            else if (_iProfile is CREG_TWITTER_PROFILE)
            {
                // Only Description is saved for this site; the other six values GetTwitterProfile
                // reads are left as stored.
                RegistryAdapter.Write(s_pathTwitterProfile, "Description", _iProfile.strDescription);
            }
        }

        /// <summary>
        /// Returns true only when every delete whose result is assigned in the chosen branch
        /// reports true. Deletes that already ran are not undone when a later one fails or throws,
        /// so a false result can leave a site partly signed out.
        /// </summary>
        public bool RemoveRegUploadOauth(UPLOADWEB _emWeb)
        {
            // Stays false for an enum value matching no case, so such a call deletes nothing and
            // reports failure.
            bool bResult = false;
            switch (_emWeb)
            {
                case UPLOADWEB.YOUTUBE:
                    try
                    {
                        // Each delete runs only if the previous one returned true; if AccessToken
                        // reports false, ScreenName and RefreshToken stay in place.
                        bResult = RegistryAdapter.Delete(s_pathYoutubeProfile, "AccessToken");
                        if (bResult) bResult = RegistryAdapter.Delete(s_pathYoutubeProfile, "ScreenName");
                        // The refresh token goes too; a sign-in that stored none still counts
                        // as signed out.
                        if (bResult) RegistryAdapter.Delete(s_pathYoutubeProfile, "RefreshToken");
                    }
                    catch (Exception ex)
                    {
                        // Any exception from a delete ends the method at once with false, skipping
                        // this site's remaining deletes.
                        return false;
                    }

                    break;
                case UPLOADWEB.FACEBOOK:
                    try
                    {
                        // Facebook sign-out clears AccessToken and ScreenName, in the same order
                        // as Youtube.
                        bResult = RegistryAdapter.Delete(s_pathFacebookProfile, "AccessToken");
                        // If ScreenName's delete reports false, the result is false even though
                        // AccessToken is already gone.
                        if (bResult) bResult = RegistryAdapter.Delete(s_pathFacebookProfile, "ScreenName");
                    }
                    catch (Exception ex)
                    {
                        return false;
                    }

                    break;
                case UPLOADWEB.TWITTER:
                    try
                    {
                        // Six deletes chained the same way. For example, if OauthToken reports
                        // false, bResult turns false and OauthVerifier, UserId and ScreenName are
                        // left untouched, while AccessToken and AccessTokenSecret are already
                        // removed.
                        bResult = RegistryAdapter.Delete(s_pathTwitterProfile, "AccessToken");
                        if (bResult) bResult = RegistryAdapter.Delete(s_pathTwitterProfile, "AccessTokenSecret");
                        if (bResult) bResult = RegistryAdapter.Delete(s_pathTwitterProfile, "OauthToken");
                        if (bResult) bResult = RegistryAdapter.Delete(s_pathTwitterProfile, "OauthVerifier");
                        if (bResult) bResult = RegistryAdapter.Delete(s_pathTwitterProfile, "UserId");
                        if (bResult) bResult = RegistryAdapter.Delete(s_pathTwitterProfile, "ScreenName");
                    }
                    catch (Exception ex)
                    {
                        return false;
                    }
                    break;
            }
            // Reaching this line means no delete threw; the value is the last delete result
            // assigned in the chosen branch.
            return bResult;
        }
    }


}
