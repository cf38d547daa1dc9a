using UnityEngine;

namespace MrRight3D
{
	/// <summary>
	/// On the main camera: follows the player at the offset it had when a player first appeared.
	/// Slow move eases the follow, as after a portal jump.
	/// </summary>
	public class CameraController : MonoBehaviour
	{
		public float slowMoveSpeed = 3f;

		private PlayerController _target;
		private Vector3 _offset;
		private bool _hasOffset;
		private bool _slowMove;

		void LateUpdate ()
		{
			PlayerController player = GameManager.Instance.curPlayerCtrl;
			if (player == null)
			{
				return;
			}
			if (!_hasOffset)
			{
				_offset = transform.position - player.transform.position;
				_hasOffset = true;
			}
			// A new player (a level loaded) is met at once.
			if (player != _target)
			{
				_target = player;
				_slowMove = false;
			}
			Vector3 targetPos = player.transform.position + _offset;
			transform.position = _slowMove ? Vector3.Lerp (transform.position, targetPos, slowMoveSpeed * Time.unscaledDeltaTime) : targetPos;
		}

		public void SetSlowMove (bool slow)
		{
			_slowMove = slow;
		}
	}
}
