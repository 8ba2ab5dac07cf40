using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Management;

namespace SnsPro
{
    /// <summary>
    /// Base for view models. It raises PropertyChanged and, in DEBUG builds only, checks that
    /// property names exist.
    /// </summary>
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        #region Debugging Aides

        /// <summary>
        /// 선언된 속성이 바인딩엔진에 존재 하는 지에 대한 검사(Active) ,
        /// 디버그 모드에서만 실행됨
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public virtual void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real, public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;

                // Defaults to false, so an unknown name hits Debug.Fail rather than throwing,
                // unless a subclass overrides it.
                if (this.ThrowOnInvalidPropertyName)
                    throw new Exception(msg);
                else
                    Debug.Fail(msg);
            }
        }

        /// <summary>
        /// 선언된 속성이 바인딩엔진에 존재 하는 지에 대한 검사(Passive)
        /// </summary>
        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        #endregion // Debugging Aides

        #region Public Members

        /// <summary>
        /// To Reflect ViewModel From UI , 주의사항 : ProprtyName Is WhiteSpace To reflect Every Property
        /// </summary>
        public virtual void RaisePropertyChanged(string propertyName)
        {
            // The name is verified again in OnPropertyChanged. Both checks are removed from
            // release builds by the Conditional attribute.
            this.VerifyPropertyName(propertyName);
            OnPropertyChanged(propertyName);
        }


        #endregion // Public Members

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.VerifyPropertyName(propertyName);
            // Copying to a local keeps a handler removed on another thread between the check and
            // the call from causing a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;

            if (handler != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        #endregion // INotifyPropertyChanged Members

    }






}
