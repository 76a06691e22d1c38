/*
 * Enables or disables this object's renderer and optional collider according to state flags of the
 * IVisualGameEntityBinding on this object or a parent. The state holds when every required flag is
 * present and no forbidden flag is.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class VisualStateComponent : MonoBehaviour {
	
	private IVisualGameEntityBinding _entityBinding;
	private Renderer _meshRenderer;
	private Collider _collider;

    public string[] RequiredStateFlags = new string[] { };
    public string[] ForbiddenStateFlags = new string[] { };

    /// <summary>
    /// Starts true, so the renderer and collider keep their initial enabled state until the state
    /// first fails.
    /// </summary>
    private bool _stateGiven = true;

    public void Start() {
        _entityBinding = gameObject.GetComponentInParent<IVisualGameEntityBinding>();
        _meshRenderer = gameObject.GetComponent<Renderer>();
        _collider = gameObject.GetComponent<Collider>();
	}
	
    public void Update() {
        bool currentStateGiven = IsStateGiven();
        // Acting only on changes lets other code toggle the renderer while the state stays the
        // same.
        if (currentStateGiven != _stateGiven) {
            if (!currentStateGiven) {
                _meshRenderer.enabled = false;
                if (_collider != null)
                {
					_collider.enabled = false;
                }
            } else { 
                _meshRenderer.enabled = true;
                if (_collider != null)
                {
					_collider.enabled = true;
                }
            }
            _stateGiven = currentStateGiven;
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
