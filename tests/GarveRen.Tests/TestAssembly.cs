// The app keeps process-wide state (Device.PlatformServices, Application.Current, MessagingCenter, the settings in
// environment variables), so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
