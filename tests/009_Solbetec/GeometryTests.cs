/*
 * Tests the geometry and math helpers against values small enough to check by hand: vectors,
 * lines, polygons, a rectangle index, triangle volumes, splines, great-circle and rhumb
 * navigation, Mercator tiles, matrices, a polynomial transform, a reference line, a
 * value-operation chain, standard deviations and pixel maps. Points builds a vertex list from flat
 * x,y pairs.
 */
using System;
using System.Linq;
using Solbetec.Geometry;
using Solbetec.Geometry.Geometry2D;
using Solbetec.Math;
using Solbetec.Math.Algebra;
using Solbetec.Math.Mercator;
using Solbetec.Math.Navigation;
using Solbetec.Math.Operations;
using Solbetec.Math.Poly;
using Solbetec.Math.Statistics;
using Solbetec.PixMap;
using Xunit;

namespace Tests.Solbetec
{
    public class GeometryTests
    {
        /// <summary>
        /// Reads xy two values at a time, so the array must hold an even number of values.
        /// </summary>
        private static VertexList Points(params double[] xy)
        {
            var list = new VertexList();
            for (int i = 0; i < xy.Length; i += 2)
                list.Add(new Vertex(xy[i], xy[i + 1]));
            return list;
        }

        [Fact]
        public void VectorsAndLinesMeasureAndIntersect()
        {
            Vertex a = new Vertex(0, 0), b = new Vertex(10, 0), c = new Vertex(5, 5), d = new Vertex(5, -5);
            // The direction from (0,0) to (10,0) runs along +x, which is bearing 90.
            Assert.Equal(90, Conversions.RadiansToBearing(Vector.Direction(a, b)), 9);
            // Taken as vectors, (5,5) and (5,-5) are at right angles.
            Assert.Equal(Math.PI / 2, Vector.Angle(c, d), 9);
            Vertex crossing;
            Assert.True(Line.LinesIntersect(a, b, c, d, out crossing));
            Assert.Equal(new Vertex(5, 0), crossing);
            // c * 0.5 is (2.5,2.5), so the segment from c to that point stops short of y = 0 and
            // gives Vertex.Empty.
            Assert.Equal(Vertex.Empty, Line.SegmentsIntersect(a, b, c, c * 0.5));
            Assert.True(Line.OffTrack(a, b, c) > 0);
            // (12,3) lies past b, so the projection is held at the segment end (10,0) rather than
            // placed at (12,0).
            Assert.Equal(new Vertex3D(10, 0, 0), Line.ProjectOnLine(new Vertex3D(12, 3, 0), new Vertex3D(a), new Vertex3D(b)));
            // Widening the 10-long segment by 1 on each side and past each end gives 12 by 2, an
            // area of 24; Abs removes the winding sign.
            Assert.Equal(24, Math.Abs(Polygon.Area(Line.Widen(new LineDouble(Points(0, 0, 10, 0)), 1).Vertices)), 9);
            // Collinear segments add no corner.
            Assert.Equal(2, Line.Wingline(new LineDouble(Points(0, 0, 10, 20, 30, 60)), 5).Vertices.Count);
            // A copy of an integer line grows without moving the original's bounds.
            var line = new LineInt { Vertices = { new System.Drawing.Point(0, 0), new System.Drawing.Point(3, 4) } };
            // The copy gets its own vertex list, so the original's bounds stay (0,0,3,4).
            new LineInt(line).Vertices.Add(new System.Drawing.Point(9, 9));
            Assert.Equal(new System.Drawing.Rectangle(0, 0, 3, 4), line.ToRectangle());
        }

        [Fact]
        public void PolygonAreaWindingCentroidAndInside()
        {
            var square = Points(0, 0, 0, 4, 4, 4, 4, 0);
            // This order runs clockwise with y up, and the signed area is -16 for the 4 by 4
            // square.
            Assert.Equal(-16, Polygon.Area(square), 9);
            Assert.True(Polygon.IsClockwise(square));
            Assert.Equal(new Vertex(2, 2), Polygon.Centroid(square));
            Assert.True(Polygon.PointInsidePolygon(new Vertex(1, 1), square, true));
            Assert.False(Polygon.PointInsidePolygon(new Vertex(5, 1), square, true));
        }

