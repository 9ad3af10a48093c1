/*
 * Holds a stat label, an optional delta label and filled-sprite layers; SetLayer(float) gives
 * every layer the same fill, while the indexed form ignores out-of-range indexes.
 */
using UnityEngine;

[System.Serializable]
public class PieChart {
	
	public UILabel stat;
	public UILabel delta;
	public UIFilledSprite[] layer;
	
	public void SetValueText( string val ) {
		stat.text = val;
	}
	
	public void SetDeltaText( string text ) {
		if( delta != null ) delta.text = text;
	}
	
	public void SetLayer( float val ) {
		
		for( int layerNum = 0; layerNum < layer.Length; layerNum++ ) {
			SetLayer( layerNum, val );
		}
		
	}
	
	public void SetLayer( int layerNum, float val ) {
		if( layerNum < 0 || layerNum >= layer.Length ) return;
		
		layer[layerNum].fillAmount = val;
		
	}
	
}
