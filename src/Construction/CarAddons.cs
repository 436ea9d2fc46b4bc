/*
 * Empty component; CarController looks for it among a spawned car's children to detach that
 * object.
 */
using UnityEngine;

namespace Construction
{
    public class CarAddons : MonoBehaviour
    {
    }
}