        [Fact]
        public void LocationFinderFindsTheRectanglesAroundAPoint()
        {
            var boxes = new[] { new RectangleDouble(3, 0, 0, 3), new RectangleDouble(5, 1, 1, 5), new RectangleDouble(6, 4, 4, 6) };
            var all = boxes.Aggregate(RectangleDouble.Empty, RectangleDouble.Union);
            // The bounds are widened by 1 on the right and top.
            var finder = new LocationFinder<int>(all.Left, all.Right + 1, all.Bottom, all.Top + 1);
            for (int i = 0; i < boxes.Length; i++)
                finder.Insert(i, boxes[i]);
            // (2,2) falls inside boxes 0 and 1 but not box 2.
            Assert.Equal(new[] { 0, 1 }, finder.Search(2, 2));
            finder.Remove(0);
            Assert.Equal(new[] { 1 }, finder.Search(2, 2));
            // The outcode of (2,2) against box 2, a point left of and below it, is 5.
            Assert.Equal(5, boxes[2].CohenSutherland(new Vertex(2, 2)));
        }

        [Fact]
        public void TriangleCrossingTheReferenceSplitsAreaAndVolume()
        {
            // The plane through these points is z = -1 + 2x + 4y, which crosses 0 at (0.5,0) on ab
            // and at (0,0.25) on ac.
            Vertex3D a = new Vertex3D(0, 0, -1), b = new Vertex3D(1, 0, 1), c = new Vertex3D(0, 1, 3);
            double volumeAbove = 0, volumeBelow = 0, areaAbove = 0, areaBelow = 0;
            Triangle.Volume(a, b, c, 0, ref volumeAbove, ref volumeBelow, ref areaAbove, ref areaBelow);
            // The part below zero is the triangle (0,0),(0.5,0),(0,0.25) with area 0.0625, leaving
            // 0.5 - 0.0625 = 0.4375 above.
            Assert.Equal(0.4375, areaAbove, 9);
            Assert.Equal(0.0625, areaBelow, 9);
            Assert.Equal(Triangle.Volume(a, b, c), volumeAbove - volumeBelow, 9);
            // The volume below is its area 0.0625 times the mean depth (1+0+0)/3, which is 1/48.
            Assert.Equal(1 / 48.0, volumeBelow, 9);
            // At (0.25,0.25) the plane gives z = 0.5, so the point lies on the triangle.
            Assert.True(Triangle.Point3DInside(new Vertex3D(0.25, 0.25, 0.5), a, b, c));
            // x + y = 1.5 puts this point outside the triangle's footprint.
            Assert.False(Triangle.Point3DInside(new Vertex3D(0.75, 0.75, 3.5), a, b, c));
            // At (0.5,0.25) the plane gives z = -1 + 1 + 1 = 1.
            Assert.Equal(1.0, Triangle.ProjectVertex(new Vertex3D(0.5, 0.25, 0), a, b, c), 9);
        }

        [Fact]
        public void EverySplineTypeGivesACurve()
        {
            var control = Points(0, 0, 1, 1, 2, 0, 3, 1, 4, 0);
            var lagrange = Spline.GenerateCubicSpline(control, Spline.SplineTypes.Lagrange, 4);
            // With 4 steps per segment, the Lagrange curve starts at control[1] and reaches
            // control[2] at index 4.
            Assert.Equal(new[] { control[1], control[2] }, new[] { lagrange[0], lagrange[4] });
            var clamped = Spline.GenerateCubicSpline(control, Spline.SplineTypes.BSplineNonUniform, 4);
            // The non-uniform B-spline is clamped, so it starts and ends on the end control
            // points.
            Assert.Equal(new[] { control[0], control[4] }, new[] { clamped.First(), clamped.Last() });
        }

