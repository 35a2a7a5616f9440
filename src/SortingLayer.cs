/*
 * Applies the serialized sorting layer name and order to every Renderer on this GameObject, at
 * Awake and, in the editor, whenever inspector values change through OnValidate.
 */
using UnityEngine;

/// <summary>
/// Easy solution for setting SortingLayer from code.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Renderer))]
public class SortingLayer : MonoBehaviour
{
	[SerializeField]
	private int orderInLayer = 0;

	[SerializeField, SortingLayerAttribute]
	private string layerName = "Default";

	private void Awake ()
	{
		LayerName = layerName;
		OrderInLayer = orderInLayer;
	}

	void OnValidate ()
	{
		LayerName = layerName;
		OrderInLayer = orderInLayer;
	}

	public string LayerName
	{
		get { return this.layerName; }
		set
		{
			this.layerName = value;
			// Only Renderers on this same GameObject are updated, not those on children.
			foreach (Renderer mr in GetComponents<Renderer>())
				mr.sortingLayerName = layerName;
		}
	}

	public int OrderInLayer
	{
		get { return this.orderInLayer; }
		set
		{
			this.orderInLayer = value;
			foreach (Renderer mr in GetComponents<Renderer>())
				mr.sortingOrder = orderInLayer;
		}
	}
}

class SortingLayerAttribute : PropertyAttribute { }
