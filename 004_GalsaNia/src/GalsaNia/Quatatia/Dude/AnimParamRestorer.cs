using UnityEngine;

namespace GalsaNia.Quatatia.Dude
{
	/// <summary>
	/// Remembers the value one animator parameter has when it is created and writes that value
	/// back on Restore, so clip swaps that reset the animator do not lose it.
	/// </summary>
	public class AnimParamRestorer
	{
		private readonly string _name;
		private readonly AnimatorControllerParameterType _type;
		private readonly float _floatValue;
		private readonly int _intValue;
		private readonly bool _boolValue;

		public AnimParamRestorer(Animator animator, string name, AnimatorControllerParameterType type)
		{
			_name = name;
			_type = type;
			switch (type)
			{
				case AnimatorControllerParameterType.Float:
					_floatValue = animator.GetFloat(name);
					break;
				case AnimatorControllerParameterType.Int:
					_intValue = animator.GetInteger(name);
					break;
				case AnimatorControllerParameterType.Bool:
				case AnimatorControllerParameterType.Trigger:
					_boolValue = animator.GetBool(name);
					break;
			}
		}

		/// <summary>
		/// Writes the remembered value back; a trigger is set again only if it was set.
		/// </summary>
		public void Restore(Animator animator)
		{
			switch (_type)
			{
				case AnimatorControllerParameterType.Float:
					animator.SetFloat(_name, _floatValue);
					break;
				case AnimatorControllerParameterType.Int:
					animator.SetInteger(_name, _intValue);
					break;
				case AnimatorControllerParameterType.Bool:
					animator.SetBool(_name, _boolValue);
					break;
				case AnimatorControllerParameterType.Trigger:
					if (_boolValue)
					{
						animator.SetTrigger(_name);
					}
					else
					{
						animator.ResetTrigger(_name);
					}
					break;
			}
		}
	}
}
