/*
 * Spawns a named particle prefab from Prefabs/Effects and positions it by effect name. It can
 * parent the particles and turn the parent toward a point, then plays them, with OnDone tied to
 * auto-destroy. It loads directly with Resources.Load, so the clone keeps Unity's default name. A
 * missing prefab is skipped without a log, and OnDone is then never called.
 */
using GalsaNia.Quatatia.Modules.Effects;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects
{
  class HarvestVisualEffect :AbstractPrefabVisualEffect
  {
    string _effectName = string.Empty;
    Vector3 _effectBonePosition;
    GameObject _particleEffect;
    Transform _parent;
    Vector3 _screenWorldPosition;
    public bool IsUsedByTool = false;
    public string ToolName = string.Empty;

    public HarvestVisualEffect(Vector3 screenWorldPosition, Vector3 EffectBonePosition, string effectName, string toolName = "", Transform parent = null, bool isUsedByTool = false)
    {
      _effectBonePosition = EffectBonePosition;
      _effectName = effectName;
      _parent = parent;
      IsUsedByTool = isUsedByTool;
      ToolName = toolName;
      _screenWorldPosition = screenWorldPosition;
    }

    public string EffectName
    {
      get{ return _effectName;}
      set{ _effectName = value; }
    }

    public Vector3 EffectBonePosition { set{ _effectBonePosition = value; } }

    public override void Start()
    {
      GameObject effectPrefab;

      effectPrefab = Resources.Load<GameObject>(string.Format("Prefabs/Effects/{0}", _effectName));
      if(effectPrefab != null)
      {
        _particleEffect = MonoBehaviour.Instantiate(effectPrefab);
        switch (_effectName)
        {
          // Grass is offset from the world point, for example (2,0,3) becomes (2.5,0,2.5); water
          // and other names use the bone position.
          case "HarvestEffect_grass":
            _particleEffect.transform.position = _screenWorldPosition + new Vector3(0.5f, 0, -0.5f);
            break;
          case "HarvestEffect_water":
            _particleEffect.transform.position = _effectBonePosition;
            break;
          default:
            _particleEffect.transform.position = _effectBonePosition;
            // Only the default case turns the parent to face the world point.
            if(_parent != null)
              _parent.transform.LookAt(_screenWorldPosition);
            break;
        }

        // worldPositionStays is true, so the position computed above is kept after parenting.
        if(_particleEffect != null && _parent != null)
        {
          _particleEffect.transform.SetParent(_parent, true);
        }

        _particleEffect.GetComponent<ParticleSystem>().Play();

        ParticleSystemAutoDestroy autoDestroy = _particleEffect.GetComponent<ParticleSystemAutoDestroy>();
        if (autoDestroy != null)
        {
          autoDestroy.onDestroy = OnDone;
        }

      }
    }

    /// <summary>
    /// Destroys the particle object spawned by Start, ending the effect early.
    /// </summary>
    public void Remove()
    {
      GameObject.Destroy(_particleEffect);
    }
  }
}
