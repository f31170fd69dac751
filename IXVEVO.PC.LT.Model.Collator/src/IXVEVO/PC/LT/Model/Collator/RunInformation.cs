/*
 * Describes one run: its project and test names, description, notes, duration and date.
 * Description and notes pass through FixString on assignment, so once set they hold a single line
 * and never null.
 */
using System;

namespace IXVEVO.PC.LT.Model.Collator
{
    [Serializable]
    public class RunInformation
    {
        private string _runNotes;
        private string _testDescription;

        public string ProjectName { get; set; }

        public string TestName { get; set; }

        public string TestDescription
        {
            get { return _testDescription; }
            set { _testDescription = FixString(value); }
        }

        public string RunNotes
        {
            get { return _runNotes; }
            set { _runNotes = FixString(value); }
        }

        public int RunDuration { get; set; }

        public DateTime RunDate { get; set; }

        /// <summary>
        /// Null or empty input becomes string.Empty, and each CR or LF becomes a space, so "a\r\nb"
        /// turns into "a  b" with two spaces.
        /// </summary>
        private static string FixString(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }
            return input.Replace('\n', ' ').Replace('\r', ' ');
        }
    }
}
