using RenvaZo.Core.Util;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace RenvaZo.Core.ViewModels {
    /// <summary>
    ///     Base class for the view models.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged {
        /// <summary>
        ///     Identifier for Language property.
        /// </summary>
        public const string LanguageProperty = "Language";

        /// <summary>
        ///     Event is raised whenever a property on the current view model changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected ViewModelBase() {
        }

        protected virtual void OnPropertyChanged(string propName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        ///     Allows overrider to setup all UI controls (Captions, Labels)
        /// </summary>
        protected abstract void SetupControls();

        /// <summary>
        /// Accepts only the exact, case-sensitive names "en", "nb-NO" and "nn-NO"; anything else,
        /// null included, throws AppException and leaves the session unchanged.
        /// </summary>
        public void SetLanguage(string lang) {
            if (lang == "en" || lang == "nb-NO" || lang == "nn-NO") {
                if (lang == "en") {
                    Session.sess.CurrentLanguage = "1033";
                } else if (lang == "nb-NO") {
                    Session.sess.CurrentLanguage = "1044";
                } else if (lang == "nn-NO") {
                    Session.sess.CurrentLanguage = "2068";
                }
                // Must be stored before SetupControls and the status texts, because
                // getLocalizedString reads it to pick the resource culture.
                Session.sess.CurrentCulture = lang;
                // Shared status texts in Constants are refreshed first, so controls and listeners
                // see them in the new language.
                Constants.Sent = getLocalizedString("Message_Status_Sent");
                Constants.SentCorres = getLocalizedString("Message_Status_SentCorres");
                SetupControls();
                OnPropertyChanged(LanguageProperty);
            } else {
                throw new AppException("Unsuported Language");
            }
        }

        public string getLocalizedString(String nameInResourceFile) {
            string text = String.Empty;
            // A null or empty key skips the lookup and returns an empty string.
            if (!String.IsNullOrEmpty(nameInResourceFile)) {
                var resMan = new System.Resources.ResourceManager(typeof(Strings));
                text = resMan.GetString(nameInResourceFile, new CultureInfo(Session.sess.CurrentCulture));
            }
            return text;
        }
    }
}
