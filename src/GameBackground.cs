/*
 * Scrolls three UI layers horizontally from one position value to form a parallax backdrop: the
 * front layer at 2% of it, the back at 0.5%, and the road tiles at full rate with wrap-around.
 * Initialize must run first, because it caches each layer's y and z, which UpdatePosition keeps
 * while rewriting only x.
 */
using UnityEngine;

public class GameBackground : MonoBehaviour
{
    public UITiledSprite m_pFrontImage;
    public UITiledSprite m_pBackImage;
    public UITiledSprite[] m_pRoads;

    Vector3 m_pFrontPos;
    Vector3 m_pBackPos;
    Vector3 m_pRoadPos;
    float m_fPosition;
    public float fWidth = 1600;
    public float fSpeed = 1.0f;

	public void Initialize ()
	{
	    m_pFrontPos = m_pFrontImage.transform.localPosition;
        // Moves the front layer's y 20% further from the parent's origin than its scene placement.
        m_pFrontPos.y *= 1.2f;
        m_pBackPos = m_pBackImage.transform.localPosition;
        m_pRoadPos = m_pRoads[0].transform.localPosition;

        UpdatePosition(0.0f);
	}

    public void UpdatePosition(float fPosition)
    {
        m_fPosition = fPosition;

        // Update front position.
        float frontPosition = CalcFrontPosition();
        m_pFrontPos.x = frontPosition;
        m_pFrontImage.transform.localPosition = m_pFrontPos;

        
        // Update back position.
        float backPosition = CalcBackPosition();
        m_pBackPos.x = backPosition;
        m_pBackImage.transform.localPosition = m_pBackPos;

        // Update roads.
        float roadPosition = CalcRoadPosition();
        m_pRoadPos.x = roadPosition;
        for (int ii = 0; ii < m_pRoads.Length; ++ii)
        {
            // Tiles sit fWidth apart from the wrapped offset, so the strip repeats.
            m_pRoadPos.x = roadPosition + fWidth * ii;
            m_pRoads[ii].transform.localPosition = m_pRoadPos;
        }
    }

    float CalcFrontPosition()
    {
        float fFrontPosition = m_fPosition * 0.02f;
        return fFrontPosition;
    }
    float CalcBackPosition()
    {
        float fBackPosition = m_fPosition * 0.005f;
        return fBackPosition;
    }

    float CalcRoadPosition()
    {
        float fRoadPosition = m_fPosition;
        // Wraps upward only: with fWidth 1600, position -2000 becomes -400, while positive
        // positions pass through unchanged.
        while (fRoadPosition < -fWidth * 0.5f)
        {
            fRoadPosition += fWidth;
        }
        return fRoadPosition;
    }
}
