/*
 * Turns one text line into a rectangle figure on a WPF canvas, keeps its center and size in
 * pixels, and writes them back in the same text form with the 10.35 and 12.53 offsets reversed.
 * set_bounds must run before move or Change_Scale, because it creates the single Rectangle in
 * shapes that those methods shift or cast. move, Change_Scale and set_bounds keep the rectangle
 * inset 2.5 pixels inside bounds, and is_contain tests clicks against bounds alone.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WpfApp2.ConcreateFigure
{
	//箱
	class Box_fig : Figure
	{
		/// <summary>
		/// Center and size in pixels; Change_Scale overwrites wide and hight with half the inner
		/// rectangle's size.
		/// </summary>
		private double xcenter ;
		private double ycenter ;
		private double wide ;
		private double hight ;
		private int dsize;
		private double psize;
		private Canvas can;

		/// <summary>
		/// Reads words 1 to 5 of the first line; fewer than six words throws
		/// IndexOutOfRangeException and non-numeric text makes double.Parse throw FormatException.
		/// </summary>
		public Box_fig(string[] lines, int start, int end, int dotsize, Canvas canvas) : base(canvas, lines, start, end, dotsize)
		{
			// Removing empty entries lets runs of spaces separate the fields.
			string[] words = lines[0].Split( new char[]{' '}, System.StringSplitOptions.RemoveEmptyEntries );
			dsize = dotsize;
			can = canvas;
			xcenter = CmToPixcelX(ToRoundDown(double.Parse( words[1] ) + 10.35, 2));
			ycenter = CmToPixcelY(ToRoundDown(double.Parse( words[2] ) + 12.53, 2));
			wide = CmToPixcelX(ToRoundDown(double.Parse( words[3] ), 2));
			hight = CmToPixcelH(ToRoundDown(double.Parse( words[4] ),2));
			// psize stays a plain number and is only echoed back by get_bplot_str.
			psize = ToRoundDown( double.Parse( words[5] ), 2 );
			this.canChangeSize = true;
			this.canMove =true;
		}

		public override string get_bplot_str()
		{
			string ret = "";
			double x = PixcelToCmX( xcenter ) - 10.35;
			double y = PixcelToCmY( ycenter ) - 12.53;
			double wide2 = PixcelToCmX( wide );
			double hight2 = PixcelToCmH( hight );
			// The "0.0#" format gives psize one or two decimals, so 2 prints as "2.0" and 1.25 as
			// "1.25".
			ret += string.Format( "box {0:f2} {1:f2} {2:f2} {3:f2} {4:0.0#}", x, y, wide2, hight2, psize );
			return ret;
		}

		//箱の移動
		public override void move(int x, int y)
		{
			double left = x + Canvas.GetLeft( this.bounds );
			double right = x + Canvas.GetLeft( this.bounds ) + this.bounds.Width;
			double top = y + Canvas.GetTop( this.bounds );
			double bottom = y + Canvas.GetTop( this.bounds ) + this.bounds.Height;
			// A step that would leave the margin is dropped whole rather than shortened: with left
			// at 7 and x = -3, left becomes 4, so x is set to 0 and the box stays at 7.
			if( left < 5 ) { x = 0; }
			if( right > canvas.Width - 5 ) { x = 0; }
			// The vertical margin is 68 pixels at both top and bottom, against 5 pixels at the
			// sides.
			if( top < 68 ) { y = 0; }
			if( bottom > canvas.Height - 68 ) { y = 0; }
			shapes.ForEach( ( Shape s ) =>
			{
				var r = (Rectangle)s;
				Canvas.SetLeft( r, Canvas.GetLeft( r ) + x );
				Canvas.SetTop( r, Canvas.GetTop( r ) + y );
			} );
			this.xcenter += x;
			this.ycenter += y;
			Canvas.SetLeft( this.bounds, Canvas.GetLeft( this.bounds ) + x );
			Canvas.SetTop( this.bounds, Canvas.GetTop( this.bounds ) + y );
		}

		public override int Change_Scale( int corner, Point p )
		{
			// Only bounds is resized by this call; the inner rectangle is then refitted 2.5 pixels
			// inside it.
			int ret = base.Change_Scale( corner, p );
			Rectangle  rect = (Rectangle)shapes[ 0 ];
			// Bounds smaller than 5 pixels give a zero-sized rectangle instead of a negative size.
			rect.Width = ( bounds.Width - 5 ) > 0 ? bounds.Width - 5 : 0;
			rect.Height = ( bounds.Height - 5 ) > 0 ? bounds.Height - 5 : 0;
			Canvas.SetLeft( rect , Canvas.GetLeft( bounds ) + 2.5 );
			Canvas.SetTop( rect , Canvas.GetTop( bounds ) + 2.5 );
			// With a bounds width of 105 the rectangle is 100 wide, wide becomes 50, and xcenter
			// becomes left + 2.5 + 50.
			this.wide = rect.Width / 2;
			this.hight = rect.Height / 2;
			this.xcenter = Canvas.GetLeft( rect ) + wide;
			this.ycenter = Canvas.GetTop( rect ) + hight;
			return ret;
		}

		//その箱がクリックされたかの判定
		public override bool is_contain(double x, double y)
		{
			// A hit needs the point within 15 pixels inside an edge of bounds, so a click in the
			// middle of the box misses.
			if( Canvas.GetTop( this.bounds ) < y && Canvas.GetTop( this.bounds ) + this.bounds.Height > y )
			{
				// With bounds left 100, width 200, top 50, height 100, point (110, 100) hits the
				// left band, while (200, 100) falls through to false.
				if( Canvas.GetLeft( this.bounds ) < x && Canvas.GetLeft( this.bounds ) + 15 > x )
				{
					return true;
				}
				else if( Canvas.GetLeft( this.bounds ) + this.bounds.Width - 15 < x && Canvas.GetLeft( this.bounds ) + this.bounds.Width > x )
				{
					return true;
				}
			}
			if( Canvas.GetLeft( this.bounds ) < x && Canvas.GetLeft( this.bounds ) + this.bounds.Width > x )
			{
				if( Canvas.GetTop( this.bounds ) < y && Canvas.GetTop( this.bounds ) + 15 > y )
				{
					return true;
				}
				else if( Canvas.GetTop( this.bounds ) + this.bounds.Height - 15 < y && Canvas.GetTop( this.bounds ) + this.bounds.Height > y )
				{
					return true;
				}
			}
			// Comparisons are strict, so a point exactly on an edge is not a hit.
			return false;
		}

		//箱編集用の〇の設定
		public override void set_bounds()
		{
			base.set_bounds();
			this.line.Clear();
			// The rectangle is created only on the first call, so later calls do not add a second
			// one to the canvas.
			if( this.shapes.Count == 0 )
			{
				var rect = new Rectangle();
				rect.Stroke = Brushes.Black;
				// The stroke grows with the dot size, with 0.5 added.
				rect.StrokeThickness = this.dsize + 0.5;
				rect.Width = bounds.Width - 5;
				rect.Height = bounds.Height - 5;
				Canvas.SetLeft( rect , Canvas.GetLeft( bounds ) + 2.5 );
				Canvas.SetTop( rect , Canvas.GetTop( bounds ) + 2.5 );
				can.Children.Add( rect );
				add_shape( rect );
			}
		}
	}
}
