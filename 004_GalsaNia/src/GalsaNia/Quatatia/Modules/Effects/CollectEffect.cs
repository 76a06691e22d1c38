/*
 * Plays a resource-collect effect toward a target. Five or more items spawn one sprite labelled
 * with the amount; fewer items spawn one unlabelled sprite each. Each spawn plays "resource_plop",
 * and only the last one passes OnDone.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Effects
{
  class CollectEffect : MoveSpriteVisualEffect
  {
    private int _amount;

    public CollectEffect(Sprite sprite, Vector3 from, Vector3 to, int amount) : base(sprite, from, to, EffectLayer.Overlay)
    {
      _amount = amount;
    }

    public override void Start()
    {
      // With 3, three sprites spawn and the third carries OnDone; with 7, one sprite shows "7".
      // With 0, nothing spawns and OnDone is never called.
      if(_amount >= 5)
      {
        showRessourceEffect();
      }
      else
      {
        for(int i = 0; i < _amount; i++)
        {
          showRessourceEffect(true, i == _amount - 1);
        }
      }
    }

    public void showRessourceEffect(bool multipleSpawn = false, bool last = true)
    {
      ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("resource_plop");
      RandomMoveTo instance = Instantiate();
      if(last)
      {
        instance.StartMove(_to, true, OnDone, true, true);
      }
      else
      {
        instance.StartMove(_to, true, null, true, true);
      }
      // Instantiate cleared the label, so multiple spawns stay blank.
      if(!multipleSpawn)
        instance.gameObject.GetComponentInChildren<Text>().text = _amount.ToString();
    }
  }
}
