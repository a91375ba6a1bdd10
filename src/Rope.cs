/*
 * Builds a chain of rope segments from a prefab, each hinge-jointed to the segment before it, with
 * the first joined to this object's rigidbody. Start grows the chain to initialLength through the
 * length setter. It then parents the bone hierarchy onto beginPivot and the segments, and pins the
 * last segment to endPivot.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rope : MonoBehaviour
{
	public GameObject ropePrefab;
	public int initialLength;
	
	public Transform bone;
	public Transform beginPivot;
	public Transform endPivot;
	
	private int _length;
	public int length
	{
		get 
		{
			return _length;
		}
		
		set
		{
			if(_length == value)
			{
				return;
			}
			
			if(_length < value)
			{
				Increase(value-_length);
			}
			else
			{
			
			}
		}
	}
	
	private List<Transform> ropeList = new List<Transform>();
	
	public Transform firstSegment
	{
		get
		{
			if(ropeList.Count > 0)
			{ 
				return ropeList[0];
			}
			
			return null;
		}
	}
	
	/// <summary>
	/// Returns the second-to-last segment, or null if there are fewer than two; with five segments
	/// it returns index 3.
	/// </summary>
	public Transform lastSegment
	{
		get
		{
			if(ropeList.Count > 1)
			{
				return ropeList[ropeList.Count-2];
			}
			
			return null;
		}
	}
	
	void Start()
	{
		length = initialLength;
		
		BindBone();
		
		if(endPivot)
		{
			// At least one segment must exist here, which needs a positive initialLength and a
			// ropePrefab.
			Transform rope = ropeList[ropeList.Count-1];
			rope.rigidbody.isKinematic = true;
			
			rope.position = endPivot.position;
			rope.rotation = endPivot.rotation;
		}
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.E))
		{
		}
	}
	
	public void Increase(int count=1)
	{
		if(ropePrefab)
		{
			Transform prev = null;
			
			if(ropeList.Count > 0)
			{
				prev = ropeList[ropeList.Count-1];
			}
			
			for(int i=0; i < count; i++)
			{
				GameObject go = (GameObject)Instantiate(ropePrefab);
				ropeList.Add(go.transform);
				
				if(prev)
				{
					go.transform.position = prev.transform.position;
					go.transform.rotation = prev.transform.rotation;
					
					// The new segment takes the previous segment's pose, and the previous one
					// moves one unit along the new segment's up axis, so each addition pushes the
					// older part of the chain away.
					prev.transform.position = go.transform.position+go.transform.up*1;	
					go.hingeJoint.connectedBody = prev.rigidbody;
					
					prev.rigidbody.constraints = RigidbodyConstraints.None;
					// Only the newest segment has its position frozen, and the one before it is
					// freed, so the latest end stays anchored while the rest can swing.
					go.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionY;
				}
				else
				{
					go.transform.rotation = transform.rotation;
					// The first segment sits half a unit below and 0.2 behind this object along
					// its own axes, and it stays fully frozen until another segment is added.
					go.transform.position = transform.position-go.transform.up*0.5f-go.transform.forward*0.2f;
					go.hingeJoint.connectedBody = rigidbody;
					
					go.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
				}
				
				prev = go.transform;
				// _length counts only segments actually created, so without a prefab the setter
				// leaves it unchanged.
				_length++;
			}
		}
	}
	
	/// <summary>
	/// Walks the bone hierarchy through each bone's first child. It parents the root bone to
	/// beginPivot and each following bone to the next segment, with a 90 degree roll. It stops when
	/// the bones run out, so extra segments get no bone.
	/// </summary>
	void BindBone()
	{
		Transform current = bone;
		
		//bind begin
		if(beginPivot)
		{
			current.parent = beginPivot;
			current.localPosition = Vector3.zero;
			current.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
			
			if(current.childCount == 0)
			{
				return;
			}
			
			// continue
			current = current.GetChild(0);
		}
		
		for(int i=0; i<ropeList.Count; i++)
		{
			if(current)
			{
				current.parent = ropeList[i];
				current.localPosition = Vector3.zero;
				current.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
				
				if(current.childCount == 0)
				{
					break;
				}
				
				current = current.GetChild(0);
			}
		}
	}
}
