/*
 * Holds the localized label texts for a login screen. The constructor fills each public string
 * field by looking up a resource key spelled exactly like the field's name.
 */
using RenvaZo.Core.Models;
using RenvaZo.Core.Util;

namespace RenvaZo.Core.ViewModels
{
    public class LoginControllerViewModel : ViewModelBase
    {
        public string LoginController_Infobox;
        public string LoginController_Loginbutton;
        public string LoginController_CurrentLanguage;
        public string Popup_SelectLanguage;
        public string Misc_Lang_Bokmaal;
        public string Misc_Lang_Nynorsk;
        public string Misc_Lang_English;
        public string Misc_Cancel;
        public string Popup_SelectEnvironment;

        /// <summary>
        /// Runs SetupControls before WireCommands, so every label field is already populated by the
        /// time construction returns.
        /// </summary>
        public LoginControllerViewModel() {
            this.SetupControls();
            this.WireCommands();
        }

        /// <summary>
        /// Sealed override called from the constructor. Each lookup key matches its field name, so
        /// renaming a field does not change which text it receives unless the key string is changed
        /// too.
        /// </summary>
        protected sealed override void SetupControls()
        {
            LoginController_Infobox = getLocalizedString("LoginController_Infobox");
            LoginController_Loginbutton = getLocalizedString("LoginController_Loginbutton");
            LoginController_CurrentLanguage = getLocalizedString("LoginController_CurrentLanguage");
            Popup_SelectLanguage = getLocalizedString("Popup_SelectLanguage");
            Misc_Lang_Bokmaal = getLocalizedString("Misc_Lang_Bokmaal");
            Misc_Lang_Nynorsk = getLocalizedString("Misc_Lang_Nynorsk");
            Misc_Lang_English = getLocalizedString("Misc_Lang_English");
            Misc_Cancel = getLocalizedString("Misc_Cancel");
            Popup_SelectEnvironment = getLocalizedString("Popup_SelectEnvironment");
        }

        private void WireCommands()
        {}
    }
}
