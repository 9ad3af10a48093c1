/*
 * Shows player and opponent progress as sliders. UpdateDisplay divides positions by the track
 * length, and Update pushes the results to the sliders each frame.
 */
using UnityEngine;

public class GameMinimap : MonoBehaviour {
	public UISlider m_pPlayerDisplay;
	public UISlider m_pOpponentDisplay;
	
	public float m_fTrackLength = 0;
	public float m_fPlayerPosition = 0; //in Meters
	public float m_fOpponentPosition = 0; //in Meters	
	
	private float m_fTrackMultiplier = 1;
	
	private bool m_bProperlyInited = false;
	
	public void UpdateDisplay(float fPlayerpos, float fEnemyPos, bool isDialIn)
	{
		// Position is multiplied by the inverse track length and capped at 1; for example, 100 m
		// on a 400 m track shows 0.25.
		m_fPlayerPosition = fPlayerpos * m_fTrackMultiplier;
		if (m_fPlayerPosition > 1f)
			m_fPlayerPosition = 1f;
		
		m_fOpponentPosition = fEnemyPos * m_fTrackMultiplier;
		if (m_fOpponentPosition > 1f)
			m_fOpponentPosition = 1f;
		
		if(isDialIn){
			NGUITools.SetActive(m_pOpponentDisplay.thumb.gameObject, false);
		}
	}
	
	public void Initialize(float fTrackSize){
		m_fTrackLength = fTrackSize;
		
		// A zero length becomes 1 to avoid dividing by zero. The sliders update only when both
		// exist and the track is longer than 1.
		if (m_fTrackLength == 0)
			m_fTrackLength = 1f;
		
		m_fTrackMultiplier = 1f / m_fTrackLength;
		if (m_pPlayerDisplay != null && m_pOpponentDisplay != null && m_fTrackLength > 1f)
			m_bProperlyInited = true;
    }
    
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (!m_bProperlyInited)
			return;
			
		m_pPlayerDisplay.sliderValue = m_fPlayerPosition;
		m_pOpponentDisplay.sliderValue = m_fOpponentPosition;
	}
}
