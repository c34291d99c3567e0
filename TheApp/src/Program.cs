using System;
using System.Runtime.InteropServices;

class TheApp {
  /// <summary>
  /// Both imports bind to AsmDll.dll by exported name, so the native functions must keep the names
  /// SumInt and SubInt and take two 32-bit ints.
  /// </summary>
  [DllImport("AsmDll.dll", EntryPoint = "SumInt")]
  static extern int SumInt (int a, int b);
  [DllImport("AsmDll.dll", EntryPoint = "SubInt")]
  static extern int SubInt(int a, int b);

  public static void Main (string[] args) {
    Console.WriteLine ("1 + 2 = " + SumInt (1, 2));
    Console.WriteLine ("5 - 2 = " + SubInt (5, 2));
    
    // Prompt user to press Return to exit
    PressEnterToExit ();
  }

  // Prompts user to press Return, then waits for input.
  static void PressEnterTo (string strTo) {
    Console.WriteLine ("Press Enter to {0}", strTo);
    // Blocks until Enter so the console window stays open.
    Console.ReadLine ();
  }

  // Prompts user to press Return to Exit
  static void PressEnterToExit () {
    PressEnterTo ("Exit");
  }
}
