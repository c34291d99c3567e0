/*
 * Runs Main of TheApp, from the assembly under the alias Sum, in this process with one newline as
 * standard input and standard output captured, then checks the whole text it wrote.
 */
extern alias Sum;
using System;
using System.IO;
using Xunit;

public class TheAppTests
{
    [Fact]
    public void MainPrintsTheNativeSumAndDifferenceThenWaitsForEnter()
    {
        var output = new StringWriter();
        // Both streams are restored in finally so a failing Main leaves the console as it was.
        var (oldIn, oldOut) = (Console.In, Console.Out);
        Console.SetIn(new StringReader(Environment.NewLine));
        Console.SetOut(output);
        try
        {
            Sum::TheApp.Main(new string[0]);
        }
        finally
        {
            Console.SetIn(oldIn);
            Console.SetOut(oldOut);
        }
        Assert.Equal(string.Join(Environment.NewLine, "1 + 2 = 3", "5 - 2 = 3", "Press Enter to Exit", ""), output.ToString());
    }
}
