// Stand-in for Rewired's RewiredStandaloneInputModule (Rewired is not on these machines): on its EventSystem's
// object, each frame it reads Rewired player 0's horizontal/vertical axes and submit/cancel buttons (actions by
// name, Rewired's defaults unless the game sets them), moves the selection through Selectable navigation (once
// per push, again after repeatDelay while held, then inputActionsPerSecond) and sends submit and cancel to the
// selected object. No pointer handling: the player program clicks directly.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Rewired.Integration.UnityUI
{
	public class RewiredStandaloneInputModule : MonoBehaviour
	{
		public string horizontalAxis = "UIHorizontal";
		public string verticalAxis = "UIVertical";
		public string submitButton = "UISubmit";
		public string cancelButton = "UICancel";
		public float repeatDelay;
		public float inputActionsPerSecond = 10f;

		const float MoveDeadZone = 0.6f;

		Vector2 m_LastMove;
		float m_PrevMoveTime;
		int m_ConsecutiveMoves;

		void Update()
		{
			EventSystem eventSystem = GetComponent<EventSystem>();
			if (!ReInput.isReady || eventSystem == null || eventSystem != EventSystem.current)
				return;
			Player player = ReInput.players.GetPlayer(0);
			GameObject selected = eventSystem.currentSelectedGameObject;
			BaseEventData data = new BaseEventData(eventSystem);
			if (selected != null && player.GetButtonDown(submitButton))
				EventSystem.Send<ISubmitHandler>(selected, h => h.OnSubmit(data));
			else if (selected != null && player.GetButtonDown(cancelButton))
				EventSystem.Send<ICancelHandler>(selected, h => h.OnCancel(data));
			else
				Move(selected, new Vector2(player.GetAxis(horizontalAxis), player.GetAxis(verticalAxis)));
		}

		void Move(GameObject selected, Vector2 move)
		{
			if (Mathf.Abs(move.x) < MoveDeadZone && Mathf.Abs(move.y) < MoveDeadZone)
			{
				m_ConsecutiveMoves = 0;
				return;
			}
			bool similar = Vector2.Dot(move, m_LastMove) > 0f;
			float wait = similar && m_ConsecutiveMoves == 1 ? repeatDelay : 1f / inputActionsPerSecond;
			if (similar && m_ConsecutiveMoves > 0 && Time.unscaledTime <= m_PrevMoveTime + wait)
				return;
			m_ConsecutiveMoves = similar ? m_ConsecutiveMoves + 1 : 1;
			m_LastMove = move;
			m_PrevMoveTime = Time.unscaledTime;
			Selectable current = selected != null ? selected.GetComponent<Selectable>() : null;
			if (current == null)
				return;
			Selectable next = Mathf.Abs(move.x) > Mathf.Abs(move.y)
				? (move.x > 0f ? current.FindSelectableOnRight() : current.FindSelectableOnLeft())
				: (move.y > 0f ? current.FindSelectableOnUp() : current.FindSelectableOnDown());
			if (next != null)
				next.Select();
		}
	}
}
