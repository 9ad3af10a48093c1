using UnityEngine;

public class ColorBar : MonoBehaviour
{
	private PointSelector selector;
	public tk2dSprite crosshair;
	public float saturation;
	public float fValue;
	public float luminance=1f;
	
	#region Initialization
	
	void Start () {
		
	}
	
	public void Initialize(float fAngle){
		selector = gameObject.GetComponent<PointSelector>();
		selector.Initialize();
		fValue = fAngle;
		// Maps an angle in [-PI, PI] onto [0, 1] inverted, as Update reads the bar: -PI gives 1, 0
		// gives 0.5, PI gives 0.
		float fX = 0.5f - 0.5f*(fAngle/Mathf.PI);
		selector.SetValue(fX,0.5f);
		UpdateCrosshair();
	}
	
	void UpdateCrosshair(){
		Vector3 vec = selector.GetWorldhit();
		// Pulls the marker in front of the bar and pins it to the bar's centre line.
		vec.z = -0.25f;
		vec.y = 0;
		crosshair.transform.localPosition = vec;
	}
	
	void Update () {
		// Inverts the bar reading, wraps it by one into [0, 1], then maps it back to [-PI, PI].
		fValue = 1f-selector.fValueX;
		if(fValue>1){
			fValue--;
		}
		if(fValue<0){
			fValue++;
		}
		fValue = (2f*fValue-1)*Mathf.PI;
		UpdateCrosshair();
	}
	#endregion
}
