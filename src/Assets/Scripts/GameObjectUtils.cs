/*
 * Searches a GameObject's hierarchy for transforms by name or by attached component type, and
 * deactivates a whole hierarchy. Every lookup starts from GetComponentsInChildren with inactive
 * objects included, so the root itself and disabled descendants are searched too.
 * FindAllChildrenWithComponent and FindChildInList can be chained: first collect the matching
 * transforms, then pick one of them by name.
 */
using UnityEngine;


public class GameObjectUtils{

	/// <summary>
	/// Returns the first transform whose name matches exactly, in the order Unity lists the
	/// hierarchy, or null when none does; the root can match its own name. The three overloads
	/// below follow the same rule.
	/// </summary>
	public static GameObject GetChildObject(GameObject obj, string name){
		
		Component[] comps = obj.GetComponentsInChildren(typeof(Transform), true);
		foreach (Transform t in comps) {
			if(t.name == name)
			{
				return t.gameObject;
			}
		}
		return null;
	}
	
	public static Transform GetChildTransform(GameObject obj, string name){
		
		Component[] comps = obj.GetComponentsInChildren(typeof(Transform), true);
		foreach (Transform t in comps) {
			if(t.name == name)
			{
				return t;
			}
		}
		return null;
	}
	
	public static GameObject GetChildObject(Transform trans, string name){
		
		Component[] comps = trans.GetComponentsInChildren(typeof(Transform), true);
		foreach (Transform t in comps) {
			if(t.name == name)
			{
				return t.gameObject;
			}
		}
		return null;
	}
	
	public static Transform GetChildTransform(Transform trans, string name){
		
		Component[] comps = trans.GetComponentsInChildren(typeof(Transform), true);
		foreach (Transform t in comps) {
			if(t.name == name)
			{
				return t;
			}
		}
		return null;
	}

    /// <summary>
    /// Counts matches in a first pass, then fills an array of exactly that size in a second pass,
    /// in the same order. Returns null, not an empty array, when no transform carries a component
    /// of type t.
    /// </summary>
    public static Transform[] FindAllChildrenWithComponent(Transform trans,System.Type t) {

        Component[] comps = trans.GetComponentsInChildren(typeof(Transform), true);
        Transform[] transformList = null;
        int transformCount = 0;

        for(int i= 0; i< comps.Length; i++)
        {
            Component comp = comps[i].GetComponent(t);
            if(comp != null)
            {
                transformCount++;
            }
            
        }

        if(transformCount > 0)
        {
            transformList = new Transform[transformCount];
            int transformIndex = 0;
            for(int i = 0; i < comps.Length; i++)
            {
                Component comp = comps[i].GetComponent(t);
                if(comp != null)
                {
                    transformList[transformIndex] = comp.transform;
                    transformIndex++;
                }
            }
        }
        return transformList;

    }

    public static Transform FindChildInList(Transform[] transformList, string childName)
    {
        Transform childTransform = null;
        // The null check ends the loop at the first match, so later entries with the same name are
        // ignored.
        for(int i=0; i < transformList.Length && (childTransform == null); i++)
        {
            if (transformList[i].name == childName)
            {
                childTransform = transformList[i];
            }
        }
        return childTransform;
    }

	/// <summary>
	/// Clears the active flag on the root and on every descendant one by one.
	/// </summary>
	public static void DisableGameObjectAndChildren(GameObject obj){
		
		Component[] comps = obj.GetComponentsInChildren(typeof(Transform), true);
		foreach (Transform t in comps) {
			t.gameObject.active = false;
        }
    }
}
