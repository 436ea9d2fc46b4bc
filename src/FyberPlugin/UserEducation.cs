/*
 * Nine education levels numbered implicitly from zero, so other is the default.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace FyberPlugin
{
	public enum UserEducation
	{
		other,
		none,
		high_school,
		in_college,
		some_college,
		associates,
		bachelors,
		masters,
		doctorate
	}
}
