/*
 * Defines enumerations that name stored settings: application configuration, per-device and
 * per-webcam attributes, scene template attributes, YouTube stream fields, media profile fields,
 * and YouTube category and privacy choices. Each member's System.ComponentModel Description holds
 * a text key that code reading the attribute uses instead of the member name. Renaming a member
 * therefore leaves its key unchanged, while editing a Description changes the key. Numbers are
 * positional unless set, and several enums start at 1 or jump between bands.
 */
using System.ComponentModel;
namespace RECentral.REGISTRY
{
    #region public enum REG_CONFIG
    public enum REG_CONFIG
    {
        /// <summary>
        /// Values are positional from 0, so SAVE_FOLDER is 0 and IS_ENABLE_VMR is 17. A member
        /// inserted mid-list shifts every later number, which matters wherever the integer is kept
        /// rather than the Description.
        /// </summary>
        [Description("SaveFolder")]       
        SAVE_FOLDER,
        [Description("WndWidth")]         
        WND_WIDTH,
        [Description("WndHeight")]        
        WND_HEIGHT,
        [Description("WndLeft")]          
        WND_LEFT,
        [Description("WndTop")]           
        WND_TOP,
        [Description("ViewType")]         
        VIEW_TYPE,
        [Description("GroupType")]        
        GROUP_TYPE,
        [Description("MgmtDataBaseDir")]  
        DATABASE,
        [Description("MgmtDirectory")]    
        DIRECTORY,
        [Description("APMode")]           
        AP_MODE,
        [Description("CaptureSource")]   
        CAPTURE_SOURCE,
        [Description("Mute")]             
        MUTE,
        [Description("ScCapMode")]        
        SCCAP_MODE,
        [Description("ScCapSeletion")]    
        SCCAP_SELETION,
        [Description("ScCapAspRatio")]    
        SCCAP_ASPECT_RATIO,
        [Description("IsEnableHDCP")] 
        IS_ENABLE_HDCP,
        [Description("IsEnableDXVA")] 
        IS_ENABLE_DXVA,
        [Description("IsEnableVMR")] 
        IS_ENABLE_VMR,
    }

    #endregion

    #region public enum REG_DEVICEINFO_ATTRIBUTE
    public enum REG_DEVICEINFO_ATTRIBUTE
    {
        /// <summary>
        /// This enum starts at 1, so 0 has no name, and values climb by position to STREAM_PROFILE
        /// at 6.
        /// </summary>
        [Description("RecProfile")]   
        RECORD_PROFILE = 1,
        [Description("RecDefVideoName")] 
        RECORD_DEF_VIDEO_NAME,
        [Description("RecQuality")]   
        RECORD_QUALITY,
        [Description("RecPicTime")]   
        RECORD_PICTIME,
        [Description("RecPicBack")]   
        RECORD_PICBACK,
        [Description("StreamProfile")] 
        STREAM_PROFILE,    
        /// <summary>
        /// STREAM_QUALITY is fixed at 8, leaving 7 unnamed; later members continue 9, 10 and so on
        /// to VIDEO_PREVIEW at 18.
        /// </summary>
        [Description("StreamQuality")] 
        STREAM_QUALITY = 8,    
        [Description("MicName")]       
        MIC_NAME,
        [Description("MicEnable")]    
        MIC_ENABLE,
        [Description("RecAir")]    
        REC_AIR_PAGE,                  
        [Description("StreamDump")]   
        STREAM_DUMP,                    
        [Description("VideoInput")]  
        RECORD_VIDEO_INPUT,
        [Description("AudioInput")]  
        RECORD_AUDIO_INPUT,
        [Description("LiveEditingEnable")]
        LIVEEDITING_ENABLE,
        [Description("MixerMicVolume")] 
        MIXER_MIC_VOLUME,
        [Description("MixerAuxVolume")] 
        MIXER_AUX_VOLUME,
        [Description("VideoPreview")]
        VIDEO_PREVIEW,
    }

    #endregion

    #region public enum REG_WEBCAMINFO_ATTRIBUTE
    public enum REG_WEBCAMINFO_ATTRIBUTE
    {
        /// <summary>
        /// Values start at 1 and run to SC_QUALITY at 6; 0 is unnamed.
        /// </summary>
        [Description("KeyingType")]           
        KEYING_TYPE = 1,
        [Description("CK_Transparency")]      
        CK_TRANSPARENCY,
        [Description("CK_YUV")]               
        CK_YUV,
        [Description("CK_Offset")]            
        CK_OFFSET,
        [Description("SC_Mode")]                
        SC_MODE,
        [Description("SC_Quality")]                
        SC_QUALITY,
    }
    #endregion

