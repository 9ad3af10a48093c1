/*
 * Abstract base that gives derived components a pixel height, defaulting to 126.
 */
using UnityEngine;

public abstract class ContainedObject : MonoBehaviour
{
    public float heightPx = 126;
   
}
