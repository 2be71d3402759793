// Example: gets a print session from the gate and uploads one file through CyviTo.
// Usage: CyviToExample.exe SERVER_URL APP CG GD FILE   (e.g. http://127.0.0.1:8701 app1 cg1 gd1 photo.mpo)
using System;

class Program
{
    static void Main(string[] args)
    {
        CyviTo.CyviTo client = new CyviTo.CyviTo();
        int result = client.GetSession(args[0] + "/gate", args[1], args[2], args[3]);
        Console.WriteLine("GetSession: " + result + " session=" + client.SessionID + " " + client.ErrorMessage);
        result = client.UploadFile(args[4], args[0] + "/receive");
        Console.WriteLine("UploadFile: " + result + " " + client.ErrorMessage);
    }
}