    #region public enum SCENETEMPLATEATTRIBUTE
    public enum SCENETEMPLATEATTRIBUTE
    {
        /// <summary>
        /// There are three numeric bands: WIDTH to OPACITY are 0 to 9, ACTIVEWEBCAM to
        /// ENABLESCENETEMPLATE are 101 to 103, and SCENETEMPLATEINDEX to SCENETEMPLATEACTIVECHILD
        /// are 1001 to 1003. OPACITY's explicit 9 equals its position, so it only pins the value.
        /// </summary>
        [Description("Width")]             
        WIDTH = 0,
        [Description("Height")]            
        HEIGHT,
        [Description("Top")]               
        TOP,
        [Description("Left")]              
        LEFT,
        [Description("Index")]             
        INDEX,
        [Description("DisplayName")]       
        DISPLAYNAME,
        /// <summary>
        /// The Description is Type, not the member name, so code keyed by the attribute uses Type
        /// for this member.
        /// </summary>
        [Description("Type")]      
        PIPTYPE,
        [Description("KeepPosition")]         
        KEEPPOSITION,
        [Description("KeepRatio")]         
        KEEPRATIO,
        [Description("Opacity")]           
        OPACITY = 9,

        [Description("ActiveWebCam")]      
        ACTIVEWEBCAM =101, 
        [Description("ActiveSceneTemplate")]     
        ACTIVESCENETEMPLATE,
        [Description("EnableSceneTemplate")]     
        ENABLESCENETEMPLATE,

        [Description("STIndex")]           
        SCENETEMPLATEINDEX = 1001,
        [Description("STName")]           
        SCENETEMPLATENAME,
        [Description("STActiveChild")]    
        SCENETEMPLATEACTIVECHILD ,
    }
    #endregion

    #region public enum STREAMYOUTUBEATTRIBUTE
    public enum STREAMYOUTUBEATTRIBUTE
    {
        /// <summary>
        /// Values run 0 to 7 by position. Descriptions differ from member names (TAG maps to Tags,
        /// ENABLEEMBED to IsEnableEmbed), so any lookup by key must use the Description.
        /// </summary>
        [Description("Title")]      
        TITLE = 0,
        [Description("Description")]
        DESCRIPTION,
        [Description("Tags")]       
        TAG,
        [Description("Category")]   
        CATEGORY,
        [Description("Privacy")]    
        PRIVACY,
        [Description("IsEnableEmbed")]
        ENABLEEMBED,
        [Description("IsEnableDvr")] 
        ENABLEDVR,
        [Description("IsRecordFromStart")]
        RECORDFROMSTART
    }
    #endregion

    #region public enum REG_MEDIA_PROFILE
    public enum REG_MEDIA_PROFILE
    {
        /// <summary>
        /// Here each Description repeats the member name, so the key and the ToString text match;
        /// values run 0 to 4.
        /// </summary>
        [Description("NAME")]        
        NAME = 0,
        [Description("TITLE")]        
        TITLE,
        [Description("DESCRIPTION")] 
        DESCRIPTION,
        [Description("TAG")]         
        TAG,
        [Description("CATEGORY")]     
        CATEGORY
    }
    #endregion

    #region public enum YOUTUBE_CATEGORY_ID
    public enum YOUTUBE_CATEGORY_ID
    {
        /// <summary>
        /// Values are explicit and sparse, so (int)MUSIC is 10. A cast from an unlisted number such
        /// as 3 gives an unnamed value, which Enum.IsDefined can detect.
        /// </summary>
        [Description("LAB_FILM_ANIMATION")]      
        FILM_ANIMATION         = 1,
        [Description("LAB_AUTO_VEHICLES")]      
        AUTO_VEHICLES          = 2,
        [Description("LAB_MUSIC")]      
        MUSIC                  = 10,
        [Description("LAB_PETS_ANIMALS")]      
        PETS_ANIMALS           = 15,
        [Description("LAB_SPORTS")]      
        SPORTS                 = 17,
        [Description("LAB_TRAVEL_EVENTS")]      
        TRAVEL_EVENTS          = 19,
        [Description("LAB_GAMING")]      
        GAMING                 = 20,
        [Description("LAB_PEOPLE_BLOGS")]      
        PEOPLE_BLOGS           = 22,
        [Description("LAB_COMEDY")]      
        COMEDY                 = 23,
        [Description("LAB_ENTERTAINMENT")]      
        ENTERTAINMENT          = 24,
        [Description("LAB_NEWS")]      
        NEWS                   = 25,
        [Description("LAB_DIY_HOWTO")]      
        DIY_HOWTO              = 26,
        [Description("LAB_EDUCATION")]      
        EDUCATION              = 27,
        [Description("LAB_SCIENCE_TECH")]      
        SCIENCE_TECH           = 28,
        [Description("LAB_NONPROFITS_ACTIVISM")]      
        NONPROFITS_ACTIVISM    = 29
    }
    #endregion

    #region public enum YOUTUBE_PRIVACY_TYPE
    public enum YOUTUBE_PRIVACY_TYPE
    {
        /// <summary>
        /// Values are ordered 0 to 2 from PRIVATE to PUBLIC, so an unset field reads as PRIVATE.
        /// </summary>
        [Description("LAB_PRIVATE")]      
        PRIVATE                = 0,
        [Description("LAB_UNLISTED")]      
        UNLISTED               = 1,
        [Description("LAB_PUBLIC")]      
        PUBLIC                 = 2
    }
    #endregion
}
