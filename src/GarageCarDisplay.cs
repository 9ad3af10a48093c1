/*
 * Shows a garage car's class and experience progress in labels and a slider, taking the data from
 * a player-owned car or, when there is none, from a shop car definition. It also places a loaded
 * car model under CarOffset and tints it with that car's colour. SetCarData must run before
 * UpdateColor or SetCarController, since the colour is read from the cars it stores.
 */
using UnityEngine;

public class GarageCarDisplay :  MonoBehaviour {
	private PlayerCar m_pCar;
	private DataCar m_dCar;
	private string lastCarLabel;
	
	public UILabel m_pCarClassLabel;
	public UILabel m_pCarInfoLabel;
	public UISlider m_pSlider;
    public GameObject CarOffset;
    public float FrameZ = 19;
    UISprite[] m_pCarWheels = new UISprite[2];

	public void SetCarData(PlayerCar pCar, DataCar dCar) {
		int iClass;
		// An owned car's current class takes precedence over the shop car's base class.
		if(pCar != null) {
			iClass = pCar.classLvl;
		} else {
			iClass = dCar.iBaseClassNumber;
		}
		
		int iTotalEXP = GeneralCarFunctions.GetCarTotalExp(pCar, dCar);
        int iMaxEXP = ProgressionManager.Instance.GetUnrankedClassInfo(iClass + 1).iXpThreshold;
        // The slider shows progress toward the next class's threshold; for example, 500 total
        // experience against a threshold of 1000 gives 0.5.
        m_pSlider.sliderValue = (float)iTotalEXP / (float)iMaxEXP;
        if (iMaxEXP == 0)
        {
            iMaxEXP = 9999999;
        }
		m_pCarInfoLabel.text = "$" + iTotalEXP.ToString() + "/" + iMaxEXP.ToString();
        m_pCarClassLabel.text = "Class " + iClass.ToString();
		Active(true);
		
		m_pCar = pCar;
		m_dCar = dCar;
	}
	
	/// <summary>
	/// The owned car's ID is returned first, then the shop car's, and null when neither has been
	/// set.
	/// </summary>
	public string CurrentSelectedCarID {
		get {
			if(m_pCar == null) {
				if(m_dCar == null) {
					return null;
				} else {
					return m_dCar.ID;
				}
			}
			return m_pCar.ID;
		}
	}
	
	public void SetCarController(CarBigController ctr) {
		if(ctr == null) return;

        // The model is reparented under the offset with unit local scale, so it takes the frame's
        // position and scale.
        ctr.PlayerCar.transform.parent = CarOffset.transform;
        ctr.PlayerCar.transform.localScale = new Vector3(1, 1, 1);

        ctr.SetPlayerCarZ(FrameZ);
        ctr.SetCarActive(true, true);
        ctr.ApplyColorMask(true);

		UpdateColor(ctr);
	}
	
	public void Active(bool isActive) {
		NGUITools.SetActive(m_pCarClassLabel.gameObject, isActive);
		NGUITools.SetActive(m_pCarInfoLabel.gameObject, isActive);
	}
	
	public void UpdateColor(CarBigController ctr) {
		// Owned cars use their stored 0..255 channels; otherwise the shop car's body colour is
		// used.
		if(m_pCar != null && ctr != null) {
			Color newColor;
			newColor.r = m_pCar.Colors[0]/255.0f;
			newColor.g = m_pCar.Colors[1]/255.0f;
			newColor.b = m_pCar.Colors[2]/255.0f;
			newColor.a = 1.0f;
			ctr.SetFrameColor(newColor, true);
		} else {
			// Set to a shop color
			Color newColor;
			newColor.r = m_dCar.fBodyR/255.0f;
			newColor.g = m_dCar.fBodyG/255.0f;
			newColor.b = m_dCar.fBodyB/255.0f;
			newColor.a = 1.0f;
			ctr.SetFrameColor(newColor, true);
		}
	}

    public void SetColorRim(Color color)
    {
        foreach (UISprite wheel in m_pCarWheels)
        {
            if (wheel != null)
                wheel.material.SetColor("_Color", color);
        }
    }
}
