/*
 * Activates VisualStateObject while the parent binding's state flags match and deactivates it
 * otherwise, checking on every frame. All required flags must be set and no forbidden flag.
 */
using UnityEngine;

public class VisualStateComponentGameObject : MonoBehaviour {

    public GameObject VisualStateObject;
    private IVisualGameEntityBinding _entityBinding;

    public string[] RequiredStateFlags = new string[] { };
    public string[] ForbiddenStateFlags = new string[] { };

    
    public void Start() {
        _entityBinding = gameObject.GetComponentInParent<IVisualGameEntityBinding>();
    }

    public void OnDestroy() {
        _entityBinding = null;
    }
    
    public void Update() {
        // IsStateGiven runs before the null check, so a binding is needed whenever a list is
        // non-empty, even without VisualStateObject; SetActive is called every frame, not only on
        // change.
        if (!IsStateGiven() && VisualStateObject != null) {
            VisualStateObject.gameObject.SetActive(false);
        } else {
            if (VisualStateObject != null) {
                VisualStateObject.gameObject.SetActive(true);
            }
        }	
    }

    private bool IsStateGiven() {
        foreach (string stateFlag in RequiredStateFlags) {
            if (!_entityBinding.HasStateFlag(stateFlag)) {
                return false;
            }
        }
        foreach (string stateFlag in ForbiddenStateFlags) {
            if (_entityBinding.HasStateFlag(stateFlag)) {
                return false;
            }
        }
        return true;
    }    
    
}
