/*
 * Computes battery charge statistics once, at construction, from a list of voltage readings, and
 * turns them into display strings for an analytics dialog. The constructor must store the cycles
 * and both voltage limits before CalculateTotals runs, since it reads all three. Only readings
 * whose ChargeDescription is exactly " CHARGED ", spaces included, count as charges. These give
 * the first and last charge dates, the charge count, the voltage gained per charge and charges per
 * week, month and year. Figures that can't be worked out read "Unknown", and nothing is recomputed
 * if the collection or voltages change later.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Alvoro.Models;

namespace Alvoro.ViewModels
{
	public class BatteryChargesAnalyticsDialogViewModel : INotifyPropertyChanged, IDisposable
	{
		private string _averageChargeExerciseRate;
		private string _averageChargesPerMonth;
		private string _averageChargesPerWeek;
		private string _averageChargesPerYear;
		private string _averageVoltagePerCharge;
		private string _firstChargeOn;
		private string _lastChargeOn;
		private string _sinceFirstCharge;
		private string _sinceLastCharge;
		private string _title;
		private string _totalCharges;

		public BatteryChargesAnalyticsDialogViewModel(string title, ObservableCollection<BatteryCycleListItem> batteryCycles, decimal maxVoltage, decimal minVoltage)
		{
			this.Title = title;
			this.BatteryCycles = batteryCycles;
			this.MaxVoltage = maxVoltage;
			this.MinVoltage = minVoltage;

			this.CalculateTotals();
		}

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		public void Dispose()
		{
		}

		#endregion

		#region Public Properties

		public string AverageChargeExerciseRate
		{

			get { return this._averageChargeExerciseRate; }

			set
			{
				if (value == this._averageChargeExerciseRate) return;

				this._averageChargeExerciseRate = value;
				this.NotifyPropertyChanged("AverageChargeExerciseRate");
			}
		}

		public string AverageChargesPerMonth
		{

			get { return this._averageChargesPerMonth; }

			set
			{
				if (value == this._averageChargesPerMonth) return;

				this._averageChargesPerMonth = value;
				this.NotifyPropertyChanged("AverageChargesPerMonth");
			}
		}

		public string AverageChargesPerWeek
		{

			get { return this._averageChargesPerWeek; }

			set
			{
				if (value == this._averageChargesPerWeek) return;

				this._averageChargesPerWeek = value;
				this.NotifyPropertyChanged("AverageChargesPerWeek");
			}
		}

		public string AverageChargesPerYear
		{

			get { return this._averageChargesPerYear; }

			set
			{
				if (value == this._averageChargesPerYear) return;

				this._averageChargesPerYear = value;
				this.NotifyPropertyChanged("AverageChargesPerYear");
			}
		}

		public string AverageVoltagePerCharge
		{

			get { return this._averageVoltagePerCharge; }

			set
			{
				if (value == this._averageVoltagePerCharge) return;

				this._averageVoltagePerCharge = value;
				this.NotifyPropertyChanged("AverageVoltagePerCharge");
			}
		}

		public ObservableCollection<BatteryCycleListItem> BatteryCycles { get; set; }

		public string FirstChargeOn
		{

			get { return this._firstChargeOn; }

			set
			{
				if (value == this._firstChargeOn) return;

				this._firstChargeOn = value;
				this.NotifyPropertyChanged("FirstChargeOn");
			}
		}

		public string LastChargeOn
		{

			get { return this._lastChargeOn; }

			set
			{
				if (value == this._lastChargeOn) return;

				this._lastChargeOn = value;
				this.NotifyPropertyChanged("LastChargeOn");
			}
		}

		/// <summary>
		/// MaxVoltage and MinVoltage bound the battery's range; their difference is the capacity
		/// each charge's voltage gain is measured against.
		/// </summary>
		public decimal MaxVoltage { get; set; }

		public decimal MinVoltage { get; set; }

		public string SinceFirstCharge
		{

			get { return this._sinceFirstCharge; }

			set
			{
				if (value == this._sinceFirstCharge) return;

				this._sinceFirstCharge = value;
				this.NotifyPropertyChanged("SinceFirstCharge");
			}
		}

		public string SinceLastCharge
		{

			get { return this._sinceLastCharge; }

			set
			{
				if (value == this._sinceLastCharge) return;

				this._sinceLastCharge = value;
				this.NotifyPropertyChanged("SinceLastCharge");
			}
		}

		public string Title
		{

			get { return this._title; }

			set
			{
				if (value == this._title) return;

				this._title = value;
				this.NotifyPropertyChanged("Title");
			}
		}

		public string TotalCharges
		{
			get { return this._totalCharges; }

			set
			{
				if (value == this._totalCharges) return;

				this._totalCharges = value;
				this.NotifyPropertyChanged("TotalCharges");
			}
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Callers pass the name as a literal, so renaming a property needs the matching string
		/// changed or bound views stop refreshing.
		/// </summary>
		protected void NotifyPropertyChanged(string propertyName)
		{
			this.PropertyChanged?.Invoke(this,
				new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Method to calculate the view models totals from the battery cycles collection
		/// </summary>
		private void CalculateTotals()
		{
			DateTime? firstChargeDate = null;
			DateTime? lastChargeDate = null;
			decimal totalVoltage = 0;
			decimal previousVoltage = 0;
			decimal maxMinDifference = this.MaxVoltage - this.MinVoltage;

			// Earliest charged reading by VoltageDate, wherever it sits in the collection.
			var firstChargeCycle = this.BatteryCycles.Where(x => x.ChargeDescription == " CHARGED ")
				.OrderBy(x => x.VoltageDate)
				.FirstOrDefault();
			if(firstChargeCycle != null)
			{
				firstChargeDate = firstChargeCycle.VoltageDate;
				this.FirstChargeOn = firstChargeCycle.VoltageDateDescription;

				// Figure out differences between today and first charge.
				TimeSpan difference = DateTime.Now - firstChargeCycle.VoltageDate;
				// Days is whole elapsed days, truncated; months and years divide it by the average
				// month of 30.4375 days and year of 365.25 days, so 61 days reads "61 days (2
				// months / 0.17 years)".
				this.SinceFirstCharge = difference.Days + " days ";
				double months = difference.Days / 30.4375;
				double years = difference.Days / 365.25;
				this.SinceFirstCharge += "(" + months.ToString("0.##", CultureInfo.InvariantCulture) + " months / " + years.ToString("0.##", CultureInfo.InvariantCulture) + " years)";
			}
			else
			{
				this.FirstChargeOn = "Unknown";
				this.SinceFirstCharge = "Unknown";
			}

			// Latest charged reading; with a single charge it is the same reading as the first.
			var lastChargeCycle = this.BatteryCycles.Where(x => x.ChargeDescription == " CHARGED ")
				.OrderBy(x => x.VoltageDate)
				.LastOrDefault();
			if(lastChargeCycle != null)
			{
				lastChargeDate = lastChargeCycle.VoltageDate;
				this.LastChargeOn = lastChargeCycle.VoltageDateDescription;

				// Figure out differences between today and last charge.
				TimeSpan difference = DateTime.Now - lastChargeCycle.VoltageDate;
				this.SinceLastCharge = difference.Days + " days ";
				double months = difference.Days / 30.4375;
				double years = difference.Days / 365.25;
				this.SinceLastCharge += "(" + months.ToString("0.##", CultureInfo.InvariantCulture) + " months / " + years.ToString("0.##", CultureInfo.InvariantCulture) + " years)";
			}
			else
			{
				this.LastChargeOn = "Unknown";
				this.SinceLastCharge = "Unknown";
			}

			int numberOfCharges = 0;
			// Walks readings in collection order, not date order, so each charge's gain is
			// measured against whatever reading precedes it in the list, charged or not.
			foreach(var cycle in this.BatteryCycles)
			{
				if(cycle.ChargeDescription == " CHARGED ")
				{
					numberOfCharges++;

					var voltage = cycle.Voltage - previousVoltage;
					// A previous voltage of zero, which is also the state before the first entry,
					// means there is no baseline, so the gain is taken from MinVoltage; with
					// MinVoltage 11.8 a first entry charged at 12.6 adds 0.8.
					if(previousVoltage == 0M)
					{
						voltage = cycle.Voltage - this.MinVoltage;
					}

					totalVoltage += voltage;
				}

				// Updated for every reading, so the next charge's gain starts from the latest
				// voltage seen.
				previousVoltage = cycle.Voltage;
			}

			// Store the results
			this.TotalCharges = numberOfCharges + " charge";
			// Plural only above one, so zero reads "0 charge".
			if(numberOfCharges > 1)
			{
				this.TotalCharges += "s";
			}

			// Guards both divisions below; gains totalling 1.6 over 2 charges average 0.8 volts,
			// and with MaxVoltage 12.8 and MinVoltage 11.8 that is 80% of capacity per charge.
			if(numberOfCharges == 0 || maxMinDifference == 0M)
			{
				this.AverageVoltagePerCharge = "Unknown";
				this.AverageChargeExerciseRate = "Unknown";
			}
			else
			{
				decimal averageVoltagePerCharge = totalVoltage / numberOfCharges;
				decimal averageChargeExerciseRate = averageVoltagePerCharge / maxMinDifference * 100M;
				this.AverageVoltagePerCharge = averageVoltagePerCharge.ToString("0.##", CultureInfo.InvariantCulture) + " volts / charge";
				this.AverageChargeExerciseRate = averageChargeExerciseRate.ToString("0.##", CultureInfo.InvariantCulture) + "% of capacity / charge";
			}

			// Figure out charges per weeks / months / years values
			if(firstChargeDate != null && lastChargeDate != null && numberOfCharges > 0)
			{
				// Both dates are set exactly when a charged reading exists, so the casts hold
				// here.
				TimeSpan difference = (DateTime)lastChargeDate - (DateTime)firstChargeDate;
				// Whole days between first and last charge; a zero span is raised to one day so
				// the rate divisions stay finite.
				int days = difference.Days;
				if(days < 1) days = 1; // In case we are trying to label the first charge as the last.

				// For 3 charges 14 days apart this gives 1.5 charges / week, 6.52 charges / month
				// and 78.27 charges / year.
				double weeks = days / 7.0;
				double months = days / 30.4375;
				double years = days / 365.25;

				double chargesPerWeek = numberOfCharges / weeks;
				double chargesPerMonth = numberOfCharges / months;
				double chargesPerYear = numberOfCharges / years;

				this.AverageChargesPerWeek =
					chargesPerWeek.ToString("0.##", CultureInfo.InvariantCulture) + " charges / week";
				this.AverageChargesPerMonth =
					chargesPerMonth.ToString("0.##", CultureInfo.InvariantCulture) + " charges / month";
				this.AverageChargesPerYear =
					chargesPerYear.ToString("0.##", CultureInfo.InvariantCulture) + " charges / year";
			}
			else
			{
				// Reached only when no reading counts as a charge.
				this.AverageChargesPerWeek = "Unknown";
				this.AverageChargesPerMonth = "Unknown";
				this.AverageChargesPerYear = "Unknown";
			}
		}

		#endregion
	}
}
