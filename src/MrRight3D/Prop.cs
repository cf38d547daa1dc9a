using UnityEngine;

namespace MrRight3D
{
	/// <summary>
	/// A prop in the level, picked up when the living player enters it while the level runs. A
	/// storable one (the rose) counts as a collected item; a functional one changes how the player
	/// turns. Either is gone once picked; a revive brings back the roses not saved at a checkpoint.
	/// </summary>
	public class Prop : MonoBehaviour
	{
		[AutoGenerateId]
		[ReadOnlyInInspector]
		public string uniqueId;
		public PropType propType = PropType.StorageAble;
		public PropFuncType funcType = PropFuncType.None;

		void OnTriggerEnter (Collider other)
		{
			if (!other.gameObject.CompareTag (Const.PlayerTag) || !GameManager.Instance.IsGameStatus (GameStatusType.STARTED))
			{
				return;
			}
			PlayerController player = other.GetComponent<PlayerController> ();
			if (player == null || !player.alive)
			{
				return;
			}
			if (propType == PropType.StorageAble)
			{
				GameManager.Instance.levelData.CollectionItem (uniqueId);
				SoundManager.Instance.PlaySound (SoundType.PickUpRose);
			}
			else if (funcType == PropFuncType.ReverseRotateDir)
			{
				player.rotateDirection = player.rotateDirection == DirectionType.Left ? DirectionType.Right : DirectionType.Left;
			}
			gameObject.SetActive (false);
		}
	}
}
