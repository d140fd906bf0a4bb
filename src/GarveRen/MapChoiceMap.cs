using System.Globalization;
using Alvoro.Interfaces;
using Alvoro.Managers;
using Alvoro.MessagingConstants;
using Xamarin.Forms.Maps;

namespace GarveRen
{
    /// <summary>
    /// Map on which the user taps the location to check. It tells CanIFlyHereMapChoiceDialog
    /// through the message manager when it is ready ("MapReady") and which point was tapped
    /// ("MapCoordinatesSelected", as "latitude,longitude"), and follows the dialog's
    /// "MapTypeChanged" messages.
    /// </summary>
    public class MapChoiceMap : Map
    {
        private readonly IMessageManager _messageManager = new MessageManager();

        public MapChoiceMap()
        {
            _messageManager.Subscribe<string>(this, MessageConstants.MapTypeChanged, MapTypeChanged);
        }

        /// <summary>
        /// Called by the platform once the map has loaded.
        /// </summary>
        public void SendMapReady()
        {
            _messageManager.Send(MessageConstants.MapReady, MessageConstants.MapReady, MessageConstants.MapReady);
        }

        /// <summary>
        /// Called by the platform when the user taps the map: the tapped point becomes the only pin
        /// and is reported to the dialog.
        /// </summary>
        public void SendMapClicked(Position position)
        {
            var latitude = position.Latitude.ToString(CultureInfo.InvariantCulture);
            var longitude = position.Longitude.ToString(CultureInfo.InvariantCulture);

            Pins.Clear();
            Pins.Add(new Pin
            {
                Type = PinType.Place,
                Position = position,
                Label = "Location",
                Address = latitude + ", " + longitude
            });

            _messageManager.Send(MessageConstants.MapCoordinatesSelected, MessageConstants.MapCoordinatesSelected, latitude + "," + longitude);
        }

        private void MapTypeChanged(string sender, string mapType)
        {
            switch (mapType)
            {
                case "STREET":
                    MapType = MapType.Street;
                    break;
                case "HYBRID":
                    MapType = MapType.Hybrid;
                    break;
                default:
                    MapType = MapType.Satellite;
                    break;
            }
        }
    }
}
