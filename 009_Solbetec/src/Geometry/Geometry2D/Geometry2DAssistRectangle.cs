/*
 * Axis-aligned rectangles and bounding-box builders for 2D geometry. RectangleDouble keeps four
 * edges in a y-up frame, where Top lies above Bottom and Height = Top - Bottom. It offers corner
 * access, overlap and containment tests, a Cohen–Sutherland outcode and union.
 * BoundaryFinderDouble inherits RectangleDouble and grows it point by point, with the first point
 * seeding all four edges. BoundaryFinderInt does the same over System.Drawing.Rectangle, whose y
 * axis grows downward. The line, polygon and area classes feed their vertices through these
 * finders to get their bounding boxes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Solbetec.Geometry.Geometry2D
{
    /// <summary>
    /// The edges are stored separately and are not kept ordered. A rectangle built with Top below
    /// Bottom has a negative Height until Normalize is called. Contains, Overlap, Touch and
    /// CohenSutherland assume Left ≤ Right and Bottom ≤ Top.
    /// </summary>
    public class RectangleDouble : ICloneable
    {
        public RectangleDouble()
            : base()
        {
        }

        public RectangleDouble(RectangleDouble rectangleToCopy)
            : base()
        {
            Top = rectangleToCopy.Top;
            Left = rectangleToCopy.Left;
            Bottom = rectangleToCopy.Bottom;
            Right = rectangleToCopy.Right;
        }

        public RectangleDouble(Vertex topLeft, Vertex bottomRight)
            : base()
        {
            Top = topLeft.Y;
            Left = topLeft.X;
            Bottom = bottomRight.Y;
            Right = bottomRight.X;
        }

        public RectangleDouble(double top, double left, double bottom, double right)
            : base()
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Y grows upward here, so the height is subtracted: top-left (0, 10) with width 4 and
        /// height 3 gives Right 4 and Bottom 7.
        /// </summary>
        public RectangleDouble(Vertex topLeft, double width, double height)
            : base()
        {
            Top = topLeft.Y;
            Left = topLeft.X;
            Right = Left + width;
            Bottom = Top - height;
        }

        /// <summary>
        /// Union treats only this exact instance as empty, because == on this class compares
        /// references; a separately built all-zero rectangle is not skipped. The instance has
        /// public setters, so changing its edges changes it for every user.
        /// </summary>
        static public readonly RectangleDouble Empty = new RectangleDouble(0, 0, 0, 0);

        public Vertex TopLeft
        {
            get
            {
                return new Vertex(Left, Top);
            }
        }

        public Vertex TopRight
        {
            get
            {
                return new Vertex(Right, Top);
            }
        }

        public Vertex BottomRight
        {
            get
            {
                return new Vertex(Right, Bottom);
            }
        }

        public Vertex BottomLeft
        {
            get
            {
                return new Vertex(Left, Bottom);
            }
        }

        /// <summary>
        /// A new list is built on each get, ordered clockwise from top-left in the y-up frame.
        /// Editing the list does not move the rectangle.
        /// </summary>
        public VertexList Vertices
        {
            get
            {
                return new VertexList() { TopLeft, TopRight, BottomRight, BottomLeft };
            }
        }

        private double _top = 0;
        public double Top
        {
            get
            {
                return _top;
            }
            set
            {
                _top = value;
            }
        }

        private double _left = 0;
        public double Left
        {
            get
            {
                return _left;
            }
            set
            {
                _left = value;
            }
        }

        private double _bottom = 0;
        public double Bottom
        {
            get
            {
                return _bottom;
            }
            set
            {
                _bottom = value;
            }
        }

        private double _right = 0;
        public double Right
        {
            get
            {
                return _right;
            }
            set
            {
                _right = value;
            }
        }

        public double Width
        {
            get
            {
                return Right - Left;
            }
        }

        public double Height
        {
            get
            {
                return Top - Bottom;
            }
        }

        public Vertex Center()
        {
            // Midpoint of the top-left and bottom-right corners, computed with Vertex's + and /
            // operators.
            return new Vertex((TopLeft + BottomRight) / 2);
        }

        public bool IsValid()
        {
            // Requires a strictly positive size on both axes. A rectangle from a single point, one
            // with zero width or height, or an unnormalized one is invalid.
            return (Width > 0) && (Height > 0);
        }

        public static RectangleDouble FromCenter(Vertex center, double width, double height)
        {
            // Center (5, 5) with width 4 and height 2 gives top 6, left 3, bottom 4 and right 7.
            return new RectangleDouble(
                center.Y + height * 0.5,
                center.X - 0.5 * width,
                center.Y - height * 0.5,
                center.X + 0.5 * width
                );
        }

        public void Normalize()
        {
            // The copy keeps the old edges. Without it, Left would be overwritten before Right is
            // computed from the same pair.
            RectangleDouble normalizedRectangle = new RectangleDouble(this);
            Left = System.Math.Min(normalizedRectangle.Left, normalizedRectangle.Right);
            Right = System.Math.Max(normalizedRectangle.Left, normalizedRectangle.Right);
            Top = System.Math.Max(normalizedRectangle.Top, normalizedRectangle.Bottom);
            Bottom = System.Math.Min(normalizedRectangle.Top, normalizedRectangle.Bottom);
        }

        public bool Contains(Vertex vertexToCheck)
        {
            // Outcode 0 means inside or exactly on an edge, so boundary points count as contained.
            return (CohenSutherland(vertexToCheck) == 0);
        }

        public bool Overlap(RectangleDouble rectangleToCheck)
        {
            // The comparisons are strict, so rectangles that only share an edge do not overlap,
            // though Touch reports them.
            return (rectangleToCheck.Right > Left)
                && (rectangleToCheck.Left < Right)
                && (rectangleToCheck.Bottom < Top)
                && (rectangleToCheck.Top > Bottom);
        }

        public bool Touch(RectangleDouble rectangleToCheck)
        {
            // Inclusive comparisons, so a shared edge or a single shared corner counts.
            return (rectangleToCheck.Right >= Left)
                && (rectangleToCheck.Left <= Right)
                && (rectangleToCheck.Bottom <= Top)
                && (rectangleToCheck.Top >= Bottom);
        }

        public void Inflate(double amount)
        {
            Inflate(amount, amount);
        }

        /// <summary>
        /// Negative amounts shrink the rectangle. Shrinking by more than half its size leaves Width
        /// or Height negative.
        /// </summary>
        public void Inflate(double amountX, double amountY)
        {
            Left -= amountX;
            Top += amountY;
            Right += amountX;
            Bottom -= amountY;
        }

        /// <summary>
        /// Bit 1 means left of Left, 2 right of Right, 4 below Bottom and 8 above Top. Left and
        /// right exclude each other, as do below and above. A point at (-1, 20) against a rectangle
        /// spanning 0..10 on both axes gets 1 | 8 = 9.
        /// </summary>
        public byte CohenSutherland(Vertex vertex)
        {
            byte vertexStatus = 0;
            if (vertex.X < Left)
            {
                vertexStatus = 1;
            }
            else
                if (vertex.X > Right)
            {
                vertexStatus = 2;
            }
            if (vertex.Y < Bottom)
            {
                vertexStatus = (byte)(vertexStatus | 4);
            }
            else
                if (vertex.Y > Top)
            {
                vertexStatus = (byte)(vertexStatus | 8);
            }
            return vertexStatus;
        }

        public override string ToString()
        {
            // The edges are written in the order left, bottom, top, right, with two decimals each.
            return String.Format("L {0:F2}, B {1:F2}, T {2:F2}, R {3:F2}", Left, Bottom, Top, Right);
        }

        /// <summary>
        /// The result covers both inputs and is always a new instance; neither input is changed.
        /// </summary>
        public static RectangleDouble Union(RectangleDouble a, RectangleDouble b)
        {
            if (a == Empty)
            {
                return new RectangleDouble(b);
            }
            if (b == Empty)
            {
                return new RectangleDouble(a);
            }

            double left = a.Left;
            if (left > b.Left)
            {
                left = b.Left;
            }
            double top = a.Top;
            if (top < b.Top)
            {
                top = b.Top;
            }
            double right = a.Right;
            if (right < b.Right)
            {
                right = b.Right;
            }
            double bottom = a.Bottom;
            if (bottom > b.Bottom)
            {
                bottom = b.Bottom;
            }

            return new RectangleDouble(top, left, bottom, right);
        }
        
        /// <summary>
        /// Gives an independent RectangleDouble with the same edges, even when called on a
        /// BoundaryFinderDouble.
        /// </summary>
        public object Clone()
        {
            return new RectangleDouble(this);
        }
    }

    /// <summary>
    /// Until the first point is checked, the inherited zero edges are not part of the box. With no
    /// points at all, it stays the zero rectangle.
    /// </summary>
    public class BoundaryFinderDouble : RectangleDouble
    {

        public BoundaryFinderDouble()
            : base()
        {
            _used = false;
        }

        public BoundaryFinderDouble(RectangleDouble rectangleToUse)
            : base(rectangleToUse)
        {
            _used = true;
        }

        /// <summary>
        /// Uses the implicit base constructor, so _used starts false and the first vertex seeds the
        /// box.
        /// </summary>
        public BoundaryFinderDouble(IEnumerable<Vertex> vertices)
        {
            Check(vertices);
        }

        /// <summary>
        /// False until a point has seeded the edges. The rectangle constructor sets it true, so
        /// later points extend the given box instead of replacing it.
        /// </summary>
        private bool _used = false;
        public void Check(Vertex vertexToCheck)
        {
            Check(vertexToCheck.X, vertexToCheck.Y);
        }

        public void Check(IEnumerable<Vertex> verticesToCheck)
        {
            foreach (Vertex vertex in verticesToCheck)
            {
                Check(vertex);
            }
        }

        /// <summary>
        /// Else-if is enough because after seeding from a point Left ≤ Right and Bottom ≤ Top, so
        /// no point lies beyond both opposite edges. Seeding with (2, 3) and then checking (5, 1)
        /// gives Left 2, Right 5, Bottom 1, Top 3.
        /// </summary>
        public void Check(double x, double y)
        {
            if (!_used)
            {
                Left = x;
                Top = y;
                Right = x;
                Bottom = y;
                _used = true;
                return;
            }
            if (Left > x)
            {
                Left = x;
            }
            else
                if (Right < x)
            {
                Right = x;
            }
            if (Bottom > y)
            {
                Bottom = y;
            }
            else
                if (Top < y)
            {
                Top = y;
            }
        }
    }

    /// <summary>
    /// Integer counterpart built on System.Drawing.Rectangle, which is rebuilt as a value after
    /// every point.
    /// </summary>
    public class BoundaryFinderInt
    {
        public BoundaryFinderInt()
            : base()
        {
            _used = false;
        }

        public BoundaryFinderInt(Rectangle rectangleToUse)
            : base()
        {
            _boundingRect = rectangleToUse;
            _used = true;
        }

        public BoundaryFinderInt(IEnumerable<Point> points)
        {
            Check(points);
        }

        private bool _used = false;

        /// <summary>
        /// Rectangle is a struct, so BoundingRect hands out a copy, and changes to it do not affect
        /// the finder.
        /// </summary>
        private Rectangle _boundingRect = new Rectangle();
        public Rectangle BoundingRect
        {
            get
            {
                return _boundingRect;
            }
        }

        public void Check(Point vertexToCheck)
        {
            if (!_used)
            {
                // A single point becomes a zero-size rectangle at that location.
                _boundingRect = new Rectangle(vertexToCheck, Size.Empty);
                _used = true;
                return;
            }

            int left, top, right, bottom;
            left = _boundingRect.Location.X;
            top = _boundingRect.Location.Y;
            right = left + _boundingRect.Width;
            // Edges are derived from location and size. Bottom is Y plus Height because Y grows
            // downward in this frame.
            bottom = top + _boundingRect.Height;

            if (left > vertexToCheck.X)
            {
                left = vertexToCheck.X;
            }
            else
                if (right < vertexToCheck.X)
            {
                right = vertexToCheck.X;
            }
            // With downward y, a larger Y extends the bottom and a smaller one extends the top.
            if (bottom < vertexToCheck.Y)
            {
                bottom = vertexToCheck.Y;
            }
            else
                if (top > vertexToCheck.Y)
            {
                top = vertexToCheck.Y;
            }

            // The edges are turned back into location and size: points (2, 3) then (5, 1) give X
            // 2, Y 1, Width 3, Height 2.
            _boundingRect = new Rectangle(left, top, right - left, bottom - top);
        }

        public void Check(int x, int y)
        {
            Check(new Point(x, y));
        }

        public void Check(IEnumerable<Point> verticesToCheck)
        {
            foreach (Point vertex in verticesToCheck)
            {
                Check(vertex);
            }
        }

    }
}
