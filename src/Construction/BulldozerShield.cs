/*
 * Empty component; it adds no data or behaviour of its own.
 */
using UnityEngine;

namespace Construction
{
	public class BulldozerShield : MonoBehaviour
	{
	}
}
