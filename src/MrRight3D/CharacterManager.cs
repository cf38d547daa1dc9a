using UnityEngine;
using System.Collections.Generic;
using FensaTra;

namespace MrRight3D
{
	/// <summary>
	/// The coats, in page order, and the stage that shows them with its cameras.
	/// </summary>
	public class CharacterManager : Singleton<CharacterManager>
	{
		public List<CoatData> coatList = new List<CoatData> ();
		[Header ("Stage")]
		public GameObject stage;
		public Camera[] cameras;

		private Vector3[] _cameraPositions;

		#region override function
		void Start ()
		{
			_cameraPositions = new Vector3[cameras.Length];
			for (int i = 0; i < cameras.Length; i++)
			{
				_cameraPositions [i] = cameras [i].transform.position;
			}
		}
		#endregion

		#region public function
		public CoatData CoatDataByCharacterId (int id)
		{
			return coatList.Find (coat => coat.cid == id);
		}

		public CoatData CoatDataByPosOrder (int index)
		{
			return coatList [index];
		}

		public int PosIndexByCoatId (int id)
		{
			return coatList.FindIndex (coat => coat.cid == id);
		}

		public int CharacterCount ()
		{
			return coatList.Count;
		}

		public int AvailableCharacterCount ()
		{
			return coatList.FindAll (coat => coat.own).Count;
		}

		/// <summary>
		/// The coat not owned yet that the fewest stars unlock, or null; coats stars never unlock are
		/// left out.
		/// </summary>
		public CoatData NextUnavailableCharacter ()
		{
			CoatData next = null;
			foreach (CoatData coat in coatList)
			{
				if (coat.star >= 0 && !coat.own && (next == null || coat.star < next.star))
				{
					next = coat;
				}
			}
			return next;
		}

		public string GetCharacterPurchaseKey (int id)
		{
			return CoatDataByCharacterId (id).purchaseKey;
		}

		/// <summary>
		/// Purchase keys are kept lower-case, so the key is compared in lower case; -1 if none has it.
		/// </summary>
		public int GetCharacterIdByPurchaseKey (string key)
		{
			CoatData found = coatList.Find (coat => coat.purchaseKey == key.ToLower ());
			return found != null ? found.cid : -1;
		}

		public void ColorCharacter (int id)
		{
			CoatData coat = CoatDataByCharacterId (id);
			coat.render.material = coat.availableMaterial;
		}

		public void DiscolorCharacter (int id)
		{
			CoatData coat = CoatDataByCharacterId (id);
			coat.render.material = coat.unavailableMaterial;
		}

		public Transform TransformByCharacterId (int id)
		{
			return CoatDataByCharacterId (id).display;
		}

		/// <summary>
		/// Shows the stage through one of its cameras and returns that camera's transform.
		/// </summary>
		public Transform Show (int cameraIndex = 0)
		{
			stage.SetActive (true);
			for (int i = 0; i < cameras.Length; i++)
			{
				cameras [i].gameObject.SetActive (i == cameraIndex);
			}
			return cameras [cameraIndex].transform;
		}

		public void Hide ()
		{
			stage.SetActive (false);
		}

		public void HideWithAnimation ()
		{
			Hide ();
		}

		public void ResetPosition ()
		{
			for (int i = 0; i < cameras.Length; i++)
			{
				cameras [i].transform.position = _cameraPositions [i];
			}
		}
		#endregion
	}
}
