namespace Example
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using StyleCop;

    /// <summary>
    /// A small StyleCop host: runs the add-ins found beside this program over the C# files named
    /// on the command line and prints what the engine reports.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // WithSettingRule.dll and StyleCop.CSharp.dll are copied beside this program.
            string addInPath = AppDomain.CurrentDomain.BaseDirectory;
            var console = new StyleCopConsole(null, false, null, new List<string> { addInPath }, false);
            var projects = new List<CodeProject>();
            foreach (string file in args)
            {
                string path = Path.GetFullPath(file);
                // The project sits in the file's folder, so a Settings.StyleCop there or in a
                // parent folder applies.
                var project = new CodeProject(projects.Count, Path.GetDirectoryName(path), new Configuration(null));
                console.Core.Environment.AddSourceCode(project, path, null);
                projects.Add(project);
            }

            console.OutputGenerated += (sender, e) => Console.WriteLine(e.Output);
            console.ViolationEncountered += (sender, e) =>
                Console.WriteLine("{0}({1}): {2}: {3}", e.SourceCode.Path, e.LineNumber, e.Violation.Rule.CheckId, e.Message);
            return console.Start(projects, true) ? 0 : 1;
        }
    }
}
