/*
 * SetMorphingPoints walks the Node hierarchy depth-first, descending only into children that have
 * children of their own.
 */
using UnityEngine;
using System.Collections;

public class MeshBlending : MonoBehaviour {

	MeshFilter TargetFilter;
	public SkinnedMeshRenderer TargetMesh;
	ArrayList MorphingPoints = new ArrayList();
	public float EffectDistance = 0.2f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void SetMorphingPoints(Transform Node)
	{
		foreach(Transform child in Node)
		{
			if(child.childCount > 0)
			{
				SetMorphingPoints(child);
			}
		}
	}
	
	void Morphing()
	{
		
	}
	
	void FixedUpdate()
	{
	}
}

/// <summary>
/// Holds two Vector3 arrays per point.
/// </summary>
public class MorphingPoint
{
	Vector3[] Vertices;
	Vector3[] Distances;
}
