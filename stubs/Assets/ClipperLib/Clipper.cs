// Stand-in for ClipperLib.Clipper (Clipper1), in the names that DataGenerator calls: the Clipper2 package does the clipping.
using System;
using System.Collections.Generic;
using Clipper2Lib;

namespace ClipperLib
{
    public class Clipper
    {
        private readonly Clipper64 clipper = new Clipper64();

        public Clipper(int initOptions)
        {
            // Clipper1's option bits: 1 reverses the solution, 4 keeps collinear points.
            clipper.ReverseSolution = (initOptions & 1) != 0;
            clipper.PreserveCollinear = (initOptions & 4) != 0;
        }

        public void AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
        {
            Paths64 converted = new Paths64();
            foreach (List<IntPoint> path in paths)
            {
                Path64 convertedPath = new Path64();
                foreach (IntPoint point in path)
                {
                    convertedPath.Add(new Point64(point.X, point.Y));
                }
                converted.Add(convertedPath);
            }
            switch (polyType)
            {
                case PolyType.ptSubject:
                    if (closed)
                    {
                        clipper.AddSubject(converted);
                    }
                    else
                    {
                        clipper.AddOpenSubject(converted);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(polyType));
            }
        }

        // Clipper2 takes one fill rule for subject and clip alike: the subject's is used.
        public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType, PolyFillType clipFillType)
        {
            Clipper2Lib.ClipType operation = clipType switch
            {
                ClipType.ctUnion => Clipper2Lib.ClipType.Union,
                _ => throw new ArgumentOutOfRangeException(nameof(clipType))
            };
            FillRule fillRule = subjFillType switch
            {
                PolyFillType.pftNonZero => FillRule.NonZero,
                _ => throw new ArgumentOutOfRangeException(nameof(subjFillType))
            };
            Paths64 result = new Paths64();
            bool succeeded = clipper.Execute(operation, fillRule, result);
            solution.Clear();
            foreach (Path64 path in result)
            {
                List<IntPoint> points = new List<IntPoint>(path.Count);
                foreach (Point64 point in path)
                {
                    points.Add(new IntPoint(point.X, point.Y));
                }
                solution.Add(points);
            }
            return succeeded;
        }
    }
}
