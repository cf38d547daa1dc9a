/*
 * Serializable data for one story: the resource paths StoryUI preloads, the prefab it shows and a
 * movie id, all set in the inspector and exposed read-only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MrRight3D
{
    [Serializable]
    public class StorySprite
    {
        [SerializeField]
        List<string> _list;
        [SerializeField]
        GameObject _prefab;
        [SerializeField]
        int _movieId;

        public StorySprite()
        {
            _prefab = null;
            // Starting with an empty list keeps list non-null for code that reads its Count.
            _list = new List<string>();
        }

        public List<string> list
        {
            get { return _list; }
        }
        public GameObject prefab
        {
            get { return _prefab; }
        }
        public int movieId
        {
            get { return _movieId; }
        }
    }
}
