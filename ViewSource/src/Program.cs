using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

class Program
{
	[DllImport( "User32.dll" )]
	private static extern IntPtr FindWindow( String className, String caption );

	[DllImport( "User32.dll" )]
	private static extern void SetForegroundWindow( IntPtr hWnd );

	[DllImport( "User32.dll" )]
	private static extern void ShowWindow( IntPtr hWnd, int cmdShow );

	[DllImport( "User32.dll" )]
	private static extern bool IsIconic( IntPtr hWnd );

	[STAThread]
	static public void Main( )
	{
		// A null class name matches any window titled exactly "View Source in IE", so a non-zero
		// handle means an earlier instance already has its window open.
		IntPtr hWnd = FindWindow( null, "View Source in IE" );
		if( hWnd.Equals( IntPtr.Zero ) == false )
		{
			SetForegroundWindow( hWnd );
			if( IsIconic( hWnd ) )
			{
				// 9 is the Win32 SW_RESTORE command, which brings a minimized window back to its
				// normal size.
				ShowWindow( hWnd, 9 );
			}
			return;
		}

		Application.EnableVisualStyles( );
		// The shared Common styles change only when visual styles actually render, and they are
		// set before MainForm is created.
		if( false != Application.RenderWithVisualStyles )
		{
			Common.buttonStyle = System.Windows.Forms.FlatStyle.System;
			Common.textBoxStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		}

		Application.Run( new MainForm( ) );
	}
}
