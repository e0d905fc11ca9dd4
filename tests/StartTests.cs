/*
 * Building a MainForm makes it the form that Papilio and BoardAccess log to, and sets its dpi and
 * config path. Their log lines then land in its textBox_log control.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using APB_3;
using Telmevik;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	[Fact]
	public void MainForm_as_Program_creates_it_is_the_log_Papilio_and_BoardAccess_write_to()
	{
		MainForm form = new MainForm();
		Assert.Same(form, Papilio.mainf);
		Assert.Same(form, BoardAccess.mainf);
		Assert.True(MainForm.dpi > 0);
		Assert.Equal(Path.Combine(form.curdir, "APB3.bit"), form.configpath);

		Papilio.CloseConnection();
		BoardAccess.mainf.LogPrint("\nconfigured ", Stopwatch.StartNew());
		string log = form.Controls.Find("textBox_log", true)[0].Text;
		Assert.Contains("Papilio.CloseConnection:", log);
		Assert.Matches(@"configured \d+\.\dmsec", log);
	}
}
