// Stands in for the phone's own services that Xamarin.Forms and the app ask the platform for: screen facts, system
// resources, the store of Application.Properties, toasts and sharing a screenshot.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Alvoro.Interfaces;
using GarveRen.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GarveRen.Host
{
    /// <summary>
    /// A phone screen: 1080 by 1920 pixels at three pixels a unit.
    /// </summary>
    public sealed class HostDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Screen size in pixels.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        /// <summary>
        /// Screen size in units.
        /// </summary>
        public override Size ScaledScreenSize => new Size(360, 640);

        /// <summary>
        /// Pixels per unit.
        /// </summary>
        public override double ScalingFactor => 3;
    }

    /// <summary>
    /// The platform's resources: none beyond the app's own.
    /// </summary>
    public sealed class HostSystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// Keeps Application.Properties in a file of the app's folder under the user's local application data.
    /// </summary>
    public sealed class HostPropertyStore : IDeserializer
    {
        private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

        /// <summary>
        /// The stored properties; none before the first save.
        /// </summary>
        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            var path = StorePath();
            if (!File.Exists(path))
                return Task.FromResult<IDictionary<string, object>>(null);
            using (var stream = File.OpenRead(path))
            {
                return Task.FromResult<IDictionary<string, object>>((Dictionary<string, object>)Serializer.ReadObject(stream));
            }
        }

        /// <summary>
        /// Stores the properties.
        /// </summary>
        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            using (var stream = File.Create(StorePath()))
            {
                Serializer.WriteObject(stream, new Dictionary<string, object>(properties));
            }
            return Task.CompletedTask;
        }

        private static string StorePath()
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GarveRen");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, "PropertyStore.forms");
        }
    }

    /// <summary>
    /// Toasts, printed.
    /// </summary>
    public sealed class HostToastManager : IToastManager
    {
        /// <summary>
        /// Prints the message.
        /// </summary>
        public void ShortAlert(string message) => HostPlatform.Current.Print("Toast: " + message);
    }

    /// <summary>
    /// Sharing, printed.
    /// </summary>
    public sealed class HostShareManager : IShareManager
    {
        /// <summary>
        /// Prints that a screenshot of the screen on top is shared.
        /// </summary>
        public void ShareScreenShot() => HostPlatform.Current.Print("Share: screenshot of " + HostPlatform.Current.TopScreen()?.GetType().Name);
    }
}
