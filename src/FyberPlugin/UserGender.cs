/*
 * Three values with implicit numbering, where male is zero and the default.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace FyberPlugin
{
	public enum UserGender
	{
		male,
		female,
		other
	}
}
