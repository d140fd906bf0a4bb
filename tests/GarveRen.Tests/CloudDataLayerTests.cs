/*
 * Tests here drive the data layer's managers directly, with no pages: each test registers a user
 * at the service through AppDriver's Register, builds one or more Device objects, and inserts,
 * syncs and reads back through DatabaseManager and AlvoroMobileClient. Each Device owns a local
 * store in its own subfolder of the test folder and a MobileServiceClient that carries the user's
 * token, so two devices share only what the service holds. Device is both the container and the
 * file manager the managers it builds are given, and Online always reports the network as
 * available. Azurite starts the blob service once per process if nothing already listens, makes
 * the photo container and caches its SAS URL.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Alvoro.Constants;
using Alvoro.DataObjects;
using Alvoro.Interfaces;
using Alvoro.Managers;
using Alvoro.MobileService;
using Alvoro.Models;
using GarveRen.Interfaces;
using GarveRen.Managers;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.Storage;
using Xunit;

namespace GarveRen.Tests
{
    /// <summary>
    /// The data layer as the app drives it: local stores that sync through the cloud service stand-in, sign-in, the
    /// system status, the licence check and photos in Azurite. Every test gets a fresh service folder, so tests that
    /// use the service share one collection and run one at a time.
    /// </summary>
    [Collection("Cloud service")]
    public class CloudDataLayerTests : AppDriver
    {
        [Fact]
        public async Task InsertUpdateAndDeleteTravelFromOneDeviceToAnother()
        {
            var token = Register("pilot@example.com");
            var first = await Device.SignedIn(_folder, "pilot@example.com", token);
            // The service made the user's profile row at sign-up: the first device takes it and changes it.
            await first.Sync();
            var user = first.DatabaseManager.CurrentUser();
            user.Description = "0123";
            await first.AlvoroMobileClient.SaveAsync(user);
            var aircraft = new Aircraft { Description = "Mavic", OwnerId = "pilot@example.com" };
            await first.AlvoroMobileClient.InsertAsync(aircraft);

            Assert.False(string.IsNullOrEmpty(aircraft.Id));
            // The two pending operations are the profile save and the aircraft insert; one sync
            // pushes both and leaves none.
            Assert.Equal(2, first.DatabaseManager.PendingOperations());
            await first.Sync();
            Assert.Equal(0, first.DatabaseManager.PendingOperations());

            // A second Device gets a fresh subfolder, so it starts with an empty store and can
            // only learn the rows by pulling them from the service.
            var second = await Device.SignedIn(_folder, "pilot@example.com", token);
            await second.Sync();
            Assert.Equal("Mavic", second.DatabaseManager.FetchAircraft(aircraft.Id).Description);
            Assert.Equal("0123", second.DatabaseManager.CurrentUser().Description);

            // This is the object the first device inserted, so it keeps the Id checked above, and
            // that Id names the same row on both devices.
            aircraft.Description = "Mavic Air";
            await first.AlvoroMobileClient.SaveAsync(aircraft);
            await first.Sync();
            await second.Sync();
            Assert.Equal("Mavic Air", second.DatabaseManager.FetchAircraft(aircraft.Id).Description);

            await first.AlvoroMobileClient.DeleteAsync(aircraft);
            await first.Sync();
            await second.Sync();
            // The second device's pull removes the deleted row, so FetchAircraft answers null for
            // it.
            Assert.Null(second.DatabaseManager.FetchAircraft(aircraft.Id));
        }

        [Fact]
        public async Task PurgeDropsPendingChanges()
        {
            var token = Register("pilot@example.com");
            var device = await Device.SignedIn(_folder, "pilot@example.com", token);
            await device.AlvoroMobileClient.InsertAsync(new Aircraft { Description = "Mavic", OwnerId = "pilot@example.com" });

            // Purging drops the unpushed insert together with the local rows; RefreshInternalList
            // then reloads the in-memory list, so FetchAircraftList reads the emptied store.
            await device.DatabaseManager.PurgeAsync(typeof(Aircraft));
            await device.DatabaseManager.RefreshInternalList(typeof(Aircraft));

            Assert.Equal(0, device.DatabaseManager.PendingOperations());
            Assert.Empty(device.DatabaseManager.FetchAircraftList());
        }

        [Fact]
        public async Task FailedPullIsPurgedAndTriedOnceMoreWithTheLockFree()
        {
            var token = Register("pilot@example.com");
            // The token gets a prefix so the service refuses this device's calls, and the test
            // expects the sync below to end in Error.
            var device = await Device.SignedIn(_folder, "pilot@example.com", "expired-" + token);
            await device.AlvoroMobileClient.InsertAsync(new Aircraft { Description = "Mavic", OwnerId = "pilot@example.com" });

            var result = await device.ClientSyncManager.SyncWithCloud(typeof(Aircraft), true);

            Assert.Equal(Alvoro.Enumerations.EngagementEnumerations.EngageResult.Error, result);
            // After the failed sync the pending insert is gone and the lock is free again, so a
            // later sync can still engage.
            Assert.Equal(0, device.DatabaseManager.PendingOperations());
            Assert.False(device.LockManager.IsLocked());
        }

        [Fact]
        public void OfTwoThreadsThatFindTheLockFreeOnlyOneEngages()
        {
            // Counts the rounds in which both threads were between Engage and Disengage at the
            // same time.
            var together = 0;
            for (var round = 0; round < 100; round++)
            {
                // Each round gets a new LockManager, so a lock left engaged by one round cannot
                // affect the next.
                var locks = new LockManager();
                var go = false;
                var inside = 0;
                var threads = Enumerable.Range(0, 2).Select(_ => new Thread(() =>
                {
                    // Both threads spin here until go is set, so they call Engage at nearly the
                    // same moment; Volatile.Read makes each pass re-read the flag.
                    while (!Volatile.Read(ref go))
                    {
                    }
                    locks.Engage();
                    // Increment returns the new count, so a value of 2 means the other thread was
                    // already inside.
                    if (Interlocked.Increment(ref inside) > 1)
                        Interlocked.Increment(ref together);
                    // The 5 ms sleep keeps each thread inside long enough for an overlap to show
                    // in the count.
                    Thread.Sleep(5);
                    Interlocked.Decrement(ref inside);
                    locks.Disengage();
                })).ToList();
                threads.ForEach(thread => thread.Start());
                // The 2 ms pause gives both threads time to start and reach the spin before they
                // are released.
                Thread.Sleep(2);
                Volatile.Write(ref go, true);
                threads.ForEach(thread => thread.Join());
            }
            Assert.Equal(0, together);
        }

        [Fact]
        public async Task SystemStatusCountsWhatTheServiceHolds()
        {
            // Registering a second user first means the service holds two users, matching the
            // pilot count of 2 expected below.
            Register("other@example.com");
            var token = Register("pilot@example.com");
            var device = await Device.SignedIn(_folder, "pilot@example.com", token);
            await device.AlvoroMobileClient.InsertAsync(new LoginUser { Email = "pilot@example.com" });
            await device.AlvoroMobileClient.InsertAsync(new Aircraft { Description = "Mavic", OwnerId = "pilot@example.com" });
            await device.AlvoroMobileClient.InsertAsync(new Aircraft { Description = "Phantom", OwnerId = "pilot@example.com" });
            await device.AlvoroMobileClient.InsertAsync(new AircraftFlight { OwnerId = "pilot@example.com", StartTime = DateTime.Now });
            await device.Sync();

            // The counts read below are filled by this fetch, so it must come before the Get
            // calls.
            await device.AlvoroMobileClient.FetchSystemStatusFromCloud();

            Assert.Equal(new long[] { 2, 2, 1 }, new[] { device.AlvoroMobileClient.GetPilotCount(), device.AlvoroMobileClient.GetAircraftCount(), device.AlvoroMobileClient.GetAircraftFlightCount() });
        }

        [Fact]
        public async Task SignUpThenSignInAnswerTheTokenOrTheErrorWords()
        {
            var token = Register("pilot@example.com");

            // A second sign-up with the same e-mail answers the error word instead of a new token.
            Assert.Equal("UserAlreadyExists", SignUpAtService("pilot@example.com"));
            // Signing in answers the same token that the sign-up returned.
            Assert.Equal(token, await SignIn("pilot@example.com", "secret"));
            Assert.Equal("InvalidPassword", await SignIn("pilot@example.com", "wrong"));
            Assert.Equal("InvalidUser", await SignIn("nobody@example.com", "secret"));
        }

        [Theory]
        [InlineData(null, 1)]
        [InlineData(-10, 1)]
        [InlineData(-3, 0)]
        [InlineData(3, 2)]
        public async Task LicenceServerRefusesAndTheStoredDateDecides(int? expiresInDays, short expectedCode)
        {
            var token = Register("pilot@example.com");
            var device = await Device.SignedIn(_folder, "pilot@example.com", token);
            // For example, with 3 the stored date is three days from now and the expected code is
            // 2; with -3 it is three days past and the code is 0; with -10 or no date the code is
            // 1.
            DateTime? storedDate = expiresInDays.HasValue ? DateTime.Now.AddDays(expiresInDays.Value) : (DateTime?)null;
            await device.AlvoroMobileClient.InsertAsync(new LoginUser { Email = "pilot@example.com", SubscriptionExpiresOn = storedDate });
            // UserEmail is static, so it stays set for later code in this process until
            // StartPlatform clears it.
            App.UserEmail = "pilot@example.com";

            // The direct call must throw, which shows the licence server refuses; the fetch that
            // follows leaves the stored date as it was.
            await Assert.ThrowsAnyAsync<Exception>(() => device.DatabaseManager.FetchClientService().InvokeApiAsync<DateTime>("License/CheckVersion2", HttpMethod.Get, new Dictionary<string, string> { { "email", "pilot@example.com" }, { "version2", "" } }));
            await device.AlvoroMobileClient.FetchLatestLicenseExpiryFromServer();

            Assert.Equal(storedDate, device.DatabaseManager.CurrentUser().SubscriptionExpiresOn);
            Assert.Equal(expectedCode, device.DatabaseManager.CheckLicense());
        }

        [Fact]
        public async Task PhotoSavedToTheCloudComesBackFromAzurite()
        {
            // A photo of the largest size the app stores.
            var photo = Enumerable.Range(0, ClientConstants.MaxPhotoSizeInBytes).Select(i => (byte)i).ToArray();
            // The byte cast wraps the values, so byte 256 is 0 again and the photo repeats the
            // values 0 to 255.
            var guid = Guid.NewGuid().ToString();

            // One manager saves and a second one reads, so the photo must come back from the blob
            // service and not from the first manager.
            Assert.True(await new CloudBlobManager(await Azurite.ContainerSas(), new Online()).SaveBlobToCloud(guid, photo));
            var otherDevice = new CloudBlobManager(await Azurite.ContainerSas(), new Online());

            Assert.True(await otherDevice.BlobExistsInCloud(guid));
            Assert.Equal(photo, await otherDevice.LoadBlobFromCloud(guid));
            // A guid that was never saved must report that no blob exists.
            Assert.False(await otherDevice.BlobExistsInCloud(Guid.NewGuid().ToString()));
        }

        private static Task<string> SignIn(string email, string password)
        {
            // The answer is a string: the user's token, or an error word such as InvalidPassword
            // or InvalidUser.
            return new MobileServiceClient(ClientConstants.ServerUrl).InvokeApiAsync<string>("Auth", HttpMethod.Post, new Dictionary<string, string>
            {
                { "email", email }, { "password", password }, { "sourceType", "1" }, { "os", "1" }, { "deviceType", "1" }
            });
        }

        /// <summary>
        /// One phone: its own local store and files, the app's managers joined as the container joins them.
        /// </summary>
        private sealed class Device : IIocContainer, IFileManager
        {
            private readonly string _folder;
            /// <summary>
            /// Kept in memory, so the last known system status lasts only as long as this Device.
            /// </summary>
            private List<string> _systemStatus = new List<string>();

            private Device(string folder)
            {
                _folder = folder;
                Directory.CreateDirectory(folder);
                // AlvoroMobileClient is built first because DatabaseManager takes it. The property
                // initializers for LockManager, MessageManager and NetworkManager run before this
                // body, so they are already set when passed.
                AlvoroMobileClient = new AlvoroMobileClient(this);
                DatabaseManager = new DatabaseManager(AlvoroMobileClient, MessageManager, this);
                ClientSyncManager = new ClientSyncManager(NetworkManager, LockManager, DatabaseManager);
            }

            public IAppContextManager AppContextManager { get; } = new AppContextManager();
            /// <summary>
            /// No manager built in the constructor is given any of the null members.
            /// </summary>
            public IApplicationManager ApplicationManager => null;
            public IAlvoroMobileClient AlvoroMobileClient { get; set; }
            public IClientSyncManager ClientSyncManager { get; }
            public ICommunicationsManager CommunicationsManager => null;
            public IDatabaseManager DatabaseManager { get; }
            public IFileManager FileManager => this;
            public IFlightHelper FlightHelper => null;
            public IGpsManager GpsManager => null;
            public ILegalLocationManager LegalLocationManager => null;
            public ILockManager LockManager { get; } = new LockManager();
            public IMessageManager MessageManager { get; } = new MessageManager();
            public INetworkManager NetworkManager { get; } = new Online();
            public IOperationHelper OperationHelper => null;
            public IPhotoManager PhotoManager => null;
            public IPhotoSyncManager PhotoSyncManager => null;
            public IShareManager ShareManager => null;
            public IToastManager ToastManager => null;
            public IWeatherManager WeatherManager => null;

            public static async Task<Device> SignedIn(string testFolder, string email, string token)
            {
                // The guid in the folder name gives every device its own store, even two devices
                // for the same user in one test.
                var device = new Device(Path.Combine(testFolder, "device-" + Guid.NewGuid().ToString("N")));
                // The client and its signed-in user are set before Initialise, which opens the
                // local store.
                device.DatabaseManager.SetClientService(new MobileServiceClient(ClientConstants.ServerUrl)
                {
                    CurrentUser = new MobileServiceUser(email) { MobileServiceAuthenticationToken = token }
                });
                await device.DatabaseManager.Initialise();
                return device;
            }

            public async Task Sync()
            {
                // Fails the test at once unless the sync reports Successful.
                Assert.Equal(Alvoro.Enumerations.EngagementEnumerations.EngageResult.Successful, await AlvoroMobileClient.SyncWithCloud(false, false, true));
            }

            public string LocalDatabasePath() => Path.Combine(_folder, ClientConstants.LocalDbFilename);
            public void DestroyLocalDatabase() => File.Delete(LocalDatabasePath());
            public List<string> ReadLastKnownSystemStatus() => _systemStatus;
            public void WriteLastKnownSystemStatus(List<string> systemStatus) => _systemStatus = systemStatus;
            /// <summary>
            /// Members that throw make any unexpected use of them fail the test.
            /// </summary>
            public void AddPhotoModification(string guid, string defaultImage) => throw new NotSupportedException();
            public void DestroyLocalCache() => throw new NotSupportedException();
            public WeatherItem ReadLastKnownWeatherStatus() => throw new NotSupportedException();
            public IEnumerable<string> ReadPhotoModifications() => throw new NotSupportedException();
            public void ResetPhotoModificationFile() => throw new NotSupportedException();
            public void SaveAndDisplayPdf(string filename, string contentType, MemoryStream stream) => throw new NotSupportedException();
            public void WriteLastKnownWeatherStatus(WeatherItem weatherItem) => throw new NotSupportedException();
        }

        private sealed class Online : INetworkManager
        {
            /// <summary>
            /// Empty add and remove drop subscribers, since availability never changes.
            /// </summary>
            public event NetworkManager.NetworkAvailabilityChangedEventHandler NetworkAvailabilityChanged { add { } remove { } }
            public bool IsNetworkAvailable => true;
            public bool NetworkAvailability() => true;
        }
    }

    /// <summary>
    /// Azurite's blob service on 127.0.0.1:10000 (started here unless already running, as .ci/run starts it) with the
    /// photo container, and the container's SAS URL, which it also leaves in GARVEREN_BLOB_SAS.
    /// </summary>
    internal static class Azurite
    {
        private const string Account = "garveren";
        /// <summary>
        /// The key is the Base64 of an ASCII text, because storage account keys are given in
        /// Base64.
        /// </summary>
        private static readonly string Key = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("garveren-azurite-key"));
        /// <summary>
        /// Filled once per process; later calls reuse the same URL.
        /// </summary>
        private static string _sas;

        public static async Task<string> ContainerSas()
        {
            if (_sas == null)
            {
                _sas = await StartedContainerSas();
            }
            // Set on every call because AppDriver's constructor clears this variable for each
            // test.
            Environment.SetEnvironmentVariable("GARVEREN_BLOB_SAS", _sas);
            return _sas;
        }

        private static async Task<string> StartedContainerSas()
        {
            // The process is started only when nothing answers on the blob port, so a service
            // started before the tests is reused.
            if (!Listening())
            {
                var root = SourceFile();
                // Walks up from this source file's folder to the first folder holding
                // package.json, where node_modules holds the azurite-blob script.
                while (!File.Exists(Path.Combine(root, "package.json")))
                {
                    root = Path.GetDirectoryName(root);
                }
                var start = new ProcessStartInfo(Path.Combine(root, "node_modules", ".bin", "azurite-blob"),
                    $"--blobHost 127.0.0.1 --blobPort 10000 --location {Path.Combine(Path.GetTempPath(), "garveren-azurite")} --silent --skipApiVersionCheck --loose");
                // AZURITE_ACCOUNTS makes the service accept this account and key, which the
                // connection string below uses.
                start.Environment["AZURITE_ACCOUNTS"] = $"{Account}:{Key}";
                start.RedirectStandardOutput = true;
                start.RedirectStandardError = true;
                var azurite = Process.Start(start);
                // The started process is killed when the test process exits.
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => azurite.Kill();
                // Polls up to 100 times, 100 ms apart, about 10 seconds, then goes on whether or
                // not the port answers.
                for (var tries = 0; tries < 100 && !Listening(); tries++)
                {
                    await Task.Delay(100);
                }
            }
            // BlobEndpoint includes the account name in its path, as the local blob service
            // addresses accounts.
            var account = CloudStorageAccount.Parse($"DefaultEndpointsProtocol=http;AccountName={Account};AccountKey={Key};BlobEndpoint=http://127.0.0.1:10000/{Account};");
            var container = account.CreateCloudBlobClient().GetContainerReference("photos");
            await container.CreateIfNotExistsAsync();
            // The SAS URL is the container's URI followed by the signature's query string,
            // allowing read, write, delete and list for one day.
            return container.Uri + container.GetSharedAccessSignature(new Microsoft.WindowsAzure.Storage.Blob.SharedAccessBlobPolicy
            {
                Permissions = Microsoft.WindowsAzure.Storage.Blob.SharedAccessBlobPermissions.Read | Microsoft.WindowsAzure.Storage.Blob.SharedAccessBlobPermissions.Write
                              | Microsoft.WindowsAzure.Storage.Blob.SharedAccessBlobPermissions.Delete | Microsoft.WindowsAzure.Storage.Blob.SharedAccessBlobPermissions.List,
                SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddDays(1)
            });
        }

        /// <summary>
        /// CallerFilePath fills path with the calling source file's path at build time, so the
        /// search starts where this file sits in the repository.
        /// </summary>
        private static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = null)
        {
            return path;
        }

        private static bool Listening()
        {
            // A refused connection throws SocketException and means nothing listens; the client is
            // disposed either way.
            using (var client = new TcpClient())
            {
                try
                {
                    client.Connect("127.0.0.1", 10000);
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }
        }
    }
}
