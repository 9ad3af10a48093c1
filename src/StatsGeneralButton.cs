/*
 * Fills the general stats labels from the StatsManager singleton, and the first access to Instance
 * loads every stat from PlayerPrefs. This script writes the labels only in Start.
 */
using UnityEngine;

public class StatsGeneralButton : MonoBehaviour {
	public UILabel racesWonTotal;
	public UILabel racesWonChampionship;
	public UILabel racesWonUnranked;
	public UILabel racesWonRanked;
	
	public UILabel bestQuarterMileTime;
	public UILabel bestHalfMileTime;
	
	public UILabel totalCashEarned;
	
	public UILabel carsOwned;
	
	public UILabel totalStreetCredEarned;
	public UILabel streetCredFromWagers;
	
	public UILabel upgradesInstalled;
	
	private void Start() {
		// Prepending "" turns each int into label text.
		racesWonTotal.text = "" + StatsManager.Instance.RacesWonTotal;
		racesWonChampionship.text = "" + StatsManager.Instance.RacesWonChampion;
		racesWonUnranked.text = "" + StatsManager.Instance.RacesWonUnranked;
		racesWonRanked.text = "" + StatsManager.Instance.RacesWonRanked;
		
		// Best times use two decimals, so 12.346 shows as "12.35", while cash below gets a "$"
		// prefix.
		bestQuarterMileTime.text = "" + StatsManager.Instance.BestQuarterTime.ToString("f2");
		bestHalfMileTime.text = "" + StatsManager.Instance.BestHalfTime.ToString("f2");
		
		totalCashEarned.text = "$" + StatsManager.Instance.TotalCashEarned;
		
		carsOwned.text = "" + StatsManager.Instance.CarsOwned;
		
		totalStreetCredEarned.text = "" + StatsManager.Instance.TotalSCEarned;
		streetCredFromWagers.text = "" + StatsManager.Instance.WageredSC;
		
		upgradesInstalled.text = "" + StatsManager.Instance.UpgradesInstalled;
	}
}
