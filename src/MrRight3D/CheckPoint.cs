/*
 * Marks a checkpoint that registers itself in a static lookup keyed by its id on Awake and leaves
 * it on destroy. It exposes the spot where a player restarts. Its barriers are hidden at Awake
 * and, once triggered, are revealed either one by one across Update frames or all at once, with
 * movers and one-shot particles forced to their end state. Only the first reveal call takes
 * effect.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MrRight3D
{
	public class CheckPoint : MonoBehaviour
	{
		[AutoGenerateId]
		[ReadOnlyInInspector]
		public string uniqueId;
		
		public static readonly string LEVEL_END = "level_end";
		
		[Header ("RestarPoint")]
		// This is the position of restart 
		public GameObject resetartPoint;
		[Header ("Barriers")]
		public GameObject[] barriers;
		[Header ("TimeText")]
		public TextMesh timeText;
		public float barrierShowTick = 0.1f;

		/// <summary>
		/// Index of the next barrier to show during a staggered reveal; -1 means no reveal is
		/// running.
		/// </summary>
		private int _nextIndex = -1;
		private float _passTime = 0f;
		private bool _triggered = false;
		
		/// <summary>
		/// Shared by all checkpoints in the scene and cleared by ResetCheckPointList;
		/// Dictionary.Add throws if two checkpoints carry the same id.
		/// </summary>
		private static Dictionary<string, CheckPoint> _checkPoints = new Dictionary<string,CheckPoint> ();
		
		public static void ResetCheckPointList () {
			_checkPoints.Clear ();
		}
		
		private static bool AddCheckPoint (CheckPoint cp){
			if (cp.uniqueId == null || string.Empty.Equals(cp.uniqueId))
			{
				return false;
			}
			_checkPoints.Add (cp.uniqueId, cp);
			return true;
		}
		
		private static bool RemoveCheckPoint (CheckPoint cp) {
			if (cp.uniqueId == null || string.Empty.Equals(cp.uniqueId))
			{
				return false;
			}
			_checkPoints.Remove (cp.uniqueId);
			return true;
		}
		
		public static CheckPoint CheckPointByName (string name) {
			if (name == null || string.Empty.Equals (name))
			{
				return null; 
			}
			CheckPoint cp;
			if (_checkPoints.TryGetValue (name, out cp))
			{
				return cp;
			}
			return null;
		}
		
		// This the point player will be replaced to
		public Vector3 restartPosition {
			get
			{
				// Falls back to the checkpoint's own position when no restart marker object is
				// assigned.
				if (resetartPoint == null) 
				{
					return transform.position;
				}
				return resetartPoint.transform.position;
			}
		}
		
		public bool triggered {
			get { return _triggered; }
		}
		
		void Awake ()
		{
			if (barriers != null)
			{
				for (int i = 0;i<barriers.Length;i++)
				{
					barriers[i].SetActive(false);
				}
			}
			if (timeText != null)
			{
				timeText.text = string.Empty;
			}
			AddCheckPoint (this);
		}
		
		void Start () {
			
		}
		
		void Update () {
			if (_nextIndex >= 0)
			{
				// Example: with three barriers and a 0.1 tick, the first shows on the first Update
				// after the reveal starts, the second about 0.1 seconds later and the third 0.2
				// seconds later, then the index returns to -1.
				_passTime -= Time.deltaTime;
				if (_passTime <= 0f)
				{
					barriers[_nextIndex].SetActive(true);
					_nextIndex ++; 
					if (_nextIndex == barriers.Length)
					{
						_nextIndex = -1;
						_passTime = 0;
					}else 
					{
						_passTime = barrierShowTick;
					}
				}
			}	
		}
		
		void OnDestroy () {
			RemoveCheckPoint (this);
		}
		
		public void BarriersAppear (string timeStr = null) {
			if (_triggered) { return;}
			// Set before the empty check, so a checkpoint with no barriers still counts as
			// triggered and ignores later calls.
			_triggered = true;
			if (barriers == null || barriers.Length == 0) { return;}
			
			_nextIndex = 0;
			_passTime = 0f;
			
			if (timeStr != null && timeText != null)
			{
				timeText.text = timeStr;
			}
			
			SoundManager.Instance.PlaySound (SoundType.SavePoint);
		}
		
		public void BarriersAppearDirectly(string timeStr = null ) {
			if(_triggered) {return;}
			
			_triggered = true;
			if (barriers == null) {return;}
			for (int i=0;i<barriers.Length;i++)
			{
				// A barrier that SetStatusToEnd deactivated stays hidden; every other barrier is
				// activated at once, with no staggered Update sequence.
				if(!SetStatusToEnd(barriers[i].transform))
				{
					barriers[i].gameObject.SetActive(true);
				}
			}
			if (timeText != null && timeStr != null)
			{
				timeText.text = timeStr;
			}
		}

		// recursive function to set the animation/particle to the end state;
		// return:true, if the transform is destroyed
		private bool SetStatusToEnd(Transform t)
		{
			MoveWithPath move = t.GetComponent<MoveWithPath>();
			//set the position to the path end
			if (move != null)
			{
				if(move.loopType == MoveWithPath.LoopType.OneTime && move.autoDestory)
				{
					t.gameObject.SetActive(false);
					return true;
				}
				if(move.loopType == MoveWithPath.LoopType.OneTime)
				{
					if(move.path.Length >0)
					{
						// Path entries are added as offsets to the current position, so adding the
						// last one moves the object to where its one-time path ends.
						t.position = t.position + move.path[move.path.Length-1];
					}
					move.enabled = false;
				}
			}

			ParticleSystem par = t.GetComponent<ParticleSystem>();
			//once-time particle terminate the emission
			if (par != null && !par.loop && par.playOnAwake)
			{
				par.Clear();
				par.enableEmission = false;
			}
			
			for (int i=0;i<t.childCount ; i++)
			{
				// Children get their own movers and particles handled, but a child's true result
				// is not passed back to the caller.
				SetStatusToEnd(t.GetChild (i));
			}

			return false;
		}
	}
}
