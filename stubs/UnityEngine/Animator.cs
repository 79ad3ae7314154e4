// Stand-in for UnityEngine.Animator and StateMachineBehaviour (Unity is not on these machines): parameters (floats, bools, triggers) kept by name hash and given back; there is no state machine, so nothing is animated and triggers stay set until reset.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0
	}

	public sealed class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
		[SerializeField] AnimatorCullingMode m_CullingMode;

		public float speed { get; set; } = 1f;

		public AnimatorCullingMode cullingMode
		{
			get { return m_CullingMode; }
			set { m_CullingMode = value; }
		}

		public static int StringToHash(string name)
		{
			int hash = 17;
			foreach (char c in name)
				hash = hash * 31 + c;
			return hash;
		}

		public void SetFloat(int id, float value) { m_Parameters[id] = value; }
		public float GetFloat(string name) { return m_Parameters.TryGetValue(StringToHash(name), out object v) ? (float)v : 0f; }
		public void SetBool(int id, bool value) { m_Parameters[id] = value; }
		public bool GetBool(string name) { return m_Parameters.TryGetValue(StringToHash(name), out object v) && (bool)v; }
		public void SetTrigger(string name) { SetBool(StringToHash(name), true); }
		public void SetTrigger(int id) { SetBool(id, true); }
		public void ResetTrigger(string name) { SetBool(StringToHash(name), false); }
		public void ResetTrigger(int id) { SetBool(id, false); }

		public void Update(float deltaTime)
		{
		}
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
	}
}
