/*
 * Creates the persistent root object from a Resources prefab, keeps it across scene loads, sets a
 * 60 fps target, and starts version loading with the caller's callback.
 */
using Jallavik.Data;
using System;
using UnityEngine;


namespace Jallavik.Utils
{
    public class NoDestroyRoot : SingletonMonoBehaviour<NoDestroyRoot>
    {
        [SerializeField]
        private static NoDestroyRoot _instancePrefab = Resources.Load<NoDestroyRoot>("Prefabs/NoDestroy/NoDestroyRoot");

        Action _initApplicaionDataCallback;

        public static void InitApplicationData(Action callback)
        {
            NoDestroyRoot root = Instantiate(_instancePrefab);
            root._initApplicaionDataCallback = callback;
        }

        private void Awake()
        {
            DontDestroyOnLoad(this);
            InitApplication();
        }

		private void Start(){
			// Runs in Start, not Awake, because Awake fires inside Instantiate before
			// InitApplicationData has stored the callback.
			DataController.LoadVersion(_initApplicaionDataCallback);
		}

		private void InitApplication()
        {
            Application.targetFrameRate = 60;
        }
    }
}
