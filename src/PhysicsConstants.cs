/// <summary>
/// Read-only physics constants for air density (1.29) and gravity (9.8).
/// </summary>
public static class PhysicsConstants{
	private static float _fAirDensity = 1.29f;
	public static float fAirDensity {
		get { return _fAirDensity; }
	}
	
	private static float _fGravity = 9.8f;
	public static float fGravity {
		get { return _fGravity; }
	}
}
