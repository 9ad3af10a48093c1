/*
 * Fills one row of a race results table from a ranked result, tinting every label blue for the
 * local user and black for other players.
 */
using UnityEngine;

public class GameResultsRankItem : MonoBehaviour {
	
	public UILabel m_pStanding;
	public UILabel m_pDriverName;
	public UILabel m_pRating;
	public UILabel m_pRacingTime;
	public UILabel m_pCarLabel;
	
	private DataCar m_dCar;
	private Color m_cUserColor = new Color(0,0,1,1);
	private Color m_cOthersColor = new Color(0,0,0,1);
	
	public void Initialize(RankedResult result, int raceIdx, int standing)
	{
		Color col = m_cOthersColor;
		
		if(FuriousSoaring.Instance.UserName.Equals(result.playerName))
		{
			col = m_cUserColor;
		}
		
		m_pStanding.color = col;
		m_pDriverName.color = col;
		m_pRating.color = col;
		m_pRacingTime.color = col;
		m_pCarLabel.color = col;

		m_pStanding.text = standing.ToString();
		m_pDriverName.text = result.playerName;
		m_pRating.text = result.rating.ToString();
		
		// raceIdx 0 shows the quarter time; any other value shows the half time.
		if(raceIdx == 0)
		{
			m_pRacingTime.text = result.quarterRaceTime.ToString();
		}
		else
		{
			m_pRacingTime.text = result.halfRaceTime.ToString();
		}
		
		m_dCar = DataManager.Instance.GetCars().GetCar(result.carID);	
		m_pCarLabel.text = m_dCar.CarModel;
		
		// Pads the standing to two digits: 3 gives "03", 12 stays "12" and 100 stays "100".
		gameObject.name = standing.ToString().PadLeft(2, '0');
	}
}