        [Fact]
        public void BSplinesCirclesAndEllipses()
        {
            var control = Points(0, 0, 1, 1, 2, 0, 3, 1);
            // The first uniform cubic point has y = (0 + 4*1 + 0) / 6 = 2/3.
            Assert.Equal(2 / 3.0, BSpline.UniformBSpline(control, 3)[0].Y, 9);
            // Four points on a unit circle form a square with diagonal 2, which has area 2.
            Assert.Equal(2, Polygon.Area(Circle.ToPoints(new Vertex(0, 0), 1, 4)), 9);
            Assert.Equal(Circle.Circumference(2), Ellipse.Circumference(2, 2), 9);
            Assert.Equal(-2, Ellipse.ToPoints(new Vertex(0, 0), 2, 1, 90, 4)[0].Y, 9);
        }

        [Fact]
        public void GonioRangesBearingsAndPositions()
        {
            // One degree along a meridian gives 60, one unit for each arc minute.
            Assert.Equal(60, Gonio.CalcRangeGC(0, 0, 1, 0), 9);
            double range, bearing, lat, lon;
            Gonio.CalcRangeBearingGC(52, 4, 53, 5, out range, out bearing);
            // Feeding the computed range and bearing back in must land on (53,5).
            Gonio.PositionFromDistanceBearing(52, 4, bearing, range, out lat, out lon);
            Assert.Equal(53, lat, 6);
            Assert.Equal(5, lon, 6);
            // One degree west along the equator gives range 60 on bearing 270.
            Gonio.CalcRangeBearingRL(0, 0, 0, -1, out range, out bearing);
            Assert.Equal(new[] { 60.0, 270 }, new[] { range, bearing });
        }

        [Fact]
        public void MercatorTilesAndQuadKeys()
        {
            var tile = GlobalMercator.MetersToTile(GlobalMercator.LatLonToMeters(52.37, 4.89), 10);
            Assert.Equal(new[] { 525, 687 }, new[] { tile.X, tile.Y });
            // Google tiles count Y from the top: 2^10 - 1 - 687 = 336.
            Assert.Equal(336, GlobalMercator.ToGoogleTile(tile, 10).Y);
            var back = GlobalMercator.QuadTreeToTile(GlobalMercator.QuadTree(tile.X, tile.Y, 10), 10);
            Assert.Equal(new[] { 525, 687 }, new[] { back.X, back.Y });
            Assert.Equal(new System.Drawing.Point(256, 256), Mercators.Projections[0].LatLonToPixel(new LonLat(0, 0)));
        }

        [Fact]
        public void MatrixTimesColumnVector()
        {
            // The data is row-major, so row 2 (4,5,6) times (1,2,3) gives 4 + 10 + 18 = 32.
            var a = new MatrixD(3, 3, new double[] { 1, 2, 3, 4, 5, 6, 7, 8, 10 });
            Assert.Equal(new[] { 14.0, 32, 53 }, (a * new MatrixD(3, 1, new double[] { 1, 2, 3 })).ColumnData(0));
            Assert.Throws<ArgumentException>(() => a * new MatrixD(2, 1));
            // 1*(50-48) - 2*(40-42) + 3*(32-35) = 2 + 4 - 9 = -3.
            Assert.Equal(-3, a.Determinant(), 9);
        }

        [Fact]
        public void PolynomialFitTransformsAndItsCoefficientsLoadAlone()
        {
            // Each target point is 2x + 100, 2y + 200.
            var points = new[] { new PointD(0, 0), new PointD(10, 0), new PointD(0, 10), new PointD(10, 10) }
                .Select(p => new ControlPoint(p, new PointD(100 + 2 * p.X, 200 + 2 * p.Y))).ToArray();
            var fit = new PolyApproxHandler();
            // These four points are not enough for a second-order fit.
            Assert.False(fit.Initialize(points, 2));
            Assert.True(fit.Initialize(points, 1));
            double x, y;
            // The inverse of the fit: (110-100)/2 and (210-200)/2 give (5,5).
            fit.ApproxToSource(110, 210, out x, out y);
            Assert.Equal(new[] { 5.0, 5.0 }, new[] { Math.Round(x, 9), Math.Round(y, 9) });

            var loaded = new PolyApproxHandler();
            // First-order coefficients copied into a fresh handler are enough for it to transform
            // on its own.
            Assert.True(loaded.SetCoefficients(eCoefficientsSet.coeffssetToTarget, fit.GetCoefficients(eCoefficientsSet.coeffssetToTarget), 1));
            loaded.ApproxToTarget(5, 5, out x, out y);
            Assert.Equal(new[] { 110.0, 210.0 }, new[] { Math.Round(x, 9), Math.Round(y, 9) });
        }

