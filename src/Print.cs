/*
 * Keeps serial-port settings for sending a file's text to a port and exposes them for WPF data
 * binding. The constructor lists the port names and selects the first; setting Selectport creates
 * a SerialPort through InitPort and announces the index properties so bound controls read them
 * again. Each index property maps a position in its option list to the port setting and back,
 * giving -1 when there is no port or no match. Printout sends the whole file at Path through the
 * selected port.
 */
using System.ComponentModel;
using System.IO.Ports;

using System.IO;
using System;

namespace WpfApp2
{
	public class Print : INotifyPropertyChanged
	{
		public string Path
		{
			get{ return _path;}
			set{ _path = value;}
		}

		private string _path
		{	get;
			set;
		}


		public SerialPort Sp { get; set; }

		private SerialPort _sp
		{
			get;
			set;
		}


		public string[] Ports
		{
			get{ return _ports; }
			set{ _ports = value; }
		}

		private string[] _ports{ get; set; }

		//select port
		private int _selectport{ get; set; } = -1;

		/// <summary>
		/// Setting this replaces the port when the name changes, then raises change notices for
		/// five of the index properties.
		/// </summary>
		public int Selectport
		{
			get{ return _selectport; }
			set{
				_selectport = value;
				InitPort();
				OnPropertyChanged("BaudrateIndex");
				OnPropertyChanged("BlengthIndex");
				OnPropertyChanged("FlowIndex");
				OnPropertyChanged("ParityIndex");
				OnPropertyChanged("StopbitsIndex");
			}
		}

		/// <summary>
		/// Its setter renames the current port in place; without a port it throws
		/// NullReferenceException.
		/// </summary>
		public int SelectportIndex
		{
			get{
				if( Sp == null ){ return -1; }
				string port = Sp.PortName;
				return Array.IndexOf( Ports, port );
			}
			set{ Sp.PortName = Ports[ value ]; }
		}

		public int[] Baudrate{get{ return _baudrate; }	}
		private int[] _baudrate{ 
			// A new array is returned on each read.
			get{ return new int[]{110,300,600,1200,2400,4800, 9600, 14400, 19200, 38400, 56000, 57600, 115200, 128000, 256000 }; }
		}

		public int BaudrateIndex
		{
			get{
				if( Sp == null ){ return -1; }
				int br = Sp.BaudRate;
				return Array.IndexOf( Baudrate, br );
			}
			// Index setters throw IndexOutOfRangeException for a position outside the array,
			// including -1.
			set{ Sp.BaudRate = Baudrate[ value ]; }
		}

		public int[] Blength{get{ return _blength; }	}
		private int[] _blength{ 
			get{ return new int[]{ 5, 6, 7, 8};}
		}

		public int BlengthIndex
		{
			get{
				if( Sp == null ){ return -1; }
				int bl = Sp.DataBits;
				return Array.IndexOf( Blength, bl );
			}
			set{ Sp.DataBits = Blength[ value ]; }
		}

		public string[] Flow{get{return _flow;}}
		private string[] _flow{
			get{ return new string[]{"なし", "Xon/Xoff"}; }
		}

		/// <summary>
		/// The getter reports only None and Xon/Xoff, the two entries of Flow.
		/// </summary>
		public int FlowIndex{
			get{
				if( Sp == null ){ return -1; }
				switch( Sp.Handshake )
				{
					case Handshake.None:
					return 0;

					case Handshake.XOnXOff:
					return 1;
			}	return -1;
		}
		set{
			switch( value ){
				case 0 : Sp.Handshake = Handshake.None;		break;
				case 1 : Sp.Handshake = Handshake.XOnXOff; 	break;
				// Values 2 and 3 set RTS modes, which the getter then reports as -1.
				case 2 : Sp.Handshake = Handshake.RequestToSend; break;
				case 3 : Sp.Handshake = Handshake.RequestToSendXOnXOff; break;
			}
		}
	}

	public string[] Parity{get{ return _parity;}	}
	private string[] _parity{ 
		get{ return new string[]{"None", "Odd", "Even"};}
	}

	public int ParityIndex
	{
		get{
			if( Sp == null ){ return -1; }
			switch( Sp.Parity )
			{
				case System.IO.Ports.Parity.None:
				return 0;

				case System.IO.Ports.Parity.Odd:
				return 1;

				case System.IO.Ports.Parity.Even:
				return 2;
			}	return -1;
	}
	set{
		switch( value ){
			case 0: Sp.Parity = System.IO.Ports.Parity.None;	break;
			case 1: Sp.Parity = System.IO.Ports.Parity.Odd;	break;
			case 2: Sp.Parity = System.IO.Ports.Parity.Even; break;
		}
	}
}

public string[] Stopbits{get{return _stopbits;}}
private string[] _stopbits{
	get{ return new string[]{"1.0", "1.5", "2.0"}; }
}

public int StopbitsIndex{
	get{
		if( Sp == null ){ return -1; }
		switch( Sp.StopBits )
		{
			case StopBits.One:			return 0;
			case StopBits.OnePointFive:	return 1;
			case StopBits.Two:			return 2;
			default:					return -1;
		}
	}
	set{
		switch ( value )
		{
			case 0 : Sp.StopBits = StopBits.One; break;
			case 1 : Sp.StopBits = StopBits.OnePointFive; break;
			case 2 : Sp.StopBits = StopBits.Two; break;
			// Any index outside 0..2, including -1 when the selection is cleared, leaves the
			// stop bits as they are; the port does not take StopBits.None.
			default : break;
		}
	}
}

/// <summary>
/// With no ports found, Selectport stays -1 and Sp stays null, so the index getters give -1 and
/// Printout does nothing.
/// </summary>
public Print( string p){
	Path = p;
	Ports = SerialPort.GetPortNames();
	if( Ports.Length < 1 ){ return; }
	Selectport = 0;
}

private void InitPort()
{
	if( Selectport < 0 ){ return; }
	// The same port name keeps the existing instance and its settings.
	if( Sp != null && Sp.PortName == Ports[ Selectport ] ){ return; }
	// A new SerialPort starts with the class defaults, so earlier baud, parity and other choices
	// are not carried over.
	Sp = new SerialPort( Ports[ Selectport ] );
}

public void Printout()
{
	if( Selectport < 0 ){ return; }
	// The whole file is read as text and written in one call.
	string printed = File.ReadAllText( Path );
	Sp.Open();
	// The port is closed even when the write fails, so the next printout can open it.
	try
	{
		Sp.Write( printed );
	}
	finally
	{
		Sp.Close();
	}
}

		//--------------------------------------------------
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// The notice is sent only when a handler is attached.
		/// </summary>
		public void OnPropertyChanged( string propertyName = "" )
		{
			if( PropertyChanged == null ){ return; }
			PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
		}
	}
}
