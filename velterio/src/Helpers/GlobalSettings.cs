using System;
using Xamarin.Essentials;

namespace velterio.Helpers
{
    /// <summary>
    /// Each property reads and writes Xamarin.Essentials Preferences under its key constant. If a
    /// key has never been set, the getter returns the default without storing it. Changing a
    /// default therefore changes what existing users see until they save a value.
    /// </summary>
    public static class GlobalSettings
    {
 
        /// <summary>
        /// Key strings are what is stored on the device. Renaming one orphans the value saved under
        /// the old key, and the setting falls back to its default.
        /// </summary>
        const string AutoLoginKey = "auto_login";
        static readonly bool AutoLoginDefault = true;

		const string AutoLogoutKey = "auto_logout";
		static readonly bool AutoLogoutDefault = false;

		const string Allow3gKey = "allow_3g";
        static readonly bool Allow3gDefault = true;

		const string ShowHiddenCatalogsKey = "show_hidden_catalogs";
		static readonly bool ShowHiddenCatalogsDefault = false;

        const string ExternalGPSKey = "use_external_gps";
        static readonly bool ExternalGPSDefault = false;

        const string IgnoreUpdatesKey = "ignore_velterio_updates";
        static readonly bool IgnoreUpdatesDefault = false;

        const string DisableRegFormKey = "disable_registration_form";
        static readonly bool DisableRegFormDefault = false;

        const string StandardIconSizeKey = "standard_icon_size";
        /// <summary>
        /// Evaluated once, when the class is first initialized, so App.DisplayMinLength must
        /// already hold the display size by then. Example: a minimum length of 360 gives 19 + 30 =
        /// 49.
        /// </summary>
        static readonly double StandardIconSizeDefault = 19 + (Math.Round(App.DisplayMinLength/12));

		const string SketchpadResolutionKey = "sketchpad_resolution";
		static readonly double SketchpadResolutionDefault = 1400;

        const string LastConfigCheckKey = "last_config_check";
        /// <summary>
        /// new DateTime() is DateTime.MinValue, so an unset check date compares as older than any
        /// real date.
        /// </summary>
        static readonly DateTime LastConfigCheckDefault = new DateTime();

        const string OldDatabaseHasBeenConvertedKey = "old_database_converted";
        static readonly bool OldDatabaseConvertedDefault = false;

        /// <summary>
        /// Sort settings are stored as plain strings; only these literal defaults are defined here.
        /// </summary>
        const string SortFormsKey = "sort_forms";
        static readonly string SortFormsDefault = "Name";

        const string SortResultsKey = "sort_results";
        static readonly string SortResultsDefault = "Last Used";

        const string SortListsKey = "sort_list";
        static readonly string SortListsDefault = "Name";

        const string OldEntitiesHasBeenConvertedKey = "old_entities_converted";
        static readonly bool OldEntitiesConvertedDefault = false;

        static readonly string MapTypeDefault = "Hybrid";

        const string Version169ConvertedKey = "version_169_converted";

        const string ShowNumbersKey = "show_numbers";

        /// <summary>
        /// Gets or sets a value for automatic login at app start with stored credentials.
        /// </summary>
        public static bool AutoLogin
        {
            get { return Preferences.Get(AutoLoginKey, AutoLoginDefault); }
            set { Preferences.Set(AutoLoginKey, value); }
        }

		/// <summary>
		/// Gets or sets a value for automatic logout.
		/// </summary>
		public static bool AutoLogout
		{
			get { return Preferences.Get(AutoLogoutKey, AutoLogoutDefault); }
			set { Preferences.Set(AutoLogoutKey, value); }
		}

		/// <summary>
		/// Gets or sets a value for whether the ProofStats should use 3g datacalls. If no wifi is available.
		/// </summary>
		public static bool Allow3g
		{
			get { return Preferences.Get(Allow3gKey, Allow3gDefault); }
			set { Preferences.Set(Allow3gKey, value); }
		}

		/// <summary>
		/// Gets or sets a value setting whether to show hidden catalogs
		/// </summary>
		public static bool ShowHiddenCatalogs
		{
			get { return Preferences.Get(ShowHiddenCatalogsKey, ShowHiddenCatalogsDefault); }
			set { Preferences.Set(ShowHiddenCatalogsKey, value); }
		}

        /// <summary>
        /// Gets or sets a value setting whether to use external GPS.
        /// </summary>
        public static bool ExternalGPS
        {
            get { return Preferences.Get(ExternalGPSKey, ExternalGPSDefault); }
            set { Preferences.Set(ExternalGPSKey, value); }
        }
         
        /// <summary>
        /// Gets or sets a value setting whether to ignore updates
        /// </summary>
        public static bool IgnoreUpdates
        {
            get { return Preferences.Get(IgnoreUpdatesKey, IgnoreUpdatesDefault); }
            set { Preferences.Set(IgnoreUpdatesKey, value); }
        }

        /// <summary>
        /// Gets or sets a value setting whether to registration form should be disabled
        /// </summary>
        public static bool DisableRegForm
        {
            get { return Preferences.Get(DisableRegFormKey, DisableRegFormDefault); }
            set { Preferences.Set(DisableRegFormKey, value); }
        }

        /// <summary>
        /// Gets or sets a value percent setting icon size
        /// </summary>
        public static double StandardIconSize
        {
            // The default depends on the display; see StandardIconSizeDefault.
            get { return Preferences.Get(StandardIconSizeKey, StandardIconSizeDefault); }
            set { Preferences.Set(StandardIconSizeKey, value); }
        }

        /// <summary>
        /// Gets or sets a value setting sketchpad resolution
        /// </summary>
        public static double SketchpadResolution
        {
            get { return Preferences.Get(SketchpadResolutionKey, SketchpadResolutionDefault); }
            set { Preferences.Set(SketchpadResolutionKey, value); }
        }

        /// <summary>
        /// Gets or sets a date last checked for configs.
        /// </summary>
        public static DateTime LastConfigCheck
        {
            get { return Preferences.Get(LastConfigCheckKey, LastConfigCheckDefault); }
            set { Preferences.Set(LastConfigCheckKey, value); }
        }

        public static string SortFormsBy
        {
            get { return Preferences.Get(SortFormsKey, SortFormsDefault); }
            set { Preferences.Set(SortFormsKey, value); }
        }
        public static string SortResultsBy
        {
            get { return Preferences.Get(SortResultsKey, SortResultsDefault); }
            set { Preferences.Set(SortResultsKey, value); }
        }
        public static string SortListsBy
        {
            get { return Preferences.Get(SortListsKey, SortListsDefault); }
            set { Preferences.Set(SortListsKey, value); }
        }

        /// <summary>
        /// The default is an inline false here rather than a separate field, so an unset key reads
        /// as not converted.
        /// </summary>
        public static bool Version169Converted
        {
            get { return Preferences.Get(Version169ConvertedKey, false); }
            set { Preferences.Set(Version169ConvertedKey, value); }
        }

        public static bool ShowNumbers
        {
            get { return Preferences.Get(ShowNumbersKey, false); }
            set { Preferences.Set(ShowNumbersKey, value); }
        }

    }
}
