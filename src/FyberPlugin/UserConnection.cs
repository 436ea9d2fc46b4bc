/*
 * Two connection kinds with implicit values, where wifi is zero and the default.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace FyberPlugin
{
	public enum UserConnection
	{
		wifi,
		three_g
	}
}
