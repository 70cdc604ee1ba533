using UnityEngine;

public class SortingLayer : MonoBehaviour {

	// This is the new sorting layer
	public string SortingLayerName = "Player";

	// This is the new order on the new layer
	public int SortingOrder;

	// Use this for initialization
	void Awake () 
	{
		// Needs a MeshRenderer on this object. Setting the layer in Awake applies it before the
		// first frame is drawn.
		gameObject.GetComponent<MeshRenderer>().sortingLayerName = SortingLayerName;
		gameObject.GetComponent<MeshRenderer>().sortingOrder = SortingOrder;
	}

    public TextMesh txtCount;
    public string stringValue;
    /// <summary>
    /// The text is rewritten on every enable, so a new stringValue shows on the next enable.
    /// </summary>
    void OnEnable()
    {
        txtCount.text = stringValue;
    }

    public void DisableObj()
    {
        gameObject.SetActive(false);
    }
}	
