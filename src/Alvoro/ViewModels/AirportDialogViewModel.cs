/*
 * Exposes one airport's details as bindable text for a dialog, alongside a flight position kept as
 * latitude and longitude strings. Assigning the airport item drives the rest: its setter raises a
 * change event, rebuilds the range and airport descriptions, sets HasFrequencies from the
 * frequency count and picks the permission image. Each setter returns early and raises no
 * PropertyChanged event when the new value equals the stored one.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Alvoro.Common.Enumerations;
using Alvoro.DataObjects;
using Alvoro.Helpers;
using Xamarin.Forms;

namespace Alvoro.ViewModels
{
	public class AirportDialogViewModel : INotifyPropertyChanged, IDisposable
	{
		#region Instance Variables

		private string _airportDescription;
		private AirportItem _airportItem;
		private string _flightLatitude;
		private string _flightLongitude;
		private bool _hasFrequencies;
		private bool _isPermissionSelectionVisible;
		private string _rangeDescription;
		/// <summary>
		/// Initial image only; assigning an airport item replaces it with yes.png or no.png.
		/// </summary>
		private string _permissionSwitchImage = "noSubtle.png";

		#endregion

		#region Constructor

		/// <summary>
		/// The airport item is assigned first, so its descriptions, frequency flag and image are
		/// filled before the coordinates are stored; none of them read the coordinates.
		/// </summary>
		public AirportDialogViewModel(string flightLatitude, string flightLongitude, AirportItem airportItem)
		{
			AirportItem = airportItem;
			FlightLatitude = flightLatitude;
			FlightLongitude = flightLongitude;
		}

		#endregion

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		public void Dispose()
		{
		}

		#endregion

		#region Public Properties

		public string AirportDescription
		{
			get => _airportDescription;
			set
			{
				if (value == _airportDescription)
				{
					return;
				}

				_airportDescription = value;
				NotifyPropertyChanged();
			}
		}

		public AirportItem AirportItem
		{
			get => _airportItem;
			set
			{
				if (value == _airportItem)
				{
					return;
				}

				_airportItem = value;
				NotifyPropertyChanged();
				// The item must be non-null from here on, because the descriptions, the frequency
				// count and the permission image all read its members.
				SetDescriptions();
				HasFrequencies = _airportItem.AirportFrequencies.Count > 0;
				SetupPermissionSwitchImage();
			}
		}

		public string FlightLatitude
		{
			get => _flightLatitude;
			set
			{
				if (value == _flightLatitude)
				{
					return;
				}

				_flightLatitude = value;
				NotifyPropertyChanged();
			}
		}

		public string FlightLongitude
		{
			get => _flightLongitude;
			set
			{
				if (value == _flightLongitude)
				{
					return;
				}

				_flightLongitude = value;
				NotifyPropertyChanged();
			}
		}

		public bool HasFrequencies
		{
			get => _hasFrequencies;
			set
			{
				if (value == _hasFrequencies)
				{
					return;
				}

				_hasFrequencies = value;
				NotifyPropertyChanged();
				SetDescriptions();
			}
		}

		public bool IsPermissionSelectionVisible
		{
			get => _isPermissionSelectionVisible;
			set
			{
				if (value == _isPermissionSelectionVisible)
				{
					return;
				}

				_isPermissionSelectionVisible = value;
				NotifyPropertyChanged();
			}
		}

		public string PermissionSwitchImage
		{
			get => _permissionSwitchImage;
			set
			{
				if (value == _permissionSwitchImage)
				{
					return;
				}

				_permissionSwitchImage = value;
				NotifyPropertyChanged();
			}
		}

		public string RangeDescription
		{
			get => _rangeDescription;
			set
			{
				if (value == _rangeDescription)
				{
					return;
				}

				_rangeDescription = value;
				NotifyPropertyChanged();
			}
		}

		#endregion

		#region Public Methods

		public void SetDescriptions()
		{
			// Both figures use two decimals and the current culture's separator, with miles
			// converted by GeoHelper; a range of 12.5 starts the text as "12.50 km (".
			RangeDescription = string.Format("{0:0.00}", _airportItem.RangeInKilometres) + " km (" + string.Format("{0:0.00}", GeoHelper.KilometresToMiles(_airportItem.RangeInKilometres)) + " miles) away";
			// Both branches start with the text AirportEnumerations gives for the airport type and
			// differ only in the with or without scheduled services suffix.
			AirportDescription = _airportItem.HasScheduledServices ? AirportEnumerations.AirportDescription(_airportItem.AirportType) + " with scheduled services" : AirportEnumerations.AirportDescription(_airportItem.AirportType) + " without scheduled services";
		}

		public void SetupPermissionSwitchImage()
		{
			// Runs on each item assignment, so the image follows the item's HavePermission flag.
			PermissionSwitchImage = _airportItem.HavePermission ? "yes.png" : "no.png";
		}

		#endregion

		#region Helper Methods
		// This method is called by the Set accessor of each property.
		// The CallerMemberName attribute that is applied to the optional propertyName
		// parameter causes the property name of the caller to be substituted as an argument.
		protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
		{
			// Does nothing when no handler is subscribed.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
