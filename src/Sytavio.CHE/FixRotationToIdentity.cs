/*
 * Sets this object's world rotation to identity every frame, cancelling any rotation inherited
 * from its parents.
 */
using UnityEngine;

namespace Sytavio.CHE
{
	public class FixRotationToIdentity : MonoBehaviour
	{
		private void Update()
		{
			transform.rotation = Quaternion.identity;
		}
	}
}
