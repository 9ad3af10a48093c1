using UnityEngine;

public class GaragePaintPanel : IBasePanel {
	public UISlider m_pHueSelection;
	public GameObject m_pCarHook;

	ColorBox m_pColorPicker;
	PlayerCar m_pPlayerCar;
	Color m_cOldCarColor;
	
	CarBigController m_pCarController = null;
	
	float m_fCurrentHue = 0.0f;
	
	public override void Initialize(PanelManager pPanelManager) {
		base.Initialize(pPanelManager);
		
		BringInTopBar(true, false);
		BringInBottomBar();
		
		m_pPlayerCar = DataManager.Instance.GetPlayerCars().GetCar(PlayerInfo.SelectedCarID);
		m_pColorPicker = GetComponentInChildren<ColorBox>();
		// The picker mixes its colour only while active; on this panel it always is.
		m_pColorPicker.Active = true;
		
		// Colors are divided by 256 here but multiplied by 256 on save, so the two steps stay
		// symmetric.
		Color prevColor = new Color(m_pPlayerCar.Colors[0] / 256f, m_pPlayerCar.Colors[1] / 256f, m_pPlayerCar.Colors[2] / 256f, 1);
		
		// y, u and v are the YUV luma and chroma of the stored colour; hue is the chroma angle
		// mapped from -pi..pi onto the slider's 0..1 (ColorBox.SetHue maps it back), and chroma is
		// the length of (u, v).
		float y = prevColor.r * 0.299f + prevColor.g * 0.587f + prevColor.b * 0.114f;
		float u = prevColor.r * -0.1471377f - prevColor.g * 0.2888623f + prevColor.b * 0.436000f;
		float v = prevColor.r * 0.615000f - prevColor.g * 0.51498574f - prevColor.b * 0.10001426f;
		
		float hue = Mathf.Atan2(v, u) / (2.0f * Mathf.PI) + 0.5f;
		float chroma = Mathf.Sqrt(u * u + v * v);
		
		// The picker's sliders read inverted (ColorBox.Update mixes 1 - slider), so the luma and
		// the chroma length go in as 1 - value.
		m_pHueSelection.sliderValue = hue;
		m_pColorPicker.Initialize(hue, 1.0f - y, 1.0f - chroma);

		if(m_pCarHook != null) {
			DataCar pCar = DataManager.Instance.GetCars().GetCar(PlayerInfo.SelectedCarID);
            // The car arrives later through OnLoadStatus; until then m_pCarController stays null
            // and Update skips tinting.
            CarLoader.Get().LoadPlayerCar(pCar.Sprite, OnLoadStatus);
		}
	}
	
	public void OnLoadStatus(string bundleName, object data, int state) {
		// Only state 1 is handled; any other state leaves the car unattached.
		if(state != 1) {
			return;
		}
		
		m_pCarController = CarLoader.Get().PlayerCarController();
		GameObject car = CarLoader.Get().PlayerCarData();
		
		car.transform.parent = m_pCarHook.transform;
		car.transform.localScale = new Vector3(1, 1, 1);
		m_pCarController.SetPlayerCarZ(19.0f);
		m_pCarController.SetCarActive(true, true);
		m_pCarController.ApplyColorMask(true);
	}
	
	public void OnConfirm() {
		// Each channel is scaled by 256, rounded (the picker's mix comes back a hair off the
		// stored value) and clamped to 0..256, matching the divide by 256 used when loading.
		m_pPlayerCar.Colors[0] = Mathf.Min(Mathf.RoundToInt(m_pColorPicker.mColor.r * 256), 256);
		m_pPlayerCar.Colors[0] = Mathf.Max(m_pPlayerCar.Colors[0], 0);
		
		m_pPlayerCar.Colors[1] = Mathf.Min(Mathf.RoundToInt(m_pColorPicker.mColor.g * 256), 256);
		m_pPlayerCar.Colors[1] = Mathf.Max(m_pPlayerCar.Colors[1], 0);
		
		m_pPlayerCar.Colors[2] = Mathf.Min(Mathf.RoundToInt(m_pColorPicker.mColor.b * 256), 256);
		m_pPlayerCar.Colors[2] = Mathf.Max(m_pPlayerCar.Colors[2], 0);
		
		DataManager.Instance.GetPlayerCars().UpdateCar(m_pPlayerCar);
		DataManager.Instance.SavePlayerCars();
		
		GoBack();
	}

	public override void Update() {
		if(m_pHueSelection != null && m_pColorPicker != null) {
			// The slider drives the picker's hue every frame, and the car preview follows the
			// picker colour live.
			m_fCurrentHue = m_pHueSelection.sliderValue;
			m_pColorPicker.SetHue(m_fCurrentHue);
			
			m_pColorPicker.renderer.material.SetFloat("_Hue", m_pColorPicker.fHue);
			
			if(m_pCarController != null) {
				m_pCarController.SetFrameColor(new Color(m_pColorPicker.mColor.r, m_pColorPicker.mColor.g, m_pColorPicker.mColor.b), true);

			}				
		}
		
	}
	
	public override void TurnOff(){
        HandleCarScreenReset();
		base.TurnOff();
	}
	
	public override void TurnOn(){
		base.TurnOn();

		// Widget alpha is forced back to 1 when the panel reappears.
		foreach(UIWidget w in m_pWidgets) {
			Color temp = w.color;
			temp.a = 1;
			w.color = temp;
		}
		
		BringInTopBar(true, false);
		BringInBottomBar();
	}
	
	public override void GoBack(){
        HandleCarScreenReset();
		base.GoBack();
	}

    public void HandleCarScreenReset()
    {
        // Reset is skipped while the player car is still loading.
        if (CarLoader.Get().IsLoading(CarLoader.Car.Player1))
            return;

        CarLoader.Get().ResetCarData(CarLoader.Car.Player1);
        CarLoader.Get().HideCar(CarLoader.Car.Player1);
    }
}
