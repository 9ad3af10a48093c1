/*
 * Makes sure a UI camera exists at scene start by instantiating the assigned prefab when no "UI
 * Camera" object is found. It then destroys its own object.
 */
using UnityEngine;

public class CheckGUI : MonoBehaviour
{
    public GameObject UICamera;

	void Start()
	{
        GameObject cameraObj = GameObject.Find("UI Camera");
        if (cameraObj == null)
        {
            if (this.UICamera == null)
            {
                Debug.Log("CheckGUI: UICamera not set");
            }
            else
            {
                cameraObj = Instantiate(this.UICamera) as GameObject;
            }

        }

        Destroy(gameObject);
	}

	void Update()
	{
	}

}
