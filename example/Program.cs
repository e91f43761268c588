using System;

namespace AldaVo.Example
{
    /// <summary>
    /// Does the calling program's part: a PCB footprint program calls AldaVo through COM this way.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- MODELTYPE \"PARAMETERS\" OUT.step");
                return 2;
            }

            bool created = new AldaVo.FootprintModeler().CreateStepModel(args[0], args[1], args[2]);
            Console.WriteLine(created ? "Model written to " + args[2] : "Model not created: a parameter is missing or unreadable");
            return created ? 0 : 1;
        }
    }
}
