/*
 * Five statuses numbered implicitly from zero, so single is the default.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace FyberPlugin
{
	public enum UserMaritalStatus
	{
		single,
		relationship,
		married,
		divorced,
		engaged
	}
}
