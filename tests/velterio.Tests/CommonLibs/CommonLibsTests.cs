/*
 * Tests shared UI and service pieces. The Counter control's data text is parsed into rows and
 * written back after a row's button is clicked. A notification service built on
 * NotificationServiceBase adds and removes tags once and routes taps by their "screen" metadata.
 * ErrorLogger passes an exception and its properties through to the crash log. Nested stubs
 * provide the Prism application, colours, icon sizes, an in-memory registration store and a tap
 * handler that records its calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Microsoft.Azure.NotificationHubs;
using miroTro;
using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using velterio.Common.UI.Controls.Counter;
using velterio.Common.UI.Services;
using velterio.Logger.ErrorLogger;
using velterio.Services.Dialog;
using Xamarin.Forms;
using Xunit;

namespace velterio.Tests.CommonLibs
{
    public class CommonLibsTests
    {
        [Fact]
        public void A_counter_reads_its_data_text_into_rows_and_writes_each_count_back()
        {
            // Built first so that a Prism application with the registrations in RegisterTypes
            // exists when the Counter is made.
            _ = new CounterHostApp();
            var counter = new Counter();

            // "bad" has no '=' and "plums=x" has no number, so only apples and pears become rows;
            // "pears= 1" still reads as 1.
            counter.SetValue(Counter.DataProperty, "apples=3;bad;pears= 1;plums=x");
            var rows = counter.Children.OfType<DeletableLabeledCounter>().ToList();
            // Clicks the last button of the pears row's counter, which the assert below shows
            // raises the count from 1 to 2.
            rows[1].Children.OfType<CounterControl>().Single().Children.OfType<Button>().Last().SendClicked();

            Assert.Equal(2, rows.Count);
            // The written text holds only the parsed rows, without the space and the dropped
            // entries.
            Assert.Equal("apples=3;pears=2", counter.GetValue(Counter.DataProperty));
        }

        [Fact]
        public async Task Notification_tags_are_added_and_removed_once_and_a_tap_goes_to_the_handler_of_its_screen()
        {
            var service = new HubNotificationService();

            await service.UpdateTagRegistration(12);
            // A second registration of the same id does not add a duplicate tag.
            await service.UpdateTagRegistration(12);
            Assert.Equal(new[] { "12" }, service.Saved.Tags);
            await service.RemoveTagRegistration(12);
            Assert.Empty(service.Saved.Tags);

            service.RegisterNotificationTappedHandler("results", typeof(RecordingTapHandler));
            // A type that is not a tap handler is registered under "ignored"; tapping that screen
            // records nothing.
            service.RegisterNotificationTappedHandler("ignored", typeof(string));
            await service.HandleNotificationTappedAsync(new Notification { MetaData = new Dictionary<string, string> { ["screen"] = "results", ["id"] = "5" } });
            await service.HandleNotificationTappedAsync(new Notification { MetaData = new Dictionary<string, string> { ["screen"] = "ignored" } });
            // A notification without a "screen" key reaches no handler.
            await service.HandleNotificationTappedAsync(new Notification { MetaData = new Dictionary<string, string> { ["id"] = "6" } });

            // Taps is static, so this relies on no other test adding to it.
            Assert.Equal("5", Assert.Single(RecordingTapHandler.Taps)["id"]);
        }

        [Fact]
        public void The_error_logger_passes_the_exception_and_its_properties_on_to_crash_reporting()
        {
            // Each property pair shows up in the log as "key = value".
            new ErrorLogger().ReportError(new InvalidOperationException("upload failed"), ("fileId", "42"), ("formId", "7"));

            var log = File.ReadAllText(Crashes.LogFilePath);
            Assert.Contains("upload failed", log);
            Assert.Contains("fileId = 42", log);
            Assert.Contains("formId = 7", log);
        }

        class CounterHostApp : PrismApplication
        {
            /// <summary>
            /// No platform initializer is passed.
            /// </summary>
            public CounterHostApp() : base(null)
            {
            }

            protected override void RegisterTypes(IContainerRegistry containerRegistry)
            {
                containerRegistry.RegisterInstance<IIconSizeAccessor>(new IconSizes());
                containerRegistry.RegisterInstance<IColorAccessor>(new Colors());
                containerRegistry.Register<IDialogService, DialogService>();
            }

            /// <summary>
            /// Left empty so that starting the app navigates nowhere.
            /// </summary>
            protected override void OnInitialized()
            {
            }
        }

        class Colors : IColorAccessor
        {
            public Color ToolbarColor => Color.Blue;
            public Color BackgroundColor => Color.White;
            public Color SeperatorLineColor => Color.Gray;
            public Color UnansweredBackgroundColor => Color.White;
            public Color AnsweredBackgroundColor => Color.White;
            public Color AnswerTextColor => Color.Black;
            public Color QuestionTextColor => Color.Black;
            public Color QuestionBriefColor => Color.Gray;
            public Color FormDetailsBackgroundColor => Color.White;
            public Color OverlayColor => Color.Gray;
        }

        class IconSizes : IIconSizeAccessor
        {
            public double StandardIconSize => 30;
            public int RowHeight => 40;
        }

        /// <summary>
        /// Keeps the device's registration in memory, as a platform's notification service keeps it
        /// in its settings.
        /// </summary>
        class HubNotificationService : NotificationServiceBase
        {
            /// <summary>
            /// Starts with an empty registration, so the first tag update begins with no tags.
            /// </summary>
            public RegistrationDescription Saved = new DeviceRegistration();

            public HubNotificationService() : base(new Lazy<velterio.Common.ErrorLogger.IErrorLogger>(() => new ErrorLogger()), null)
            {
            }

            public override Task<bool> RegisterPnsAsync(string pnsHandle) => Task.FromResult(true);
            /// <summary>
            /// Creates the registered type through its parameterless constructor and casts the
            /// result to a handler.
            /// </summary>
            protected override INotificationTappedHandler ResolveTapped(Type type) => (INotificationTappedHandler)Activator.CreateInstance(type);
            /// <summary>
            /// Together with GetRegistration, this keeps the registration in this field instead of
            /// platform settings.
            /// </summary>
            protected override void SaveRegistration(RegistrationDescription registrationDescription) => Saved = registrationDescription;
            protected override RegistrationDescription GetRegistration() => Saved;
        }

        class DeviceRegistration : RegistrationDescription
        {
        }

        class RecordingTapHandler : INotificationTappedHandler
        {
            /// <summary>
            /// Static because the service creates a new handler instance for each tap.
            /// </summary>
            public static readonly List<IDictionary<string, string>> Taps = new List<IDictionary<string, string>>();

            public Task HandleNotificationAsync(IDictionary<string, string> metaData)
            {
                Taps.Add(metaData);
                return Task.CompletedTask;
            }
        }
    }
}
