/*
 * Base class adding component lookups by interface type, either on this object or across the
 * active MonoBehaviours in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Jallavik.Utils{
	public class BaseMonoBehaviour : MonoBehaviour {
		
		public I GetInterfaceComponent<I>()
			where I:class{
			return GetComponent(typeof(I)) as I;
		}
		
		public I[] GetInterfaceComponents<I>()
			where I:class{
			return GetComponents<I>();
		}
		
		public static List<I> FindObjectsOfInterface<I>()
			where I:class{
			List<I> li = new List<I>();
			var mos = FindObjectsOfType<MonoBehaviour>();
			
			foreach( MonoBehaviour m in mos) {
				I i = m.GetComponent(typeof(I)) as I;
				
				// An object with several MonoBehaviours is visited several times and returns the
				// same first match each time; Contains keeps it to one entry.
				if(i != null && !li.Contains(i)){
					li.Add(i);
				}
			}
			
			return li;
		}
	}
}
