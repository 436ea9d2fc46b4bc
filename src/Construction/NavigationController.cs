/*
 * Builds a route across the NavPoint graph and guides the player along it with an arrow parented
 * to the main camera. StartTracking refreshes the graph from all NavPoints in the scene, chains
 * shortest paths between consecutive requested points into one list, and registers OnReachedPoint
 * on every point. The free variants first snap transforms to their nearest NavPoint. As points are
 * reached, the path is trimmed or recomputed and the arrow retargets to its first entry. Reaching
 * the last entry, or a failed search, ends tracking and removes the arrow.
 */
using System.Collections.Generic;

using System.Linq;
using CnControls;

using UnityEngine;

namespace Construction
{
	public class NavigationController : Singleton<NavigationController>
	{
		private NavPoint[] navPoints;

		[SerializeField] private GameObject markerPrefab;
		[SerializeField] private GameObject arrowPrefab;

		public NavPoint[] debugPath;
		
		private GameObject currentMarker;
		private GameObject arrow;
		private PathFounder pathFounder = new PathFounder();
		public List<NavPoint> currentPath = new List<NavPoint>();
		public List<NavPoint> debugPathPoints = new List<NavPoint>();
		
		private void Awake()
		{
			navPoints = GetComponentsInChildren<NavPoint>();
		}

		private void Start()
		{
			pathFounder.RefreshGraph(navPoints);
		}

		public void StartTrackingFree(Transform startPoint, Transform finishPoint)
		{
			List<NavPoint> pathPoints = new List<NavPoint>();
			pathPoints.Add(GetNearPoint(startPoint));
			pathPoints.Add(GetNearPoint(finishPoint));

			StartTracking(pathPoints);
		}
		
		public void StartTrackingFree(List<Transform> pathFreePoints)
		{
			List<NavPoint> pathPoints = new List<NavPoint>();
			foreach (var point in pathFreePoints)
			{
				pathPoints.Add(GetNearPoint(point));
			}

			StartTracking(pathPoints);
		}
			

		public void StartTracking(List<NavPoint> pathPoints)
		{
			// Replaces the child points gathered in Awake with every NavPoint in the scene, so the
			// graph and callbacks also cover points outside this object.
			navPoints = GameObject.FindObjectsOfType<NavPoint>();
			
			pathFounder.RefreshGraph(navPoints);
					
			currentPath = new List<NavPoint>();
			
			for (int index = 1; index < pathPoints.Count; index++)
			{
				List<NavPoint> foundPath;
				pathFounder.FoundPath(pathPoints[index - 1], pathPoints[index], out foundPath);

				if (foundPath == null)
				{
					currentPath = null;
					break;
				}

				// Each leg but the last drops its end point, because the next leg starts with it;
				// legs A-B-C and C-D give A,B,C,D.
				currentPath.AddRange(foundPath.GetRange(0, foundPath.Count - (index == (pathPoints.Count - 1) ? 0 : 1)));
			}
			if (currentPath == null)
			{
				Debug.LogError("Navigation tracking not avaliable! Read debug logs for more info.");
				EndTracking();
				return;
			}
			
			foreach (var point in navPoints)
			{
				point.SetPlayerReachedFunction(OnReachedPoint, "Player");
			}

			UpdateHelper();
			UpdateArrow();

		}

		public void EndTracking()
		{
			if (currentMarker != null)
			{
				GameObject.DestroyObject(currentMarker);
			}

			if (arrow != null)
			{
				GameObject.DestroyObject(arrow);
			}

			// A failed StartTracking leaves the current path null.
			if (currentPath != null)
			{
				currentPath.Clear();
			}
			
			foreach (var point in navPoints)
			{
				point.ClearReachedFunction();
			}
		}
			


		void UpdateHelper()
		{
		}

		void UpdateArrow()
		{
			if (arrow == null)
			{
				arrow = GameObject.Instantiate(arrowPrefab);
				arrow.transform.SetParent(Camera.main.transform, false);
			}

			if (arrow != null && currentPath != null && currentPath.Count > 0)
			{
				arrow.GetComponent<NavigationArrow>().UpdateTarget(currentPath[0].transform);
			}
		
		}

		void OnReachedPoint(NavPoint point)
		{
			if (point == currentPath.Last())
			{
				Debug.Log("Reached to destination point! End tracking.");
				EndTracking();
				return;
			}
			
			var index = currentPath.FindIndex((navPoint) =>
			{
				return navPoint == point;
			});

			// A point off the route starts a fresh search from it to the old destination. That
			// result begins with the reached point itself, so the first entry is removed.
			if (index == -1)
			{
				List<NavPoint> foundPath;
				pathFounder.FoundPath(point, currentPath.Last(), out foundPath);
				if (foundPath != null)
				{
					currentPath = foundPath;
					currentPath.RemoveAt(0);
				}
			}
			else
			{
				if (currentPath.Count > 1)
				{
					// Drops the reached point and any points skipped before it; e.g. path P,Q,R
					// with Q reached leaves R.
					currentPath.RemoveRange(0, index + 1);
				}
			}
			
			UpdateHelper();
			UpdateArrow();
		}
		
		NavPoint GetNearPoint(Transform currentTransform)
		{
			NavPoint nearPoint = null;
			// Linear scan over all points; returns null when there are none.
			float distance = float.MaxValue;
			foreach (var point in navPoints)
			{
				var currentDistance = Vector3.Distance(currentTransform.position, point.transform.position);
				if (currentDistance < distance)
				{
					distance = currentDistance;
					nearPoint = point;
				}
			}

			return nearPoint;
		}
		
		
		
		
	}
}
