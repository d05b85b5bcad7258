using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace DatafeedClient.Tests
{
    public class DisplayTests
    {
        // As Main does for display=verbose: the window is started, then every message goes to it.
        [Fact]
        public void VerboseWindowListsEveryMessage()
        {
            DfLogger.showOutputForm();
            OutputForm window = (OutputForm)typeof(DfLogger)
                .GetField("oF", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            for (int i = 0; i < 50 && !window.Visible; i++)
            {
                Thread.Sleep(100);
            }
            DfLogger.LogMessage("Line #1: 'AAPL'");
            DfLogger.LogMessage("1 Records Processed...");
            Assert.True(window.Visible);
            Assert.Equal(new object[] { "Line #1: 'AAPL'", "1 Records Processed..." }, window.outputListBox.Items.Cast<object>());
            // Under Mono an abort that lands inside a window message goes to ThreadException, and
            // with no handler to Application.Exit, whose FormClosing would end the test process.
            ThreadExceptionEventHandler aborted = (sender, e) => { };
            Application.ThreadException += aborted;
            DfLogger.closeWindow();

            // After the window's thread has ended, a message still logs without waiting on it.
            ((Thread)typeof(DfLogger).GetField("t", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Join();
            Application.ThreadException -= aborted;
            Assert.True(Task.Run(() => DfLogger.LogMessage("Did not complete successfully.")).Wait(10000));
        }
    }
}
