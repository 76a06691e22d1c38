/*
 * Gives sequencer code a MonoBehaviour to run coroutines on, found on first use and kept in a
 * static field.
 */
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using UnityEngine;

namespace GalsaNia.Quatatia.Sequencer.Helper
{
	public class SequencerCoroutineHandler : MonoBehaviour
	{
		private static MonoBehaviour _myInstance;

		public static MonoBehaviour Instance
		{
			get
			{
				// Unity's null check also treats a destroyed component as null, so a lost instance
				// is found again. If the ICoroutineStarter service is not a MonoBehaviour, the
				// cast yields null and the next access tries again.
				if (SequencerCoroutineHandler._myInstance == null)
				{
					if (ServiceLocator.Instance != null)
					{
						SequencerCoroutineHandler._myInstance = (ServiceLocator.Instance.GetService<ICoroutineStarter>() as MonoBehaviour);
					}
					else
					{
						SequencerCoroutineHandler._myInstance = Camera.main.gameObject.AddComponent<SequencerCoroutineHandler>();
					}
				}
				return SequencerCoroutineHandler._myInstance;
			}
		}
	}
}
