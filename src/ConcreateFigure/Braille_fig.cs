/*
 * Turns a text line of command, x, y and text into a group of dot ellipses on a canvas, and writes
 * the command, position and text back as text. set_bounds builds the dots through
 * BrailleUtil.GetBrailles only for the commands "brl", "braille" and "kana", then fits bounds
 * around them. move shifts every dot, bounds and the stored position by the same step, so it needs
 * the dots from set_bounds.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace WpfApp2.ConcreateFigure
{
	//点　描画タスク
	class Braille_fig : Figure
	{
		private string cmd;
		private string str;
		/// <summary>
		/// Dots as built by BrailleUtil.GetBrailles; move and set_bounds walk every inner array.
		/// </summary>
		private Ellipse[][] brailles;
		/// <summary>
		/// Anchor point in pixels, written back by get_bplot_str after conversion to centimeters.
		/// </summary>
		private Point position;
		private Canvas can;
		public Braille_fig( string[] lines, int start, int end, int dotsize, Canvas canvas ) : base( canvas, lines, start, end, dotsize )
		{
			double x;
			double y;
			string[] words = lines[ 0 ].Split( new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries );

			can = canvas;
			cmd = words[ 0 ];
			x = CmToPixcelX( ToRoundDown( double.Parse( words[ 1 ] ) + 10.35, 2 ) );
			y = CmToPixcelY( ToRoundDown( double.Parse( words[ 2 ] ) + 12.53, 2 ));
			position = new Point(x,y);
			str = "";
			// Words from index 3 on are joined with single spaces, so "brl 1 2 ab  cd" stores "ab
			// cd" and a line without text stores "".
			for ( int i = 3 ; i < words.Length ; i++ )
			{
				str += words[ i ];
				if( i + 1 != words.Length )
				{
					str = str + " ";
				}
			}
			// Only moving is offered; the dot group cannot be resized.
			canChangeSize = false;
			this.canMove = true;
		}

		public override string get_bplot_str()
		{
			string ret = "";
			double x = PixcelToCmX( position.X ) - 10.35;
			double y = PixcelToCmY( position.Y ) - 12.53;
			ret += string.Format( "{0} {1:f2} {2:f2} {3}", cmd, x, y, str );
			return ret;
		}

		//その点を移動
		public override void move( int x, int y )
		{
			double left = x + Canvas.GetLeft( this.bounds );
			double right = x + Canvas.GetLeft( this.bounds ) + this.bounds.Width;
			double top = y + Canvas.GetTop( this.bounds );
			double bottom = y + Canvas.GetTop( this.bounds ) + this.bounds.Height;
			// As in the other figures, a step that would cross the 5-pixel side or 68-pixel top
			// and bottom margin is set to 0.
			if( left < 5 ) { x = 0; }
			if( right > canvas.Width - 5 ) { x = 0; }
			if( top < 68 ) { y = 0; }
			if( bottom > canvas.Height - 68 ) { y = 0; }
			brailles.ToList().ForEach( ( Ellipse[] b1 ) => 
			{
				b1.ToList().ForEach( ( Ellipse b2 ) =>
				{
					Canvas.SetLeft( b2, Canvas.GetLeft( b2 ) + x );
					Canvas.SetTop( b2, Canvas.GetTop( b2 ) + y );
				});
			});
			Canvas.SetLeft( this.bounds, Canvas.GetLeft( this.bounds ) + x );
			Canvas.SetTop( this.bounds, Canvas.GetTop( this.bounds ) + y );
			// Position moves with the dots so get_bplot_str writes the new place.
			this.position = new Point( this.position.X + x, this.position.Y + y );
		}

		//点になる丸の設定
		public override void set_bounds()
		{
			base.set_bounds();
			this.ellipses.Clear();
			// Dots are built only on the first call, so later calls add no duplicates.
			if( this.shapes.Count == 0 )
			{
				int direct = -1;
				// "brl" and "braille" pass direction 1 and "kana" passes 0; any other command
				// draws no dots.
				if( this.cmd.Equals( "brl" ) || this.cmd.Equals( "braille" ) )
				{
					direct = 1;
				}
				else if( this.cmd.Equals( "kana" ) )
				{
					direct = 0;
				}
				if( direct == -1 )
				{
					return;
				}
				// The dots are built 5 pixels above the stored position.
				brailles = BrailleUtil.GetBrailles(this.str, position.X , position.Y -5,direct );
				brailles.ToList().ForEach( (Ellipse[] b1) => 
				{
					b1.ToList().ForEach( ( Ellipse b2 ) =>
					{
						can.Children.Add( b2 );
						add_shape( b2 );
					} );
				} );
				// A line with no text has no cells; it keeps the bounds from base.set_bounds,
				// since Min and Max throw on an empty sequence.
				if( brailles.Length == 0 )
				{
					return;
				}
				// These four values are the outer edges of all dots together.
				double min_left = brailles.ToList().Select( ( Ellipse[] b1 ) =>
				{
					return b1.ToList().Select( ( Ellipse b2 ) => Canvas.GetLeft( b2 ) ).Min();
				} ).Min();
				double min_top = brailles.ToList().Select( ( Ellipse[] b1 ) =>
				{
					return b1.ToList().Select( ( Ellipse b2 ) => Canvas.GetTop( b2 ) ).Min();
				} ).Min();

				double max_left = brailles.ToList().Select( ( Ellipse[] b1 ) =>
				{
					return b1.ToList().Select( ( Ellipse b2 ) => Canvas.GetLeft( b2 ) + b2.Width ).Max();
				} ).Max();
				double max_top = brailles.ToList().Select( ( Ellipse[] b1 ) =>
				{
					return b1.ToList().Select( ( Ellipse b2 ) => Canvas.GetTop( b2 ) + b2.Height).Max();
				} ).Max();
				// Bounds get a 10-pixel margin: dots spanning 100 to 130 across give a width of
				// 40.
				this.bounds.Width = max_left - min_left + 10;
				this.bounds.Height = max_top - min_top + 10;
				// Bounds start 4 pixels left of and 10 pixels above the position.
				Canvas.SetLeft( this.bounds, position.X - 4 );
				Canvas.SetTop( this.bounds, position.Y - 10 );
			}
		}

	}
}
