/*
 * Lets the player repaint an owned car. Initialize converts the car's stored 0–256 RGB into luma
 * and U/V chroma, then seeds the hue bar with the hue angle and the colour box with hue, luma and
 * saturation. Each frame Update copies the bar's hue into the box and tints the car preview.
 * OnConfirm writes the picked colour back and saves it, while OnBack restores the colour captured
 * at start.
 */
using UnityEngine;

public class Screen_GaragePaint : IBaseScreen 
{
	public SlicedButton button;
	
	public BaseButtonComp confirmButton;
	public GameObject mCar;
	
	public tk2dTextMesh mColorValue;
	
	private ColorBar m_colorBar;
	private ColorBox colorPicker;
	private Color oldCarColor;
	
	private PlayerCar m_pPlayerCar;
	
	public void OnConfirm(tk2dButton button) 
	{
		// Scales each 0–1 channel to the stored range and caps it at 256. For example, r = 0.5
		// stores 128 and r = 1.0 stores 256.
		m_pPlayerCar.Colors[0] = Mathf.Min((int)(colorPicker.mColor.r * 256), 256);
		m_pPlayerCar.Colors[1] = Mathf.Min((int)(colorPicker.mColor.g * 256), 256);
		m_pPlayerCar.Colors[2] = Mathf.Min((int)(colorPicker.mColor.b * 256), 256);

		DataManager.Instance.GetPlayerCars().UpdateCar(m_pPlayerCar);

		DataManager.Instance.SavePlayerCars();
		
		base.OnBack(button);
	}
	
	/// <summary>
	/// The car is stored before Initialize(parent), which reads its Colors.
	/// </summary>
	public void Initialize(IBaseScreen parent, PlayerCar pPlayerCar)
	{
		m_pPlayerCar = pPlayerCar;
		Initialize(parent);
	}
	
	public override void Initialize(IBaseScreen parent)
	{
		if(isInited) {
			Debug.Log("Screen_GaragePaint: already inited");
			return;
		}
		base.Initialize(parent);
		
		
		gameObject.name = "Screen GaragePaint";
		SetTitle();
		
        confirmButton.ButtonDownEvent += OnConfirm;

		// Captured before any preview tint, so OnBack can restore it.
		oldCarColor = mCar.renderer.material.GetColor("_Color");
		
		m_colorBar = gameObject.GetComponentInChildren<ColorBar>();
		colorPicker = gameObject.GetComponentInChildren<ColorBox>();
		
		Color carColor = new Color((m_pPlayerCar.Colors[0] / 256.0f),(m_pPlayerCar.Colors[1] / 256.0f),(m_pPlayerCar.Colors[2] / 256.0f), 1);
		
		//http://en.wikipedia.org/wiki/YIQ
		
		//Hue = angle = atan(V/U)
		//Saturation = amplitude = sqrt(U*U+V*V) this normalized with value, so better to keep it as the same
		//Value = Luma = Y = 0.299*r+0.587*g+0.114*b

		float fL = carColor.r * 0.299f + carColor.g * 0.587f + carColor.b * 0.114f;
		// For a grey such as 0.5, 0.5, 0.5, both U and V come out as 0, so the hue is atan2(0, 0)
		// = 0, saturation is 0 and luma is 0.5.
		float fU = -carColor.r * 0.1471377f - carColor.g * 0.2888623f + carColor.b *0.436f;
		float fV = carColor.r * 0.615f - carColor.g * 0.51498574f - carColor.b *0.10001426f;
		
		float fHue = Mathf.Atan2(fV, fU);
		float fSat = Mathf.Sqrt(fU * fU + fV * fV);

		
		m_colorBar.Initialize(fHue);
		colorPicker.Initialize(fHue, fL, fSat);
		

		isInited = true;
	}
	
	public void OnEnable() {
		if (offset != null) {
			offset.SetActiveRecursively(true);
		}
	}
	
	public override void Unload() { }
	public override void SceneUpdate() { }
	
    public override void Start() 
	{
	}
    public override void Update()
    {
		if(m_colorBar != null && mCar != null)
		{
			colorPicker.fHue = m_colorBar.fValue;
			colorPicker.renderer.material.SetFloat("_Hue", m_colorBar.fValue);
			mCar.renderer.material.SetColor("_Color" , colorPicker.mColor);
		}
    }
	
	/// <summary>
	/// Restores the captured colour, so leaving without confirming drops the preview.
	/// </summary>
	public override void OnBack( tk2dButton button )
	{
		mCar.renderer.material.SetColor("_Color" , oldCarColor);
		
		base.OnBack(button);
	}

	public void OnClick(tk2dButton button)
	{
		BaseButton buttonComp = button as BaseButton;
		
		switch (buttonComp.ID)
		{
		case 0:
		   break;
		case 1:
		   break;
		case 2:
		   break;
		case 3:
		   break;
		default:
            break;			
		}
	}
}
