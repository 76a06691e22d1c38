/*
 * Each time it is enabled, waits ActivationDelay seconds, then activates Target and optionally
 * detaches it to the scene root.
 */
using UnityEngine;
using System.Collections;

public class GameobjectActivator : MonoBehaviour {

  public GameObject Target;

  public float ActivationDelay;

  public bool DetachFromParent;

  private void OnEnable()
  {
    // Nothing starts without a Target; disabling this object stops a pending activation.
    if(Target != null)
      StartCoroutine(ActivateAfterDelay(ActivationDelay));
  }

  private IEnumerator ActivateAfterDelay(float delay)
  {
    yield return new WaitForSeconds(delay);

    Target.SetActive(true);

    if(DetachFromParent)
    {
      Target.transform.SetParent(null);
    }
  }
}
