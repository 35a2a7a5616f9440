using UnityEngine;

/// <summary>
/// Helpers of the patcher screens.
/// </summary>
public static class PatcherUtil
{
	/// <summary>
	/// The first descendant of parent with the given name, searched depth first; inactive ones too
	/// when includeInactive is set. Null when there is none.
	/// </summary>
	public static GameObject findChild(GameObject parent, string name, bool includeInactive)
	{
		if (parent == null)
			return null;

		foreach (Transform child in parent.transform)
		{
			if (!includeInactive && !child.gameObject.activeInHierarchy)
				continue;

			if (child.name == name)
				return child.gameObject;

			GameObject found = findChild(child.gameObject, name, includeInactive);
			if (found != null)
				return found;
		}
		return null;
	}
}
