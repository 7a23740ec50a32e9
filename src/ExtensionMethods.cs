/*
 * Provides Transform helpers that count children active in the hierarchy and find a transform's
 * index among its parent's children.
 */
using UnityEngine;

public static class ExtensionMethods {

	public static int GetActiveChilds(this Transform trans) {
		int count = 0;
		for(int i = 0; i < trans.childCount; i++) {
			if(trans.GetChild(i).gameObject.activeInHierarchy) count += 1;
		}
		return count;
	}

	public static int GetChildIndex(this Transform trans) {
		for(int i = 0; i < trans.parent.childCount; i++) {
			if(trans.parent.GetChild(i) == trans) {
				return i;
			}
		}
		Debug.LogError("Unable to find Child Index");
		// Returns 0 after logging, which looks the same to callers as a real first child.
		return 0;
	}

}
