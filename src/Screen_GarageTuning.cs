using UnityEngine;

/// <summary>
/// Engine and gear tuning sliders; values are written to the car when leaving with back.
/// </summary>
public class Screen_GarageTuning : IBaseScreen 
{
	public SlicedButton button;
	public TuningOption tuningPrefab;
	
	private TuningOption[] tuningData;
	
	private string[] TuningNames = new string[]{	//first three are the engine tuners
													"Nitro",
													"Aerodynamics",
													"Final Drive",
													
													//next five are the gear tuners.
													"Gear 1",
													"Gear 2",
													"Gear 3",
													"Gear 4",
													"Gear 5"
												  };
	private PlayerCar car;
	
	public override void Initialize(IBaseScreen parent)
	{
		if(isInited)
		{
			Debug.Log("Screen_GarageTuning: already inited");
			return;
		}
		base.Initialize(parent);
		
		if (PlayerInfo.SelectedCarID != null)
		{
			Debug.Log("Tuning Menu: Car found!");
			car = DataManager.Instance.GetPlayerCars().GetCar(PlayerInfo.SelectedCarID);
		}
		// One slot per entry of TuningNames, which the value arrays below match.
		tuningData = new TuningOption[TuningNames.Length];
		
		float[] maxValues = new float[]{2, 1, 1,
										0.4f,0.4f,0.4f,0.4f,0.4f
									   };
		float[] incrementalValues = new float[]{5, 1.5f, 5,
												5,5,5,5,5
											   };
		
		for (int i = 0; i < tuningData.Length; i++)
		{
			tuningData[i] = Instantiate(tuningPrefab) as TuningOption;
			tuningData[i].SetPosition(-0.1f, 0.8f - (i * (0.225f)), 5.0f);
			tuningData[i].transform.parent = offset.transform;
			
			tuningData[i].Initialize(	TuningNames[i],
										ValueChanged,
										i,
										maxValues[i],
										incrementalValues[i]
									);
			// Sets the middle value first so each slider has a default when no car is selected.
			tuningData[i].Set(0.5f);
			if (car != null)
			{
				tuningData[i].Set(car.Tuning[i]);
			}
				
		}
		
		if (car != null)
		{
			string tuneLog = "Tuning: ";
			for (int i = 0; i < car.Tuning.Length; i++)
			{
				tuneLog = tuneLog + "Num" + i + ": " + car.Tuning[i] + " ";
			}
			
			Debug.Log(tuneLog);
		}
		
		isInited = true;
	}
	
	public void OnEnable() {
		if (offset != null) {
			offset.SetActiveRecursively(true);
		}
	}
	
	public override void OnBack( tk2dButton button ){
		if (car != null)
		{
			// Copies every slider into car.Tuning, whose length must be at least the slider count.
			for (int i = 0; i < tuningData.Length; i++)
			{
				car.Tuning[i] = tuningData[i].Value;
			}
		}
		
		base.OnBack(button);
	}
	
	/// <summary>
	/// Keeps gears in order: changing gear k lowers any later gear above the new value and raises
	/// any earlier gear below it.
	/// </summary>
	private void ValueChanged(int nIndex, float fValue)
	{
		AudioManager.Play("button_tap");
		int nOffset = (int)PlayerCar.eTuning.Gear1;
		// Indices 0 to 2 are engine tuners and are left independent.
		if (nIndex < nOffset)
		{
			//you can't sync them
			return;
		}
		nIndex -= nOffset;
		for (int i = 0; i < 5; i++)
		{
			//note that we dont check the engine ones - they dont need it :p
			if (i == nIndex)
				continue;
			if (i > nIndex)
			{
				//forward, so decreasing it is allowed (else, we jump!)
				if (tuningData[i + nOffset].Value > fValue)
				{
					tuningData[i + nOffset].Set(fValue);
				}
			}
			else if (i < nIndex)
			{
				//backwards, so increase it
				if (tuningData[i + nOffset].Value < fValue)
				{
					tuningData[i + nOffset].Set(fValue);
				}
			}
		}
	}
}
