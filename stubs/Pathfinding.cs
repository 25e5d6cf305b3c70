// Stand-in for the A* Pathfinding library's Seeker and Path: a small A* on a grid of half-unit
// cells, blocked where a collider tagged "Wall" holds the cell, answered at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public bool error;
        public List<Vector3> vectorPath = new();
    }

    public class Seeker : MonoBehaviour
    {
        public bool IsDone() => true;

        /// <summary>
        /// The path is searched at once, and the callback runs before StartPath returns, which is
        /// why IsDone is always true. The library computes paths in the background and calls back
        /// later.
        /// </summary>
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            var walls = Physics2D.Colliders().Where(c => c.CompareTag("Wall")).ToList();
            (int x, int y) Cell(Vector3 v) => (Mathf.RoundToInt(v.x * 2), Mathf.RoundToInt(v.y * 2));
            var (from, to) = (Cell(start), Cell(end));
            var came = new Dictionary<(int x, int y), (int x, int y)> { [from] = from };
            var cost = new Dictionary<(int x, int y), float> { [from] = 0 };
            var open = new PriorityQueue<(int x, int y), float>();
            open.Enqueue(from, 0);
            var path = new Path { error = true };
            while (open.TryDequeue(out var c, out _) && came.Count < 10000)
            {
                if (c == to)
                {
                    for (path.error = false; c != from; c = came[c])
                        path.vectorPath.Insert(0, new Vector3(c.x / 2f, c.y / 2f, 0));
                    path.vectorPath.Insert(0, start);
                    path.vectorPath[^1] = end;
                    break;
                }
                for (int dx = -1; dx <= 1; dx++)
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        var n = (x: c.x + dx, y: c.y + dy);
                        float g = cost[c] + MathF.Sqrt(dx * dx + dy * dy);
                        if (n != to && walls.Exists(w => w.Holds(new Vector2(n.x / 2f, n.y / 2f)))
                            || cost.TryGetValue(n, out var old) && old <= g)
                            continue;
                        cost[n] = g;
                        came[n] = c;
                        open.Enqueue(n, g + MathF.Sqrt((n.x - to.x) * (n.x - to.x) + (n.y - to.y) * (n.y - to.y)));
                    }
            }
            callback(path);
            return path;
        }
    }
}
