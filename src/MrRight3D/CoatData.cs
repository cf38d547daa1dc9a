/*
 * Describes one coat, filled from serialized fields. It holds its id and text keys, the star total
 * that unlocks it, its gameplay bonuses and its display assets. All properties are read-only
 * except shareLock. The own property decides availability from the saved player data: a coat
 * counts as owned if it was bought, if it was shared, or if the player's star total reaches its
 * threshold. GetAbilityDesc turns the nonzero bonuses into one localized line.
 */
using UnityEngine;
using FensaTra;
using System.Collections.Generic;
using MrRight3D;

namespace MrRight3D {
	[System.Serializable]
	public class CoatData {
	    [SerializeField]
	    private int _cid;
	    [SerializeField]
	    private string _nameKey;
	    [SerializeField]
	    private string _shareDescKey;
	    [SerializeField]
	    private bool _shareLock;
	    [SerializeField]
	    private string _priceKey;
        [SerializeField]
        private string _purchaseKey;
        /// <summary>
        /// This is the star total that unlocks the coat through own; a negative value leaves only
        /// purchase or sharing.
        /// </summary>
        [SerializeField]
        private int _star;
        [SerializeField]
        private int _additionLife;
        /// <summary>
        /// Only the sign matters to GetAbilityDesc: positive reports a speed-up, negative a
        /// slow-down, and zero reports nothing.
        /// </summary>
        [SerializeField]
        private float _additionSpeed;
        [SerializeField]
        private bool _brokenBarrier;
        [SerializeField]
        private bool _bulletTime;
        [SerializeField]
        private GameObject _prefab;
		[SerializeField]
		private Transform _display;
        [SerializeField]
        private SkinnedMeshRenderer _render;
        [SerializeField]
        private Material _availableMaterial;
        [SerializeField]
        private Material _unavailableMaterial;
        [SerializeField]
        private Sprite _icon;

	    public int cid{
	        get{return _cid;}
	    }

	    public string nameKey{
	        get{return _nameKey;}
	    }

	    public string shareDescKey{
	        get{return _shareDescKey;}
	    }

        public bool shareLock{
            get{return _shareLock;}
            set{_shareLock=value;}
        }

	    public string priceKey {
	    	get{ 
				return _priceKey;
	    	}
	    }

	    public string purchaseKey {
	    	get{ 
				// The stored key is lowercased on every read, so callers compare against a
				// lowercase key whatever case was entered.
				return _purchaseKey.ToLower();
	    	}
	    }


		/// <summary>
		/// The checks run in order: bought, then shared, then the star threshold. For example, with
		/// _star 10 the coat is owned once AllStar returns 10 or more, while with _star -1 the star
		/// check is skipped entirely.
		/// </summary>
		public bool own {
			get {
				if (GameManager.Instance.playerData.HasAvatarBought (_cid)) {
					return true;
				}
				if (GameManager.Instance.playerData.HasAvatarShared (_cid)) {
					return true;
				}
				if (_star >= 0) {
					int all = GameManager.Instance.playerData.AllStar ();
					if (_star <= all) {
						return true;
					}
				}
				return false;
			}
		}

        public int star{
            get{return _star;}
        }

        public int additionLife {
            get{return _additionLife;}
        }

        public float additionSpeed{
            get{return _additionSpeed;}
        }

        public bool brokenBarrier{
            get{return _brokenBarrier;}
        }

        public bool bulletTime{
            get{return _bulletTime;}
        }

        public GameObject prefab{
            get{return _prefab;}
        }

		public Transform display{
			get{return _display;}
		}
        public SkinnedMeshRenderer render{
            get{
				return _render;
            }
        }
        public Material availableMaterial{
            get{return _availableMaterial;}
        }
        public Material unavailableMaterial{
            get{return _unavailableMaterial;}
        }
        public Sprite icon{
            get{return _icon;}
        }

        /// <summary>
        /// Each active bonus adds one translated phrase in a fixed order: life, speed, barrier,
        /// then bullet time. For example, _additionLife 2, _additionSpeed -0.5 and _bulletTime true
        /// give the life, speed-down and bullet-time texts joined by the separator. A coat with no
        /// bonus gives an empty string.
        /// </summary>
        public string GetAbilityDesc (string separator = ",") {
            List<string> resultList = new List<string>();
            if (_additionLife > 0) {
                // The life count is passed as the "num" argument alongside the text key.
                resultList.Add(HESingleton<Localizatron>.Instance.Translate ("game_character_desc_life", "num", _additionLife.ToString())); 
            }
            if (_additionSpeed > 0f) {
				resultList.Add(HESingleton<Localizatron>.Instance.Translate ("game_character_desc_speedup")); 
            } else if (_additionSpeed < 0f) {
				resultList.Add(HESingleton<Localizatron>.Instance.Translate ("game_character_desc_speeddown")); 
            }
            if (_brokenBarrier) {
				resultList.Add(HESingleton<Localizatron>.Instance.Translate ("game_character_desc_brokenbarrier")); 
            }
            if (_bulletTime) {
				resultList.Add(HESingleton<Localizatron>.Instance.Translate ("game_character_desc_bulletTime")); 
            }
            return string.Join(separator, resultList.ToArray());
        }
	}
}
