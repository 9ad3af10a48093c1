/*
 * Keeps the player's owned cars in an array whose empty slots are null, so every search skips
 * nulls and slot order is not purchase order. AddCar fills the first null slot and grows the array
 * by five when none is free, while RemoveCar and SellCar null a slot without shrinking the array.
 * BuyCar builds a new PlayerCar from the DataManager catalog, UpdateCar either copies into the
 * owned car with the same ID or adds the given one, and cars are matched by their ID string
 * throughout.
 */
using UnityEngine;

/*
 * Container for a set of cars user may race with in game.
 */
public class DataPlayerCars
{
	public PlayerCar[] PlayerCars;

	/// <summary>
	/// Copies the array but not the cars, so both containers then hold the same PlayerCar objects.
	/// </summary>
	public DataPlayerCars( DataPlayerCars cars )
	{
		PlayerCars = new PlayerCar[ cars.PlayerCars.Length ];

		for ( int i = 0; i < cars.PlayerCars.Length; ++i )
		{
			PlayerCars[ i ] = cars.PlayerCars[ i ];
		}
	}

	public DataPlayerCars()
	{
		PlayerCars = new PlayerCar[10];
	}

	private void AddCar( PlayerCar car )
	{
		int count = PlayerCars.Length;
		
		for ( int i = 0; i < count; ++i )
		{
			if ( PlayerCars[i] == null )
			{
				PlayerCars[i] = car;
				
				return;
			}
		}
		
		// With ten full slots the array grows to fifteen, the new car goes in slot 10, and slots
		// 11 to 14 stay null.
		PlayerCar[] update = new PlayerCar[ count + 5 ];
		
		for ( int i = 0; i < count; ++i )
		{
			update[i] = PlayerCars[i];
		}
		
		update[count] = car;
		
		PlayerCars = update;
	}

	public void RemoveCar( PlayerCar car )
	{
		if ( car == null )
			return;
		
		int count = PlayerCars.Length;

		for ( int i = 0; i < count; ++i )
		{
			if ( PlayerCars[ i ] == null )
				continue;

			// Clears every slot with that ID, not only the first.
			if ( PlayerCars[ i ].ID == car.ID )
			{
				PlayerCars[ i ] = null;
			}
		}
	}

	public void UpdateCar( PlayerCar car )
	{
		if ( car == null )
			return;
		
		foreach ( PlayerCar test in PlayerCars )
		{
			if ( test == null )
				continue;
			
			if ( test.ID == car.ID )
			{
				// Copying into the existing object keeps references held elsewhere pointing at
				// current data. When no car matches, the caller's own instance is stored, not a
				// copy.
				test.Copy( car );
				
				return;
			}
		}
		
		AddCar( car );	
	}

	public PlayerCar GetCar( int nIndex )
	{
		if ( nIndex < PlayerCars.Length && nIndex >= 0 )
		{
			return PlayerCars[ nIndex ];
		}

		return null;
	}

	public PlayerCar GetCar( string sID )
	{
		foreach ( PlayerCar test in PlayerCars )
		{
			if ( test == null )
				continue;
			
			if ( test.ID == sID )
			{
				return test;
			}
			
		}

		return null;
	}

	public void BuyCar( string sID )
	{
		Debug.Log("BuyCar");
		foreach ( PlayerCar test in PlayerCars )
		{
			if ( test == null )
				continue;
			
			// If the car is already owned nothing is added, so the same car is never bought twice.
			if ( test.ID == sID )
			{
				return;
			}
			
		}
		
		PlayerCar newCar = new PlayerCar();
		
		newCar.dCar = DataManager.Instance.GetCars().GetCar( sID);

		float[] tune = new float[(int)PlayerCar.eTuning.NumTuning];

		for ( int i = 0; i < (int)PlayerCar.eTuning.NumTuning; ++i )
		{
			if ( i == (int)PlayerCar.eTuning.Nitro )
			{
				tune[i] = Constants.TUNING_INITIAL_NITRO;
			}
			else
			if ( i == (int)PlayerCar.eTuning.DownForce )
			{
				tune[i] = Constants.TUNING_INITIAL_AERO;
			}
			else
			if( i == (int)PlayerCar.eTuning.FinalDrive )
			{
				tune[i] = newCar.dCar.fGearDiff;
			}
			else
			{
				// Gear slots start at Gear1, so slot Gear3 (5) reads fGearTransStat[2].
				tune[i] = newCar.dCar.fGearTransStat[i - (int)PlayerCar.eTuning.Gear1];
			}
		}

		int[] color = new int[(int)PlayerCar.eColors.NumColors];

		color[0] = Mathf.RoundToInt( newCar.dCar.fBodyR );
		color[1] = Mathf.RoundToInt( newCar.dCar.fBodyG );
		color[2] = Mathf.RoundToInt( newCar.dCar.fBodyB );
		color[3] = 127;

		// Each tuning set gets its own copy of the starting tune.
		newCar.Initialize( sID, 0, newCar.dCar.iBaseClassNumber, null, color, tune, (float[])tune.Clone(), (float[])tune.Clone(), (float[])tune.Clone(), (float[])tune.Clone(), Constants.DEFAULT_PRO_RATING );
		AddCar( newCar );
	}

	public int SellCar( string sID )
	{
		int count = PlayerCars.Length;
		
		for ( int i = 0; i < count; ++i )
		{
			if ( PlayerCars[i] == null )
				continue;
			
			if ( PlayerCars[i].ID == sID )
			{
				// The refund is the catalog base cost, not GetCurrentPrice, so money spent on
				// upgrades is not returned; the -1 below means no owned car had that ID.
				int nPropPrice = DataManager.Instance.GetCars().GetCar( PlayerCars[ i ].ID ).iBaseCost;
				
				for ( int nUpgradeIndex = 0; nUpgradeIndex < PlayerCars[ i ].Upgrades.Length; nUpgradeIndex++ )
				{
					PlayerCars[ i ].Upgrades[ nUpgradeIndex ] = 0;
				}

				PlayerCars[ i ] = null;

				return nPropPrice;
			}
		}
		
		return -1;
	}
}
