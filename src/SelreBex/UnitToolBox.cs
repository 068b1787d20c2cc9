/*
 * Converts values between a few speed and acceleration units by multiplying with a stored factor.
 * It also maps units to and from their display symbols.
 */
namespace SelreBex
{
	public static class UnitToolBox
	{
		/// <summary>
		/// The outer key is the origin unit and the inner key is the target unit. Only the listed
		/// pairs can be converted, and no unit is listed as converting to itself. A pair and its
		/// reverse are not exact inverses: 1 m/s to km/h and back gives 3.6 × 0.2777…8, which is
		/// slightly off 1 in the last decimals.
		/// </summary>
		private static readonly Dictionary<Unit, Dictionary<Unit, decimal>> conversionFactors = new()
		{
            { Unit.MeterPerSec2, new Dictionary<Unit, decimal> {
                    { Unit.g,           0.1019367991845056065239551478m } // (float)(1 / 9.81)
            } },
            {
                Unit.g,new Dictionary<Unit, decimal>{
                    { Unit.MeterPerSec2,   9.810m }
                }
            },
            {
                Unit.MeterPerSec,new Dictionary<Unit, decimal>{
                    { Unit.KMPerHour,       (decimal)3.6 },
                    { Unit.MilesPerHour,    (decimal)2.237 }
                }
            },
            {
                Unit.KMPerHour,new Dictionary<Unit, decimal>{
                    { Unit.MeterPerSec,     0.27777777777777777777777777778m },   // (float)(1 / 3.6)
                    { Unit.MilesPerHour,    0.6215040397762585456805469236m }    // (float)(1 / 1.609)
                }
            },
            {
                Unit.MilesPerHour,new Dictionary<Unit, decimal>{
                    { Unit.MeterPerSec,     0.4470272686633884666964684846m },   // (float)(1 / 2.237)
                    { Unit.KMPerHour,       (decimal)1.609 }
                }
            }
        };

		/// <summary>
		/// Each symbol appears only once, so the reverse lookup in StringToUnit finds a single
		/// unit.
		/// </summary>
		private static readonly Dictionary<Unit, string> unitNames = new()
		{
			{ Unit.Minute,          "min" },
			{ Unit.Sec,             "s" },
			{ Unit.mSec,            "ms" },
			{ Unit.uSec,            "µs" },
			{ Unit.Deg,				"°" },
			{ Unit.DegCelcius,      "°C" },
			{ Unit.DegPerSec,       "°/s" },
			{ Unit.DegPerSec2,      "°/s²" },
			{ Unit.Rad,				"rad" },
            { Unit.RadPerSec,		"rad/s" },
			{ Unit.g,               "g" },
			{ Unit.Meter,           "m" },
			{ Unit.MeterPerSec,     "m/s" },
			{ Unit.MeterPerSec2,    "m/s²" },
			{ Unit.mMeter,          "mm" },
			{ Unit.mMeterPerSec,    "mm/s" },
			{ Unit.KMPerHour,       "km/h" },
			{ Unit.MilesPerHour,    "mph" },
			{ Unit.InvMeter,        "1/m" },
			{ Unit.PerCent,         "%" },
			{ Unit.Week,            "week" },
			{ Unit.Ta,              "Ta" },
			{ Unit.mBar,            "mBar" },
			{ Unit.Volt,            "V" },
			{ Unit.Bit,				"Bit" },
			{ Unit.none,            "-" },
		};

		/// <summary>
		/// For example, 10 from MeterPerSec to KMPerHour gives 10 × 3.6 = 36. Any pair missing from
		/// conversionFactors, including a unit to itself, throws UnitConversionInvalidException.
		/// </summary>
		public static decimal UnitConversion(decimal value, Unit originUnit, Unit targetUnit)
		{
			if (conversionFactors.ContainsKey(originUnit))
			{
				var subConversionDict = conversionFactors[originUnit];

				if (subConversionDict.ContainsKey(targetUnit))
				{
					return value * subConversionDict[targetUnit];
				}
			}

			throw new UnitConversionInvalidException();
		}

		public static string UnitToString(Unit unit)
		{
			// A unit that has no symbol gives an empty string.
			if (unitNames.ContainsKey(unit))
			{
				return unitNames[unit];
			}

			return string.Empty;
		}

		public static Unit StringToUnit(string unit)
		{
			// Check if the provided string value exists in the dictionary
			if (unitNames.ContainsValue(unit))
			{
				// Find the corresponding enum value
				return unitNames.First(x => x.Value == unit).Key;
			}

			// Matching is exact and case-sensitive. An unknown string returns Unit.none, the same
			// result as "-", so callers cannot tell the two apart.
			return Unit.none;
		}
	}
}
