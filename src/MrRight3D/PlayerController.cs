using UnityEngine;

namespace MrRight3D
{
	/// <summary>
	/// The player, on each coat's prefab (tag Player, with a collider). It walks along curDirection
	/// while the level runs, turns 90 degrees towards rotateDirection, reports the checkpoints it
	/// enters and dies on an obstacle.
	/// </summary>
	public class PlayerController : MonoBehaviour
	{
		// Clockwise seen from above: turning right steps forward in this order, left steps back.
		private static readonly DirectionType[] CLOCKWISE = new DirectionType[] {
			DirectionType.Forward, DirectionType.Right, DirectionType.Back, DirectionType.Left
		};

		public float speed = 3f;
		public DirectionType curDirection = DirectionType.Forward;
		public DirectionType rotateDirection = DirectionType.Right;
		[Header ("Parts")]
		public GameObject model;
		public GameObject ballon;
		public GameObject shadow;

		/// <summary>
		/// The coat worn, set by GameManager on spawn.
		/// </summary>
		[System.NonSerialized]
		public CoatData coat;
		[HideInInspector]
		public bool alive = true;
		/// <summary>
		/// In bullet time the player moves on unscaled time, so it keeps its pace in a slowed world.
		/// </summary>
		[HideInInspector]
		public bool bulletTime = false;

		private TransMissionInfo _transMission;
		private PlayerActionType _actionType = PlayerActionType.Move;
		private bool _rotationDisabled;
		private int _disabledGridX;
		private int _disabledGridZ;

		public bool inTransmission
		{
			get { return _transMission != null; }
		}

		public Vector3 curVectorDirection
		{
			get
			{
				switch (curDirection)
				{
				case DirectionType.Forward:
					return new Vector3 (0f, 0f, 1f);
				case DirectionType.Back:
					return new Vector3 (0f, 0f, -1f);
				case DirectionType.Left:
					return new Vector3 (-1f, 0f, 0f);
				case DirectionType.Right:
					return new Vector3 (1f, 0f, 0f);
				}
				return Vector3.zero;
			}
		}

		#region override function
		void Awake ()
		{
			FaceDirection ();
		}

		void Update ()
		{
			RefreshRotationLock ();
			if (!GameManager.Instance.IsGameStatus (GameStatusType.STARTED) || !alive || inTransmission
			    || _actionType != PlayerActionType.Move)
			{
				return;
			}
			float deltaTime = bulletTime ? Time.unscaledDeltaTime : Time.deltaTime;
			float additionSpeed = coat != null ? coat.additionSpeed : 0f;
			transform.position = transform.position + curVectorDirection * ((speed + additionSpeed) * deltaTime);
		}

		void OnTriggerEnter (Collider other)
		{
			if (!alive)
			{
				return;
			}
			CheckPoint cp = other.GetComponent<CheckPoint> ();
			if (cp != null)
			{
				// A saved checkpoint is reported once.
				if (!cp.triggered)
				{
					GameManager.Instance.OnCheckPoint (cp);
				}
				return;
			}
			if (other.gameObject.tag == "Obstacle")
			{
				if (coat != null && coat.brokenBarrier)
				{
					other.gameObject.SetActive (false);
				}
				else
				{
					alive = false;
					GameManager.Instance.OnPlayerDead ();
				}
			}
		}
		#endregion

		#region public function
		/// <summary>
		/// Turns 90 degrees towards rotateDirection; not inside a portal, nor where rotation is disabled.
		/// </summary>
		public void SwitchMoveDirection (bool playSound)
		{
			if (inTransmission)
			{
				return;
			}
			int index = System.Array.IndexOf (CLOCKWISE, curDirection);
			int step = rotateDirection == DirectionType.Left ? 3 : 1;
			if (ChangeMoveDirectionTo (CLOCKWISE [(index + step) % CLOCKWISE.Length]) && playSound)
			{
				SoundManager.Instance.PlaySound (SoundType.TrunAround);
			}
		}

		/// <summary>
		/// False when the direction is the same or rotation is disabled in the current grid.
		/// </summary>
		public bool ChangeMoveDirectionTo (DirectionType direction)
		{
			RefreshRotationLock ();
			if (direction == curDirection || _rotationDisabled)
			{
				return false;
			}
			curDirection = direction;
			FaceDirection ();
			return true;
		}

		/// <summary>
		/// No turn until the player leaves the 1-unit cell it stands in now.
		/// </summary>
		public void DisableRotationInCurrentGrid ()
		{
			_rotationDisabled = true;
			_disabledGridX = Mathf.FloorToInt (transform.position.x);
			_disabledGridZ = Mathf.FloorToInt (transform.position.z);
		}

		public void SetTransMission (TransMissionInfo info)
		{
			_transMission = info;
		}

		public TransMissionInfo GetTransMission ()
		{
			return _transMission;
		}

		/// <summary>
		/// The player walks only in the Move action; Climb leaves it to the elevator.
		/// </summary>
		public void SetActionType (PlayerActionType actionType)
		{
			_actionType = actionType;
		}

		/// <summary>
		/// Back alive at a position, facing a direction, visible and out of any portal.
		/// </summary>
		public void Revive (Vector3 position, DirectionType direction)
		{
			transform.position = position;
			curDirection = direction;
			FaceDirection ();
			alive = true;
			_transMission = null;
			_actionType = PlayerActionType.Move;
			_rotationDisabled = false;
			ShowAll ();
		}

		public void ShowBallon ()
		{
			ballon.SetActive (true);
		}

		public void HideBallon ()
		{
			ballon.SetActive (false);
		}

		public void ShowShadow ()
		{
			shadow.SetActive (true);
		}

		public void HideShadow ()
		{
			shadow.SetActive (false);
		}

		public void ShowPlayer (bool showBallon, bool showShadow)
		{
			model.SetActive (true);
			ballon.SetActive (showBallon);
			shadow.SetActive (showShadow);
		}

		public void ShowAll ()
		{
			ShowPlayer (true, true);
		}

		public void HideAll ()
		{
			model.SetActive (false);
			HideBallon ();
			HideShadow ();
		}
		#endregion

		#region private function
		private void RefreshRotationLock ()
		{
			if (_rotationDisabled && (Mathf.FloorToInt (transform.position.x) != _disabledGridX
			                          || Mathf.FloorToInt (transform.position.z) != _disabledGridZ))
			{
				_rotationDisabled = false;
			}
		}

		// Forward faces +z; each clockwise step adds 90 degrees about y.
		private void FaceDirection ()
		{
			transform.eulerAngles = new Vector3 (0f, 90f * System.Array.IndexOf (CLOCKWISE, curDirection), 0f);
		}
		#endregion
	}
}
