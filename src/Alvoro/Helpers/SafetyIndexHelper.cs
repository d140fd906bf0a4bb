/*
 * Grades readings against limits and turns the state of a flight's setup into a percentage.
 * LimitBand suits readings where lower is better, and ReverseLimitBand readings where higher is
 * better. SafetyIndexBasedOnWeightAndBand turns either band into weighted points.
 */
using Alvoro.Enumerations;
using Alvoro.Interfaces;

namespace Alvoro.Helpers
{
    public class SafetyIndexHelper : ISafetyIndexHelper
    {
        #region Constructor
        public SafetyIndexHelper()
        {
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Expects positiveLimit no greater than marginalLimit: with limits 20 and 30, a reading of
        /// 20 is WithinLimit, 25 Marginal and 31 OutOfLimit.
        /// </summary>
        public LimitIndication LimitBand(double reading, double marginalLimit, double positiveLimit)
        {
            if (reading <= positiveLimit)
            {
                return LimitIndication.WithinLimit;
            }

            //the band is either marginal or out of limit
            if (reading <= marginalLimit)
            {
                return LimitIndication.Marginal;
            }

            //the reading is out of limit
            return LimitIndication.OutOfLimit;
        }

        /// <summary>
        /// Scores points out of 26. One point each comes from a positive operation type, a location
        /// other than empty or the literal LOCATION, and being online. Three points are always
        /// added. Ten come from a GPS position and ten from a legal location with no problem
        /// establishing it. The percentage is truncated, so the minimum is 11 and six points give
        /// 23.
        /// </summary>
        public int SafetyIndex(short operationType, string location, bool isOnline, bool hasGpsPosition, bool isLegalLocation, bool problemEstablishingIfLegalLocation)
        {
            int runningIndex = 0;
            if (operationType > 0)
            {
                runningIndex++;
            }

            if (!string.IsNullOrEmpty(location))
            {
                if (location != "LOCATION")
                {
                    runningIndex++;
                }
            }

            runningIndex++;
            runningIndex++;
            runningIndex++;

            if (isOnline)
            {
                runningIndex++;
            }

            if (hasGpsPosition)
            {
                runningIndex += 10;
            }

            if (isLegalLocation && !problemEstablishingIfLegalLocation)
            {
                runningIndex += 10;
            }

            return (int)(((double)runningIndex / 26) * 100);
        }

        #endregion
        #region Static Methods
        /// <summary>
        /// Expects positiveLimit above marginalLimit: with limits 10 and 5, readings of 10 or more
        /// are WithinLimit, above 5 but below 10 Marginal, and 5 or less OutOfLimit, since the
        /// marginal test is strict.
        /// </summary>
        public static LimitIndication ReverseLimitBand(double reading, double marginalLimit, double positiveLimit)
        {
            if (reading >= positiveLimit)
            {
                return LimitIndication.WithinLimit;
            }

            //the band is either marginal or out of limit
            if (reading > marginalLimit)
            {
                return LimitIndication.Marginal;
            }

            //the reading is out of limit
            return LimitIndication.OutOfLimit;
        }

        /// <summary>
        /// WithinLimit scores twice the weight, Marginal the weight itself, and OutOfLimit or any
        /// other band 0.
        /// </summary>
        public static double SafetyIndexBasedOnWeightAndBand(int weight, LimitIndication band)
        {
            double result = 0;
            switch (band)
            {
                case LimitIndication.WithinLimit:
                    result = weight * 2;
                    break;
                case LimitIndication.Marginal:
                    result = weight;
                    break;
            }

            return result;
        }


        #endregion
    }
}
