namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// The digits of an HHH:MM:SS display, one decimal digit each.
    /// </summary>
    public class CUITime
    {
        public int HourHundreds { get; set; }
        public int HourTens { get; set; }
        public int HourUnits { get; set; }
        public int MinuteTens { get; set; }
        public int MinuteUnits { get; set; }
        public int SecondTens { get; set; }
        public int SecondUnits { get; set; }
    }

    /// <summary>
    /// Which group of capture-page info texts to refresh.
    /// </summary>
    public enum REFRESH_TEXT_INFO
    {
        FOR_ALL,
        FOR_SOURCE,
        FOR_REC,
        FOR_AIR
    }

    /// <summary>
    /// Page indices held (as long) in the headers of the record/air tab items.
    /// </summary>
    public enum CONFIG_PAGE_INDEX
    {
        RECORD_INDEX,
        AIR_INDEX
    }
}
