/*
 * Defines an abstract canvas element that pairs a list of WPF shapes with an aqua selection
 * rectangle, bounds, whose visibility also serves as the selected state. Pointer code tests a
 * point against the rectangle's interior or its four corners. It then either moves the element,
 * shifting bounds and every shape by one offset, or resizes bounds by dragging a corner while the
 * opposite corner stays fixed. Subclasses supply get_bplot_str and may override the virtual
 * hit-test, move and resize methods, and helpers convert pixel values to centimetres.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApp2
{
    abstract class Element
    {
        /// <summary>
        /// Selection outline whose Canvas left/top plus Width/Height are read by hit tests, move
        /// limits and resizing, so it must be positioned on the canvas before those are used.
        /// </summary>
        public Rectangle bounds { get; private set; }

        public abstract string get_bplot_str();

        public Canvas canvas;
        public int dotsize { get; set; }
       
        public bool deleted { get; set; }

        /// <summary>
        /// Selection has no field of its own: it is read from and written to the visibility of
        /// bounds, so draw_bounds and hide_bounds change it as well.
        /// </summary>
        public bool selected
        {
            get
            {
                return bounds.Visibility == Visibility.Visible;
            }

            set
            {
                if (value)
                {
                    bounds.Visibility = Visibility.Visible;
                }
                else
                {
                    bounds.Visibility = Visibility.Hidden;
                }
            }
        }

        public List<Shape> shapes { get; protected set; } = new List<Shape>();

        public bool canChangeSize { get; set; } = true;

        /// <summary>
        /// The outline starts hidden, so a new element is unselected; the constructor adds nothing
        /// to the canvas.
        /// </summary>
        public Element(Canvas canvas, int dotsize)
        {
            this.canvas = canvas;
            this.dotsize = dotsize;
            bounds = new Rectangle();
            bounds.Stroke = Brushes.Aqua;
            bounds.StrokeThickness = 2;
            bounds.Visibility = Visibility.Hidden;
            deleted = false;
        }   

        public void draw_bounds()
        {
            bounds.Visibility = Visibility.Visible;
        }
        public void hide_bounds()
        {
            bounds.Visibility = Visibility.Hidden;
        }
        public void add_shape(Shape s)
        {
            // shapes has a protected setter, so a subclass may replace or null it; a null list is
            // recreated here before adding.
            if (shapes == null)
            {
                shapes = new List<Shape>();
            }
            shapes.Add(s);
        }

        /// <summary>
        /// Returns the grabbed corner, numbered clockwise from top-left (1 top-left, 2 top-right, 3
        /// bottom-right, 4 bottom-left), needing the point within 5 pixels on both axes; when an
        /// outline is small enough for several corners to match, the first in that order wins. For
        /// an outline at (100,100) sized 50x40, the point (148,139) is near (150,140) and yields 3.
        /// </summary>
        public virtual int get_in_corner(double x, double y)
        {
            if (!selected)
            {
                return -1;
            }
            else
            {
                if (Math.Abs(x - Canvas.GetLeft(bounds)) < 5 && Math.Abs(y - Canvas.GetTop(bounds)) < 5)
                {
                    return 1;
                }
                else if(Math.Abs(x - (Canvas.GetLeft(bounds) + bounds.Width)) < 5 && Math.Abs(y - Canvas.GetTop(bounds)) < 5)
                {
                    return 2;
                }
                else if (Math.Abs(x - (Canvas.GetLeft(bounds) + bounds.Width)) < 5 && Math.Abs(y - (Canvas.GetTop(bounds) + bounds.Height)) < 5)
                {
                    return 3;
                }
                else if (Math.Abs(x - Canvas.GetLeft(bounds)) < 5 && Math.Abs(y - (Canvas.GetTop(bounds) + bounds.Height)) < 5)
                {
                    return 4;
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Strict comparisons, so a point exactly on the outline's edge counts as outside.
        /// </summary>
        public virtual bool is_contain(double x, double y)
        {
            return x > Canvas.GetLeft(bounds) && x < Canvas.GetLeft(bounds) + bounds.Width && y > Canvas.GetTop(bounds) && y < Canvas.GetTop(bounds) + bounds.Height;
        }
        /// <summary>
        /// Offsets are relative: x and y are added to the outline's current Canvas position.
        /// </summary>
        public virtual void move_bounds(int x, int y)
        {
            double x1 = x + Canvas.GetLeft(bounds);
            double y1 = y + Canvas.GetTop(bounds);
            Canvas.SetLeft(bounds, x1);
            Canvas.SetTop(bounds, y1);
        }
        public virtual void move_shape(int x, int y)
        {
            // Each shape is shifted by the same offset through its attached Canvas.Left and
            // Canvas.Top, keeping it aligned with bounds.
            shapes.ForEach(delegate (Shape s)
            {
                double x1 = x + Canvas.GetLeft(s);
                double y1 = y + Canvas.GetTop(s);
                Canvas.SetLeft(s, x1);
                Canvas.SetTop(s, y1);
            });
        }

        public virtual void move(int x, int y )
        {
            double Left = x + Canvas.GetLeft(bounds);
            double Right = x + Canvas.GetLeft(bounds) + bounds.Width;
            double Top = y + Canvas.GetTop(bounds);
            double bottom = y + Canvas.GetTop(bounds) + bounds.Height;

            // A step is dropped on an axis, not clamped, when the moved outline would come within
            // 5 pixels of the left or right canvas edge or within 68 of the top or bottom; with
            // Left at 8, x = -5 gives 3 < 5, so x becomes 0 and the element stays at 8.
            if (Left < 5)
            {
                x = 0;
            }
            if (Right > canvas.Width - 5)
            {
                x = 0;
            }
            if (Top < 68)
            {
                y = 0;
            }
            if (bottom > canvas.Height - 68)
            {
                y = 0;
            }
            // Outline and shapes receive the same, possibly zeroed, offset so they stay aligned.
            move_bounds(x, y);
            move_shape(x, y);
        }

        /// <summary>
        /// Resizes only bounds: the given corner moves to p while the diagonally opposite corner,
        /// found in the switch, stays fixed. The return value is the corner actually in use, which
        /// changes when the pointer crosses the fixed corner, so callers should pass it back on the
        /// next drag step.
        /// </summary>
        public virtual int Change_Scale(int corner, Point p)
        {
            Point point = new Point();
            switch (corner)
            {
                case 1:
                    point.X = Canvas.GetLeft(bounds) + bounds.Width;
                    point.Y = Canvas.GetTop(bounds) + bounds.Height;
                    break;
                case 2:
                    point.X = Canvas.GetLeft(bounds);
                    point.Y = Canvas.GetTop(bounds) + bounds.Height;
                    break;
                case 3:
                    point.X = Canvas.GetLeft(bounds);
                    point.Y = Canvas.GetTop(bounds);
                    break;
                case 4:
                    point.X = Canvas.GetLeft(bounds) + bounds.Width;
                    point.Y = Canvas.GetTop(bounds);
                    break;
            }
            // Once p passes the fixed corner on an axis, the drag continues as the mirrored
            // corner; dragging corner 1 of an outline at (100,100) sized 100x50 to (220,120)
            // passes the fixed x of 200, so it recurses as corner 2 with fixed corner (100,150),
            // giving left 100, top 120, width 120, height 30, and returns 2.
            if (corner == 1)
            {
                if (p.Y >= point.Y)
                {
                    return Change_Scale(4, p);
                }
                if (p.X >= point.X)
                {
                    return Change_Scale(2, p);
                }
            }
            if (corner == 2)
            {
                if (p.Y >= point.Y)
                {
                    return Change_Scale(3, p);
                }
                if (p.X <= point.X)
                {
                    return Change_Scale(1, p);
                }
            }
            if (corner == 3)
            {
                if (p.Y <= point.Y)
                {
                    return Change_Scale(2, p);
                }
                if (p.X <= point.X)
                {
                    return Change_Scale(4, p);
                }
            }
            if (corner == 4)
            {
                if (p.Y <= point.Y)
                {
                    return Change_Scale(1, p);
                }
                if (p.X >= point.X)
                {
                    return Change_Scale(3, p);
                }
            }
            // The new rectangle spans p and the fixed corner; a zero height is raised to 1.
            double left = point.X < p.X ? point.X : p.X;
            double top = point.Y > p.Y ? p.Y : point.Y;
            double width = Math.Abs(point.X - p.X);
            double height = Math.Abs(point.Y - p.Y);
            height = height == 0 ? 1 : height;
            Canvas.SetLeft(bounds, left);
            Canvas.SetTop(bounds, top);
            bounds.Width = width;
            bounds.Height = height;
            bounds.StrokeThickness = 2;
            return corner;
        }
        /// <summary>
        /// Removes the outline and every shape from the canvas children; the shapes list itself is
        /// not cleared.
        /// </summary>
        public virtual void removeShapes()
        {
            canvas.Children.Remove(bounds);
            shapes.ForEach(delegate (Shape s)
            {
                canvas.Children.Remove(s);
            });
        }

        /// <summary>
        /// Scales an x pixel so that the full canvas width corresponds to 20.7 centimetres.
        /// </summary>
        protected double PixcelToCmX(double pixcel)
        {
            return pixcel / canvas.Width * 20.7;
        }
        /// <summary>
        /// Flips the y axis: pixel 66 maps to 25.06 and pixel 776 (66 + 710) maps to 0.
        /// </summary>
        protected double PixcelToCmY(double pixcel)
        {
            return (710 - (pixcel - 66)) / 710 * 25.06;
        }
        /// <summary>
        /// Converts a vertical length rather than a position, at 762 pixels per 25.06 centimetres.
        /// </summary>
        protected double PixcelToCmH(double pixcel)
        {
            return pixcel / 762 * 25.06;
        }

        /// <summary>
        /// Truncates toward zero to iDigits decimals: 3.456 with 2 gives 3.45, and -3.456 gives
        /// -3.45 where Math.Floor would give -3.46.
        /// </summary>
        public static double ToRoundDown(double dValue, int iDigits)
        {
            double dCoef = System.Math.Pow(10, iDigits);

            return dValue > 0 ? System.Math.Floor(dValue * dCoef) / dCoef :
                                System.Math.Ceiling(dValue * dCoef) / dCoef;
        }
    }

}
