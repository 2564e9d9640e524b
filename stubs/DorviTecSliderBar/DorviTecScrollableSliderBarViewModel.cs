// Stands in for the slider-bar library's view model of a time-line bar (outside assembly
// DorviTecSliderBar): the position, the length and the marks a bar shows and moves.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DorteRo;

namespace DorviTecSliderBar
{
    /// <summary>
    /// Base of the time-shift and live-editing bar view models. The position is kept in seconds
    /// (dValue) and read as a TimeSpan (CurrentTimePosition).
    /// </summary>
    public class DorviTecScrollableSliderBarViewModel : INotifyPropertyChanged
    {
        private double m_dValue = 0;
        private TimeSpan m_tsDuration = TimeSpan.Zero;
        private TimeSpan m_tsMaximumTime = TimeSpan.MaxValue;
        private ObservableCollection<SliderValue> m_obcMarks = new ObservableCollection<SliderValue>();

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string strName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(strName));
            }
        }

        /// <summary>
        /// The bar position in seconds.
        /// </summary>
        public double dValue
        {
            get { return m_dValue; }
            set
            {
                m_dValue = value;
                OnPropertyChanged("dValue");
                OnPropertyChanged("CurrentTimePosition");
            }
        }

        public TimeSpan CurrentTimePosition
        {
            get { return TimeSpan.FromSeconds(m_dValue); }
            set { dValue = value.TotalSeconds; }
        }

        /// <summary>
        /// The length the bar spans; it never exceeds MaximumTime.
        /// </summary>
        public TimeSpan Duration
        {
            get { return m_tsDuration; }
            set
            {
                m_tsDuration = (value > m_tsMaximumTime) ? m_tsMaximumTime : value;
                OnPropertyChanged("Duration");
            }
        }

        public TimeSpan MaximumTime
        {
            get { return m_tsMaximumTime; }
            set
            {
                m_tsMaximumTime = value;
                OnPropertyChanged("MaximumTime");
                if (m_tsDuration > m_tsMaximumTime)
                {
                    Duration = m_tsMaximumTime;
                }
            }
        }

        /// <summary>
        /// The cut marks in time order. They pair up: the block from a mark at an odd index back
        /// to the mark before it is a kept block (its film background is shown).
        /// </summary>
        public ObservableCollection<SliderValue> Marks
        {
            get { return m_obcMarks; }
        }

        /// <summary>
        /// Removes the mark at the same second, or adds the value as a new mark.
        /// </summary>
        public void AddOrRemoveMark(SliderValue value)
        {
            SliderValue existing = m_obcMarks.FirstOrDefault(v => v.nValue == value.nValue);
            if (existing != null)
            {
                m_obcMarks.Remove(existing);
            }
            else
            {
                int nIndex = 0;
                while (nIndex < m_obcMarks.Count && m_obcMarks[nIndex].nValue < value.nValue)
                {
                    nIndex++;
                }
                value.sliderViewModel = this;
                m_obcMarks.Insert(nIndex, value);
            }
            LinkMarks();
        }

        public void RemoveAllMarks()
        {
            m_obcMarks.Clear();
        }

        private void LinkMarks()
        {
            for (int i = 0; i < m_obcMarks.Count; i++)
            {
                m_obcMarks[i].PreviousBlock = (i > 0) ? m_obcMarks[i - 1] : null;
                m_obcMarks[i].FilmBlockBackgroundVisibility = (i % 2 == 1) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
