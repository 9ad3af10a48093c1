using UnityEngine;

/// <summary>
/// Turns mouse hits on this object's box collider into values fValueX and fValueY, which are 0 at
/// the minimum bound and 1 at the maximum bound. GetWorldhit maps those values back to an offset
/// from the centre. Initialize must run before Update, because Update reads the bounds that
/// Initialize sets.
/// </summary>
public class PointSelector : MonoBehaviour
{
	public bool bIsRotated = true;
    private float fCenterX;
    private float fCenterY;
    public float fMinX;
    public float fMaxX;
    public float fMinY;
    public float fMaxY;
    public float fValueX;
    public float fValueY;
    
    public bool m_bAutoSize;

    //set viewCamera in the inspector to control which camera will have pixel accurate raycasting hits
    //if set to null the camera given when attaching to the camera will be used - if that is null as well Camera.main will be used
    public Camera viewCamera;
    private Vector2 worldHit;

    /// <summary>
    /// Returns the offset from the centre, divided by scale. For example, with a range of 4, a
    /// value of 0.75 and a scale of 2, the result is (3 - 2) / 2 = 0.5. A zero range or zero scale
    /// returns the last hit unchanged, which avoids dividing by zero.
    /// </summary>
    public Vector2 GetWorldhit()
    {
	    float rangeX = fMaxX - fMinX;
	    float rangeY = fMaxY - fMinY;

	    if(rangeX == 0.0f || rangeY == 0.0f || gameObject.transform.localScale.x==0.0f || gameObject.transform.localScale.y == 0.0f)
		    return worldHit;


	    if(bIsRotated)
	    {
		    worldHit.y = (fValueX * rangeX - rangeX*0.5f)/gameObject.transform.localScale.x ;
		    worldHit.x = (fValueY * rangeY - rangeY*0.5f)/gameObject.transform.localScale.y ;
	    }
	    else
	    {
		    worldHit.x = (fValueX * rangeX - rangeX*0.5f)/gameObject.transform.localScale.x ;
		    worldHit.y = (fValueY * rangeY - rangeY*0.5f)/gameObject.transform.localScale.y ;
	    }

	    return worldHit;
    }
    
    public void SetValue(float valX, float valY)
    {
    	fValueX = valX;
        fValueY = valY;
    }
    
    void Start()
    {

    }
    
    public void Initialize()
    {
        worldHit = new Vector2(0, 0);
		if(viewCamera == null)
		{
			//find camera component through parents, in case the object is hierarchically nested below it:
			Transform t = transform;
			while(t && (t.camera == null))
			{
				t = t.parent;
			}
			if(t && (t.camera != null))
			{
				//found a parent camera
				viewCamera = t.camera;
			}
			//use cameraMain in case none was found anywhere in hierarchy:
			if(viewCamera == null)
			{
				viewCamera = Camera.main;
			}
		}
		
        if (collider == null)
        {
            var bc = gameObject.AddComponent<BoxCollider>();
            bc.extents = bc.extents;
        }

	    // Bounds are in world space: centre ± half size × scale + position. For example, a centre
	    // of 0, size 2, scale 3 and position 5 give bounds of 2 to 8. When rotated, the collider's
	    // Y size sets the X range and its X size sets the Y range.
	    if(bIsRotated)
	    {
            // These casts require a BoxCollider. Any other collider type throws
            // InvalidCastException here.
            fCenterX = ((BoxCollider)collider).center.y;
            fCenterY = ((BoxCollider)collider).center.x;

	        fMinX = fCenterX - ((BoxCollider)collider).size.y * 0.5f * gameObject.transform.localScale.x + gameObject.transform.position.x;
	        fMaxX = fCenterX + ((BoxCollider)collider).size.y * 0.5f * gameObject.transform.localScale.x + gameObject.transform.position.x;
	
	        fMinY = fCenterY - ((BoxCollider)collider).size.x * 0.5f * gameObject.transform.localScale.y + gameObject.transform.position.y;
	        fMaxY = fCenterY + ((BoxCollider)collider).size.x * 0.5f * gameObject.transform.localScale.y + gameObject.transform.position.y;
        }
        else
        {
            fCenterX = ((BoxCollider)collider).center.x;
            fCenterY = ((BoxCollider)collider).center.y;

	        fMinX = fCenterX - ((BoxCollider)collider).size.x * 0.5f * gameObject.transform.localScale.x + gameObject.transform.position.x;
	        fMaxX = fCenterX + ((BoxCollider)collider).size.x * 0.5f * gameObject.transform.localScale.x + gameObject.transform.position.x;
	
	        fMinY = fCenterY - ((BoxCollider)collider).size.y * 0.5f * gameObject.transform.localScale.y + gameObject.transform.position.y;
	        fMaxY = fCenterY + ((BoxCollider)collider).size.y * 0.5f * gameObject.transform.localScale.y + gameObject.transform.position.y;
        }
    }

    void Update()
    {
        //every frame check the current button state and if the current view camera is set and make the pixel accurate raycast from it.
        if (viewCamera != null && Input.GetMouseButton(0))
        {
            Ray mouseRay = viewCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hitInfo;
            if (collider.Raycast(mouseRay, out hitInfo, 1.0e8f))
            {
                worldHit = hitInfo.point;
			    float rangeX = fMaxX - fMinX;
			    // A zero range returns before the division. If only the Y range is zero, fValueX
			    // has already been updated but fValueY has not.
			    if(rangeX == 0.0f)
				    return;
				
                // The result is not clamped. For example, bounds of 2 to 8 and a hit at 5 give
                // 0.5.
                fValueX = (worldHit.x - fMinX) / rangeX;

			    float rangeY = fMaxY - fMinY;
			    if(rangeY == 0.0f)
				    return;
				
                fValueY = (worldHit.y - fMinY) / rangeY;
			    // Swapping the values keeps them in the same axis order that GetWorldhit uses for
			    // the rotated case.
			    if(bIsRotated)
			    {
				    float temp = fValueX;
				    fValueX = fValueY;
				    fValueY = temp;
			    }
            }
        }
    }
}
