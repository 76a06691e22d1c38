/*
 * Camera that eases toward a follow target each frame and, while a directional-pad message is
 * active, drifts further along that pad input. Its local rotation switches between the rotation it
 * started with and the configured Euler rotation. Start stores this object as the static instance,
 * subscribes to pad and camera-angle messages, and then applies the saved setting.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Combat.Scripts;
using GalsaNia.Quatatia.Modules.Settings;
using UnityEngine;

class DudeCam : MonoBehaviour, IGameCamera
{
	public Transform DudeFollow;
	public Transform Follow;
	public Vector3  AlternativeCameraRotation;

	private Quaternion _defaultCameraRotation;
	public bool FollowReached
	{
		// True once the camera is within 0.5 units of the follow target.
		get { return Vector3.Distance(Follow.position, transform.position) < 0.5; }
	}

	public float TnFollow = 0.5f;
	public float TnAhead = 0.5f;

	private DPadUsedMessage _dPadMessage;

	private static DudeCam _instance;

	public static DudeCam Instance
	{
		get { return _instance; }
	}

	public void Start()
	{
		_instance = this;
		// The starting rotation is captured before ChangeCamera runs, so turning the alternative
		// camera off can return to it.
		_defaultCameraRotation = transform.localRotation;
		ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<DPadUsedMessage>(OnDPadUsed);
		ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<ChangeCameraAngleMessage>(OnChangeCamera);
		ChangeCamera(ServiceLocator.Instance.GetService<ISettingsManager>().UseAlternativeCamera);
	}

	private void OnChangeCamera(ChangeCameraAngleMessage msg)
	{
		ChangeCamera(msg.UseAlternativeCamera);
	}

	private void ChangeCamera(bool useAlternativeCamera)
	{	
		transform.localRotation = useAlternativeCamera ? Quaternion.Euler(AlternativeCameraRotation) : _defaultCameraRotation;
	}

	private void OnDPadUsed(DPadUsedMessage obj)
	{
		_dPadMessage = obj;
	}

	public void Update()
	{
		if (Follow != null)
		{
			// A pad message that has gone inactive is dropped, so the look-ahead drift stops on
			// the same frame.
			if (_dPadMessage != null && !_dPadMessage.Active)
			{
				_dPadMessage = null;
			}

			// The guard avoids a division by zero; a TnFollow of zero turns following off.
			if (TnFollow > float.Epsilon)
			{
				// Each frame closes deltaTime / TnFollow of the remaining gap. For example, with
				// TnFollow 0.5 at 60 fps the camera moves 1/30 of the distance per frame, which
				// gives an eased approach.
				transform.position += Time.deltaTime* (Follow.position - transform.position) / TnFollow;
			}

			if (_dPadMessage != null && TnAhead >= float.Epsilon)
			{
				transform.position += Time.deltaTime * _dPadMessage.DeltaTransformed / TnAhead;
			}
		}
	}

	public void Activate()
	{
		gameObject.SetActive(true);
	}

	public void DeActivate()
	{
		gameObject.SetActive(false);
	}
}
