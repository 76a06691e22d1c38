/*
 * Debug button handler that toggles the active state of the assigned Deavtivate object or, when
 * none is assigned, of every Terrain, inactive ones included.
 */
using UnityEngine;

public class DebugObject : MonoBehaviour {
    public GameObject Deavtivate;


    public void OnActivateClick()
    {
        if (Deavtivate != null)
        {
            Deavtivate.SetActive(!Deavtivate.activeSelf);
        }
        else
        {
            foreach (var terra in FindObjectsOfType<Terrain>(true))
            {
                terra.gameObject.SetActive(!terra.gameObject.activeSelf);
            }
        }
    }

}
