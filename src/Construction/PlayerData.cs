/*
 * Serializable player progress data: money, each contract's lock, completion and highest unlocked
 * mission, car name lists, story progress and a failure counter.
 */
using System;

using CnControls;

using UnityEngine;

namespace Construction
{
	[Serializable]
	public class ContractData
	{
		public int id;
		public bool locked;
		public bool finished;


		public int maxUnlockedMission;
	}
	
	[Serializable]
	public class PlayerData
	{
		public int money;

		public ContractData[] contracts;

		public string[] purchasedCars;
		public string[] avaliableCars;
		
		public int currentHistoryStepId;
		
		public bool storyFinished;
		public int failedMissingCount;
	}
}
