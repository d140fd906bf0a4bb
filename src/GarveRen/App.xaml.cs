using System.Threading.Tasks;
using Alvoro.Constants;
using Alvoro.Interfaces;
using GarveRen.Screens;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GarveRen
{
    /// <summary>
    /// The application: the shared resources, the container and the signed-in user's e-mail.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        #region Constructor

        /// <summary>
        /// Builds the container and shows Login, or resumes the session an earlier sign-in left in
        /// the vault.
        /// </summary>
        public App()
        {
            InitializeComponent();

            IocContainer = new IocContainer();
            IocContainer.DatabaseManager.SetClientService(new MobileServiceClient(ClientConstants.ServerUrl));

            DependencyService.Get<IVaultManager>().GetMobileServiceToken();
            var user = IocContainer.DatabaseManager.FetchClientService().CurrentUser;
            if (user == null)
            {
                MainPage = new Screens.Login(IocContainer);
                return;
            }

            UserEmail = user.UserId;
            var synchroniseStatus = new SynchroniseStatus(IocContainer, true, false, true);
            // With nothing pending it has already gone on to RootPage.
            if (MainPage == null)
                MainPage = synchroniseStatus;
        }

        #endregion

        #region Properties

        /// <summary>
        /// E-mail of the signed-in user, lower case; null when signed out.
        /// </summary>
        public static string UserEmail { get; set; }

        /// <summary>
        /// The container every page is given.
        /// </summary>
        public IIocContainer IocContainer { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Signs the user out: forgets the stored token and the e-mail, drops the local store with its unsynchronised
        /// changes (the next sign-in, perhaps of another account, would push them) and shows Login.
        /// </summary>
        public static Task Login()
        {
            var iocContainer = ((App)Current).IocContainer;
            DependencyService.Get<IVaultManager>().DeleteMobileServiceToken();
            UserEmail = null;
            DependencyService.Get<IFileManager>().DestroyLocalDatabase();
            iocContainer.DatabaseManager.SetClientService(new MobileServiceClient(ClientConstants.ServerUrl));
            iocContainer.DatabaseManager.SetIsInitialised(false);
            Current.MainPage = new Screens.Login(iocContainer);
            return Task.CompletedTask;
        }

        #endregion
    }
}
