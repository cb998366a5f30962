/*
 * Moves the target RectTransform vertically by the y of each value passed to ValueChanged, keeping
 * its x unchanged.
 */
using UnityEngine;

public class ScrollViewCorrection : MonoBehaviour {
	
	public RectTransform target;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void ValueChanged(Vector2 value)
	{
		target.anchoredPosition = new Vector2(target.anchoredPosition.x,target.anchoredPosition.y + value.y);	
	}

}
