/*
 * Optional colour and position for an effect; null means unset.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects
{
  public class EffectConfig
  {
    public Color? EffectColor { get; set; }
    public Vector2? Position { get; set; }
  }
}
