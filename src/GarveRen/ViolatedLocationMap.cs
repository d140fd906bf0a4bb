using System.Collections.Generic;
using Alvoro.Interfaces;
using Alvoro.Managers;
using Alvoro.MessagingConstants;
using Xamarin.Forms.Maps;

namespace GarveRen
{
    /// <summary>
    /// Map of the locations a flight violated. ViolatedLocationMapDialog fills
    /// ViolatedLocationMapPins once the map reports "MapReady" and then sends "SetupMapPins",
    /// on which the map shows exactly those pins.
    /// </summary>
    public class ViolatedLocationMap : Map
    {
        private readonly IMessageManager _messageManager = new MessageManager();

        public ViolatedLocationMap()
        {
            _messageManager.Subscribe<string>(this, MessageConstants.SetupMapPins, SetupMapPins);
        }

        /// <summary>
        /// The pilot's position and the violated airports and no-fly zones to show.
        /// </summary>
        public List<ViolatedLocationMapPin> ViolatedLocationMapPins { get; set; }

        /// <summary>
        /// Called by the platform once the map has loaded; tells the dialog it may position the map
        /// and add the pins.
        /// </summary>
        public void SendMapReady()
        {
            _messageManager.Send(MessageConstants.MapReady, MessageConstants.MapReady, MessageConstants.MapReady);
        }

        private void SetupMapPins(string sender, string args)
        {
            Pins.Clear();
            if (ViolatedLocationMapPins == null)
            {
                return;
            }

            foreach (var violatedLocationMapPin in ViolatedLocationMapPins)
            {
                Pins.Add(violatedLocationMapPin.Pin);
            }
        }
    }
}
