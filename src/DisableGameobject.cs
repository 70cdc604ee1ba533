/*
 * Deactivates the GameObject this component sits on whenever SetFalseGameObject is called.
 */
using UnityEngine;

public class DisableGameobject : MonoBehaviour {

	public void SetFalseGameObject()
    {
        gameObject.SetActive(false);
    }
}
