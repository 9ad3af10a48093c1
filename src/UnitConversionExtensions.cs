/// <summary>
/// Extension methods on float that convert units by multiplying by one fixed factor, so
/// 10f.feetToMeters() gives 3.048. Each area factor is the square of its length factor: 144 is 12²,
/// 6.4516 is 2.54² and 0.09290304 is 0.3048². The factor 3.6 is 3600 seconds divided by 1000
/// meters, and all results carry single-precision rounding.
/// </summary>
public static class UnitConversionExtensions
{
	//Mass
	public static float poundsToKilograms(this float f) 		{ return f * 0.45359236f; }
	public static float kilogramsToPounds(this float f) 		{ return f * 2.2046225f; }

	//Distance
	public static float feetToInches(this float f) 				{ return f * 12f; }
	public static float sqFeetToSqInches(this float f) 			{ return f * 144f; }
	public static float inchesToCentimeters(this float f) 		{ return f * 2.54f; }
	public static float sqInchesToSqCentimenters(this float f) 	{ return f * 6.4516f; }
	public static float feetToMeters(this float f)				{ return f * 0.3048f; }
	public static float sqFeetToSqMeters(this float f)			{ return f * 0.09290304f; }
	public static float milesToMeters(this float f) 			{ return f * 1609.344f; }
	public static float metersToMiles(this float f)				{ return f * 0.000621371f; }

	//Force
	public static float footlbForceToNewton(this float f)		{ return f * 1.35582f; }

	//Speed
	public static float metersPerSecondToMilesPerHour(this float f)		{ return f * 2.2369363f; }
	public static float metersPerSecondToKilometersPerHour(this float f){ return f * 3.6f; }
}
