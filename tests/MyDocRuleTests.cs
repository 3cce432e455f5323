/*
 * Checks a StyleCop add-in rule through a real StyleCop run. The rule covers documented public and
 * internal properties: their summaries must start with the wording that fits their accessors,
 * their doc XML must be valid, and settings can switch an access level off. Each test hands C#
 * source, and optional settings XML, to Analyze. Analyze runs the engine in a temporary folder and
 * returns the violations raised through the ViolationEncountered event.
 */
namespace WithSettingRule.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using StyleCop;
    using Xunit;

    public class MyDocRuleTests
    {
        /// <summary>
        /// Taking rule names through nameof on Rules members keeps the comparisons with
        /// Violation.Rule.Name in step with renames.
        /// </summary>
        private const string Wording = nameof(Rules.PropertySummaryDocumentationMustMatchAccessors);

        private const string InvalidXml = nameof(Rules.DocumentationMustContainValidXml);

        [Fact]
        public void ReportsSummariesThatDoNotStartWithTheAccessorWording()
        {
            var violations = Analyze(@"namespace T
{
    public class C
    {
        /// <summary>可读写: both</summary>
        public int ReadWrite { get; set; }
        /// <summary>只读：getter only</summary>
        public int ReadOnly { get { return 0; } }
        /// <summary>
        ///
        /// 只读: setter of other access
        /// </summary>
        internal int PrivateSetter { get; private set; }
        /// <summary>只写: setter only</summary>
        public int WriteOnly { set { } }
        /// <summary>只读: but both</summary>
        public int WrongReadWrite { get; set; }
        /// <summary>Gets 只读: the id</summary>
        public int WordingNotAtStart { get; }
        /// <summary>只写 without colon</summary>
        internal int WrongWriteOnly { set { } }
        /// <summary>none</summary>
        private int PrivateProperty { get; set; }
        /// <summary>none</summary>
        protected int ProtectedProperty { get; set; }
    }
}");

            Assert.Equal(
                new[] { "17 " + Wording + " 可读写", "19 " + Wording + " 只读", "21 " + Wording + " 只写" },
                violations.Select(v => v.Line + " " + v.Rule.Name + " " + WordingOf(v)));
        }

        [Fact]
        public void ReportsInvalidXmlHeadersButNotMissingOnes()
        {
            var violations = Analyze(@"namespace T
{
    public class C
    {
        /// <summary>可读写: unclosed
        public int Broken { get; set; }

        public int NoDoc { get; set; }
    }
}");

            Violation violation = Assert.Single(violations);
            Assert.Equal(InvalidXml, violation.Rule.Name);
            Assert.Equal(6, violation.Line);
            Assert.Contains("does not match the end tag", violation.Message);
        }

        [Theory]
        [InlineData("IncludePublic", 6)]
        [InlineData("IncludeInternal", 8)]
        public void SettingsFileTurnsOffOneAccessLevel(string setting, int reportedLine)
        {
            var violations = Analyze(
                @"namespace T
{
    public class C
    {
        /// <summary>wrong</summary>
        internal int InternalProperty { get; set; }
        /// <summary>wrong</summary>
        public int PublicProperty { get; set; }
    }
}",
                @"<StyleCopSettings Version=""105"">
  <Analyzers>
    <Analyzer AnalyzerId=""WithSettingRule.MyDocRule"">
      <AnalyzerSettings>
        <BooleanProperty Name=""" + setting + @""">False</BooleanProperty>
      </AnalyzerSettings>
    </Analyzer>
  </Analyzers>
</StyleCopSettings>");

            Assert.Equal(new[] { reportedLine }, violations.Select(v => v.Line));
        }

        private static string WordingOf(Violation violation)
        {
            // Finds the wording the message quotes as ": wording,". Single throws, which fails the
            // test, when none or several match.
            return new[] { "可读写", "只读", "只写" }.Single(w => violation.Message.Contains(": " + w + ","));
        }

        /// <summary>
        /// Writes the code, and the settings if any, into a fresh folder and runs StyleCop over it
        /// with the add-ins of the build's output folder.
        /// </summary>
        private static List<Violation> Analyze(string code, string settings = null)
        {
            // The GUID name keeps runs apart, and the project is rooted here, so a
            // Settings.StyleCop written here applies.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string file = Path.Combine(folder, "Sample.cs");
                File.WriteAllText(file, code);
                if (settings != null)
                {
                    File.WriteAllText(Path.Combine(folder, "Settings.StyleCop"), settings);
                }

                // xunit may shadow-copy this assembly: the add-ins stay in the real output folder.
                string addInPath = Path.GetDirectoryName(new Uri(typeof(MyDocRuleTests).Assembly.CodeBase).LocalPath);
                // The violations report goes into the temporary folder, so the finally block
                // removes it too.
                var console = new StyleCopConsole(null, false, Path.Combine(folder, "Violations.xml"), new List<string> { addInPath }, false);
                var project = new CodeProject(0, folder, new Configuration(null));
                console.Core.Environment.AddSourceCode(project, file, null);
                var violations = new List<Violation>();
                console.ViolationEncountered += (sender, e) => violations.Add(e.Violation);
                Assert.True(console.Start(new List<CodeProject> { project }, true));
                return violations;
            }
            finally
            {
                // The recursive delete runs even when an assertion throws, so no files are left
                // behind.
                Directory.Delete(folder, true);
            }
        }
    }
}
