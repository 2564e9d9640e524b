/*
 * Declares setting and reading color values per VideoColorCtrl and an HDMI index; reads return
 * through ref parameters.
 */
using Controllayer;
namespace RECentral.INTERFACE
{
    public interface IColorSetting
    {	       
        void Set(VideoColorCtrl type, int nValue);		
        bool Get(VideoColorCtrl type, ref COLOR_CTRL objCtrlValue);

        void SetHDMI(int nIndex);
        void GetHDMI(ref int nIndex);
    }
}
