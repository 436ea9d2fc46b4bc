/*
 * Four values with implicit numbering, where straight is zero and unknown is last.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace FyberPlugin
{
	public enum UserSexualOrientation
	{
		straight,
		bisexual,
		gay,
		unknown
	}
}
