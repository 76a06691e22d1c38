/*
 * Spawns a prefab (DroppedResourceEffect by default) under Parent at _from and shows the sprite
 * with an empty label. It then starts its RandomMoveTo toward _to, handing it OnDone. Subclasses
 * call Instantiate several times; go keeps only the latest spawn.
 */
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Effects
{
  public class MoveSpriteVisualEffect : AbstractPrefabVisualEffect
  {
    private Sprite _sprite;

    protected Vector3 _from;

    protected Vector3 _to;

    GameObject go;

    string _effectPrefab;

    EffectLayer _layer;

    public MoveSpriteVisualEffect()
    {
      
    }

    public MoveSpriteVisualEffect(Sprite sprite, Vector3 from, Vector3 to, EffectLayer layer = EffectLayer.Overlay, string effectPrefab = "DroppedResourceEffect")
    {
      _sprite = sprite;
      _from = from;
      _to = to;

      _effectPrefab = effectPrefab;
      _layer = layer;
    }

    public override EffectLayer Layer { get { return _layer; } }

    protected RandomMoveTo Instantiate()
    {
      go = Instantiate<GameObject>(_effectPrefab);

      // Parenting comes first, so assigning position afterwards places it at _from in world space
      // whatever the parent is.
      go.transform.SetParent(Parent, false);
      go.transform.position = _from;

      go.GetComponentInChildren<Image>().sprite = _sprite;
      // The label is cleared so each spawn starts blank; CollectEffect fills it when needed.
      go.GetComponentInChildren<Text>().text = string.Empty;

      return go.GetComponentInChildren<RandomMoveTo>();
    }

    public override void Start()
    {
      RandomMoveTo Mover = Instantiate();
      Mover.StartMove(_to, false, OnDone, false, true);
    }
  }
}
