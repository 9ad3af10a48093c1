/*
 * Spins the spinner sprite at 90 degrees per second; Active shows or hides the whole object.
 */
using UnityEngine;

public class LoadingSpinner : MonoBehaviour {
	public UISprite m_pSpinner;
	private bool m_IsActive;
	private float m_fAngle = -90;
	
	public bool Active {
		get{ return m_IsActive;}
		set{
			m_IsActive = value;
			NGUITools.SetActive(gameObject, m_IsActive);
		}
	}
	
	void Update () {
		m_pSpinner.transform.Rotate(0,0, m_fAngle * Time.deltaTime);
	}
}
