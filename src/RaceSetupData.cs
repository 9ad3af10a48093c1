/*
 * Class holding only a private reference to AI car data.
 */
using UnityEngine;

public class RaceSetupData {
	private AICarData m_pAICarData;
	
}
