// Plain stand-in for ProBuilder's pb_Object: there are no meshes, so Verify only counts its calls.
using UnityEngine;

public class pb_Object : MonoBehaviour
{
	public int verifyCount;

	public void Verify()
	{
		verifyCount++;
	}
}
