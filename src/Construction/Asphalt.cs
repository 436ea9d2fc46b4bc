/*
 * Empty component with no fields or methods; it adds no behaviour.
 */
using UnityEngine;

namespace Construction
{
	public class Asphalt : MonoBehaviour
	{
	}
}
