using Prism.Navigation;

namespace velterio.ViewModels.Base
{
    /// <summary>Every page reads what it is given under the one key "navdata".</summary>
    public static class NavigationParametersCreator
    {
        public static INavigationParameters Create(this object navData)
        {
            return new NavigationParameters { { "navdata", navData } };
        }
    }
}
