/*
 * A generic Unity component with no members, adding nothing to MonoBehaviour.
 */
using UnityEngine;

namespace DALTETEC.Core
{
	public class IntrusiveListNode<T> : MonoBehaviour
	{
	}
}
