/*
 * Finds scene objects by interface or by Unity type. The interface lookups scan every
 * MonoBehaviour that FindObjectsOfType returns. The Safe variants call the plain lookups and log
 * an error when nothing is found, but still return null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace BravaNex
{
	public static class GameObjectUtilities {
		public static List<I> FindObjectsOfInterface<I>() where I : class {
			MonoBehaviour[] monoBehaviours = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();
			var list = new List<I>();
			foreach(MonoBehaviour behaviour in monoBehaviours) {
				// The cast tests only the behaviour's own class. The single-object lookup below
				// instead asks the behaviour's GameObject for a component of type I, so it may
				// return a sibling component.
				var component = behaviour as I;
				if(component != null) {
					list.Add(component);
				}
			}
			return list;
		}
		
		public static I FindObjectOfInterface<I>() where I : class {
			MonoBehaviour[] monoBehaviours = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();
			foreach(MonoBehaviour behaviour in monoBehaviours) {
				var component = behaviour.GetComponent(typeof(I)) as I;
				if(component != null) {
					return component;
				}
			}
			// Null is returned when nothing matches, so callers must check for it.
			return null;
		}

		public static I FindObjectOfInterfaceSafe<I>() where I : class {
		    var instance = GameObjectUtilities.FindObjectOfInterface<I>();
		    if (instance == null) {
		        Debug.LogErrorFormat("Expected to find object of interface {0}, but found none.", typeof(I));
            }
            return instance;
		}

        public static T FindObjectOfTypeSafe<T>() where T : UnityEngine.Object {
		    var instance = GameObject.FindObjectOfType<T>();
		    if (instance == null) {
		        Debug.LogErrorFormat("Expected to find object of type {0}, but found none.", typeof(T));
            }
            return instance;
		}
	}
}
