/*
 * Wraps one CPIPModel for data binding and becomes the DataContext of the model's window. It
 * forwards the check state and the content to the model, raising a change notification after each
 * set, and exposes the image URI read-only. Every member copes with a null model by returning a
 * default and ignoring sets.
 */
using System;
using VIEW.WINDOW;

namespace VIEWMODELS.VIEWMODEL
{
    public class CPIPViewModel : ViewModel, IDisposable
    {
        #region Members model
        private CPIPModel m_PIPModel;
        public CPIPModel PIPModel
        {
            get
            {
                return m_PIPModel;
            }
        }
        #endregion

        #region Members ViewModel
        public bool bIsChecked
        {
            get
            {
                if (IsNullModel)
                {
                    return false;
                }
                return m_PIPModel.bIsChecked;
            }

            set
            {
                // The model's setter runs first, which may queue a preview or change the window's
                // visibility, and only then is the notification raised.
                if (IsNullModel)
                {
                    return;
                }
                m_PIPModel.bIsChecked = value;
                OnPropertyChanged("bIsChecked");
            }
        }

        public string strContent
        {
            get
            {
                if (IsNullModel)
                {
                    return string.Empty;
                }
                return m_PIPModel.strContent;
            }

            set
            {
                if (IsNullModel)
                {
                    return;
                }
                m_PIPModel.strContent = value;
                OnPropertyChanged("strContent");
            }
        }

        /// <summary>
        /// True only when the constructor was given null, since nothing else assigns the model.
        /// </summary>
        private bool IsNullModel
        {
            get
            {
                bool bIsNull = false;
                if (null == m_PIPModel)
                {
                    bIsNull = true;
                }

                return bIsNull;
            }
        }

        /// <summary>
        /// Read-only pass-through; no notification is raised here when the model's URI changes.
        /// </summary>
        public Uri ImgUri
        {
            get
            {
                if (IsNullModel)
                {
                    return null;
                }
                return m_PIPModel.ImgUri;
            }
        }

        #endregion

        public CPIPViewModel(CPIPModel _Model)
        {
            if (null == _Model)
            {
                return;
            }

            m_PIPModel = _Model;

            // Bindings in the window resolve against this view model rather than against the
            // model.
            m_PIPModel.PIPWindow.DataContext = this;
        }

        ~CPIPViewModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Disposing closes the model's window. CListPIPViewModel disposes the model directly
            // instead, and the model copes with a repeated Dispose.
            if (isDisposing && null != m_PIPModel)
            {
                m_PIPModel.Dispose();
            }
        }
    }
}
