/*
 * Holds the repeatable section and file passed in when a subform page opens, both read from the
 * "navdata" navigation parameter in Initialize. When that value is null, it raises RefreshAll
 * instead so a listener can reload. A value of any other type changes nothing.
 */
using Acr.UserDialogs;
using Prism.Navigation;
using velterio;
using velterio.Services;
using velterio.Services.Dialog;
using velterio.ViewModels.Base;
using velterio.ViewModels.Navigation;
using Prism.Commands;
using velterio.Common;
using Xamarin.Forms;
using Prism.Services;
using SQLite;
using System;
using sysaVia.Files;
using sysaVia.Forms;

namespace velterio.ViewModels
{
    public class Cat3SubformPageViewModel : ViewModelBase, IInitialize
    {
        private FileBase _file;
        private RepeatableSection _section;

        public Cat3SubformPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
        }

        public FileBase File
        {
            get => _file;
            // The setter is private, so only Initialize assigns the file and the section.
            private set => SetProperty(ref _file, value);
        }

        public RepeatableSection Section
        {
            get => _section; 
            private set => SetProperty(ref _section, value);
        }

        public event EventHandler RefreshAll;

        public void Initialize(INavigationParameters parameters)
        {
            var navData = parameters["navdata"];
            if (navData == null)
            {
                // Nothing is assigned on this path, so Section and File keep whatever they held
                // before.
                RefreshAll?.Invoke(this, EventArgs.Empty);
                return;
            }

            if (navData is Cat3SubformPageNavData data)
            {
                Section = data.Section;
                File = data.File;
            }
        }
    }
}
