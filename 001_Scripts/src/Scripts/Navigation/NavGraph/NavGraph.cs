/*
 * Walkable network of straight edges between stored vertices, with shortest-route search. AddPoint
 * records where a circular point crosses each edge as fractions from Vertex1 (0) to Vertex2 (1);
 * obstacle points also copy them into the edge's sorted obstacle list and raise BlockersUpdated,
 * and RemovePoint undoes this. AddAgent snaps a position onto the nearest edge. GetPath takes
 * start and end sets mapping edge indices to such fractions and runs a Dijkstra-style search whose
 * nodes are edges, using scratch arrays that Init sizes once.
 */
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Belmera.Game.NavGraph
{
    public class NavGraph : SceneSingleton<NavGraph>
    {
        /// <summary>
        /// Cost charged for an obstacle edge when ignoreObstacles is set; path rebuilding treats
        /// costs at or above it as lying past a blocker.
        /// </summary>
        private const float BlockerDistance = 1000;

        [SerializeField]
        private Vector2[] _vertices;

        [SerializeField]
        private Edge[] _edges;

        #region Path finding arrays
        /// <summary>
        /// Per-edge search state reset by each GetPath call: best cost to enter the edge, settled
        /// flag, the edge it was entered from and the shared vertex used.
        /// </summary>
        private float[] _distances;
        private bool[] _edgeVisited;
        private int[] _edgeOrigin;
        private int[] _edgeOriginVertex;
        #endregion
        
        /// <summary>
        /// Must run before points are added or paths searched, since it creates the scratch arrays
        /// and every edge's obstacle list.
        /// </summary>
        protected override void Init()
        {
            _distances = new float[_edges.Length];
            _edgeVisited = new bool[_edges.Length];
            _edgeOrigin = new int[_edges.Length];
            _edgeOriginVertex = new int[_edges.Length];
            
            for (var i = 0; i < _edges.Length; ++i)
            {
                _edges[i].Init();
            }
        }

        /// <summary>
        /// Withdraws an obstacle's crossings from the edges it touched and raises one event; any
        /// point's crossings are then cleared so the next AddPoint starts fresh.
        /// </summary>
        public void RemovePoint(NavGraphPoint point)
        {
            if (point.Obstacle)
            {
                foreach (var keyValue in point.AffectedEdges)
                {
                    _edges[keyValue.Key].RemoveObstacle(keyValue.Value);
                }
                
                EventManager.Instance?.DispatchEvent(new NavGraphEvent(NavGraphEventType.BlockersUpdated, this));
            }

            point.AffectedEdges.Clear();
        }
        
        /// <summary>
        /// Intersects the circle (transform position plus Center, with Radius) with the line
        /// through each edge and keeps roots inside the edge's bounding box, that is, on the
        /// segment. Only boundary crossings count: an edge wholly inside the circle records
        /// nothing.
        /// </summary>
        public void AddPoint(NavGraphPoint point)
        {
            var realCenter = (Vector2)point.transform.position;
            realCenter += point.Center;
            
            var radius = point.Radius;
            
            for (var i = 0; i < _edges.Length; ++i)
            {
                var hasIntersected = false;
                
                var edge = _edges[i];
                
                var vertex1 = _vertices[edge.Vertex1];
                var vertex2 = _vertices[edge.Vertex2];
                var center = realCenter;
                // A vertical edge has no finite slope, so x and y are swapped for vertices and
                // centre; InverseLerp uses only dot products, so fractions from the swapped space
                // are unchanged.
                if (Mathf.Approximately(vertex1.x, vertex2.x))
                {
                    vertex1 = new Vector2(vertex1.y, vertex1.x);
                    vertex2 = new Vector2(vertex2.y, vertex2.x);
                    center = new Vector2(realCenter.y, realCenter.x);
                }

                var m = (vertex2.y - vertex1.y) / (vertex2.x - vertex1.x);
                var b = vertex1.y - m * vertex1.x;

                // https://www.bondk12.com/bhs/files/BHSTutoringFiles/math/finalexamreview/intersectionofalineandacircle.pdf
                var x = 1 + m * m;
                var y = (2 * m * b) - (2 * center.x) - (2 * m * center.y);
                var z = center.x * center.x + b * b + center.y * center.y -
                        2 * b * center.y - radius * radius;

                // Discriminant of the quadratic in the horizontal coordinate. Example: edge
                // (0,0)-(10,0) and a circle at (5,0) with radius 2 give coefficients 1, -10, 21
                // and discriminant 16, so roots 7 and 3.
                var discriminant = y * y - 4 * x * z;

                if (discriminant < 0)
                {
                    continue;
                }

                var minX = Mathf.Min(vertex1.x, vertex2.x);
                var minY = Mathf.Min(vertex1.y, vertex2.y);
                var maxX = Mathf.Max(vertex1.x, vertex2.x);
                var maxY = Mathf.Max(vertex1.y, vertex2.y);

                // Tangent: one crossing, stored at index 1 with index 0 left at -1.
                if (Math.Abs(discriminant) < float.Epsilon)
                {
                    var finalX = -y / (2 * x);
                    var finalY = m * finalX + b;

                    if (finalX >= minX && finalX <= maxX && finalY >= minY && finalY <= maxY)
                    {
                        hasIntersected = true;
                        
                        AddEdgeIntersectionsToPoint(point, i, 1,
                            Vector2Utils.InverseLerp(vertex1, vertex2, new Vector2(finalX, finalY)));
                    }
                }
                else
                {
                    var sqrtDiscriminant = Mathf.Sqrt(discriminant);

                    var finalX1 = (-y + sqrtDiscriminant) / (2 * x);
                    var finalY1 = m * finalX1 + b;

                    var finalX2 = (-y - sqrtDiscriminant) / (2 * x);
                    var finalY2 = m * finalX2 + b;

                    // The first in-segment root goes to index 1, a second to index 0, and a full
                    // pair is sorted ascending: roots 7 and 3 above give [0.3, 0.7]. A lone
                    // crossing always sits at index 1, where Edge.GetClosestIntersectionFromEdge
                    // finds it with Last().
                    var arrayIndex = 1;
                    
                    if (finalX1 >= minX && finalX1 <= maxX && finalY1 >= minY && finalY1 <= maxY)
                    {
                        hasIntersected = true;
                        
                        AddEdgeIntersectionsToPoint(point, i, arrayIndex,
                            Vector2Utils.InverseLerp(vertex1, vertex2, new Vector2(finalX1, finalY1)));
                        --arrayIndex;
                    }
                    if (finalX2 >= minX && finalX2 <= maxX && finalY2 >= minY && finalY2 <= maxY)
                    {
                        hasIntersected = true;
                        
                        AddEdgeIntersectionsToPoint(point, i, arrayIndex,
                            Vector2Utils.InverseLerp(vertex1, vertex2, new Vector2(finalX2, finalY2)));

                        if (arrayIndex == 0)
                        {
                            Array.Sort(point.AffectedEdges[i]);
                        }
                    }
                }

                // Obstacles copy the crossings into the edge, raising one event per crossed edge.
                if (hasIntersected & point.Obstacle)
                {
                    _edges[i].AddObstacle(point.AffectedEdges[i]);
                    
                    EventManager.Instance?.DispatchEvent(new NavGraphEvent(NavGraphEventType.BlockersUpdated, this));
                }
            }
        }

        /// <summary>
        /// Moves position onto the nearest edge segment and reports that edge and the fraction
        /// along it; on equal distances the lowest edge index wins because the comparison is
        /// strict.
        /// </summary>
        public void AddAgent(ref Vector2 position, out int edgeIndex, out float edgePosition)
        {
            var projectedPosition = Vector2.zero;
            var minDistance = float.MaxValue;
            edgeIndex = 0;
            edgePosition = 0;
            for (var i = 0; i < _edges.Length; i++)
            {
                var edge = _edges[i];

                var edgeVertex1 = _vertices[edge.Vertex1];
                var edgeVertex2 = _vertices[edge.Vertex2];

                var newPosition = position.ProjectOnLineSegment(edgeVertex1, edgeVertex2);
                var distance = Vector2.Distance(position, newPosition);
                
                if (distance < minDistance)
                {
                    edgeIndex = i;
                    minDistance = distance;
                    projectedPosition = newPosition;
                }
            }

            edgePosition = Vector2Utils.InverseLerp(_vertices[_edges[edgeIndex].Vertex1],
                _vertices[_edges[edgeIndex].Vertex2], projectedPosition);

            position = projectedPosition;
        }

        /// <summary>
        /// A new entry starts as [-1, -1], with -1 meaning no crossing, before one slot is filled.
        /// </summary>
        private void AddEdgeIntersectionsToPoint(NavGraphPoint point, int edgeIndex, int intersectionIndex, float position)
        {
            var affectedEdges = point.AffectedEdges;
            
            if (!affectedEdges.ContainsKey(edgeIndex))
            {
                affectedEdges.Add(edgeIndex, new []{-1f, -1f});
            }
            
            affectedEdges[edgeIndex][intersectionIndex] = position;
        }

        /// <summary>
        /// Returns the route length between any start entry and any end entry, or float.MaxValue
        /// when none exists or, unless ignoreObstacles is set, when all routes are blocked. A
        /// non-null pathStack receives waypoints that pop from the start side to the destination; a
        /// null stack only measures.
        /// </summary>
        public float GetPath(IReadOnlyDictionary<int, float[]> startEdges, IReadOnlyDictionary<int, float[]> endEdges,
            Stack<Vector2> pathStack, bool ignoreObstacles = false)
        {
            pathStack?.Clear();
            
            #region Same edge case

            // A shared edge answers directly when some start and end fractions on it have no
            // obstacle between them, and only the destination point is pushed; otherwise the full
            // search runs.
            foreach (var edgeToCheck in startEdges.Keys.Intersect(endEdges.Keys))
            {
                _edges[edgeToCheck].GetClosestIntersections(startEdges[edgeToCheck], endEdges[edgeToCheck],
                    out var startTemp, out var endTemp);

                if (startTemp < 0 || endTemp < 0)
                {
                    continue;
                }
                
                if (pathStack == null)
                {
                    return Math.Abs(startTemp - endTemp) * _edges[edgeToCheck].Length;
                }

                pathStack.Push(Vector2.Lerp(_vertices[_edges[edgeToCheck].Vertex1],
                    _vertices[_edges[edgeToCheck].Vertex2], endTemp));
                    
                return Math.Abs(startTemp - endTemp) * _edges[edgeToCheck].Length;
            }

            #endregion

            #region Variables

            var lastIntersectionPosition = Vector2.zero;
            // Best cost found to any destination edge; edges costing more are never expanded.
            var minDistance = float.MaxValue;
            var currentEdgeIndex = -1;
            var minEdgeIndex = -1;
            var blockersFound = false;
            #endregion

            #region Initialization

            for (var i = 0; i < _edges.Length; ++i)
            {
                _distances[i] = float.MaxValue;
                _edgeVisited[i] = false;
                _edgeOrigin[i] = -1;
                _edgeOriginVertex[i] = -1;
            }

            // Zero cost marks a start edge for the expansion step below.
            foreach (var edge in startEdges.Keys)
            {
                _distances[edge] = 0;
            }

            #endregion

            #region Algorithm

            while (true)
            {
                minEdgeIndex = -1;

                // Choose the cheapest unsettled edge; stop when none is left within the best cost.
                for (var i = 0; i < _edges.Length; ++i)
                {
                    if (_edgeVisited[i] || _distances[i] > minDistance)
                    {
                        continue;
                    }

                    if (minEdgeIndex == -1 || _distances[i] < _distances[minEdgeIndex])
                    {
                        minEdgeIndex = i;
                    }
                }

                if (minEdgeIndex < 0)
                {
                    break;
                }

                var originEdge = _edges[minEdgeIndex];

                // Neighbours are entered only through a shared vertex; settled ones are skipped
                // unless they are destinations, which can still improve through another route.
                foreach (var relatedEdge in originEdge.RelatedEdges)
                {
                    var wantedEdge = endEdges.ContainsKey(relatedEdge);
                    if (_edgeVisited[relatedEdge] && !wantedEdge)
                    {
                        continue;
                    }

                    var candidateEdge = _edges[relatedEdge];
                    var commonVertex = originEdge.GetCommonVertex(candidateEdge);

                    if (commonVertex < 0)
                    {
                        continue;
                    }

                    var intersectionPosition = -1f;

                    float distanceToRelated;
                    // From a start edge, only the stretch from the start fraction nearest the
                    // shared vertex counts, or float.MaxValue if an obstacle is in the way.
                    // Example: length 10, start 0.3, leaving through Vertex2 costs 7.
                    if (_distances[minEdgeIndex] < float.Epsilon)
                    {
                        intersectionPosition = originEdge.GetClosestIntersectionFromEdge(
                            startEdges[minEdgeIndex], candidateEdge, ignoreObstacles);
                        
                        distanceToRelated = originEdge.GetIntersectionDistanceToEdge(intersectionPosition,
                            candidateEdge);
                    }
                    else
                    {
                        // Other edges cost their full length; one with obstacles costs
                        // float.MaxValue, which ordinary additions leave unchanged, or
                        // BlockerDistance when obstacles are ignored.
                        distanceToRelated = originEdge.Length + _distances[minEdgeIndex];
                        if (originEdge.HasObstacles)
                        {
                            distanceToRelated = (ignoreObstacles ? BlockerDistance : float.MaxValue) +
                                                _distances[minEdgeIndex];
                        }
                    }
                    
                    // Entering a destination adds the stretch from the shared vertex to the
                    // nearest end fraction, whose point becomes the last waypoint.
                    if (wantedEdge)
                    {
                        intersectionPosition = candidateEdge.GetClosestIntersectionFromEdge(
                            endEdges[relatedEdge], originEdge, ignoreObstacles);
                        
                        distanceToRelated +=
                            candidateEdge.GetIntersectionDistanceToEdge(intersectionPosition, originEdge);
                    }

                    // Relax when the cost is not higher; a destination still at zero cost, such as
                    // a start edge that is also a destination, accepts any cost so a route leaving
                    // and re-entering it is recorded.
                    if (distanceToRelated > _distances[relatedEdge] &&
                        (!(_distances[relatedEdge] < float.Epsilon) || !wantedEdge)) continue;
                    
                    _distances[relatedEdge] = distanceToRelated;
                    _edgeOrigin[relatedEdge] = minEdgeIndex;
                    _edgeOriginVertex[relatedEdge] = commonVertex;

                    if (!wantedEdge || !(distanceToRelated < minDistance)) continue;
                    
                    minDistance = distanceToRelated;
                    currentEdgeIndex = relatedEdge;

                    if (intersectionPosition >= 0)
                    {
                        lastIntersectionPosition = Vector2.Lerp(_vertices[candidateEdge.Vertex1],
                            _vertices[candidateEdge.Vertex2], intersectionPosition);
                    }
                }

                _edgeVisited[minEdgeIndex] = true;
            }

            #endregion

            if (currentEdgeIndex < 0)
            {
                return float.MaxValue;
            }

            // float.MaxValue here means every route was blocked.
            if (!ignoreObstacles && _distances[currentEdgeIndex] >= float.MaxValue)
            {
                return float.MaxValue;
            }
            
            if (pathStack == null)
            {
                return _distances[currentEdgeIndex];
            }

            // Walk _edgeOrigin back from the chosen destination, pushing each entry vertex, and
            // stop after the edge entered from a start edge.
            minEdgeIndex = currentEdgeIndex;

            pathStack.Push(lastIntersectionPosition);
            blockersFound = _distances[minEdgeIndex] < BlockerDistance;

            while (true)
            {
                // With ignoreObstacles, walking back, the first edge costing under BlockerDistance
                // is the earliest penalized obstacle edge on the route; the (float.MaxValue,
                // float.MaxValue) marker pushed here pops right after that edge's entry vertex. A
                // total under BlockerDistance crossed no penalized edge, so no marker is pushed.
                if (ignoreObstacles && !blockersFound && _distances[minEdgeIndex] < BlockerDistance)
                {
                    blockersFound = true;
                    
                    pathStack.Push(new Vector2(float.MaxValue, float.MaxValue));
                }
                
                pathStack.Push(_vertices[_edgeOriginVertex[minEdgeIndex]]);

                if (startEdges.ContainsKey(_edgeOrigin[minEdgeIndex]))
                {
                    break;
                }

                minEdgeIndex = _edgeOrigin[minEdgeIndex];
            }
            
            return _distances[currentEdgeIndex];
        }
        #region Gizmos

        /// <summary>
        /// Draws each edge in the settings' normal gizmo colour.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = NavGraphSettings.Instance.NormalGizmoColor;
            
            foreach (var edge in _edges)
            {
                Gizmos.DrawLine(_vertices[edge.Vertex1], _vertices[edge.Vertex2]);
            }
        }

        #endregion

        #region Nested classes

        /// <summary>
        /// Link between two vertex indices; fractions run from Vertex1 (0) to Vertex2 (1).
        /// </summary>
        [Serializable]
        private class Edge
        {
            [SerializeField]
            private int _vertex1;

            [SerializeField]
            private int _vertex2;

            /// <summary>
            /// Serialized cost of the whole edge, scaling fractions into distances; it is not
            /// recomputed from the vertices here.
            /// </summary>
            [SerializeField]
            private float _length;

            [SerializeField] private int[] _relatedEdges;

            /// <summary>
            /// Sorted fractions where obstacle circles cross this edge.
            /// </summary>
            private List<float> _obstacles;
            
            public int Vertex1 => _vertex1;

            public int Vertex2 => _vertex2;

            public float Length => _length;

            public IEnumerable<int> RelatedEdges => _relatedEdges;

            public bool HasObstacles => _obstacles.Count > 0;

            public void Init()
            {
                _obstacles = new List<float>();
            }

            /// <summary>
            /// Adds real crossings only and re-sorts, so the first and last entries are the
            /// obstacles nearest Vertex1 and Vertex2.
            /// </summary>
            public void AddObstacle(float[] positions)
            {
                if (positions[0] >= 0)
                {
                    _obstacles.Add(positions[0]);
                }

                if (positions[1] >= 0)
                {
                    _obstacles.Add(positions[1]);
                }

                _obstacles.Sort();
            }

            /// <summary>
            /// Removes one equal entry per crossing, so obstacles crossing at the same fraction are
            /// withdrawn one at a time.
            /// </summary>
            public void RemoveObstacle(float[] positions)
            {
                if (positions[0] >= 0)
                {
                    _obstacles.Remove(positions[0]);
                }

                if (positions[1] >= 0)
                {
                    _obstacles.Remove(positions[1]);
                }

                _obstacles.Sort();
            }

            /// <summary>
            /// Shared vertex index, with Vertex1 checked first, or -1 if the edges do not touch.
            /// </summary>
            public int GetCommonVertex(Edge other)
            {
                if (_vertex1 == other.Vertex1 || _vertex1 == other.Vertex2)
                {
                    return _vertex1;
                }

                if (_vertex2 == other.Vertex1 || _vertex2 == other.Vertex2)
                {
                    return _vertex2;
                }

                return -1;
            }

            /// <summary>
            /// Takes the fraction nearest the vertex shared with other: the smallest non-negative
            /// one toward Vertex1, else the last. It is returned unless it lies past the obstacle
            /// nearest that vertex by more than 0.2, in which case -1 comes back. Example toward
            /// Vertex1 with obstacles [0.4, 0.6]: 0.5 passes, 0.9 gives -1. First throws if no
            /// fraction is non-negative.
            /// </summary>
            public float GetClosestIntersectionFromEdge(IEnumerable<float> sortedPositions, Edge other, 
                bool ignoreObstacles)
            {
                var sameDirection = GetCommonVertex(other) == _vertex1;

                var index = sameDirection ? 0 : _obstacles.Count - 1;

                var smallestIntersection = sameDirection ?
                    sortedPositions.First(p => p >= 0) : sortedPositions.Last();

                // The Count test also keeps the indexing below off an empty list, where index
                // would be -1.
                if (_obstacles.Count == 0 | ignoreObstacles)
                {
                    return smallestIntersection;
                }
                
                if (sameDirection && smallestIntersection <= _obstacles[index] + 0.2f ||
                    !sameDirection && smallestIntersection >= _obstacles[index] - 0.2f)
                {
                    return smallestIntersection;
                }

                return -1;
            }
            
            /// <summary>
            /// Closest pair of non-negative fractions, one from each array, with no obstacle
            /// strictly between them; both stay -1 if none qualifies. An obstacle exactly at either
            /// fraction does not block.
            /// </summary>
            public void GetClosestIntersections(float[] positions1, float[] positions2,
                out float position1, out float position2)
            {
                var minDistance = float.MaxValue;
                position1 = -1;
                position2 = -1;
                foreach (var tempPosition1 in positions1)
                {
                    foreach (var tempPosition2 in positions2)
                    {
                        var tempDistance = Mathf.Abs(tempPosition1 - tempPosition2);

                        if (tempDistance >= minDistance || tempPosition1 < 0 || tempPosition2 < 0)
                        {
                            continue;
                        }

                        if (_obstacles.Any(o => o > tempPosition1 && o < tempPosition2 ||
                                               o < tempPosition1 && o > tempPosition2))
                        {
                            continue;
                        }
                        
                        minDistance = tempDistance;
                        position1 = tempPosition1;
                        position2 = tempPosition2;
                    }
                }
            }

            /// <summary>
            /// Distance from the fraction to the vertex shared with other; -1 maps to
            /// float.MaxValue so a blocked exit never looks cheaper than a real one.
            /// </summary>
            public float GetIntersectionDistanceToEdge(float intersectionPosition, Edge other)
            {
                if (intersectionPosition < 0)
                {
                    return float.MaxValue;
                }
                
                return (GetCommonVertex(other) == _vertex1 ? intersectionPosition : 1 - intersectionPosition) * _length;
            }
        }

        #endregion
    }
}
