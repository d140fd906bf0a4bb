/*
 * Maps battery chemistry codes to names and works out a pack's full and empty voltage from its
 * chemistry and cell count. It then turns a measured voltage into a charge percentage, an icon
 * file name and a colour name. GetMaxMinVoltageBasedOnType produces the minimum and maximum that
 * GetVoltagePercentage, GetBatteryImage and GetVoltageColor take as bounds, and the last two
 * bucket the percentage into 20-point bands. The safety-advice methods share no state: each
 * per-chemistry builder creates a new list, has one Add* method append the shared bullets, then
 * appends any chemistry-specific lines. The only shared state is the static BatteryTypes table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvoro.Helpers
{
    /// <summary>
    /// Stateless apart from BatteryTypes, so every method can be called directly without any setup
    /// or instance.
    /// </summary>
    public static class BatteryHelper
    {
        /// <summary>
        /// Names keyed to chemistry codes. Codes 1 to 5 are the same numbers
        /// GetMaxMinVoltageBasedOnType switches on, so a new chemistry needs an entry here and a
        /// case there. Being a public static field of a mutable Dictionary, any entry added or
        /// changed at run time is seen by every later call to BatteryTypeDescription.
        /// </summary>
        public static Dictionary<string, short> BatteryTypes = new Dictionary<string, short>()
        {
            { "Unknown", 0},
            { "NiCad", 1},
            { "NiMH", 2},
            { "LiPo", 3},
            { "LiFePo4", 4}, 
            { "Graphene LiPo", 5}
        };

        /// <summary>
        /// Reverse lookup from code to name, done by a linear scan over the dictionary's values
        /// rather than a keyed lookup.
        /// </summary>
        public static string BatteryTypeDescription(short batteryType)
        {
            // When no entry matches, FirstOrDefault yields a default KeyValuePair whose Key is
            // null. If two names ever shared a code, whichever the dictionary enumerates first
            // would be returned.
            var batteryTypeDescription = BatteryTypes.FirstOrDefault(x => x.Value == batteryType).Key;
            // Covers codes outside the table, such as 9 or -1, giving them the same text as code
            // 0.
            if (batteryTypeDescription == null)
                return "Unknown";
            return batteryTypeDescription;
        }

        /// <summary>
        /// Picks one of five icon names, battery0small.png to battery4small.png, by 20-point charge
        /// bands. Example: a 3-cell LiPo (9.0 to 12.6 V) reading 11.1 V is 58.33%, so it gets
        /// battery2small.png. If both bounds are 0, as GetMaxMinVoltageBasedOnType leaves them for
        /// code 0 or zero cells, any positive voltage passes the voltage &gt;= maxVoltage test and
        /// gets the full icon.
        /// </summary>
        public static string GetBatteryImage(decimal voltage, decimal minVoltage, decimal maxVoltage)
        {
            // A zero reading counts as empty even when minVoltage is negative. A voltage exactly
            // at minVoltage also counts as empty, as does any negative reading when minVoltage is
            // zero or above.
            if (voltage <= minVoltage || voltage == 0)
            {
                return "battery0small.png";
            }

            // Checked before the percentage, so a reading above the pack's full voltage, such as
            // 12.8 V on a 12.6 V pack, still shows full.
            if (voltage >= maxVoltage)
            {
                return "battery4small.png";
            }

            // Past the two guards, voltage lies strictly between the bounds. The percentage is
            // therefore strictly between 0 and 100, and the >= 0 test in the first band always
            // holds.
            var voltagePercentage = GetVoltagePercentage(voltage, minVoltage, maxVoltage);

            if (voltagePercentage >= 0 && voltagePercentage < 20)
            {
                return "battery0small.png";
            }

            // Bands are half-open: exactly 20 lands here rather than in the empty band.
            if (voltagePercentage >= 20 && voltagePercentage < 40)
            {
                return "battery1small.png";
            }

            // Example: 14.4 V on a 4-cell LiPo (12.0 to 16.8 V) is 50%, which falls in this band.
            if (voltagePercentage >= 40 && voltagePercentage < 60)
            {
                return "battery2small.png";
            }

            // Exactly 60 lands here; exactly 80 falls through to the full icon below.
            if (voltagePercentage >= 60 && voltagePercentage < 80)
            {
                return "battery3small.png";
            }

            // Remaining range is 80 up to just under 100, because 100 and above were handled by
            // the maxVoltage guard.
            return "battery4small.png";
        }

        /// <summary>
        /// Writes a pack's full-charge and cut-off voltage as the cell count times a per-cell
        /// figure for the chemistry code. Both outputs start at 0 and stay 0 for zero cells, for
        /// code 0, and for any code outside 1 to 5. Example: code 3 with 4 cells gives 16.8 V and
        /// 12.0 V.
        /// </summary>
        public static void GetMaxMinVoltageBasedOnType(short batteryType, short cells, out decimal maxVoltage, out decimal minVoltage)
        {
            //NiCad, NiMH, LiPo, LiFePo4
            maxVoltage = 0;
            // Out parameters must be assigned on every path, so both are set before the early
            // return and before the switch.
            minVoltage = 0;
            // Returning here leaves the bounds at 0, the same result the multiplications below
            // would give for zero cells.
            if (cells == 0)
                return;

            // No default case, so an unmatched code keeps the zero outputs set above.
            switch (batteryType)
            {
                case 1: //NiCad
                    // Convert.ToDecimal turns the double literal into a decimal, so the short cell
                    // count is multiplied in decimal arithmetic. For example, 6 cells give 7.2 V
                    // full and 6 V empty.
                    maxVoltage = cells * Convert.ToDecimal(1.2);
                    minVoltage = cells * Convert.ToDecimal(1);
                    break;
                case 2: //NiMH
                    // 1.6 V per cell full and 0.8 V empty, so 6 cells give 9.6 V and 4.8 V.
                    maxVoltage = cells * Convert.ToDecimal(1.6);
                    minVoltage = cells * Convert.ToDecimal(0.8);
                    break;
                case 3: //LiPo
                    // 3 cells give 12.6 V full and 9 V empty.
                    maxVoltage = cells * Convert.ToDecimal(4.2);
                    minVoltage = cells * Convert.ToDecimal(3);
                    break;
                case 4: //LiFePo4
                    // 4 cells give 14.4 V full and 10.0 V empty; the 2.5 V per-cell floor matches
                    // the figure in the LiFe discharging advice.
                    maxVoltage = cells * Convert.ToDecimal(3.6);
                    minVoltage = cells * Convert.ToDecimal(2.5);
                    break;
                case 5: //Graphene LiPo
                    // Same 3 V floor as code 3 but a higher top, so 2 cells give 8.70 V and 6 V.
                    maxVoltage = cells * Convert.ToDecimal(4.35); 
                    minVoltage = cells * Convert.ToDecimal(3);
                    break;
            }
        }

        /// <summary>
        /// Returns a colour name, or a hex string for a zero reading, using the same 20-point bands
        /// as GetBatteryImage but with its own edge rules. The 40–60 and 60–80 bands both give
        /// DarkOrange, so only Red, OrangeRed, DarkOrange and Green appear for nonzero readings.
        /// </summary>
        public static string GetVoltageColor(decimal voltage, decimal minVoltage, decimal maxVoltage)
        {
            // Tested first, so 0 V is grey even when minVoltage is above zero and the reading
            // would otherwise be Red.
            if (voltage == 0)
            {
                return "#34373A";  // Grey
            }

            // Strictly below only. A reading exactly at minVoltage skips this test, reaches
            // GetVoltagePercentage and gets 0 back, so it is Red either way.
            if (voltage < minVoltage)
            {
                return "Red";
            }

            // With both bounds 0, any positive reading lands here as Green, while a negative
            // reading was already Red above.
            if (voltage >= maxVoltage)
            {
                return "Green";
            }

            // Example: 14.4 V on a 4-cell LiPo (12.0 to 16.8 V) gives 2.4 / 4.8 × 100 = 50, which
            // is DarkOrange.
            var voltagePercentage = GetVoltagePercentage(voltage, minVoltage, maxVoltage);

            // Only reachable for a reading exactly at minVoltage, which yields 0, or for readings
            // just above it, such as 9.5 V on a 9.0–12.6 V pack (13.9%).
            if (voltagePercentage >= 0 && voltagePercentage < 20)
            {
                return "Red";
            }

            if (voltagePercentage >= 20 && voltagePercentage < 40)
            {
                return "OrangeRed";
            }

            if (voltagePercentage >= 40 && voltagePercentage < 60)
            {
                return "DarkOrange";
            }

            // Kept as a separate band so either of the two DarkOrange bands can be recoloured on
            // its own.
            if (voltagePercentage >= 60 && voltagePercentage < 80)
            {
                return "DarkOrange";
            }

            // Covers 80 up to just under 100; 100 and above were returned as Green earlier.
            return "Green";
        }

        /// <summary>
        /// Linear position of the voltage between the bounds, scaled to 0–100 and clamped at both
        /// ends. The value is not rounded: 11.1 V on 9.0–12.6 V returns 58.33…, and the callers
        /// compare that value against the band edges as it is.
        /// </summary>
        public static decimal GetVoltagePercentage(decimal voltage, decimal minVoltage, decimal maxVoltage)
        {
            // Also makes 0 V read as 0% whatever the bounds are, matching the empty icon and grey
            // colour the callers give a zero reading.
            if (voltage <= minVoltage || voltage == 0)
            {
                return 0;
            }

            // Clamps overcharged readings to 100 instead of returning values such as 105.
            if (voltage >= maxVoltage)
            {
                return 100;
            }

            // Reaching here means minVoltage < voltage < maxVoltage, so totalVoltage is positive
            // and nonzero, even when both bounds came back as 0 for an unknown chemistry.
            var totalVoltage = maxVoltage - minVoltage;
            var workingVoltage = voltage - minVoltage;

            // Example: (11.1 − 9.0) / (12.6 − 9.0) × 100 = 2.1 / 3.6 × 100 = 58.33….
            return (workingVoltage / totalVoltage)*100;
        }

        /// <summary>
        /// The Add* methods append fixed bullet lines to a list the caller owns without clearing
        /// it, so calling one twice duplicates its lines. A null list throws NullReferenceException
        /// at the first Add. Each per-chemistry builder calls exactly one of them before adding its
        /// own lines, so the shared text always comes first.
        /// </summary>
        public static void AddGeneralInformationList(List<string> result)
        {
            result.Add("• All batteries are generally safe to use, however, if charged, discharged, stored, maintained, or handled improperly, they can become dangerous.");
            result.Add("• This is a simple guide for safe battery ownership and use.");
            result.Add("• This guide applies to all R/C batteries irrespective of manufacturer or model.");
        }

        /// <summary>
        /// Shared storage and handling rules, used unchanged by every chemistry's GeneralDo list.
        /// </summary>
        public static void AddGeneralDoList(List<string> result)
        {
            result.Add("• ALWAYS use a fire proof LiPo safety bag, metal ammo box, or other fire proof container when you are storing your batteries. Fires are rare, but they can happen incredibly quickly and can do a lot of damage. All it takes is an internal short circuit to set the battery off. There is no way to predict when it will happen. It does tend to happen more often when batteries are fully charged, being overcharged, or while being discharged, but it can happen to any battery at any time. Never fill the container to capacity with your batteries, always follow manufacturer recommendations on battery storage bags for how many mAh’s it can safely contain. It’s ALWAYS worth investing in an (under $10) explosion-proof LiPo bag or ammo can.");
            result.Add("• ALWAYS store battery packs in a fire-proof container when transporting and place in a secure location away from children when storing.");
            result.Add("• ALWAYS store a battery at room temperature in a cool or shaded area, ideally between 40°F (5°C) to 80°F (26° C). Temperatures exceeding 170°F (75° C) for greater than 1 hour may cause damage to the battery and cause a fire.");
            result.Add("• FOR LONG TERM STORAGE (more than 6 months) it is recommended to charge the battery fully, and then discharge it to 60% to 75% of its capacity.");
            result.Add("• ALWAYS make sure all plugs/connectors on the battery are covered when not in use, to prevent an accidental short.");
            result.Add("• ALWAYS make sure that metallic objects, such as wristwatches, bracelets, or rings, are removed from your hands when handling a battery. Accidentally touching battery terminals to any such objects could create a short circuit condition and possibly cause severe personal injury.");
            result.Add("• ALWAYS keep a large zip-lock bag filled with sand in your pit box. This is handy for when you travel with the battery. If a battery fails, simply throw the bag onto the battery. As the plastic melts, it will cover the battery pack with sand.");
            result.Add("• ALWAYS remember that heat is the number one enemy of batteries. The hotter your batteries get, the shorter their lifespan will be.");
            result.Add("• ALWAYS pack your batteries in your carry-on bag and never in your checked baggage when traveling on an airplane. It’s the law.");
            result.Add("• STOP using a battery immediately if corrosion, heat generation or other abnormalities are detected or suspected.");
            result.Add("• BEFORE and after every use of your battery, inspect the pack carefully to ensure no physical damage is evident, such as swelling, splitting or torn outer heat shrink wrapper, or loose plugs and wires.");
        }

        /// <summary>
        /// Used by every GeneralDont list; the NiMH builder appends one extra line after these.
        /// </summary>
        public static void AddGeneralDontList(List<string> result)
        {
            result.Add("• NEVER put a battery pack in the pocket of any clothing!");
            result.Add("• NEVER leave your battery in the aircraft after flight, or during transport of your aircraft - always remove your battery immediately after each flight.");
            result.Add("• DO NOT immediately place a battery in a model, pocket, or full size automobile after a crash. Instead, inspect it thoroughly by checking for cracks in the casing, loose plugs and wires, or any other physical damage. If any physical damage is noticeable, place the battery in a fire proof location and observe it for safety concerns. If no physical damage is apparent, it should not be assumed that no internal damage has occurred as batteries can have a delayed chemical reaction. While they may appear to be safe immediately after removing them from the crash, they can suddenly begin to smoulder, emit smoke, and generate heat even an hour or more after a crash. For this reason, all batteries involved in a crash should be placed in a fire proof location and observed for at least 24 hours before they are reused or disposed of.");
            result.Add("• NEVER allow a battery to come into contact with water or moisture at any time. If batteries do come into contact with water or moisture, immediately dry them with a clean towel.");
            result.Add("• NEVER store a battery near an open flame or heater.");
            result.Add("• NEVER allow a battery to become punctured, especially by metallic objects such as screwdrivers, hobby knives, etc.");
            result.Add("• NEVER expose a battery to direct sunlight for extended periods of time.");
            result.Add("• NEVER leave a battery laying loosely anywhere in a full size automobile (in the trunk, backseat, floor, etc.).");
            result.Add("• NEVER leave a battery inside a vehicle indefinitely, as temperatures can easily rapidly rise far in excess of 120°F (48° C) and damage the battery, and/or cause a fire if the battery gets compromised due to heat.");
            result.Add("• NEVER allow a battery to freeze. This will damage the cells and reduce performance.");
            result.Add("• DO NOT allow the battery’s internal chemicals to get in the eyes or on skin if the battery's outer case is punctured, cracked, or torn. Wash affected areas with soap and water immediately if they come in contact with the electrolyte. If electrolyte makes contact with the eyes, flush with large amounts of water for 15 minutes and seek medical attention immediately!");
            result.Add("• DO NOT inhale leaked material or smoke if a battery leaks electrolyte or gas vapors - leave the area immediately and allow the batteries to cool and the vapors to dissipate. Remove spilled liquid with absorbent towels and dispose.");
            result.Add("• NEVER store your battery in a hot garage.");
            result.Add("• NEVER store your battery in a cold refrigerator - even though a cold battery has less chemical reaction taking place which can prolong its lifespan, taking a battery out from a cold fridge can cause condensation to occur on the inside of the battery, which can be very dangerous.");
            result.Add("• NEVER use a battery that is still warm from charging.");
            result.Add("• NEVER use a puffy battery - immediately follow proper disposal protocols.");
            result.Add("• NEVER purchase a used battery - you never know what the previous owner did with them and they could already be badly damaged.");
            result.Add("• NEVER leave a battery in your flight case/travel case for long term battery storage. The foam and plastic in these cases can help spread a fire. Always use a fire proof container such as a metal ammo box or fire proof safe for storage.");
            result.Add("• NEVER fly in extremely cold weather. Batteries do not work well in cold weather. The colder it is, the shorter your run times will be due to the slowing down of the chemical activity within the battery. If it is below 14F (-10C), battery usage is not recommended at all. Your battery could cause your aircraft to suddenly fail without warning in these temperatures.");
            result.Add("• NEVER connect the + (positive) and − (negative) terminals of a battery together with electrically conductive materials, including lead wires.");
            result.Add("• NEVER disassemble a battery.");
        }

        /// <summary>
        /// Used by every ChargingDo list; only the LiPo builder appends to it.
        /// </summary>
        public static void AddGeneralChargingDoList(List<string> result)
        {
            result.Add("• THE HISTORY BOOKS are full of burnt-down houses and burnt-out cars because of lack of attention to the charging process of batteries - do not become another statistic!");
            result.Add("• ALWAYS keep a Class D fire extinguisher nearby your battery charging area. A battery fire is a chemical fire. The battery charging area should be free from any materials which can catch fire such as wooden tables, carpet, or gasoline containers. The ideal surface for charging and storing batteries is concrete or ceramic.");
            result.Add("• ALWAYS use a fire proof safety bag, metal ammo box, or other fire proof container when you are charging your battery. While battery fires are rare, they can happen incredibly quickly and can do a lot of damage. All it takes is an internal short circuit to set the battery off. There is no way to predict when it will happen. It does tend to happen more often when batteries are fully charged, being overcharged, or while being discharged, but it can happen to any battery at any time. Never fill the container to capacity with your batteries, always follow manufacturer recommendations on LiPo bags for how many mAh’s it can safely contain. It’s ALWAYS worth investing in an (under $10) explosion-proof LiPo bag or ammo can.");
            result.Add("• ALWAYS use a proper battery balance charger designed for your battery when charging.");
            result.Add("• ALWAYS ensure you have set the correct battery-type and voltage on the charger before charging.");
            result.Add("• HIGHLY RECOMMENDED that you always have a medium size (2 gallon) metal bucket filled with sand on-hand. A scoop for the sand and fire-proof gloves are also recommended. In the event that a battery begins to smoke, immediately bury the battery in your bucket of sand, or use the fire extinguisher.");
            result.Add("• ALWAYS observe the correct polarity when connecting the battery to the charger and refer to the instructions that came with the charger. For batteries having a balancing connector, attach this lead to the balancing port on the charger.");
            result.Add("• ALWAYS set the charger’s output voltage to match the nominal rated voltage of the entire battery pack.");
            result.Add("• ALWAYS charge the battery in an area with adequate ventilation.");
            result.Add("• ALWAYS discontinue charging the battery immediately if at any time you witness smoke or see the battery starting to swell. This may cause the battery to rupture and/or leak, and the reaction with air may cause the chemicals to ignite, resulting in fire. Disconnect the battery and leave it in a safe, fire-proof location (ideally outside).");
            result.Add("• ALWAYS let the battery cool to room temperature before charging.");
        }

        /// <summary>
        /// Used by every ChargingDont list; the NiMH builder appends a charge-time line after it.
        /// </summary>
        public static void AddGeneralChargingDontList(List<string> result)
        {
            result.Add("• NEVER, EVER leave a battery unattended at ANY TIME while being charged - not even for a SINGLE MINUTE!");
            result.Add("• NEVER charge a battery that is still warm from usage.");
            result.Add("• NEVER set the charger to a voltage which is greater than the nominal voltage rating of the battery pack.");
            result.Add("• NEVER charge the batteries with a charger not specifically compatible with the battery type! (Set the mode on the charger correctly)");
            result.Add("• NEVER continue to charge the battery if the charger fails to recognize full charge. Overheating or swelling of the cells is an indication that a problem exists. The battery should be disconnected from the charger immediately and placed in a fire-proof location.");
            result.Add("• NEVER breathe in the fumes from a smouldering (smoking) battery.");
            result.Add("• NEVER charge a damaged or puffy battery - immediately follow proper disposal protocols.");
            result.Add("• NEVER over-charge a battery.");
            result.Add("• NEVER force the terminal connection to a charger.");
            result.Add("• NEVER directly connect a battery to a direct power source or the cigarette lighter socket in a car.");
            result.Add("• NEVER charge the battery at a higher C rating than it is capable of.");
        }

        /// <summary>
        /// Used unchanged by every DischargingDo list; no builder adds to it.
        /// </summary>
        public static void AddGeneralDischargingDoList(List<string> result)
        {
            result.Add("• ALWAYS keep a Class D fire extinguisher nearby your battery discharging and storage area. A battery fire is a chemical fire. The battery discharging and storage area should be free from any materials which can catch fire such as wooden tables, carpet, or gasoline containers. The ideal surface for discharging and storing batteries is concrete or ceramic.");
            result.Add("• ALWAYS use a fire proof LiPo safety bag, metal ammo box, or other fire proof container when you are discharging, or storing your battery. While battery fires are rare, they can happen incredibly quickly and can do a lot of damage. All it takes is an internal short circuit to set the battery off. There is no way to predict when it will happen. It does tend to happen more often when batteries are fully charged, being overcharged, or while being discharged, but it can happen to any battery at any time. Never fill the container to capacity with your batteries, always follow manufacturer recommendations on battery bags for how many mAh’s it can safely contain. It’s ALWAYS worth investing in an (under $10) explosion-proof LiPo bag or ammo can.");
        }

        /// <summary>
        /// Used by every DischargingDont list; the LiFe builder appends a 2.5 V floor line.
        /// </summary>
        public static void AddGeneralDischargingDontList(List<string> result)
        {
            result.Add("• NEVER, EVER leave a battery unattended at ANY TIME while being discharged - not even for a SINGLE MINUTE!");
            result.Add("• NEVER discharge, a damaged or puffy battery - immediately follow proper disposal protocols.");
            result.Add("• NEVER force the terminal connection to a charger.");
            result.Add("• NEVER discharge the battery at a higher C rating than it is capable of.");
        }

        /// <summary>
        /// Used unchanged by every DisposalDo list.
        /// </summary>
        public static void AddGeneralDisposalDoList(List<string> result)
        {
            result.Add("• ALWAYS discharge the battery fully before disposal, EXCEPT if it is physically damaged, in which case, submerse the battery into bucket or tub of saltwater (5-10% salt solution). This container should have a lid, but it does not need to be airtight. Prepare a bucket or tub containing 3 to 5 gallons of cold water, and mix in 1/2 cup of salt per gallon of water. Drop the battery into the saltwater. Allow the battery to remain in the tub of saltwater for 7 to 10 days.");
            result.Add("• ALWAYS dispose of your battery at your local battery recycling centre, and NEVER through your regular garbage disposal.");
        }

        /// <summary>
        /// Used unchanged by every DisposalDont list.
        /// </summary>
        public static void AddGeneralDisposalDontList(List<string> result)
        {
            result.Add("• NEVER discharge a battery before disposal, if it is damaged in any way.");
            result.Add("• NEVER discard your battery in the regular trash.");
            result.Add("• NEVER dispose of your battery in a fire, or heat them.");
        }

        #region // NiCad //
        /// <summary>
        /// Every builder from here on returns a new list on each call, so a caller can change the
        /// result without affecting later calls. Here the three shared information bullets come
        /// first, followed by the NiCad facts.
        /// </summary>
        public static List<string> NiCadInformationList()
        {
            var result = new List<string>();
            AddGeneralInformationList(result);
            result.Add("The nickel–cadmium battery (NiCd battery or NiCad battery) is a type of rechargeable battery using nickel oxide hydroxide and metallic cadmium as electrodes. The abbreviation NiCd is derived from the chemical symbols of nickel (Ni) and cadmium (Cd)");
            result.Add("A NiCad battery cell has a terminal voltage during discharge of around 1.2 volts which decreases little until nearly the end of discharge.");
            result.Add("Some would consider the near-constant voltage a drawback as it makes it difficult to detect when the battery charge is low.");
            result.Add("When not under load or charge, a NiCad battery will self-discharge approximately 10% per month at 20 °C, ranging up to 20% per month at higher temperatures.");
            result.Add("NiCad batteries may suffer from a memory effect if they are discharged and recharged to the same state of charge hundreds of times.");
            result.Add("The environmental impact of the disposal of the toxic metal cadmium has contributed considerably to the reduction in their use.");
            result.Add("Within the European Union, NiCad batteries can now only be supplied for replacement purposes or for certain types of new equipment such as medical devices.");
            return result;
        }

        /// <summary>
        /// Plain wrapper: the NiCad do-list has no NiCad-specific lines beyond the shared ones.
        /// </summary>
        public static List<string> NiCadGeneralDoList()
        {
            var result = new List<string>();
            AddGeneralDoList(result);
            return result;
        }

        public static List<string> NiCadGeneralDontList()
        {
            var result = new List<string>();
            AddGeneralDontList(result);
            return result;
        }

        /// <summary>
        /// The NiCad charging, discharging and disposal lists below are likewise only the shared
        /// text.
        /// </summary>
        public static List<string> NiCadChargingDoList()
        {
            var result = new List<string>();
            AddGeneralChargingDoList(result);
            return result;
        }

        public static List<string> NiCadChargingDontList()
        {
            var result = new List<string>();
            AddGeneralChargingDontList(result);
            return result;
        }

        public static List<string> NiCadDischargingDoList()
        {
            var result = new List<string>();
            AddGeneralDischargingDoList(result);
            return result;
        }

        public static List<string> NiCadDischargingDontList()
        {
            var result = new List<string>();
            AddGeneralDischargingDontList(result);
            return result;
        }

        public static List<string> NiCadDisposalDoList()
        {
            var result = new List<string>();
            AddGeneralDisposalDoList(result);
            return result;
        }

        public static List<string> NiCadDisposalDontList()
        {
            var result = new List<string>();
            AddGeneralDisposalDontList(result);
            return result;
        }
        #endregion

        #region // NiMH //
        /// <summary>
        /// Same shared header as the other chemistries, then the NiMH facts, including the 1.4–1.6
        /// V charge range whose top matches the per-cell maximum for code 2.
        /// </summary>
        public static List<string> NiMHInformationList()
        {
            var result = new List<string>();
            AddGeneralInformationList(result);
            result.Add("A nickel–metal hydride battery, abbreviated NiMH or Ni–MH, is a battery with a chemical reaction at the positive electrode similar to that of the nickel–cadmium cell (NiCad).");
            result.Add("A NiMH battery can have two to three times the capacity of an equivalent size NiCad.");
            result.Add("Charging voltage is in the range of 1.4–1.6 V per cell, when fully charged.");
            result.Add("Voltage depression (often mistakenly attributed to the memory effect) from repeated partial discharge can occur, but is reversible with a few full discharge/charge cycles.");
            result.Add("Complete discharge of multi-cell packs can cause reverse polarity in one or more cells, which can permanently damage them.");
            return result;
        }

        public static List<string> NiMHGeneralDoList()
        {
            var result = new List<string>();
            AddGeneralDoList(result);
            return result;
        }

        /// <summary>
        /// The extra NiMH line is appended after the shared don'ts, so it is always last in the
        /// list.
        /// </summary>
        public static List<string> NiMHGeneralDontList()
        {
            var result = new List<string>();
            AddGeneralDontList(result);
            result.Add("NEVER mix old and new cells together or cells at different charge levels.");
            return result;
        }

        public static List<string> NiMHChargingDoList()
        {
            var result = new List<string>();
            AddGeneralChargingDoList(result);
            return result;
        }

        /// <summary>
        /// The NiMH charge-time line follows the eleven shared charging don'ts.
        /// </summary>
        public static List<string> NiMHChargingDontList()
        {
            var result = new List<string>();
            AddGeneralChargingDontList(result);
            result.Add("NEVER charge NiMH batteries beyond the recommended time described in the instruction manual for charger or equipment.");
            return result;
        }

        /// <summary>
        /// The NiMH discharging and disposal lists add nothing to the shared ones.
        /// </summary>
        public static List<string> NiMHDischargingDoList()
        {
            var result = new List<string>();
            AddGeneralDischargingDoList(result);
            return result;
        }

        public static List<string> NiMHDischargingDontList()
        {
            var result = new List<string>();
            AddGeneralDischargingDontList(result);
            return result;
        }

        public static List<string> NiMHDisposalDoList()
        {
            var result = new List<string>();
            AddGeneralDisposalDoList(result);
            return result;
        }

        public static List<string> NiMHDisposalDontList()
        {
            var result = new List<string>();
            AddGeneralDisposalDontList(result);
            return result;
        }
        #endregion

        #region // Lipo //
        /// <summary>
        /// One LiPo bullet follows the three shared information lines.
        /// </summary>
        public static List<string> LiPoInformationList()
        {
            var result = new List<string>();
            AddGeneralInformationList(result);
            result.Add("• LiPo batteries are generally safer and more environmentally friendly than other R/C batteries like NiCad or NiMH, but they can also be extremely dangerous.");
            return result;
        }

        public static List<string> LiPoGeneralDoList()
        {
            var result = new List<string>();
            AddGeneralDoList(result);
            return result;
        }

        public static List<string> LiPoGeneralDontList()
        {
            var result = new List<string>();
            AddGeneralDontList(result);
            return result;
        }

        /// <summary>
        /// The cell-balance bullet is appended after the shared charging list, so it is shown last.
        /// </summary>
        public static List<string> LiPoChargingDoList()
        {
            var result = new List<string>();
            AddGeneralChargingDoList(result);
            result.Add("• ALWAYS maintain the same voltage across all cells at all times. If the voltages across the cells deviate too much from each other (5mV ~ 10Mv), the battery can become unstable and dangerous. (Unless it’s a single cell LiPo, in which case you do not need to worry about cell balance).");
            return result;
        }

        /// <summary>
        /// The remaining LiPo lists are only the shared text.
        /// </summary>
        public static List<string> LiPoChargingDontList()
        {
            var result = new List<string>();
            AddGeneralChargingDontList(result);
            return result;
        }

        public static List<string> LiPoDischargingDoList()
        {
            var result = new List<string>();
            AddGeneralDischargingDoList(result);
            return result;
        }

        public static List<string> LiPoDischargingDontList()
        {
            var result = new List<string>();
            AddGeneralDischargingDontList(result);
            return result;
        }

        public static List<string> LiPoDisposalDoList()
        {
            var result = new List<string>();
            AddGeneralDisposalDoList(result);
            return result;
        }

        public static List<string> LiPoDisposalDontList()
        {
            var result = new List<string>();
            AddGeneralDisposalDontList(result);
            return result;
        }
        #endregion

        #region // LiFe //
        /// <summary>
        /// Two LiFePO4 bullets follow the shared header; the 3.2 V figure lies between the 2.5 and
        /// 3.6 V per-cell bounds used for code 4.
        /// </summary>
        public static List<string> LiFeInformationList()
        {
            var result = new List<string>();
            AddGeneralInformationList(result);
            result.Add("• The lithium iron phosphate (LiFePO4) battery, also called LFP battery(with 'LFP' standing for 'lithium ferrophosphate'), is a type of rechargeable battery, specifically a lithium - ion battery, which uses LiFePO4 as a cathode material, and a graphitic carbon electrode with a metallic current collector grid as the anode.");
            result.Add("• Voltage stays close to 3.2 V during discharge until the cell is exhausted.");
            return result;
        }

        public static List<string> LiFeGeneralDoList()
        {
            var result = new List<string>();
            AddGeneralDoList(result);
            return result;
        }

        public static List<string> LiFeGeneralDontList()
        {
            var result = new List<string>();
            AddGeneralDontList(result);
            return result;
        }

        public static List<string> LiFeChargingDoList()
        {
            var result = new List<string>();
            AddGeneralChargingDoList(result);
            return result;
        }

        public static List<string> LiFeChargingDontList()
        {
            var result = new List<string>();
            AddGeneralChargingDontList(result);
            return result;
        }

        public static List<string> LiFeDischargingDoList()
        {
            var result = new List<string>();
            AddGeneralDischargingDoList(result);
            return result;
        }

        /// <summary>
        /// LiFe is the only chemistry with an extra discharging line, and its 2.5 V figure matches
        /// the per-cell minimum for code 4.
        /// </summary>
        public static List<string> LiFeDischargingDontList()
        {
            var result = new List<string>();
            AddGeneralDischargingDontList(result);
            result.Add("• NEVER discharge below 2.5V or severe damage will occur in most instances.");
            return result;
        }

        public static List<string> LiFeDisposalDoList()
        {
            var result = new List<string>();
            AddGeneralDisposalDoList(result);
            return result;
        }

        public static List<string> LiFeDisposalDontList()
        {
            var result = new List<string>();
            AddGeneralDisposalDontList(result);
            return result;
        }
        #endregion

        #region // Graphene //
        /// <summary>
        /// Three Graphene bullets follow the shared header.
        /// </summary>
        public static List<string> GrapheneInformationList()
        {
            var result = new List<string>();
            AddGeneralInformationList(result);
            result.Add("• Silicon Graphene LiPo batteries generally deliver more power but can be heavier than a standard LiPo battery.");
            result.Add("• Silicon Graphene LiPo batteries generally last longer than a standard LiPo battery and are capable of achieving up to 3 X more cycles.");
            result.Add("• It is relatively easy to over discharge a Silicon Graphene LiPo battery, so care should always be taken.");
            return result;
        }

        /// <summary>
        /// Every Graphene list from here on adds nothing to the shared text.
        /// </summary>
        public static List<string> GrapheneGeneralDoList()
        {
            var result = new List<string>();
            AddGeneralDoList(result);
            return result;
        }

        public static List<string> GrapheneGeneralDontList()
        {
            var result = new List<string>();
            AddGeneralDontList(result);
            return result;
        }

        public static List<string> GrapheneChargingDoList()
        {
            var result = new List<string>();
            AddGeneralChargingDoList(result);
            return result;
        }

        public static List<string> GrapheneChargingDontList()
        {
            var result = new List<string>();
            AddGeneralChargingDontList(result);
            return result;
        }

        public static List<string> GrapheneDischargingDoList()
        {
            var result = new List<string>();
            AddGeneralDischargingDoList(result);
            return result;
        }

        public static List<string> GrapheneDischargingDontList()
        {
            var result = new List<string>();
            AddGeneralDischargingDontList(result);
            return result;
        }

        public static List<string> GrapheneDisposalDoList()
        {
            var result = new List<string>();
            AddGeneralDisposalDoList(result);
            return result;
        }

        public static List<string> GrapheneDisposalDontList()
        {
            var result = new List<string>();
            AddGeneralDisposalDontList(result);
            return result;
        }
        #endregion
    }
}
