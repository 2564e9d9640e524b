using System.Collections.Generic;
using System.Collections.ObjectModel;
using DorteRo;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model of the live-edit slider: the slider library's scrollable view model plus the
    /// cut marks the user sets on it.
    /// </summary>
    public class LiveEditingSliderBarViewModel : DorviTecSliderBar.DorviTecScrollableSliderBarViewModel
    {
        private ObservableCollection<SliderValue> m_obcMarks = new ObservableCollection<SliderValue>();

        public IEnumerable<SliderValue> Marks
        {
            get { return m_obcMarks; }
        }

        /// <summary>The slider's value: the current position in seconds.</summary>
        public double dValue
        {
            get { return CurrentTimePosition.TotalSeconds; }
        }

        /// <summary>A mark already set is taken off; any other is added.</summary>
        public void AddOrRemoveMark(SliderValue _mark)
        {
            if (!m_obcMarks.Remove(_mark))
            {
                m_obcMarks.Add(_mark);
            }
        }

        public void RemoveAllMarks()
        {
            m_obcMarks.Clear();
        }
    }
}
