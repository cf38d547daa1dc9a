/*
 * Turns a player that enters this trigger toward the configured direction, and fires the optional
 * completion callback only when the player controller reports that the turn succeeded.
 */
using UnityEngine;

namespace MrRight3D
{
	public class ChangeDirectionTrigger : MonoBehaviour 
	{
		public delegate void CompleteCallback();
		public CompleteCallback completeCallBack;

		public DirectionType direction = DirectionType.Forward;
		
		void OnTriggerEnter(Collider other) 
		{
			if (other.gameObject.tag == "Player") 
			{
				PlayerController player = other.gameObject.GetComponent<PlayerController>();
				if(player.ChangeMoveDirectionTo(direction))
				{
					if(completeCallBack!=null)
						completeCallBack();
				}
			}
		}
	}
}
