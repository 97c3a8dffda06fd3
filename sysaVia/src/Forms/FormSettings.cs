using velterio.Helpers;

namespace sysaVia.Forms
{
    /// <summary>
    /// The form's settings string: flags "[ARQ]" (all questions required), "[ND]" (not
    /// deleteable), "[NDUP]" (not duplicable), "[FDO]" (details open), "[LOU]" (lock on upload)
    /// and the value "LOCKAGE=hours".
    /// </summary>
    public class FormSettings
    {
        public FormSettings(string settings)
        {
            BaseString = settings ?? "";
            AllQuestionsRequired = SettingsHelpers.CaselessContains(BaseString, "[ARQ]");
            NotDeleteable = SettingsHelpers.CaselessContains(BaseString, "[ND]");
            NotDuplicable = SettingsHelpers.CaselessContains(BaseString, "[NDUP]");
            FormDetailsOpen = SettingsHelpers.CaselessContains(BaseString, "[FDO]");
            LockOnUpload = SettingsHelpers.CaselessContains(BaseString, "[LOU]");
            double.TryParse(SettingsHelpers.GetValueForKeyInString("LOCKAGE", BaseString), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var hours);
            MinFileAgeToLockInHours = hours;
        }

        public string BaseString { get; }
        public bool AllQuestionsRequired { get; }
        public bool NotDeleteable { get; }
        public bool NotDuplicable { get; }
        public bool FormDetailsOpen { get; }
        public bool LockOnUpload { get; }
        public double MinFileAgeToLockInHours { get; }
    }
}
