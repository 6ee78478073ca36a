/*
 * In Start, according to two flags, either replaces every child with m_ObjectsNum randomly chosen
 * prefab instances, or gives the existing children new random scales. New children are scattered
 * uniformly in a rectangle of ±half-width by ±half-height around this object, and get a uniform
 * scale between m_MinScale and m_MaxScale.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


[ExecuteInEditMode]
public class CloudAreaGenerator : MonoBehaviour {

	private bool m_GenerateNew = false;
	private bool m_ChangeOld = false;

	public float m_AreaHalfWidth = 3f;
	public float m_AreaHalfHeight = 3f;

	public int m_ObjectsNum = 10;
	public float m_MinScale = 0.9f;
	public float m_MaxScale = 1f;
	public List<GameObject> m_Prefabs = null;
	
	// Use this for initialization
	void Start () 
	{
		if( m_GenerateNew )
			GenerateNew();
		if( m_ChangeOld )
			ChangeOld();
	}
	
	private void GenerateNew()
	{
//		Delete old clouds
		List<Transform> transforms = transform.Cast<Transform>().ToList();
		foreach( Transform t in transforms )
		{
			Destroy( t.gameObject );
		}
		
		for (int i = 0; i < m_ObjectsNum; i++) 
		{
			float xshift = Random.Range(-1f * m_AreaHalfWidth, m_AreaHalfWidth);
			float yshift = Random.Range(-1f * m_AreaHalfHeight, m_AreaHalfHeight);
			
			Vector2 localShift = new Vector2(xshift, yshift);
			// The integer Range excludes its maximum, so every prefab index can be chosen; an
			// empty list throws.
			GameObject newGO = GameObject.Instantiate(m_Prefabs[Random.Range(0, m_Prefabs.Count)]);
			float scale = Random.Range(m_MinScale, m_MaxScale);
			newGO.transform.localScale = new Vector3( scale, scale, scale );
			// SetParent keeps world scale, so the scale chosen above becomes the world scale,
			// while the local position is set afterwards in the area's own space.
			newGO.transform.SetParent(this.transform);
			
			newGO.transform.localPosition = new Vector3(localShift.x, localShift.y, 0);
		}
	}
	
	private void ChangeOld()
	{
		//		Update clouds scales
		List<Transform> transforms = transform.Cast<Transform>().ToList();
		foreach( Transform t in transforms )
		{
			float scale = Random.Range(m_MinScale, m_MaxScale);
			t.localScale = new Vector3( scale, scale, scale );
		}
	}
}
