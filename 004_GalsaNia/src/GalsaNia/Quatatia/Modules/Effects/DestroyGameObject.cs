/*
 * Exposes a method that destroys this component's own GameObject through NGUITools.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects
{
  public class DestroyGameObject : MonoBehaviour
  {

    public void DestroyObject()
    {
      NGUITools.Destroy(gameObject);
    }

  }
}
