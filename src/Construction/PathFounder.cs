/*
 * Finds shortest paths over the NavPoint graph. RefreshGraph must run first: it wraps each point
 * in a node, turns navLinks into links weighted by straight-line distance, and maps points to
 * nodes. FoundPath resets node state and runs Dijkstra's algorithm, using a linear scan to find
 * the nearest unvisited node. It then walks predecessor links back from the destination to produce
 * the point list from source to destination, or null.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Construction
{
	internal class GraphLink
	{
		public GraphNode linkedNode;
		public float distance;
	}

	internal class GraphNode
	{
		public GraphLink[] links;
		public NavPoint refPoint;
		public float curDistance;
		public bool visited;

		public GraphNode lastNode;
	}

	public class PathFounder
	{
		private GraphNode[] nodes;
		Dictionary<NavPoint, GraphNode> nodesByPoint = new Dictionary<NavPoint, GraphNode>();
					

		public void RefreshGraph(NavPoint[] points)
		{
			
			
			nodes = new GraphNode[points.Length];
			nodesByPoint.Clear();
			for (int i = 0; i < points.Length; i++)
			{
				var newNode = new GraphNode();
				newNode.curDistance = 0.0f;
				newNode.visited = false;
				newNode.refPoint = points[i];
				newNode.lastNode = null;

				nodes[i] = newNode;

				
				// Dictionary.Add throws if the same point appears twice in the array.
				nodesByPoint.Add(points[i], newNode);
			}

			for (int i = 0; i < nodes.Length; i++)
			{
				var linksArraySize = points[i].navLinks.Length;
				var links = new GraphLink[linksArraySize];
				for (int j = 0; j < linksArraySize; j++)
				{
					var findPoint = points[i].navLinks[j];
					// Links to points outside the array leave a null slot, dropped before the sort.
					var index = Array.FindIndex(points, (point) => point == findPoint);
					if (index != -1)
					{
						links[j] = new GraphLink()
						{
							linkedNode = nodes[index],

							distance = Vector3.Distance(points[i].transform.position, findPoint.transform.position)
						};
					}
					else
					{
						Debug.LogWarning("Linked node not found in navigation points! Check links for node " + points[i].name);
					}
				}
				links = links.Where(link => link != null).ToArray();
				// Sorts links nearest first. Because UpdateNode uses strict comparisons, this
				// order only decides which of several equally short predecessors is kept.
				Array.Sort<GraphLink>(links, (link, graphLink) =>
				{
					
					if (link.distance > graphLink.distance)
					{
						return 1;
					}
					else if (link.distance < graphLink.distance)
					{
						return -1;
					}
					return link.distance.CompareTo(graphLink.distance); 
				});

				nodes[i].links = links;
			}
		}


		public void FoundPath(NavPoint sourcePoint, NavPoint destinationPoint, out List<NavPoint> foundPath)
		{
			GraphNode sourceNode;
			GraphNode destinationNode;

			if (nodesByPoint.TryGetValue(sourcePoint, out sourceNode) && nodesByPoint.TryGetValue(destinationPoint, out destinationNode))
			{
				// Every node gets infinite distance, then only the source gets zero, so the first
				// FoundNextNode picks it.
				ClearGraph();

				sourceNode.curDistance = 0.0f;

				FoundByDejkstra(sourceNode, destinationNode, out foundPath);
			}
			else
			{
				Debug.LogWarning("Navigation graph not refreshed. Do it for found paths");
				foundPath = null;
			}
		}

		void ClearGraph()
		{
			foreach (var node in nodes)
			{
				node.curDistance = float.MaxValue;
				node.visited = false;
				node.lastNode = null;
			}
		}

		

		void FoundByDejkstra(GraphNode sourceNode, GraphNode destinationNode, out List<NavPoint> foundPath)
		{
			// Runs until no unvisited node has a finite distance; it does not stop early at the
			// destination.
			while (true)
			{
				GraphNode curNode = FoundNextNode();

				if (curNode != null)
				{
					UpdateNode(curNode);
				}
				else
				{
					break;
				}
			}

			foundPath = new List<NavPoint>();

			var curPathNode = destinationNode;
			// Walks back from the destination; e.g. source A with A→B→C gives C,B, then A is
			// appended and the list reversed to A,B,C. A source equal to the destination gives a
			// single-element list.
			while (curPathNode != null && curPathNode != sourceNode)
			{
				foundPath.Add(curPathNode.refPoint);
				curPathNode = curPathNode.lastNode;
			}



			// The walk ran out of predecessors before the source, so no chain reaches it.
			if (curPathNode == null)
			{
				foundPath = null;
				Debug.Log("Path not found! Check links for nodes.");
			}
			else
			{
				foundPath.Add(sourceNode.refPoint);
				foundPath.Reverse();
				Debug.Log("Path is found! Distance: " + destinationNode.curDistance);
			}

		}
		
			

		

		GraphNode FoundNextNode()
		{
			var minDistance = float.MaxValue;
			GraphNode curNode = null;

			foreach (var node in nodes)
			{
				// The strict less-than skips nodes still at float.MaxValue, which ends the search
				// once only unreachable nodes remain.
				if (!node.visited && node.curDistance < minDistance)
				{
					curNode = node;
					minDistance = node.curDistance;
				}
			}

			return curNode;
		}

		void UpdateNode(GraphNode node)
		{
			foreach (var link in node.links)
			{
				var currentDistance = node.curDistance + link.distance;
				// Visited nodes are settled and never relaxed again.
				if (!link.linkedNode.visited && link.linkedNode.curDistance > currentDistance)
				{
					link.linkedNode.curDistance = currentDistance;
					link.linkedNode.lastNode = node;
				}
			}

			node.visited = true;
		}
	}
}
