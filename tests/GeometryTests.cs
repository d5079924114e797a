/*
 * Pins the plane geometry on small hand-worked shapes: how Line2D classifies crossings and point
 * sides, and what Polygon's union returns for overlapping and for separate outlines. Each
 * assertion fixes one enum case or vertex, so a change of sign convention shows up at once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Lanvafen.Tests
{
    /// <summary>
    /// The plane geometry that the plan's triangulation and its merged floor areas rest on.
    /// </summary>
    public class GeometryTests
    {
        [Fact]
        public void Line2DIntersectionClassifiesCrossingParallelAndCollinearLines()
        {
            var diagonal = new Line2D(new Vector2(0, 0), new Vector2(4, 4));
            Vector2 point = Vector2.zero;

            // The diagonals of the square from 0 to 4 cross at their common midpoint (2,2), which
            // the ref argument receives.
            Assert.Equal(LineClassification.SEGMENTS_INTERSECT, diagonal.Intersection(new Line2D(new Vector2(0, 4), new Vector2(4, 0)), ref point));
            Assert.Equal(new Vector2(2, 2), point);
            // x+y=10 meets y=x at (5,5), beyond both segments, so only the infinite lines
            // intersect. The next two lines are y=x-1, which is offset and parallel, and a piece
            // of y=x past the end of the segment, which is still collinear.
            Assert.Equal(LineClassification.LINES_INTERSECT, diagonal.Intersection(new Line2D(new Vector2(10, 0), new Vector2(9, 1)), ref point));
            Assert.Equal(LineClassification.PARALELL, diagonal.Intersection(new Line2D(new Vector2(1, 0), new Vector2(5, 4)), ref point));
            Assert.Equal(LineClassification.COLLINEAR, diagonal.Intersection(new Line2D(new Vector2(5, 5), new Vector2(6, 6)), ref point));
        }

        [Fact]
        public void Line2DClassifyPointTellsTheSides()
        {
            var line = new Line2D(new Vector2(0, 0), new Vector2(1, 0));

            // With the line running along +x, a point with negative y is LEFT_SIDE. (3,0) lies
            // past the segment's end yet counts as ON_LINE.
            Assert.Equal(PointClassification.LEFT_SIDE, line.ClassifyPoint(new Vector2(0.5f, -1)));
            Assert.Equal(PointClassification.RIGHT_SIDE, line.ClassifyPoint(new Vector2(0.5f, 1)));
            Assert.Equal(PointClassification.ON_LINE, line.ClassifyPoint(new Vector2(3, 0)));
        }

        [Fact]
        public void PolygonUnionOfOverlappingSquaresIsTheirOutline()
        {
            var a = new Polygon(new[] { new Vector2(0, 0), new Vector2(1, -1), new Vector2(2, 0), new Vector2(2, 2), new Vector2(0, 2) });
            var b = new Polygon(new[] { new Vector2(1, 1), new Vector2(1.5f, 0.5f), new Vector2(3, 1), new Vector2(3, 3), new Vector2(1, 3) });
            // IsCW holds although the shoelace area in y-up axes is positive (+5 for a, +4.5 for
            // b), which matches the side convention above.
            Assert.True(a.IsCW());
            Assert.True(b.IsCW());

            List<Polygon> union = a.Union(b);

            // The outline is (0,0), (1,-1), (2,0), (2,2/3), (3,1), (3,3), (1,3), (1,2), (0,2):
            // nine points, two of them new crossings. b's (1,1) and (1.5,0.5) lie inside a, and
            // a's (2,2) lies inside b.
            Polygon outline = Assert.Single(union);
            Assert.Contains(new Vector2(3, 3), outline.vertexV);
            Assert.Contains(new Vector2(1, -1), outline.vertexV);
            Assert.Equal(9, outline.vertexNmu);
            Assert.DoesNotContain(new Vector2(1, 1), outline.vertexV);
            Assert.DoesNotContain(new Vector2(2, 2), outline.vertexV);
            // Polygons that do not touch give null, not an empty list.
            Assert.Null(a.Union(new Polygon(new[] { new Vector2(5, 5), new Vector2(5.5f, 4), new Vector2(6, 5.5f), new Vector2(6, 6), new Vector2(5, 6) })));
        }
    }
}