        [Fact]
        public void ReferenceLineMeasuresPointsAlongAndAcross()
        {
            var line = new ReferenceLine();
            line.FromLine(new LineDouble(Points(0, 0, 10, 0, 10, 10)));
            Assert.Equal(new[] { 20.0, 0, 20, 2 }, new[] { line.GetLength(), line.GetStartMp(), line.GetEndMp(), line.GetLineSectionCount() });
            var right = new Vertex3D(12, 4, 0);
            // (12,4) projects to (10,4) on the second section, so MP = 10 + 4 = 14, and it lies 2
            // to the right, giving -2.
            Assert.Equal(new[] { 14.0, -2 }, new[] { line.GetMp(right), line.GetOfftrack(right) });
            // (5,3) lies left of the first section, so the offtrack is positive.
            Assert.Equal(3, line.GetOfftrack(new Vertex3D(5, 3, 0)), 9);
            // The second section runs due north, so the heading is 0.
            Assert.Equal(0.0, line.GetHeadingAtMp(14), 9);
            Assert.Equal(right, line.GetPositionAtMp(14, -2));
            line.Clear();
            Assert.Equal(0, line.GetLineSectionCount());
        }

        [Fact]
        public void ValueOperationChainAppliesEachOperationInTurn()
        {
            var chain = new ValueOperationChain
            {
                new SingleValueOperation { OperationType = ValueOperationType.Add, SingleValue = 5 },
                new SingleValueOperation { OperationType = ValueOperationType.Multiply, SingleValue = 2 },
                new SingleValueOperation { OperationType = ValueOperationType.Subtract, SingleValue = 1, SourceIsActive = false },
            };
            Assert.True(chain.Init(new Vertex[0]));
            // 10 + 5 = 15 and 15 × 2 = 30; with SourceIsActive false, the subtraction gives 1 - 30
            // = -29.
            Assert.Equal(-29, chain.Execute(Vertex.Empty, 10));
        }

        [Fact]
        public void StandardDeviationOverAllAndOverATimeWindow()
        {
            var all = new SD();
            var running = new RunningSD(TimeSpan.FromSeconds(10));
            var start = new DateTime(2020, 1, 1);
            for (int i = 1; i <= 5; i++)
            {
                all.Add(i);
                running.Add(start.AddSeconds(5 * i), i);
            }
            // Over 1 to 5 the mean is 3 and the sample deviation is sqrt(2.5) ≈ 1.581.
            Assert.Equal(new[] { 3, 1.581 }, new[] { all.Mean, Math.Round(all.StandardDeviation, 3) });
            // Samples fall at 5 to 25 s; with the 10 s window only those at 20 and 25 s (values 4
            // and 5) remain, so the one exactly 10 s older is dropped.
            Assert.Equal(new[] { 4.5, 0.707 }, new[] { running.SD.Mean, Math.Round(running.SD.StandardDeviation, 3) });
        }

        [Fact]
        public void PixMapFillsGapsAndShades()
        {
            var map = new PixMap<double>(4, 2);
            // Row-major over 4 columns: the top row is 1,NaN,3,4 and the bottom row is 5 followed
            // by three NaN.
            var values = new[] { 1, double.NaN, 3, 4, 5, double.NaN, double.NaN, double.NaN };
            for (int i = 0; i < values.Length; i++)
                map[i] = values[i];
            var filled = PixMapOperations.Interpolate(map, 1);
            Assert.Equal(new[] { 1, 3, 3, 4, 5, 3, 3.5, 3.5 }, filled.Cast<double>());
            var flat = new PixMap<double>(2, 2);
            // A flat surface lit from 45 degrees up reflects sin 45°.
            Assert.Equal(Math.Sin(Math.PI / 4), PixMapOperations.ReflectionMap(flat, 270, 45, 1, 1)[1, 1], 9);
        }
    }
}
