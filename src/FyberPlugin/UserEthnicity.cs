/*
 * Nine categories with implicit values, where asian is zero and other is last.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace FyberPlugin
{
	public enum UserEthnicity
	{
		asian,
		black,
		hispanic,
		indian,
		middle_eastern,
		native_american,
		pacific_islander,
		white,
		other
	}
}
