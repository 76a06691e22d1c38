/*
 * Shakes the main camera once per component for Length seconds. Each frame it adds a Perlin-noise
 * offset, shaped by curves sampled at normalized time, to the camera's local position. On the
 * first frame after the shake time has passed, it tweens the camera back to local zero.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects
{
  public class CameraShakeEffect : MonoBehaviour
  {

    public float Length = 1.0f;

    public float Strength = 1.0f;

    public AnimationCurve ShakeAmplitude;

    public AnimationCurve ShakeFrequency;

    public AnimationCurve HorizontalOffset;

    private float _time = 0.0f;
    private Camera _camera = null;

    private enum CameraShakeState
    {
      Initial,
      Shaking
    }
    private CameraShakeState State;

    private void Awake()
    {
      _camera = Camera.main;
    }
    // Update is called once per frame
    void Update()
    {
      // A Length of zero or less disables the component; _time is never reset, so the shake does
      // not repeat.
      if(Length > 0.0f)
      {
        _time += Time.deltaTime;

        if(_camera != null && _time <= Length)
        {
          float frequendy = ShakeFrequency.Evaluate(_time / Length);
          float ampl = ShakeAmplitude.Evaluate(_time / Length);

          // Noise of about 0..1 is mapped to -1..1 and scaled, for example 0.75 with an amplitude
          // of 0.5 gives 0.25. The rows 0, 0.2 and 0.4 give each axis its own noise stream.
          float frandx = 2 * (Mathf.PerlinNoise(_time * frequendy, 0.0f) - 0.5f) * ampl;
          float frandy = 2 * (Mathf.PerlinNoise(_time * frequendy, 0.2f) - 0.5f) * ampl;
          float frandz = 2 * (Mathf.PerlinNoise(_time * frequendy, 0.4f) - 0.5f) * ampl;

          Vector3 stayatPos = new Vector3(frandx, HorizontalOffset.Evaluate(_time / Length) + frandy, frandz);
          // Offsets add up frame after frame rather than replacing the position.
          _camera.transform.localPosition += Strength * stayatPos;

          State = CameraShakeState.Shaking;

        }
        else if(_camera != null && State == CameraShakeState.Shaking)
        {
          // The state check makes this tween start only once after shaking.
          LeanTween.moveLocal(_camera.gameObject, Vector3.zero, 0.3f);
          State = CameraShakeState.Initial;
        }
      }
    }
  }
}
