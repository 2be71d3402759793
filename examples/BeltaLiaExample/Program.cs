// Example: converts a movie through BeltaLia's MovieEffect (a progress dialog shows while it runs).
// Usage: BeltaLiaExample.exe MOVIE ROTATE(-1|0|1) EFFECT(true|false) FILTER(0-2)
using System;
using System.Text;

class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        BeltaLia.MovieEffect effect = new BeltaLia.MovieEffect();
        StringBuilder dst = new StringBuilder();
        int result = effect.Run(args[0], int.Parse(args[1]), bool.Parse(args[2]), int.Parse(args[3]), ref dst);
        Console.WriteLine("Run: " + result + " code=" + effect.GetLastErrorCode() + " output=" + dst);
    }
}
